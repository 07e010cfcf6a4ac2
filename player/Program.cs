/*
 * Registers the prefabs and the two scenes, starts the menu scene, then reads commands from
 * standard input one line at a time and turns each into simulated mouse, keyboard or UI events,
 * each advancing the engine by one or more frames. Run picks the action from the first word, and
 * Named turns the rest into a scene object. Click, Enter, LeaveUI and the "exit" command keep the
 * one hovered element and Input.pointerOverUI in step. A bad number or an unknown name prints a
 * line starting with "?" and the loop goes on.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: a console stand-in for the Unity player. It builds the scenes and prefabs that the
/// scripts expect, runs the frame loop and turns typed commands into input; nothing is drawn, the
/// screen is printed on demand.
/// </summary>
static class Program
{
    /// <summary>
    /// The UI element the simulated pointer is over. Enter and LeaveUI send it a pointer-exit
    /// before it changes, and "exit" clears it when the command names this same object.
    /// </summary>
    static GameObject hovered;

    static int Main(string[] args)
    {
        // With the invariant culture, float.Parse and the printed numbers use "." on any machine,
        // so a command script gives the same output everywhere.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // "--data DIR" picks the save directory; if the flag is missing or is the last argument,
        // "save" is used.
        int data = Array.IndexOf(args, "--data");
        Engine.dataPath = data >= 0 && data + 1 < args.Length ? args[data + 1] : "save";
        Directory.CreateDirectory(Engine.dataPath);

        // Prefabs are registered before Engine.Start, because scene builders such as
        // MainScene.Build fetch them through Prefabs.Get while they build.
        MainMenuScene.RegisterPrefabs();
        Prefabs.RegisterAll();
        Engine.RegisterScene("mainmenu", MainMenuScene.Build);
        Engine.RegisterScene("mainscene", MainScene.Build);
        Engine.Start("mainmenu");

        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Text after '#' is dropped, so "click StartButton # begin" runs "click StartButton";
            // blank or comment-only lines are skipped without being echoed.
            int hash = line.IndexOf('#');
            string command = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
            if (command.Length == 0) continue;
            Console.WriteLine("> " + command);
            if (command == "quit") break;
            // The first word is the verb and the trimmed rest is the argument: "wait 2" gives
            // "wait" and "2", "show" gives "show" and "". Only the listed exception types are
            // caught; any other ends the program.
            try { Run(command.Split(' ', 2)[0], command.Contains(' ') ? command.Substring(command.IndexOf(' ') + 1).Trim() : ""); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException || e is UnityException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
        return 0;
    }

    static void Run(string verb, string rest)
    {
        // words splits on runs of spaces, while rest keeps the inner spaces, so names containing
        // spaces reach Named whole.
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (verb)
        {
            case "wait":
                Frames(float.Parse(words[0]));
                break;
            case "click":
                Click(Named(rest));
                break;
            case "enter":
                Frame(() => Enter(Named(rest)));
                break;
            case "exit":
                Frame(() => { GameObject go = Named(rest); PointerEvents.Exit(go); if (hovered == go) hovered = null; });
                break;
            case "down":
                Frame(() => PointerEvents.Down(Named(rest)));
                break;
            case "type":
                {
                    // name is the first word and text is everything after it and one space: "type
                    // godNameInputField Zeus the Great" sets "Zeus the Great", and a bare name
                    // sets "".
                    string name = words[0], text = rest.Length > name.Length ? rest.Substring(name.Length + 1) : "";
                    Frame(() => Named(name).GetComponentInChildren<InputField>().text = text);
                    break;
                }
            case "choose":
                Frame(() => Named(words[0]).GetComponent<Dropdown>().value = int.Parse(words[1]));
                break;
            case "slide":
                Frame(() => Named(words[0]).GetComponent<Slider>().value = float.Parse(words[1]));
                break;
            case "mouse":
                // A world-space mouse move first leaves any hovered UI element and clears
                // pointerOverUI, so the following frames treat the pointer as over the map.
                LeaveUI();
                Input.mousePosition = new Vector3(float.Parse(words[0]), float.Parse(words[1]), 0);
                Frame(null);
                break;
            case "point":
                {
                    Vector3 at = Named(rest).transform.position;
                    Transform cam = Camera.main.transform;
                    // pixel is world units per screen pixel of the orthographic camera: with
                    // orthographicSize 40 and a screen height of 800 it is 0.1, so an object at x
                    // 5, z -3 under a camera at the origin puts the mouse 50 pixels right of and
                    // 30 below the screen centre.
                    float pixel = 2 * Camera.main.orthographicSize / Screen.height;
                    LeaveUI();
                    Input.mousePosition = new Vector3(Screen.width / 2 + (at.x - cam.position.x) / pixel, Screen.height / 2 + (at.z - cam.position.z) / pixel, 0);
                    Frame(null);
                    break;
                }
            case "press":
                {
                    int button = int.Parse(words[0]);
                    // The button is down for one frame and up for the next, so scripts see the
                    // press and the release in separate frames.
                    Input.SetMouseButton(button, true);
                    Frame(null);
                    Input.SetMouseButton(button, false);
                    Frame(null);
                    break;
                }
            case "key":
                {
                    KeyCode key = Input.Parse(words[0]);
                    Input.SetKey(key, true);
                    Frame(null);
                    Input.SetKey(key, false);
                    Frame(null);
                    break;
                }
            case "hold":
                {
                    KeyCode key = Input.Parse(words[0]);
                    Input.SetKey(key, true);
                    // "hold W 0.5" keeps W down for half a second of frames, then one more frame
                    // sees it released.
                    Frames(float.Parse(words[1]));
                    Input.SetKey(key, false);
                    Frame(null);
                    break;
                }
            case "scroll":
                Input.SetScroll(float.Parse(words[0]));
                Frame(null);
                break;
            case "show":
                // Newlines are escaped so each text stays on one output line.
                foreach (Text text in Engine.Live<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && Visible(t)))
                {
                    Console.WriteLine(text.name + ": " + text.text.Replace("\n", "\\n"));
                }
                break;
            case "list":
                foreach (GameObject go in GameObject.FindGameObjectsWithTag(rest))
                {
                    Console.WriteLine(go.name + " " + go.transform.position);
                }
                break;
            case "inspect":
                Inspect(Named(rest));
                break;
            default:
                Console.WriteLine("? unknown command: " + verb);
                break;
        }
    }

    /// <summary>On screen: neither the text nor a CanvasGroup above it is transparent.</summary>
    static bool Visible(Text text) =>
        text.color.a > 0 && text.GetComponentsInParent<CanvasGroup>().All(g => !g.enabled || g.alpha > 0);

    /// <summary>The first active object of that name; NAME[N] is the N-th of them (from 1), in the order they were made.</summary>
    static GameObject Named(string name)
    {
        // "House[2]" is the second object named House; "House[0]" or a number past the count makes
        // ElementAtOrDefault return null, which throws below.
        Match nth = Regex.Match(name, @"^(.+)\[(\d+)\]$");
        GameObject go = !nth.Success ? GameObject.Find(name) : Engine.Live<Transform>().Select(t => t.gameObject)
            .Where(g => g.name == nth.Groups[1].Value).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1);
        if (go == null) throw new ArgumentException("no active object named " + name);
        return go;
    }

    static void Frame(Action ui)
    {
        // Once quit is requested, the UI action is dropped and no frame runs.
        if (!Engine.quitRequested) Engine.Frame(ui);
    }

    static void Frames(float seconds)
    {
        // The count is rounded, so a time under half a frame runs no frame at all.
        for (int i = Mathf.RoundToInt(seconds / Engine.FrameTime); i > 0 && !Engine.quitRequested; i--) Engine.Frame();
    }

    static void Enter(GameObject go)
    {
        // Entering the element already hovered sends nothing, so PointerEnter does not fire twice.
        if (hovered == go) return;
        if (hovered != null) PointerEvents.Exit(hovered);
        hovered = go;
        Input.pointerOverUI = true;
        PointerEvents.Enter(go);
    }

    static void LeaveUI()
    {
        // The exit is delivered inside a frame of its own.
        if (hovered != null) Frame(() => PointerEvents.Exit(hovered));
        hovered = null;
        Input.pointerOverUI = false;
    }

    /// <summary>As a mouse would: enter, the left button down one frame and up the next, the Button firing on the up frame.</summary>
    static void Click(GameObject go)
    {
        // The button state is set before the frame, so scripts that poll Input during it see the
        // button down.
        Input.SetMouseButton(0, true);
        Input.pointerOverUI = true;
        Frame(() => { Enter(go); PointerEvents.Down(go); });
        Input.SetMouseButton(0, false);
        Frame(() => { PointerEvents.Up(go); PointerEvents.Click(go); });
    }

    static void Inspect(GameObject go)
    {
        Console.WriteLine("Transform.position = " + go.transform.position + ", eulerAngles = " + go.transform.eulerAngles
            + ", localScale = " + go.transform.localScale);
        foreach (Behaviour script in go.GetComponents<Behaviour>())
        {
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Console.WriteLine(script.GetType().Name + "." + field.Name + " = " + Format(field.GetValue(script)));
            }
        }
    }

    static string Format(object value)
    {
        // Unity's overloaded == makes destroyed objects print "null"; live ones print their name.
        if (value is UnityEngine.Object o) return o == null ? "null" : o.name;
        if (value is string s) return s.Replace("\n", "\\n");
        // Elements are formatted recursively, so an array of GameObjects prints their names.
        if (value is IList list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
