using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is one static player: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as `dotnet run --project host` does, with its save folder in a fresh temporary folder,
/// and drives it with the host's input lines.</summary>
static class Game
{
    /// <summary>Boots to the title screen; the save folder is new unless one is given (a restart).</summary>
    public static string Boot(string saveFolder = null)
    {
        saveFolder ??= Directory.CreateTempSubdirectory("belviria-").FullName;
        BelviriaHost.Boot(saveFolder, Resources());
        return saveFolder;
    }

    /// <summary>Boots and logs in, as the title screen's button does, and waits until the village runs.</summary>
    public static string Village(string saveFolder = null)
    {
        saveFolder = Boot(saveFolder);
        Run("BelviriaTitleScreenController.RegulerLogin", "wait 6");
        Assert.Equal("Gameplay", StandInPlayer.ActiveScene);
        return saveFolder;
    }

    static string Resources([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "src", "Resources");

    /// <summary>Runs input lines; returns what the last one returned.</summary>
    public static string Run(params string[] lines)
    {
        string last = "";
        foreach (var line in lines) last = BelviriaHost.Execute(line);
        return last;
    }

    public static T Live<T>(int n = 0) where T : Component => (T)BelviriaHost.Find(typeof(T).Name + "#" + n);

    /// <summary>The host's name ("Type#N") of a live component.</summary>
    public static string Name(Component c) => c.GetType().Name + "#" + Array.IndexOf(UnityEngine.Object.FindObjectsOfType(c.GetType()), c);

    public static BelviriaSavePlayer Player => BelviriaUserData.GetSelectedPlayerData();

    /// <summary>The input line of a dialog's left (OK) button.</summary>
    public const string Ok = "BelviriaDialog.CallLeftCallback";

    /// <summary>The text of the dialog on top.</summary>
    public static string Dialog => BelviriaDialogController.core.GetCurrentActiveDialog().dialogText.text;

    public static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

    /// <summary>The host's name ("Type#N") of the first live component that matches, to tap it.</summary>
    public static string Nth<T>(Func<T, bool> match) where T : Component => typeof(T).Name + "#" + Array.FindIndex(All<T>(), x => match(x));

    /// <summary>Puts items (or "gold"/"diamonds") in the save as the game's rewards do, through the save API.</summary>
    public static void Give(params (string id, int count)[] items)
    {
        foreach (var (id, count) in items) Player.GetNewItemData(id, count);
        Player.SaveAllItems(); Player.SaveGold(); Player.SaveDiamond(); Player.Save();
    }

    /// <summary>The time that many seconds ago as the game writes dates (Y:M:D:h:m:s, local time from DateTime.Now).</summary>
    public static string Date(double secondsAgo)
    {
        var date = DateTime.Now.AddSeconds(-secondsAgo);
        return date.Year + ":" + date.Month + ":" + date.Day + ":" + date.Hour + ":" + date.Minute + ":" + date.Second;
    }

    /// <summary>Stamps the date in field `field` of the saved record `key` (fields split by `separator`) that many seconds
    /// ago, through the game's save code: a restart then finds that much time gone by.</summary>
    public static void Backdate(string key, char separator, int field, double secondsAgo)
    {
        var fields = BelviriaSavePref.LoadString(key).Split(separator);
        fields[field] = Date(secondsAgo);
        BelviriaSavePref.Save(key, string.Join(separator, fields));
    }

    /// <summary>What the game printed (Debug.Log, OpenURL, the service stand-ins) while it ran.</summary>
    public static string Printed(Action run)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { run(); } finally { Console.SetOut(old); }
        return writer.ToString();
    }
    public static string Printed(params string[] lines) => Printed(() => Run(lines));

    /// <summary>No game callback threw since the boot.</summary>
    public static void NoErrors() => Assert.Empty(StandInPlayer.LoggedExceptions);
}
