using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's loop: typed lines become held keys, mouse movement, frames, clicks and picks.
/// </summary>
public static class Play
{
    static readonly Dictionary<TextMeshProUGUI, string> shownTexts = new Dictionary<TextMeshProUGUI, string>();

    /// <summary>
    /// "[N] key... mouse:DX,DY" holds the keys for N frames (a bare number waits), "click NAME",
    /// "pick NAME I" or "show". The keys of one line are released before the next.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "show")
        {
            Show();
            return;
        }
        if (words[0] == "click" && words.Length == 2)
        {
            Find<Button>(words[1])?.onClick.Invoke();
            return;
        }
        if (words[0] == "pick" && words.Length == 3 && int.TryParse(words[2], out int option))
        {
            TMP_Dropdown dropdown = Find<TMP_Dropdown>(words[1]);
            if (dropdown != null)
            {
                dropdown.value = option;
            }
            return;
        }
        bool counted = int.TryParse(words[0], out int frames);
        frames = counted ? frames : 1;
        List<KeyCode> keys = new List<KeyCode>();
        Vector2 mouse = Vector2.zero;
        foreach (string word in words.Skip(counted ? 1 : 0))
        {
            string[] delta = word.StartsWith("mouse:") ? word.Substring(6).Split(',') : null;
            if (delta != null && delta.Length == 2
                && float.TryParse(delta[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                && float.TryParse(delta[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy))
            {
                mouse = new Vector2(dx, dy);
            }
            else if (Enum.TryParse(word, out KeyCode key) && !int.TryParse(word, out _))
            {
                keys.Add(key);
            }
            else
            {
                Console.WriteLine("Unknown input: " + word);
                return;
            }
        }
        Input.SetFrame(new KeyCode[0], Vector2.zero);
        for (int i = 0; i < frames; i++)
        {
            Input.SetFrame(keys, mouse);
            Engine.Step();
        }
    }

    /// <summary>
    /// Prints each UI text whose content changed since the last call, named by its object.
    /// </summary>
    public static void PrintChangedTexts()
    {
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsByType<TextMeshProUGUI>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            if (text.text != (shownTexts.TryGetValue(text, out string shown) ? shown : ""))
            {
                Console.WriteLine($"[{text.gameObject.name}] {text.text.TrimEnd('\n').Replace("\n", " | ")}");
            }
            shownTexts[text] = text.text;
        }
    }

    // The stand-in for looking at the screen.
    static void Show()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsSortMode.None))
        {
            Renderer renderer = t.GetComponent<Renderer>();
            TextMeshProUGUI text = t.GetComponent<TextMeshProUGUI>();
            bool drawn = renderer != null ? renderer.enabled : t.GetComponent<Image>() != null || text != null && text.text != "";
            Console.WriteLine($"{t.gameObject.name} at {t.position} rotation {t.rotation.eulerAngles} {(drawn ? "drawn" : "not drawn")}");
        }
        Console.WriteLine($"Cursor: {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
    }

    static T Find<T>(string name) where T : Component
    {
        T found = GameObject.Find(name)?.GetComponent<T>();
        if (found == null)
        {
            Console.WriteLine($"No active {typeof(T).Name} named {name}");
        }
        return found;
    }
}
