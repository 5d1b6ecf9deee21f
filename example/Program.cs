/*
 * Plays the game without a window, from the command line. Scene builds a fresh scene by hand,
 * wiring GameManager, the body, the targets, the prefabs and the map as an inspector would, and
 * records every object it makes in a shared dictionary by name. The top-level code runs one frame
 * so GameManager's Start can set up level 0 and its first arrow. It then shoots each argument in
 * turn until the state turns over. Shoot turns a word into contacts through Contact and Deliver,
 * launches the live arrow, sends those contacts as engine messages and steps frames until the
 * arrow leaves the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

// The start: each word is one shot, until the game is over; a status line follows each.
GameManager manager = Scene.Build();
// One frame lets Start run, so the first arrow exists before any shot.
PlayerLoop.Run(1);
Console.WriteLine(Scene.Status(manager));
// TakeWhile checks the state before each word, so words after the game ends are never shot.
foreach (string word in args.TakeWhile(w => manager.gameState != GameManager.GameStates.over))
{
    Scene.Shoot(word);
    Console.WriteLine(Scene.Status(manager));
}

/// <summary>The Unity player's part: builds the scene, runs the frames, delivers each shot's contacts.</summary>
public static class Scene
{
    /// <summary>
    /// Every object Make creates, by name; Contact and Deliver look their targets up here, and a
    /// repeated name replaces the earlier entry.
    /// </summary>
    static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    static GameObject Make(string name, float x, float y, GameObject parent = null, bool solid = false)
    {
        var go = new GameObject(name);
        // The parent is set first because the parent setter keeps the world position; the local
        // position set next is then relative to the parent. For example, upper at (0,1) under body
        // at (6,0) sits at (6,1).
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        if (solid)
            go.AddComponent<Collider>();
        return objects[name] = go;
    }

    /// <summary>A fresh scene, with the references set as the inspector would.</summary>
    public static GameManager Build()
    {
        // Both registries are emptied, so a second Build, as in each test, starts from no objects.
        PlayerLoop.Clear();
        objects.Clear();
        Make("Wall", 14, 0, solid: true);
        Make("target", 10, 0, solid: true);
        Make("apple", 6, 2.5f, solid: true);
        Make("balloon", 3, 2, solid: true);
        GameObject body = Make("body", 6, 0);
        PngAnimator animator = body.AddComponent<PngAnimator>();
        animator.upperBody = Make("upper", 0, 1, body, true).GetComponent<Collider>();
        animator.lowerBody = Make("lower", 0, -1, body, true).GetComponent<Collider>();

        // Prefabs are marked as assets, so their scripts never run and FindObjectsOfType skips
        // them; only copies made by Instantiate take part.
        GameObject risingText = new GameObject("risingText").AsPrefab();
        risingText.AddComponent<TextMesh>();
        GameObject arrowPrefab = new GameObject("arrow").AsPrefab();
        arrowPrefab.AddComponent<Rigidbody>();
        arrowPrefab.AddComponent<Renderer>();
        Arrow arrow = arrowPrefab.AddComponent<Arrow>();
        // arrowHead is a child of the prefab, so Instantiate copies it and points the copy's field
        // at the copied child.
        arrow.arrowHead = Make("arrowHead", 0.5f, 0, arrowPrefab);
        arrow.risingText = risingText;

        GameObject gui = Make("gui_GameOver", 0, 5);
        gui.SetActive(false);
        GameObject map = Make("map", 0, -10);
        GameObject[] levels = { Make("level1", 0, 0, map), Make("level2", 3, 0, map), Make("level3", 6, 0, map) };

        GameObject game = Make("GameManager", 0, 0);
        game.AddComponent<GameLanguage>();
        GameManager manager = game.AddComponent<GameManager>();
        manager.gameAnimationsScript = game.AddComponent<GameAnimations>();
        manager.audioSource = game.AddComponent<AudioSource>();
        // Each AudioClip field gets a clip named after the field, so a played sound is logged as,
        // for example, "Sound: upperBodyCry".
        foreach (var field in typeof(GameManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(manager, new AudioClip { name = field.Name });
        manager.arrowPrefab = arrowPrefab;
        manager.bow = Make("bow", -10, 0);
        manager.body = body;
        manager.apple = objects["apple"];
        manager.balloon = objects["balloon"];
        manager.gui_GameOver = gui;
        manager.gui_GameOverTitle = Make("title", 0, 1, gui).AddComponent<TextMesh>();
        manager.gui_GameOverMessage = Make("message", 0, 0, gui).AddComponent<TextMesh>();
        manager.diamondsTextMesh = Make("diamonds", 0, 6).AddComponent<TextMesh>();
        manager.levelsGameObjs = levels;
        manager.levelIcon = Make("levelIcon", 0, 0.8f, levels[0]);
        return manager;
    }

    /// <summary>The contacts a shot word names, or null for an unknown word.</summary>
    public static Action<GameObject> Contact(string word)
    {
        string[] parts = word.Split(':');
        // target:<y> parses y with the invariant culture, so "target:0.4" hits 0.4 above the
        // target's centre; a bare or unparsable target falls through to null.
        if (parts[0] == "target" && parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            return arrow => Deliver(arrow, "target", y);
        if (word == "balloon")
            return arrow => Deliver(Deliver(arrow, "balloon"), "Wall");
        // The lowercase word wall maps to the object named Wall; any other word gives null.
        return word is "apple" or "upper" or "lower" or "wall" ? arrow => Deliver(arrow, word == "wall" ? "Wall" : word) : null;
    }

    /// <summary>A contact with the named object, y above its centre, unless it is inactive.</summary>
    static GameObject Deliver(GameObject arrow, string name, float y = 0)
    {
        GameObject other = objects[name];
        // An inactive object, such as the balloon on a level that asks for none, gets no contact.
        // The arrow is returned either way so that contacts can be chained.
        if (!other.activeSelf)
            return arrow;
        Collider collider = other.GetComponent<Collider>();
        // The balloon is reached as a trigger with its collider; every other object as a collision
        // with one contact point y above its world position.
        if (name == "balloon")
            arrow.SendMessage("OnTriggerEnter", collider);
        else
            arrow.SendMessage("OnCollisionEnter", new Collision
            {
                collider = collider,
                contacts = new[] { new ContactPoint { point = other.transform.position + new Vector3(0, y, 0) } }
            });
        return arrow;
    }

    /// <summary>Launches the current arrow, delivers the word's contacts, and runs until it is settled.</summary>
    public static void Shoot(string word)
    {
        Action<GameObject>[] contacts = word.Split('+').Select(Contact).ToArray();
        // One unknown part skips the whole word before any arrow is launched.
        if (contacts.Contains(null))
        {
            Console.WriteLine("Unknown shot, skipped: " + word);
            return;
        }
        // The prefab is an asset and is never found, so this is the live arrow GameManager
        // created.
        Arrow arrow = Object.FindObjectsOfType<Arrow>()[0];
        Rigidbody rigidbody = arrow.GetComponent<Rigidbody>();
        rigidbody.velocity = new Vector3(12, 3, 0);
        // One frame lets the arrow react to the launch velocity before it is printed; 25 more
        // stand for the flight.
        PlayerLoop.Run(1);
        Console.WriteLine($"{word}: launch {rigidbody.velocity}, nose {arrow.transform.eulerAngles.z:F1}");
        PlayerLoop.Run(25);
        Console.WriteLine($"{word}: contact {rigidbody.velocity}, nose {arrow.transform.eulerAngles.z:F1}");
        // Contacts come in word order, so "upper+apple" hits the body first.
        foreach (Action<GameObject> contact in contacts)
            contact(arrow.gameObject);
        // Frames run until the arrow leaves the scene, capped at 500.
        for (int frame = 0; frame < 500 && Object.FindObjectsOfType<Arrow>().Contains(arrow); frame++)
            PlayerLoop.Run(1);
    }

    public static string Status(GameManager m)
    {
        Transform icon = m.levelIcon.transform;
        // actualLevel counts from 0, so level 0 prints as Level 1.
        string status = $"Level {m.actualLevel + 1} asks coins {m.reqActualMonedas} balloons {m.reqActualGlobos} apples {m.reqActualManzanas}; "
            + $"arrows {m.actualArrowQuantity}; diamonds {m.totalDiamonds}; state {m.gameState}; icon on {icon.parent.name} at {icon.localPosition}";
        // The game-over title and message are appended only while that gui is shown.
        return m.gui_GameOver.activeSelf ? $"{status}; {m.gui_GameOverTitle.text}: {m.gui_GameOverMessage.text}" : status;
    }
}
