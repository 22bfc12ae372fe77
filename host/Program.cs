// The start: runs the game as the Unity player would, on the engine stand-in, and takes typed
// commands from standard input in place of a screen, a mouse and a keyboard:
//   wait SECONDS      runs that much game time (60 frames a second)
//   click PATH        presses the button or toggle at that object path, when it is interactable
//   type PATH TEXT    fills the input field at that path
//   screen            prints every visible text, bar, image and button state, and where a moved
//                     panel stands, by path
//   quit              quits (so does the end of the input)
// Options: --reset sets GameController.ResetSaveData; --offline SECONDS sets SecondsOfflineOverride.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        int offline = Array.IndexOf(args, "--offline");
        Scenes.Start(args.Contains("--reset"), offline >= 0 ? double.Parse(args[offline + 1], CultureInfo.InvariantCulture) : -1);
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line)) { }
        Engine.Quit();
    }
}

public static class Host
{
    /// <summary>Carries out one typed command; false when it is quit.</summary>
    public static bool Command(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "": break;
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "click": Console.WriteLine(Click(words[1])); break;
            case "type": Console.WriteLine(Type(words[1], words.Length > 2 ? words[2] : "")); break;
            case "screen": Console.Write(Screen()); break;
            case "quit": return false;
            default: Console.WriteLine("Commands: wait SECONDS, click PATH, type PATH TEXT, screen, quit"); break;
        }
        return true;
    }

    public static string Click(string path)
    {
        var target = Find(path);
        var button = target == null || !target.activeInHierarchy ? null : target.GetComponent<Selectable>();
        if (button == null) return "Nothing to click at " + path;
        if (!Interactable(button)) return path + " is not interactable";
        if (button is Toggle) ((Toggle)button).isOn = !((Toggle)button).isOn;
        else ((Button)button).onClick.Invoke();
        return "Clicked " + path;
    }

    public static string Type(string path, string text)
    {
        var target = Find(path);
        var field = target == null ? null : target.GetComponent<InputField>();
        if (field == null) return "No input field at " + path;
        field.text = text;
        return "Typed into " + path;
    }

    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var t in Roots().SelectMany(Tree).Where(t => t.gameObject.activeInHierarchy && Visible(t)))
        {
            var state = new List<string>();
            var text = t.GetComponent<Text>();
            var textMesh = t.GetComponent<TextMeshProUGUI>();
            if (text != null && text.enabled && text.text != "") state.Add("\"" + text.text + "\"");
            if (textMesh != null && textMesh.text != "") state.Add("\"" + textMesh.text.Replace("\n", " ") + "\"");
            var image = t.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                if (image.sprite != null) state.Add("image " + image.sprite.name);
                if (image.fillAmount < 1f) state.Add(string.Format(CultureInfo.InvariantCulture, "fill {0:0.00}", image.fillAmount));
                if (!image.color.Equals(Color.white)) state.Add("colour " + image.color);
            }
            var slider = t.GetComponent<Slider>();
            if (slider != null) state.Add(string.Format(CultureInfo.InvariantCulture, "bar {0:0.00}", slider.value / slider.maxValue));
            var selectable = t.GetComponent<Selectable>();
            if (selectable is Button) state.Add(Interactable(selectable) ? "button" : "button, disabled");
            if (selectable is Toggle) state.Add(((Toggle)selectable).isOn ? "toggle on" : "toggle off");
            if (selectable is InputField) state.Add("input \"" + ((InputField)selectable).text + "\"");
            var rect = t as RectTransform;
            if (rect != null && !rect.anchoredPosition.Equals(Vector2.zero)) state.Add("at " + rect.anchoredPosition);
            if (state.Count > 0) screen.AppendLine(Path(t) + " " + string.Join(", ", state));
        }
        return screen.ToString();
    }

    public static GameObject Find(string path)
    {
        var found = Roots().SelectMany(Tree).FirstOrDefault(t => Path(t) == path);
        return found == null ? null : found.gameObject;
    }

    static IEnumerable<Transform> Roots() { return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null); }

    static IEnumerable<Transform> Tree(Transform t) { return new[] { t }.Concat(t.Cast<Transform>().SelectMany(Tree)); }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    static IEnumerable<CanvasGroup> Groups(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null) yield return group;
        }
    }

    static bool Visible(Transform t) { return Groups(t).All(g => g.alpha > 0f); }

    static bool Interactable(Selectable s) { return s.interactable && Groups(s.transform).All(g => g.interactable && g.blocksRaycasts); }
}
