using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The battle jobs: play a 2048 stage from the adventure map (won, lost, refused without energy), use the
/// hero's skills in it, and advance on the map after a win (saved progress, player level-up). Level 1-1 (GameLevel.xml)
/// is two 4-tiles in the top row with the goal "make an 8": a left swipe wins it; level 1-2 is the same with 8s and 16.</summary>
public class BattleTests
{
    const string Win = "swipe Left", Skill = "press BelviriaSkill2048Manager.skillBtn";

    static void Map() => Game.Run("BelviriaMainController.OnAdventureButtonTriggered", "wait 5");
    /// <summary>On the map: presses level node n of the first chapter, then the start button (the panel's, not in the views).</summary>
    static void Play(int node) => Game.Run("press BelviriaMapLevelList#" + node, "BelviriaMapLevelSelectionController.CheckEnergy", "wait 12");

    static Belviria2048Manager Board => Belviria2048Manager.core;
    static T Private<T>(object owner, string field) => (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    static int Moves => Private<int>(Board, "CurrentMoveRemaining");
    static BelviriaSavePlayer.LevelSaveData Level(string level) => Game.Player.GetLevelSaveData("1", "1", level);

    /// <summary>Swipes in turn, skipping a swipe that would bring two tiles of half the goal value together in a line
    /// (the only way to make the goal tile), until the stage is over or `until` holds.</summary>
    static void SwipeWithoutWinning(System.Func<bool> until = null)
    {
        int half = Board.currentLevelData.goalData.tileValue / 2;
        string[] directions = { "Up", "Down", "Left", "Right" };
        for (int i = 0; Board.IsGamePlaying && !(until?.Invoke() ?? false) && i < 200; i++)
        {
            bool rows = i % 4 > 1;
            bool meets = Enumerable.Range(0, 3).Any(a =>
            {
                var line = Enumerable.Range(0, 3).Select(b => rows ? Board.tiles[a][b] : Board.tiles[b][a]).Where(t => t != null).Select(t => t.TileValue).ToList();
                return line.Zip(line.Skip(1), (x, y) => x == half && y == half).Any(m => m);
            });
            if (!meets) Game.Run("swipe " + directions[i % 4], "wait 1");
        }
    }

    [Fact]
    public void WonStageSavesItsStarsLootAndTheNextLevel()
    {
        string save = Game.Village();
        Map();
        Assert.Equal("not interactable", Game.Run("press BelviriaMapLevelList#1"));   // locked until 1-1 is cleared
        Play(0);
        Assert.Equal("BattleField2048", StandInPlayer.ActiveScene);
        Assert.Equal(10, Moves);
        Game.Run(Win, "wait 20");
        Assert.Equal(HGC.GameEndType.SOLVED, Private<HGC.GameEndType>(BelviriaMenuGameOver.core, "gameOverType"));
        Assert.Equal(120f, BelviriaGameData.lastGameObtainedXP);   // xpFirst 60 x (1 + 3 stars / 3)
        (int moves, int score) = (Moves, Board.currentScore);
        Game.Run("swipe Right", "wait 2");                          // the board takes no swipe after the win
        Assert.Equal((moves, score), (Moves, Board.currentScore));

        Game.Village(save);
        Assert.True(Level("1").finished);
        Assert.Equal((3, score), (Level("1").star, Level("1").score));
        Assert.False(Level("2").locked);
        Assert.Equal(4, (int)Game.Player.energy);
        Assert.Equal(100, (int)Game.Player.golds);                                  // loot gold:100:100%
        Assert.Equal(3, Game.Player.GetSavedItemQuantity("crestWarrior"));         // forced to 3 before Tutorial15
        Game.NoErrors();
    }

    [Fact]
    public void LostStageSavesNoClearGivesLoseXpAndRetrySpendsEnergy()
    {
        Game.Village();
        Map();
        Play(0);
        Game.Run(Win, "wait 20", "press BelviriaMenuGameOver.levelSelectionBtn", "wait 5");
        Random.InitState(4);                                                       // spawns with which the swipes below lose
        Play(1);
        Assert.Equal("not interactable", Game.Run(Skill));                         // skills are locked until their tutorial
        Assert.Equal(10, Moves);
        SwipeWithoutWinning();
        Game.Run("wait 1");
        Assert.Equal(HGC.GameEndType.OUT_OF_MOVES, Private<HGC.GameEndType>(BelviriaMenuGameOver.core, "gameOverType"));
        Assert.Equal("not interactable", Game.Run("press BelviriaMenuGameOver.nextBtn"));   // only the lose rows show
        Assert.False(Level("2").finished);
        Assert.True(Level("3").locked);
        Assert.Equal(130f, BelviriaGameData.lastGameObtainedXP);                   // + xpLose 5 x (1 + 3 stars / 3)

        Game.Run("press BelviriaMenuGameOver.loseRetryBtn", Game.Ok, "wait 15");           // one energy more, the stage again
        Assert.Equal(2, (int)Game.Player.energy);
        Assert.True(Board.IsGamePlaying);
        Assert.Equal(10, Moves);
        Game.NoErrors();
    }

    [Fact]
    public void ActiveSkillChargesFromMergesAndAddsMovesAndPassiveAddsGold()
    {
        Game.Village();
        Game.Run("BelviriaMenuEvents.EventFinish TutorialSkill", "BelviriaMenuEvents.EventFinish Tutorial13_2");   // what the skill tutorials' flowcharts call
        Map();
        Play(0);
        Game.Run(Win, "wait 20");
        Assert.Equal(110, (int)Game.Player.golds);                                  // passive gold bonus 10 % after the win
        Game.Run("press BelviriaMenuGameOver.levelSelectionBtn", "wait 5");
        Random.InitState(35);                                                      // spawns with which the swipes below charge the skill
        Play(1);
        Assert.Equal("not interactable", Game.Run(Skill));                         // the bar is empty
        var skills = Game.Live<BelviriaSkill2048Manager>();
        int chargedAt = -1;                                                        // Second Wind: 0.25 a merge; the next merge once charged
        string printed = Game.Printed(() => SwipeWithoutWinning(() => Private<float>(skills, "curChargeAmount") >= 1f
            && Board.currentScore > (chargedAt < 0 ? chargedAt = Board.currentScore : chargedAt)));
        Assert.Single(printed.Split('\n'), l => l == "Fungus: ExecuteBlock Tutorial14");   // the charged event, once
        Assert.True(Board.IsGamePlaying);
        int moves = Moves;
        Game.Run(Skill, "wait 3");
        Assert.Equal(moves + 2, Moves);                                            // level 1 adds 2 moves
        Assert.Equal(0f, Private<float>(skills, "curChargeAmount"));
        Game.NoErrors();
    }

    [Fact]
    public void WinThenNextSavesMapProgressAndLevelsThePlayerUp()
    {
        string save = Game.Village();
        Map();
        Play(0);
        Game.Run(Win, "wait 20", "press BelviriaMenuGameOver.nextBtn", "wait 15");
        Assert.Equal("2", Game.Live<BelviriaLevelUpMenu>().levelText.text);

        Game.Village(save);
        Assert.Equal("2", Game.Player.lastProgressLevel);
        Assert.Equal(2, (int)Game.Player.level);
        Assert.Equal(15, (int)Game.Player.exp);                                     // 120 XP - 105 for level 2
        Assert.Equal(300, (int)Game.Player.golds);                                  // 100 loot + 200 level-up reward
        Assert.Equal(4, (int)Game.Player.diamonds);                                 // 2 + 2 level-up reward

        Map();                                                                     // a cleared level again: repeat XP, no advance
        Play(0);
        Game.Run(Win, "wait 20");
        Assert.Equal(40f, BelviriaGameData.lastGameObtainedXP);                    // xpRepeat 20 x (1 + 3 stars / 3)
        Game.Run("press BelviriaMenuGameOver.nextBtn", "wait 15");
        Assert.Equal("2", Game.Player.lastProgressLevel);
        Assert.Equal(2, (int)Game.Player.level);
        Game.NoErrors();
    }

    [Fact]
    public void EquippedPassivesAddMovesBeforeTheGameAndShuffleTheStuckBoard()
    {
        Game.Village();
        Game.Run("BelviriaMenuEvents.EventFinish TutorialSkill");
        Game.Player.GetNewItemData("sword_flame", 1);                              // as loot puts it in the bag
        Game.Run("BelviriaMainController.OnHeroesBtnTriggered", "BelviriaHeroItem#0.OnItemClicked", "BelviriaHeroItemList#0.OnItemClicked",
            "BelviriaItem#0.OnItemClicked", "BelviriaInventoryItemInfoMenu.OnEquipItem");   // the warrior's weapon slot
        Map();
        Random.InitState(27);                                                      // spawns with which the swipes below get stuck
        Play(0);
        Game.Run("wait 2");                                                        // the PreGame banner, then its moves
        Assert.Equal(13, Moves);                                                   // Quick Start: 10 + 3
        var skills = Game.Live<BelviriaSkill2048Manager>();
        SwipeWithoutWinning(() => skills.IsPassiveSkillInitializing);
        string Tiles() => string.Join(",", Board.tiles.SelectMany(r => r).Select(t => t?.TileValue ?? 0));
        string stuck = Tiles();
        Assert.False(Board.IsThereAnyTileThatCanMove());                           // a full board of 2s and 4s, none side by side
        Game.Run("wait 3");                                                        // the GameStuck banner, then Flame Shuffle
        Assert.NotEqual(stuck, Tiles());
        Assert.Equal(stuck.Split(',').Order(), Tiles().Split(',').Order());
        Assert.True(Board.IsGamePlaying && Board.IsThereAnyTileThatCanMove());
        Game.NoErrors();
    }
}
