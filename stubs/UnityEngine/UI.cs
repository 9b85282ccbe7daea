// Part of the plain stand-in for the Unity engine, not Unity: the UI types the scripts call.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Slider : Component
{
    /// <summary>
    /// The value is not clamped here, unlike Unity's Slider, which clamps it to its min and max.
    /// </summary>
    public float value;
}
