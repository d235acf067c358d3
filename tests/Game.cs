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

    /// <summary>No game callback threw since the boot.</summary>
    public static void NoErrors() => Assert.Empty(StandInPlayer.LoggedExceptions);
}
