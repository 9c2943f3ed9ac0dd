/*
 * Parses one typed line, acts on the scene through EngineHost or a button, and returns the text
 * that Program writes out. tap, click, key and wait end by running one 0.02 s frame, so their
 * effects appear before the next line is read. show, an empty line and an unknown word advance no
 * time.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The typed commands: tap X Y, click NAME, key NAME, wait SECONDS and show. A frame lasts 1/50 s.
/// </summary>
public static class Commands
{
    public const float FrameLength = 0.02f;

    /// <summary>
    /// Runs one command; returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        // Blank or space-only lines give no words, so FirstOrDefault yields null and the null case
        // returns an empty string.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tap":
                EngineHost.Tap(new Vector3(Number(words[1]), Number(words[2]), 0));
                break;
            case "click":
                // Only an interactable button with exactly that object name counts; the first
                // match found is pressed.
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == words[1] && b.interactable);
                if (button == null)
                    return "No active button " + words[1] + "\n";
                button.onClick.Invoke();
                break;
            case "key":
                EngineHost.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // The loop runs one frame fewer than the rounded count because the frame after the
                // switch completes it: wait 1 gives 50 frames, 49 here plus 1 below. wait 0 still
                // runs that one frame.
                for (int frame = (int)Math.Round(Number(words[1]) / FrameLength); frame > 1; frame--)
                    EngineHost.RunFrame(FrameLength);
                break;
            case "show":
                return Show();
            case null:
                return "";
            default:
                return "Commands: tap X Y, click NAME, key NAME, wait SECONDS, show\n";
        }
        EngineHost.RunFrame(FrameLength);
        return "";
    }

    /// <summary>
    /// Each active UI object, indented under its parents, with its text or sprite; buttons that
    /// can't be pressed are marked locked.
    /// </summary>
    static string Show()
    {
        StringBuilder screen = new StringBuilder();
        // Distinct keeps an object with several of these components, such as a Button with an
        // Image, to one line.
        foreach (GameObject ui in Object.FindObjectsOfType<Component>().Where(c => c is Text || c is Image || c is Button)
                                        .Select(c => c.gameObject).Distinct())
        {
            for (Transform parent = ui.transform.parent; parent != null; parent = parent.parent)
                screen.Append("  ");
            screen.Append(ui.name);
            Button button = ui.GetComponent<Button>();
            if (button != null)
                screen.Append(button.interactable ? " [button]" : " [locked]");
            if (ui.GetComponent<Text>() != null)
                screen.Append(": " + ui.GetComponent<Text>().text);
            if (ui.GetComponent<Image>()?.sprite != null)
                screen.Append(" <" + ui.GetComponent<Image>().sprite.name + ">");
            screen.AppendLine();
        }
        return screen.ToString();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
