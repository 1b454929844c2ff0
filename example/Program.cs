// The start: does the host's part (the scenes, the camera, the clock) so a user can play from the
// console. One input line is one thing a user does; after it the screen is printed.
//   press <object>            press a button (the handler its scene wires to it)
//   type <field> = <text>     type into an input field and leave it
//   show <card> / hide <card> show a picture card to the camera, or take it away
//   wait <seconds>            let time pass
//   quit                      close the game
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game from the console, with one input line standing for one user action. A background
/// thread reads stdin into a blocking queue. The main loop polls that queue every FrameMs
/// milliseconds and runs one frame whenever no line is waiting, so timers keep moving while the
/// user is idle. Each accepted line goes through Do, then ten frames run and Print shows the
/// screen. Print walks the active scene's roots, using Scenes.Clicks and Scenes.Panels to decide
/// what counts as a button or a panel header, and it prints only the Host.Shown entries added since
/// the last print.
/// </summary>
public static class Program
{
    /// <summary>
    /// This one value is both the sleep after each frame in Run and the queue's poll timeout in
    /// Main.
    /// </summary>
    const int FrameMs = 20;

    public static int Main(string[] args)
    {
        Host.Echo = !args.Contains("--quiet");
        // The PlayerPrefs file comes from UNITY_PLAYERPREFS when that variable is set, and
        // otherwise from a fixed file in the temp folder.
        Host.Reset(Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "card-quiz-prefs.json"));
        // Scenes must be registered before LoadNow can look up "MainMenu" by name.
        Scenes.Register();
        Host.LoadNow("MainMenu");
        Run(10);
        Print();

        var lines = new BlockingCollection<string>();
        // The reader thread is a background thread, so a blocked ReadLine does not keep the
        // process alive. At end of input, CompleteAdding lets Main notice that no more lines will
        // come.
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (!Host.QuitRequested)
        {
            // IsCompleted only becomes true once input has ended and the queue is drained, so
            // every line typed before end of input still runs.
            if (!lines.TryTake(out string line, FrameMs))
            {
                if (lines.IsCompleted) break;
                Run(1);
                continue;
            }
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without running frames or
            // printing.
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // A failing command prints its message and the loop goes on; the ten frames and the
            // print still happen.
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("  ? " + e.Message); }
            Run(10);
            Print();
        }
        return 0;
    }

    static void Run(int frames)
    {
        // Stops early once a quit has been requested.
        for (int i = 0; i < frames && !Host.QuitRequested; i++)
        {
            Host.Frames(1);
            // Scenes.Fisica runs after each frame's update, so trigger entries in the dictionary
            // follow the scrollbar each frame.
            Scenes.Fisica();
            Thread.Sleep(FrameMs);
        }
    }

    static void Do(string line)
    {
        // The verb is the text before the first space, and the rest is the trimmed remainder. For
        // example, "press Botao Jugar" gives "press" and "Botao Jugar".
        string verb = line.Split(' ')[0];
        string rest = line.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "press": Scenes.Press(rest); break;
            case "type":
                // The text is split only at the first '='. "type InputField (1) = Ana" gives the
                // field "InputField (1)" and the text "Ana". A line with no '=' types an empty
                // text.
                string[] parts = rest.Split(new[] { '=' }, 2);
                Scenes.Type(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : "");
                break;
            case "show": Scenes.Show(rest, true); break;
            case "hide": Scenes.Show(rest, false); break;
            // Seconds are parsed with the invariant culture, so "0.5" always works, and then
            // converted to a frame count by dividing by Host.Step. For example, with a step of
            // 0.02, "wait 1" runs 50 frames.
            case "wait": Run((int)Math.Round(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture) / Host.Step)); break;
            case "quit": Application.Quit(); break;
            default: throw new Exception("unknown: " + verb);
        }
    }

    /// <summary>
    /// Counts how many Host.Shown entries have already been printed.
    /// </summary>
    static int shown;

    static void Print()
    {
        Console.WriteLine("== scene: " + SceneManager.GetActiveScene().name);
        var buttons = new List<string>();
        foreach (GameObject root in Host.Roots()) Walk(root, buttons);
        if (buttons.Count > 0) Console.WriteLine("   buttons: " + string.Join(" | ", buttons));
        foreach (string s in Host.Shown.Skip(shown)) Console.WriteLine("   * " + s);
        shown = Host.Shown.Count;
    }

    static void Walk(GameObject go, List<string> buttons)
    {
        // An inactive object hides its whole subtree from the print.
        if (go == null || !go.activeInHierarchy) return;
        // A wired button is printed as one entry and its children are not walked. Its label comes
        // from child 0's text and is shown in brackets only when it differs from the name. "(off)"
        // marks a non-interactable button. Active children after child 0 are listed in braces.
        if (Scenes.Clicks.ContainsKey(go))
        {
            var b = go.GetComponent<Button>();
            string label = go.transform.childCount > 0 ? go.transform.GetChild(0).GetComponent<TMP_Text>()?.text : null;
            // Math.Max keeps the range non-negative when the button has no children.
            var marks = Enumerable.Range(1, Math.Max(0, go.transform.childCount - 1)).Select(i => go.transform.GetChild(i).gameObject).Where(m => m.activeInHierarchy);
            buttons.Add(go.name + (label != null && label != go.name ? " [" + label + "]" : "") + (b != null && !b.interactable ? " (off)" : "")
                + string.Concat(marks.Select(m => " {" + m.name + "}")));
            return;
        }
        if (Scenes.Panels.Contains(go)) Console.WriteLine("   [" + go.name + "]");
        // A root object has no parent, so its path reads "/name".
        string path = "   " + go.transform.parent?.gameObject.name + "/" + go.name + ": ";
        var image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) Console.WriteLine(path + "(" + image.sprite.name + ")");
        var text = go.GetComponent<TMP_Text>();
        if (text != null && text.text != "") Console.WriteLine(path + text.text);
        var input = go.GetComponent<TMP_InputField>();
        // Input fields are printed even when they are empty.
        if (input != null) Console.WriteLine("   <" + go.name + "> " + input.text);
        for (int i = 0; i < go.transform.childCount; i++) Walk(go.transform.GetChild(i).gameObject, buttons);
    }
}
