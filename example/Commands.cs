using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's input commands: each acts as the player's touch, key or typing would, then runs one
/// frame (a drag takes three, wait as many as its seconds).
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string arg = words.Length > 1 ? words[1] : "";
        string rest = words.Length > 2 ? words[2] : "";
        float x, y;

        switch (words[0])
        {
            case "click":
                var button = Find<Button>(arg);
                if (button != null && button.interactable && button.isActiveAndEnabled)
                    button.onClick.Invoke();
                else if (button != null)
                    Console.WriteLine("Button " + arg + " is not interactable");
                break;
            case "drag":
                if (!Number(arg, out x) | !Number(rest, out y))
                    break;
                var centre = new Vector3(Screen.width / 2, Screen.height / 2);
                Host.SetMouse(centre, true, true, false);
                Host.Frame();
                Host.SetMouse(centre + new Vector3(x, y), false, true, false);
                Host.Frame();
                Host.SetMouse(centre + new Vector3(x, y), false, false, true);
                break;
            case "key":
                KeyCode key;
                if (Enum.TryParse(arg, out key))
                    Host.KeyUp(key);
                else
                    Console.WriteLine("Unknown key: " + arg);
                break;
            case "type":
                var field = Find<InputField>(arg);
                if (field != null)
                {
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
                return;
            default:
                Console.WriteLine("Unknown command: " + line);
                return;
        }
        Host.Frame();
    }

    /// <summary>The active GameObject of that name with a T on it; otherwise it says so.</summary>
    static T Find<T>(string name) where T : Component
    {
        var go = GameObject.Find(name);
        T component = go != null ? go.GetComponent<T>() : null;
        if (component == null)
            Console.WriteLine("No active " + typeof(T).Name + " named " + name);
        return component;
    }

    static bool Number(string text, out float value)
    {
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return true;
        Console.WriteLine("Not a number: " + text);
        return false;
    }
}
