// The start, doing the host's part: builds the scene in code and replays input lines from standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Reads lines until standard input ends, feeds each to one Arena and prints the state it reports.
// Arena puts a GameManager, two mirrored players at x -5 and 5 and one projectile prefab into the
// stub scene. Each line gives a duration in seconds, then the buttons held and the axis values for
// that stretch. Run steps the scene at 60 frames per second, then describes the clock, both
// players, the projectile count and any win text.
var arena = new Arena();
for (string line; (line = Console.ReadLine()) != null;)
    Console.WriteLine(arena.Run(line));

public class Arena
{
    public GameManager Game;
    public PlayerManager P1, P2;

    public Arena()
    {
        Scene.Clear();
        Game = new GameObject().AddComponent<GameManager>();
        Game.TimeText = new GameObject().AddComponent<Text>();
        Game.WinObject = new GameObject();
        Game.WinText = Game.WinObject.AddComponent<Text>();
        Game.WinObject.SetActive(false);
        var prefab = new GameObject { tag = "Projectile" };
        prefab.AddComponent<Rigidbody2D>().mass = 0.01f;
        prefab.AddComponent<Collider2D>().radius = 0.25f;
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<ProjectileManager>();
        // The prefab is taken out of the scene list, so it never gets Start, Update or collisions;
        // only its copies act.
        Scene.objects.Remove(prefab);
        P1 = Player(1, -5, prefab);
        P2 = Player(2, 5, prefab);
        P1.EnemiPosition = P2.transform;
        P2.EnemiPosition = P1.transform;
        Game.Player1 = P1.gameObject;
        Game.Player2 = P2.gameObject;
    }

    PlayerManager Player(int camp, float x, GameObject prefab)
    {
        var body = new GameObject();
        body.transform.position = new Vector3(x, 0);
        var collider = body.AddComponent<Collider2D>();
        collider.radius = 0.5f;
        collider.isTrigger = true;
        body.AddComponent<Animator>();
        var player = body.AddComponent<PlayerManager>();
        player.CampNumber = camp;
        player.PlayerPrefixe = "P" + camp;
        player.Prefab = prefab;
        player.LauchForce = 6;
        player.Lenght = 1.5f;
        player.CounterRange = 3;
        player.HitSound = body.AddComponent<AudioSource>();
        player.Counter = body.AddComponent<AudioSource>();
        player.LifeBar = new GameObject().AddComponent<Slider>();
        player.PowerSlider = new GameObject().AddComponent<Slider>();
        player.Reference = Game;
        player.ProjectileSkin = new Sprite();
        // Child order matters: child 0 is the aim marker that Describe reads, and child 1 is a
        // gauge with one inner object whose scale the tests read.
        new GameObject().transform.SetParent(body.transform);
        var gauge = new GameObject().transform;
        gauge.SetParent(body.transform);
        new GameObject().transform.SetParent(gauge);
        return player;
    }

    public string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Words without '=' are held buttons and the rest are axes: "0.5 P1Fire1
        // P1LeftJoystickY=-1" holds P1Fire1 and sets P1LeftJoystickY to -1. An axis named twice
        // makes ToDictionary throw.
        Input.held = words.Skip(1).Where(w => !w.Contains('=')).ToHashSet();
        Input.axes = words.Skip(1).Except(Input.held).ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1]));
        // The frame count is the duration times 60, rounded: 0.02 gives 1 frame and 0.1 gives 6.
        // Input stays the same for every frame, so a release is only seen on the first frame of a
        // later line.
        for (int frame = 0; frame < Math.Round(float.Parse(words[0]) * 60); frame++)
            Scene.Step(1 / 60f);
        return $"{Game.TimeText.text} | {Describe(P1)} | {Describe(P2)} | projectiles {Game.ProjectileContainer?.transform.childCount}"
            + (Game.WinObject.activeSelf ? " | " + Game.WinText.text : "");
    }

    static string Describe(PlayerManager player)
    {
        var aim = player.transform.GetChild(0);
        // Adding 0 turns -0 into 0, so an aim on an axis prints "0" rather than "-0".
        return $"{player.PlayerPrefixe} life {player.LifeBar.value:0.##} power {player.PowerSlider.value:0.##} aim {aim.localPosition.x + 0:0.##},{aim.localPosition.y + 0:0.##} {aim.rotation.eulerAngles.z:0.##} {player.ThisAnimator?.triggers.LastOrDefault()}";
    }
}
