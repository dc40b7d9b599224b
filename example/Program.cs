/*
 * Runs the game headless from typed input. Main sets the prefs file, has Scenes register its two
 * scene builders, loads scene 0 through Host, and then feeds each console line to
 * Commands.Execute, writing back whatever text it returns. Commands turns each line into Host
 * calls: key presses and releases, mouse down, drag and up, timed runs and single steps, or button
 * clicks. "screen" instead walks the hierarchy under Scenes.Root and prints the active panels,
 * bars and texts on screen, indented by panel depth.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: registers the two scenes, loads scene 0 and runs the typed commands, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the prefs file is playerprefs.txt, a relative path, so it lands in the
        // working directory.
        Host.PrefsPath = args.Length > 0 ? args[0] : "playerprefs.txt";
        Scenes.Register();
        Host.LoadScene(0);
        string line;
        // Host.Quit is checked before each read, so the loop stops on that flag, at end of input
        // (ReadLine gives null) or on "quit".
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            // Compared after trimming, so " quit " also stops the loop; Execute never sees it.
            if (line.Trim() == "quit")
            {
                break;
            }
            string output = Commands.Execute(line);
            // Commands that report nothing return an empty string, and nothing is written for
            // them.
            if (output.Length > 0)
            {
                Console.Write(output);
            }
        }
    }
}

/// <summary>
/// The typed commands: press, hold, wait, click, drag, screen.
/// </summary>
public static class Commands
{
    public static string Execute(string line)
    {
        // RemoveEmptyEntries drops the blanks that repeated spaces would leave, so "hold  Space
        // 2" gives ["hold", "Space", "2"].
        string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return string.Empty;
        }
        switch (parts[0])
        {
            case "press":
                // press is hold with zero seconds: the keys go down, one step runs, Run(0) adds no
                // time, and the keys go up with one more step.
                hold(parts[1], 0);
                break;
            case "hold":
                // The seconds go through float.Parse, which reads the current culture, so the
                // decimal separator must match it.
                hold(parts[1], float.Parse(parts[2]));
                break;
            case "wait":
                Host.Run(float.Parse(parts[1]));
                break;
            case "click":
                // The object name is tried first. The text search is used only when no object has
                // that name, so a named object without a UIButton ends in "no button" and not in a
                // text match.
                GameObject obj = GameObject.Find(parts[1]);
                UIButton button = obj != null ? obj.GetComponent<UIButton>() : byText(parts[1]);
                if (button == null)
                {
                    return "no button " + parts[1] + " on screen\n";
                }
                button.Click();
                Host.Step();
                break;
            case "drag":
                // The pointer stays at half the screen width (integer division, so 801 gives 400)
                // and moves only in y. It goes from the first number to the second, is held there
                // for one second of Run, and is then released.
                Host.MouseDown(new Vector3(Screen.width / 2, float.Parse(parts[1]), 0));
                Host.Step();
                Host.MouseDrag(new Vector3(Screen.width / 2, float.Parse(parts[2]), 0));
                Host.Run(1f);
                Host.MouseUp();
                Host.Step();
                break;
            case "screen":
                return Describe();
            default:
                return "unknown command: " + parts[0] + "\n";
        }
        return string.Empty;
    }

    /// <summary>
    /// A shown button whose own text, or a text right under it, reads so (the level numbers).
    /// </summary>
    static UIButton byText(string text)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so only buttons
        // now shown can match, and the first in hierarchy order wins.
        foreach (UIButton button in Scenes.Root.GetComponentsInChildren<UIButton>())
        {
            foreach (SpriteText label in button.GetComponentsInChildren<SpriteText>())
            {
                // Only a label on the button itself or on a direct child counts. Deeper labels,
                // such as a level button's star marks under its "Open" child, never match.
                if (label.Text == text && (label.transform == button.transform || label.transform.parent == button.transform))
                {
                    return button;
                }
            }
        }
        return null;
    }

    static void hold(string keys, float seconds)
    {
        // Key names are joined by '+' and parsed ignoring case, so "leftarrow+rightarrow" holds
        // both arrows at once. A name that is not a KeyCode makes Enum.Parse throw.
        KeyCode[] codes = keys.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
        // All keys go down before the first step and come up together after the held time, so the
        // game sees them as one chord.
        foreach (KeyCode code in codes)
        {
            Host.Press(code);
        }
        Host.Step();
        Host.Run(seconds);
        foreach (KeyCode code in codes)
        {
            Host.Release(code);
        }
        Host.Step();
    }

    /// <summary>
    /// The panels now shown and the texts in them, in the order of the scene (the GUI's screen
    /// spans y -5.5 to 5.5).
    /// </summary>
    public static string Describe()
    {
        StringWriter w = new StringWriter();
        // Before any scene has been built Root is null, and "screen" prints nothing.
        if (Scenes.Root != null)
        {
            print(Scenes.Root.transform, w, 0);
        }
        return w.ToString();
    }

    static void print(Transform t, StringWriter w, int depth)
    {
        // An inactive object hides its whole subtree, so nothing beneath it is printed.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        // What a scrolled list holds out of view (above or below the screen) is not shown.
        if (Mathf.Abs(t.position.y) > 5.5f)
        {
            // The children are still visited at the same depth: a child can be on screen while its
            // parent is not, as with the content of a scrolled list.
            foreach (Transform child in t)
            {
                print(child, w, depth);
            }
            return;
        }
        // A panel prints as "[name]" and indents everything beneath it by two more spaces. Plain
        // holders without a UIPanel, such as the HUD, print their texts at the parent's depth.
        if (t.GetComponent<UIPanel>() != null)
        {
            w.WriteLine(new string(' ', depth * 2) + "[" + t.name + "]");
            depth++;
        }
        PackedSprite bar = t.GetComponent<PackedSprite>();
        if (bar != null && bar.width > 0)
        {
            // The bar is its width times five, rounded to '#' marks: a width of 0.6 gives "###".
            w.WriteLine(new string(' ', depth * 2) + t.name + ": " + new string('#', Mathf.RoundToInt(bar.width * 5)));
        }
        SpriteText text = t.GetComponent<SpriteText>();
        // Labels with empty text are left out, so HUD fields not yet filled do not show.
        if (text != null && !string.IsNullOrEmpty(text.Text))
        {
            w.WriteLine(new string(' ', depth * 2) + t.name + ": " + text.Text);
        }
        foreach (Transform child in t)
        {
            print(child, w, depth);
        }
    }
}
