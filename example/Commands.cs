/*
 * Turns one line of host input into a player's action. Run splits the line into a command word, a
 * first argument and the rest of the line, then either looks a target up by name through Find or
 * parses numbers through Number. It acts on the target and runs one frame, unless the command has
 * already run its own frames or runs none. Find and Number print when they fail, and the command
 * then does nothing. PrintScreen only reads the active UI and renderers and names each one through
 * PathOf and NameOf.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's input commands: each acts as the player's touch, key or typing would, then runs one
/// frame (a drag takes three, wait as many as its seconds); screen prints what would be drawn and runs none.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        // With a limit of three, the third word keeps the rest of the line, inner spaces included,
        // so "type RoomName my room" gives "type", "RoomName" and "my room"; runs of spaces leave
        // no empty words.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // Missing arguments become empty strings, so Find and Number report them instead of
        // failing.
        string arg = words.Length > 1 ? words[1] : "";
        string rest = words.Length > 2 ? words[2] : "";
        float x, y;

        switch (words[0])
        {
            case "click":
                var button = Find<Button>(arg);
                // Find has already printed when nothing was found; a found button that is not
                // interactable, or not active and enabled, is reported and not pressed.
                if (button != null && button.interactable && button.isActiveAndEnabled)
                    button.onClick.Invoke();
                else if (button != null)
                    Console.WriteLine("Button " + arg + " is not interactable");
                break;
            case "drag":
                // The single | evaluates both sides, so each bad number is reported, not just the
                // first.
                if (!Number(arg, out x) | !Number(rest, out y))
                    break;
                // Integer halves: a screen 1025 pixels wide puts the centre at x 512.
                var centre = new Vector3(Screen.width / 2, Screen.height / 2);
                Host.SetMouse(centre, true, true, false);
                Host.Frame();
                // Between the three SetMouse calls only the position and flags change, and a frame
                // follows each one (the last is the frame after the switch), so the gesture spans
                // three frames.
                Host.SetMouse(centre + new Vector3(x, y), false, true, false);
                Host.Frame();
                Host.SetMouse(centre + new Vector3(x, y), false, false, true);
                break;
            case "key":
                KeyCode key;
                // The name must match a KeyCode member exactly, as Escape does; only the key's
                // release is sent.
                if (Enum.TryParse(arg, out key))
                    Host.KeyUp(key);
                else
                    Console.WriteLine("Unknown key: " + arg);
                break;
            case "type":
                var field = Find<InputField>(arg);
                if (field != null)
                {
                    // The text is set first, then onEndEdit gets the same string, as when a player
                    // finishes typing.
                    field.text = rest;
                    field.onEndEdit.Invoke(rest);
                }
                break;
            case "choose":
                var dropdown = Find<Dropdown>(arg);
                if (dropdown != null && Number(rest, out x))
                    dropdown.value = (int)x;
                break;
            case "wait":
                if (Number(arg, out x))
                    Host.RunSeconds(x);
                // Returns, so no frame is added after the seconds that RunSeconds ran.
                return;
            case "screen":
                PrintScreen();
                return;
            default:
                Console.WriteLine("Unknown command: " + line);
                return;
        }
        Host.Frame();
    }

    /// <summary>
    /// Prints, as a renderer walks the scene, each drawn text, image, sprite, button and line of the
    /// objects active in the hierarchy.
    /// </summary>
    static void PrintScreen()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
        // FindObjectsOfType skips inactive objects, so hidden panels print nothing; newlines
        // become " / " to keep each entry on one line.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.enabled && !string.IsNullOrEmpty(text.text))
                Console.WriteLine("  text   " + PathOf(text.transform) + ": " + text.text.Replace("\n", " / "));
        // TextMesh has no enabled flag, so only an empty text leaves it out.
        foreach (var mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            if (!string.IsNullOrEmpty(mesh.text))
                Console.WriteLine("  text   " + PathOf(mesh.transform) + ": " + mesh.text.Replace("\n", " / "));
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>())
            if (image.enabled)
                Console.WriteLine("  image  " + PathOf(image.transform) + ": " + NameOf(image.sprite));
        foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
            if (sprite.enabled)
                Console.WriteLine("  sprite " + PathOf(sprite.transform) + ": " + NameOf(sprite.sprite) + " at " + sprite.transform.position);
        foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>())
            if (button.enabled)
                Console.WriteLine("  button " + PathOf(button.transform) + (button.interactable ? "" : " (not interactable)"));
        // Only the first two points are printed, followed by the material's name.
        foreach (var line in UnityEngine.Object.FindObjectsOfType<LineRenderer>())
            if (line.enabled)
                Console.WriteLine("  line   " + End(line, 0) + " - " + End(line, 1) + " " + NameOf(line.material));
    }

    /// <summary>A line's end in world space: the lines here keep their ends in their own space.</summary>
    static Vector3 End(LineRenderer line, int index)
    {
        // The point is scaled by the world scale and shifted by the position, with no rotation
        // applied: position (1, 2, 0), scale (2, 2, 1) and point (3, 0, 0) give (7, 2, 0).
        return line.transform.position + Vector3.Scale(line.transform.lossyScale, line.GetPosition(index));
    }

    static string PathOf(Transform transform)
    {
        // Joins the names from the root down, as in Canvas/Main/Play.
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }

    static string NameOf(UnityEngine.Object asset)
    {
        // Unity's null check also treats a destroyed object as missing.
        return asset == null ? "(none)" : asset.name;
    }

    /// <summary>The active GameObject of that name with a T on it; otherwise it says so.</summary>
    static T Find<T>(string name) where T : Component
    {
        // GameObject.Find sees only active objects and also accepts a path. A name that MainMenu
        // uses twice, such as Hotseat for both a button and a panel, may resolve to the object
        // without the component, and a path like PlayMode/Hotseat picks the button.
        var go = GameObject.Find(name);
        T component = go != null ? go.GetComponent<T>() : null;
        if (component == null)
            Console.WriteLine("No active " + typeof(T).Name + " named " + name);
        return component;
    }

    static bool Number(string text, out float value)
    {
        // The invariant culture means "1.5" parses and "1,5" does not, whatever the machine's
        // locale.
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return true;
        Console.WriteLine("Not a number: " + text);
        return false;
    }
}
