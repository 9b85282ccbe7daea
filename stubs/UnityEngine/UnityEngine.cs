// A plain stand-in for the Unity engine, not Unity: what the scripts call, and Scene.Step for one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Only the original's own components are copied, shallowly, and its children are not copied at
    /// all, unlike Unity, which clones the whole hierarchy.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        var copy = new GameObject { tag = original.tag };
        foreach (var component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        copy.transform.SetParent(parent);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static void Destroy(GameObject obj) => Scene.destroyed.Add(obj);
}

public class GameObject : Object
{
    public Transform transform;
    public string tag;
    public bool activeSelf = true;
    public List<Component> components = new();

    public GameObject()
    {
        transform = new Transform { gameObject = this };
        Scene.objects.Add(this);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            Scene.coroutines.Add(routine);
    }
}

public class Transform : Component
{
    public Transform parent;
    public List<Transform> children = new();
    /// <summary>
    /// localScale starts at zero here, unlike Unity, where a new object has a scale of (1, 1, 1).
    /// </summary>
    public Vector3 localPosition, localScale;
    public Quaternion rotation;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    /// <summary>
    /// World position is the parent's position plus localPosition and ignores the parent's rotation
    /// and scale, which Unity applies.
    /// </summary>
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    /// <summary>
    /// This stub keeps localPosition, so the world position moves with the new parent; Unity's
    /// SetParent keeps the world position by default.
    /// </summary>
    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        parent?.children.Add(this);
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public float magnitude => ((Vector3)this).magnitude;
    public static Vector2 operator *(Vector2 v, float d) => new(v.x * d, v.y * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 Normalize(Vector3 v) => 1 / v.magnitude * v;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(float d, Vector3 v) => new(d * v.x, d * v.y, d * v.z);
}

public struct Quaternion
{
    public static Quaternion identity;
    public Vector3 eulerAngles;
    public static Quaternion Euler(Vector3 euler) => new() { eulerAngles = euler };
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
}

public static class Time
{
    public static float deltaTime;
}

public enum KeyCode { R }

public static class Input
{
    public static HashSet<string> held = new(), previous = new();
    public static Dictionary<string, float> axes = new();
    public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    public static bool GetButton(string name) => held.Contains(name);
    public static bool GetButtonUp(string name) => !held.Contains(name) && previous.Contains(name);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key + "") && !previous.Contains(key + "");
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class WaitForSeconds
{
    public float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class Collider2D : Component
{
    public float radius;
    public bool isTrigger;
}

public class Collision2D
{
    public GameObject gameObject;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float mass = 1;
    /// <summary>
    /// No gravity acts on bodies here, unlike Unity's Rigidbody2D, whose gravity scale defaults to
    /// 1.
    /// </summary>
    public void AddForce(Vector2 force) => velocity = (Vector3)velocity + force * (Time.deltaTime / mass);
}

public static class Physics2D
{
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
        Scene.Live<Collider2D>().Where(c => (c.transform.position - point).magnitude < radius + c.radius).ToArray();
}

public class Sprite { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Animator : Component
{
    public bool isInitialized;
    public string state;
    public List<string> triggers = new();
    public void Rebind() => isInitialized = true;
    public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
    public void SetTrigger(string name) => triggers.Add(name);
}

public class AudioSource : Component
{
    public int played;
    public void Play() => played++;
}

public static class Scene
{
    public static List<GameObject> objects = new(), destroyed = new();
    public static List<IEnumerator> coroutines = new();
    static HashSet<(Collider2D, Collider2D)> contacts = new();
    static HashSet<MonoBehaviour> started = new();

    public static void Clear()
    {
        objects.Clear();
        coroutines.Clear();
        Input.previous.Clear();
    }

    public static List<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

    static void Send(IEnumerable<MonoBehaviour> targets, string message, params object[] arguments)
    {
        foreach (var target in targets)
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, arguments);
    }

    static void Touch(Collider2D a, Collider2D b)
    {
        bool trigger = a.isTrigger || b.isTrigger;
        Send(a.gameObject.components.OfType<MonoBehaviour>(), trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { gameObject = b.gameObject });
    }

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        var behaviours = Live<MonoBehaviour>();
        Send(behaviours.Where(started.Add).ToList(), "Start");
        Send(behaviours, "Update");
        foreach (var routine in coroutines.ToList())
            if ((((WaitForSeconds)routine.Current).seconds -= deltaTime) < 1e-4f && !routine.MoveNext())
                coroutines.Remove(routine);
        foreach (var body in Live<Rigidbody2D>())
            body.transform.position += body.velocity * deltaTime;
        var colliders = Live<Collider2D>();
        foreach (var a in colliders)
            foreach (var b in colliders.Where(b => b != a))
                if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius)
                    contacts.Remove((a, b));
                else if (contacts.Add((a, b)))
                    Touch(a, b);
        foreach (var obj in destroyed)
        {
            objects.Remove(obj);
            obj.transform.SetParent(null);
        }
        destroyed.Clear();
        Input.previous = new(Input.held);
    }
}
