/*
 * Registers the menu and game scene builders with Host, in that order, then starts Host and runs
 * one frame. After that, each command line is acted out on the live objects. Run splits the line
 * on spaces, takes the first word as the command and joins the rest back into its argument. Button
 * commands find their target by name among active, enabled components, and timed commands advance
 * Host by the given number of seconds.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// The Unity player's part: opens the first scene and turns typed lines into the user's taps,
/// drags and waits.
/// </summary>
public static class Commands
{
    public static void Open()
    {
        // Clearing first keeps a second Open from adding the builders twice; the adds put the menu
        // builder first and the game builder second.
        Host.Scenes.Clear();
        Host.Scenes.Add(MenuScene.Build);
        Host.Scenes.Add(GameScene.Build);
        Host.Start();
        Host.Frame();
    }

    public static void Run(string line)
    {
        // Repeated spaces give no empty words, so "click  Pause" still names Pause; rest rejoins
        // the words after the command with single spaces.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "click":
                // Only an active, enabled button can match, so of the several buttons named Home
                // only those on a shown panel are candidates; a found button that isn't
                // interactable is silently skipped.
                Button button = Active<Button>(rest);
                if (button == null)
                    Console.WriteLine("no button " + rest);
                else if (button.IsInteractable())
                    button.onClick.Invoke();
                break;
            case "hold":
                // The last word is the time and every word between it and the command is the name:
                // "hold Shoot 2" presses Shoot, lets 2 seconds run, then releases it.
                PressButton press = Active<PressButton>(string.Join(" ", words.Skip(1).Take(words.Length - 2)));
                if (press == null)
                    Console.WriteLine("no such button: " + line);
                else
                {
                    press.onDown.Invoke();
                    Host.Run(Seconds(words.Last()));
                    press.onUp.Invoke();
                }
                break;
            case "wait":
                Host.Run(Seconds(rest));
                break;
            case "aim":
                Aim(rest);
                break;
            case "scroll":
                // int.Parse throws on a non-integer; the sign gives the direction and the size the
                // count, so "scroll -3" gives three steps of -0.1, each followed by half a second,
                // and 0 does nothing.
                int turns = int.Parse(rest, CultureInfo.InvariantCulture);
                for (int i = 0; i < Math.Abs(turns); i++)
                {
                    Host.SetAxis("Mouse ScrollWheel", Math.Sign(turns) * 0.1f);
                    Host.Run(0.5f);
                }
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown: " + line + " (click, hold, wait, aim, scroll, show)");
                break;
        }
    }

    static float Seconds(string text)
    {
        // The invariant culture keeps "1.5" meaning one and a half whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static T Active<T>(string name) where T : Component
    {
        // FindObjectsOfType skips inactive objects; components that aren't Behaviours, such as
        // Transform, pass without the enabled test.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && (!(c is Behaviour b) || b.enabled));
    }

    // A drag that turns the view to the object, while the controller lets the player look.
    static void Aim(string name)
    {
        Transform target = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);
        FirstPersonController fps = UnityEngine.Object.FindObjectsOfType<FirstPersonController>().FirstOrDefault();
        if (target == null)
            Console.WriteLine("nothing named " + name);
        else if (fps == null || !fps.Look(target.position))
            Console.WriteLine("the view can't be turned now");
    }

    static void Show()
    {
        Transform[] shown = UnityEngine.Object.FindObjectsOfType<Transform>();
        Console.WriteLine("panels: " + string.Join(", ", shown.Where(t => t.name.EndsWith("Panel")).Select(t => t.name)));
        Console.WriteLine("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>()
            .Where(b => b.enabled && b.IsInteractable()).Select(b => b.name)));
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            if (text.enabled && text.text != "")
                Console.WriteLine("text " + text.name + ": " + text.text);
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            // Fill images print even when disabled, with at most two decimals: 0.333 shows as 0.33
            // and 1 as 1.
            if (image.name.Contains("Fill"))
                Console.WriteLine("fill " + image.name + ": " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            if (image.sprite != null)
                Console.WriteLine("image " + image.name + ": " + image.sprite.name);
        }
        string[] crosshair = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.name.StartsWith("Crosshair")).Select(i => i.name).ToArray();
        if (crosshair.Length > 0)
            Console.WriteLine("crosshair: " + string.Join(", ", crosshair));
    }
}
