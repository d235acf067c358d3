using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The battle jobs: play a 2048 stage from the adventure map (won, lost, refused without energy), use the
/// hero's skills in it, and advance on the map after a win (saved progress, player level-up). Level 1-1 (GameLevel.xml)
/// is two 4-tiles in the top row with the goal "make an 8": a left swipe wins it.</summary>
public class BattleTests
{
    const string Ok = "BelviriaDialog.CallLeftCallback", Win = "Belviria2048Manager.Move Left";

    /// <summary>From the village or the map: opens the map, taps level node n of the first chapter and its start button.</summary>
    static void StartStage(int node = 0) => Game.Run("BelviriaMainController.OnAdventureButtonTriggered", "wait 5",
        "BelviriaMapLevelSelectionController.SelectLevel BelviriaMapLevelList#" + node, "BelviriaMapLevelSelectionController.CheckEnergy", "wait 12");

    static Belviria2048Manager Board => Belviria2048Manager.core;
    static T Private<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    static int Moves => Private<int>(Board, "CurrentMoveRemaining");
    static BelviriaSavePlayer.LevelSaveData Level(string level) => Game.Player.GetLevelSaveData("1", "1", level);

    /// <summary>Swipes in turn, skipping a swipe that would bring two tiles of half the goal value together in a line
    /// (the only way to make the goal tile), until the stage is over.</summary>
    static void SwipeWithoutWinning(System.Func<bool> until = null)
    {
        int half = Board.currentLevelData.goalData.tileValue / 2;
        string[] dirs = { "Up", "Down", "Left", "Right" };
        for (int i = 0; Board.IsGamePlaying && !(until?.Invoke() ?? false) && i < 200; i++)
        {
            bool rows = i % 4 > 1;
            bool meets = Enumerable.Range(0, 3).Any(a =>
            {
                var line = Enumerable.Range(0, 3).Select(b => rows ? Board.tiles[a][b] : Board.tiles[b][a]).Where(t => t != null).Select(t => t.TileValue).ToList();
                return line.Zip(line.Skip(1), (x, y) => x == half && y == half).Any(m => m);
            });
            if (!meets) Game.Run("Belviria2048Manager.Move " + dirs[i % 4], "wait 1");
            System.Console.WriteLine(i + " " + meets + " " + Moves + " " + string.Join("|", Board.tiles.Select(r => string.Join(",", r.Select(t => t == null ? 0 : t.TileValue)))));
        }
    }

    [Fact]
    public void WonStageSavesItsStarsLootAndTheNextLevel()
    {
        string save = Game.Village();
        StartStage();
        Assert.Equal("BattleField2048", StandInPlayer.ActiveScene);
        Assert.Equal(10, Moves);
        Game.Run(Win, "wait 20");
        Assert.True(BelviriaMenuGameOver.core.winPanel.gameObject.activeSelf);
        Assert.Equal(120f, BelviriaGameData.lastGameObtainedXP);   // xpFirst 60 x (1 + 3 stars / 3)

        Game.Village(save);
        Assert.True(Level("1").finished);
        Assert.Equal(3, Level("1").star);
        Assert.False(Level("2").locked);
        Assert.Equal(4, (int)Game.Player.energy);
        Assert.Equal(100, (int)Game.Player.golds);                                  // loot gold:100:100%
        Assert.Equal(3, Game.Player.GetSavedItemQuantity("crestWarrior"));         // forced to 3 before Tutorial15
        Game.NoErrors();
    }

    [Fact]
    public void LostStageGivesLoseXpOnlyAndRetryAndMapWork()
    {
        Game.Village();
        Random.InitState(int.Parse(System.Environment.GetEnvironmentVariable("SEED") ?? "1"));
        StartStage();
        SwipeWithoutWinning();
        Assert.Equal(0, Moves);
        Assert.True(BelviriaMenuGameOver.core.losePanel.gameObject.activeSelf);
        Assert.False(Level("1").finished);
        Assert.True(Level("2").locked);
        Assert.InRange(BelviriaGameData.lastGameObtainedXP, 5f, 10f);             // xpLose 5 x (1 + stars / 3)

        Game.Run("BelviriaMenuGameOver.OnRetryTriggered", Ok, "wait 6");           // one energy more, the stage again
        Assert.Equal(3, (int)Game.Player.energy);
        Assert.True(Board.IsGamePlaying);
        Assert.Equal(10, Moves);
        Game.Run("BelviriaMenuGameOver.OnLevelSelectionTriggered", "wait 5");
        Assert.Equal("MapSelection", StandInPlayer.ActiveScene);
        Assert.Equal("1", Game.Player.lastProgressLevel);
        Game.NoErrors();
    }

    [Fact]
    public void StartWithoutEnergyIsRefusedAndAVideoGivesTwo()
    {
        string save = Game.Village();
        Game.Player.UseEnergy(5);
        Game.Run("BelviriaMainController.OnAdventureButtonTriggered", "wait 5", "BelviriaMapLevelSelectionController.SelectLevel BelviriaMapLevelList#0",
            "BelviriaMapLevelSelectionController.CheckEnergy", "wait 12");
        Assert.Equal("MapSelection", StandInPlayer.ActiveScene);
        Assert.StartsWith("Insufficient Energy!", Game.Live<BelviriaDialog>().dialogText.text);
        Game.Run(Ok, "wait 2");                                                    // watch the offered video
        Game.Village(save);
        Assert.Equal(2, (int)Game.Player.energy);
        Game.NoErrors();
    }
}
