// The game's start: it does the engine's part on the stand-in in stubs/. It builds the screens from
// the game's classes, runs the frame loop, and is the input devices and the contacts, from typed
// commands on standard input.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Host's static state persists across calls, and Start resets the parts the game reads, so each
/// test's constructor can call Start and begin on a fresh stage select screen.
/// </summary>
public static class Host
{
    /// <summary>
    /// The name passed to the latest Load, including names that build no screen; Run prints it and
    /// the tests assert on it.
    /// </summary>
    public static string level;

    // The face of each object that a contact meets; any other object's face is up.
    static readonly Dictionary<string, Vector3> faces = new()
    {
        ["slope"] = new Vector3(0.5f, 0.8660254f, 0),
        ["star"] = new Vector3(1, 0, 0),
        ["kataiblock"] = new Vector3(1, 0, 0),
    };

    public static void Main()
    {
        Start();
        // Each line goes to Do, which catches its own errors, so one bad command is reported and
        // the loop goes on until end of input.
        for (string line; (line = Console.ReadLine()) != null;) Do(line);
    }

    public static void Start()
    {
        Time.timeScale = 1;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Screen.width = 1280;
        Screen.height = 800;
        // Input.Clear drops keys still held and a pending tap, so nothing held in an earlier run
        // reaches the first frame.
        Input.Clear();
        Load("stageselect");
    }

    public static void Load(string name)
    {
        // Clearing also resets Engine.nextLevel; without that, Run would load the same level again
        // after every later step.
        Engine.Clear();
        level = name;
        if (name == "stageselect") StageSelect();
        else if (name.StartsWith("stg")) Stage();
        else Console.WriteLine(name + ": no screen for it in the code; the scene is empty");
    }

    /// <summary>Nine tiles of 200x150 pixels, three rows from the top, left edges at 240, 540, 840.</summary>
    public static void StageSelect()
    {
        new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var select = new GameObject("stageselect").AddComponent<stageselect>();
        select.m_Se = new AudioClip { name = "select" };
        for (int i = 0; i < 9; i++)
        {
            var tile = new GameObject("obj" + (i + 1)).AddComponent<GUITexture>();
            // Worked tile: i = 8 gives x 240 + 2 * 300 = 840 and y 550 - 2 * 200 = 150, so the
            // rect is (840, 150, 200, 150), and a tap at 940, 175 falls inside it.
            tile.pixelInset = new Rect(240 + i % 3 * 300, 550 - i / 3 * 200, 200, 150);
            // The tile is stored through reflection in the stageselect field named obj1 to obj9;
            // if no such field exists, GetField returns null and SetValue throws.
            typeof(stageselect).GetField(tile.gameObject.name).SetValue(select, tile);
        }
    }

    public static void Stage()
    {
        // The camera starts 2 above the player at y 1, and CameraControl keeps that gap as its
        // height over the floor it is given.
        var camera = Thing("camera", "MainCamera", 0, 3);
        camera.AddComponent<CameraControl>();
        new GameObject("pad").AddComponent<Pad>();
        var shotObj = new GameObject("shot");
        shotObj.AddComponent<Rigidbody>();
        shotObj.AddComponent<shot>().m_Se = new AudioClip { name = "hit" };
        // The shot is kept out of the scene, so it gets no messages and Find does not see it; the
        // player holds it as m_ShotObj, and copies made from it enter the scene as shot(Clone).
        Engine.scene.Remove(shotObj);

        var body = Thing("player", "Player", 0, 1);
        body.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        body.AddComponent<Rigidbody>();
        body.AddComponent<Renderer>();
        var p = body.AddComponent<player>();
        foreach (var clip in new[] { "Jump", "Shot", "Stamp", "Dead", "Goal" })
            typeof(player).GetField("m_Se" + clip).SetValue(p, new AudioClip { name = clip.ToLower() });
        p.m_ShotObj = shotObj;

        var floor = Thing("floor", "Map", 0, 0);
        Thing("slope", "Map", 10, 2);
        Thing("star", "Star", -20, 1);
        Thing("deadzone", "deadzone", 0, -10);
        // The block moves 0.5 units a second to the right; the stub Rigidbody has no gravity
        // unless useGravity is set.
        Thing("moveblock", "MoveBlock", 5, 0).AddComponent<Rigidbody>().velocity = new Vector3(0.5f, 0, 0);
        Thing("kataiblock", "KataiBlock", -5, 1);
        var background = new GameObject("background");
        background.AddComponent<Renderer>();
        background.AddComponent<uvscroll>();
        new GameObject("timer").AddComponent<timerdelete>();
        new GameObject("key").AddComponent<Key>();
        // The player starts standing on the floor with an upward normal, so the first frame sends
        // OnCollisionEnter to both.
        Engine.Touch(body, floor, Vector3.up);
    }

    static GameObject Thing(string name, string tag, float x, float y)
    {
        var thing = new GameObject(name) { tag = tag };
        thing.transform.position = new Vector3(x, y, 0);
        return thing;
    }

    public static void Do(string line)
    {
        // Repeated spaces give no empty words; an empty line leaves word empty, so word[0] throws
        // and the catch reports it.
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (word[0])
            {
                case "tap": Input.Tap(float.Parse(word[1]), float.Parse(word[2])); break;
                case "hold": Input.Hold(Enum.Parse<KeyCode>(word[1])); break;
                case "release": Input.Release(Enum.Parse<KeyCode>(word[1])); break;
                // The normal is looked up by the second object's name, for example touch player
                // slope gives (0.5, 0.866, 0), a face tilted 30 degrees from up; other names give
                // straight up.
                case "touch": Engine.Touch(Find(word[1]), Find(word[2]), faces.GetValueOrDefault(word[2], Vector3.up)); break;
                case "leave": Engine.Leave(Find(word[1]), Find(word[2])); break;
                case "screen": Screen.width = int.Parse(word[1]); Screen.height = int.Parse(word[2]); break;
                case "android": Application.platform = RuntimePlatform.Android; break;
                case "level": Load(word[1]); break;
                case "run": Run(int.Parse(word[1])); break;
                case "show": Console.WriteLine(Show(word[1])); break;
                default: throw new FormatException("commands: tap X Y, hold KEY, release KEY, touch A B, leave A B, screen W H, android, level NAME, run N, show NAME");
            }
        }
        catch (Exception e)
        {
            // Bad numbers, unknown key names, missing words, unknown objects and unknown commands
            // all end here as one printed line.
            Console.WriteLine($"cannot do '{line}': {e.Message}");
        }
    }

    /// <summary>
    /// Throwing here, instead of passing null on to Engine, makes touch and leave with a wrong name
    /// report that name.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object " + name);

    static void Run(int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            Engine.Step();
            // A level asked for during a step is loaded before the next step, so the remaining
            // steps run in the new scene.
            if (Engine.nextLevel != null) Load(Engine.nextLevel);
        }
        Console.WriteLine($"frame {Engine.frameCount} level {level} timeScale {Time.timeScale} goal {player.m_bGoal} dead {player.m_bDead}");
    }

    static string Show(string name)
    {
        var thing = GameObject.Find(name);
        // An object removed by Destroy is no longer in the scene, so it shows as gone.
        if (thing == null) return name + " is gone";
        var material = thing.renderer?.material;
        return $"{name} position {thing.transform.position} velocity {thing.rigidbody?.velocity} rotation y {thing.transform.rotation.eulerAngles.y:F0}"
            + $" texture {material?.mainTexture?.name} offset {material?.mainTextureOffset} parent {thing.transform.parent?.gameObject.name ?? "none"}";
    }
}
