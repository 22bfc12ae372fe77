/*
 * Boots the game's scenes for a set time on a freshly reset engine, with PlayerPrefs pointed at a
 * file of its own and console output captured, then offers lookups into the model and screen.
 * Engine, console and environment are process-wide, hence the assembly's disabled test
 * parallelism.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host starts it: the Splash scene, then the Game scene, on the engine
/// stand-in, with its own PlayerPrefs file and its printed output kept in Log.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly StringWriter Log = new StringWriter();
    public readonly string Prefs;
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// True only for a generated path; a passed-in file outlives Dispose so another Play can load
    /// the same save.
    /// </summary>
    readonly bool ownPrefs;

    public Play(string prefs = null, bool resetSaveData = false, double secondsOffline = -1, float seconds = 7f)
    {
        Engine.Reset();
        ownPrefs = prefs == null;
        Prefs = prefs ?? TempPrefs();
        // Set before the scenes start so the game reads and writes this file.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        Console.SetOut(Log);
        Scenes.Start(resetSaveData, secondsOffline);
        Engine.Run(seconds);
    }

    public static string TempPrefs() { return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"); }

    public IdleRpgModel Model { get { return UnityEngine.Object.FindObjectOfType<GameController>().Model; } }
    public Unit Unit(string id) { return Model.Units.First(u => u.Id == id); }
    public Currency Currency(string id) { return Model.Currencies.First(c => c.Id == id); }

    public void KillEnemy() { Currency("damage").Add(Model.CurrentEnemy.StartingHitPoints.Value); }

    public void Click(string path) { Assert.StartsWith("Clicked", Host.Click(path)); }

    /// <summary>
    /// The trailing space keeps a path from matching a longer sibling name.
    /// </summary>
    public bool Visible(string path) { return Host.Screen().Split('\n').Any(l => l.StartsWith(path + " ")); }

    public static string Text(string path)
    {
        var go = Host.Find(path);
        var text = go.GetComponent<UnityEngine.UI.Text>();
        return text != null ? text.text : go.GetComponent<TMPro.TextMeshProUGUI>().text;
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        if (ownPrefs) File.Delete(Prefs);
    }
}
