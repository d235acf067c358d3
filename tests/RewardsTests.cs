/*
 * These tests drive the game's daily rewards, mailbox, achievements, energy and rewarded ads
 * through Game.Run command strings such as "Type.Method argument", "wait N" and Game.Ok. Most
 * flows take a save from Game.Village(), act on the live menus, then reopen that save with
 * Game.Village(save) to check what was written to disk. Time-based rules are tested without
 * waiting: a saved date is moved back by a given number of seconds, either with Game.Backdate or
 * by rewriting the player's fields and saving them. Static flags such as
 * dailyRewardsHasBeenShowedUp outlive a reload, so the tests reset them where a real restart
 * would.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Daily rewards, achievements, mailbox, energy and rewarded ads. The game reads DateTime.Now for days and
/// timers; a test makes time pass by stamping a saved date earlier, through the game's own save code.</summary>
public class RewardsTests
{
    /// <summary>A save past the tutorials before the daily reward's (their Fungus blocks end with EventFinish; no button
    /// does), restarted as a new process (the once-per-process flag unset): the village opens the menu by itself.</summary>
    static string DayOne()
    {
        // Game.Village() opens a fresh village and returns its save, which is handed back so
        // callers can reopen the same save later.
        var save = Game.Village();
        Game.Run("BelviriaMenuEvents.EventFinish Tutorial02", "BelviriaMenuEvents.EventFinish Tutorial26");
        // The flag is static, so it keeps its value across Game.Village(save); unless it is
        // cleared, the reload below would not open the menu again.
        BelviriaGameData.dailyRewardsHasBeenShowedUp = false;
        // Reopening the saved game stands for the restart, and the menu opens during this call.
        Game.Village(save);
        return save;
    }

    /// <summary>The last reward stamped a day ago, saved as the game saves it.</summary>
    static void DayPasses()
    {
        // One extra minute keeps the stamp past a full day even if a few seconds pass before the
        // game reads the clock. At 10:00:00 on the 5th, the stamp becomes 09:59:00 on the 4th.
        var date = DateTime.Now.AddDays(-1).AddMinutes(-1);
        var player = Game.Player;
        (player.lastRewardYear, player.lastRewardMonth, player.lastRewardDay, player.lastRewardHour, player.lastRewardMinutes, player.lastRewardSeconds) =
            (date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
        // Setting the fields only changes memory, but the next Village(save) reads the file.
        // Saving here is what makes the earlier date visible after the reload.
        player.SaveDailyRewards();
    }

    [Fact]
    public void DailyRewardOpensByItselfSendsTheDaysRewardToTheMailboxAndTheNextOnlyOnALaterDay()
    {
        var save = DayOne();
        // No command opened this menu; Live finds the one the village showed by itself.
        var menu = Game.Live<BelviriaGameDailyRewards>();
        Assert.Equal("Days Attended : 1 Day(s)", menu.dayDetailedInfoText.text);
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", Game.Ok);
        var mail = Assert.Single(Game.Player.mailboxSaveData);
        // The claim only mails the reward. The player's gold stays at 0 until the mail itself is
        // claimed.
        Assert.Equal(("gold", 100, HGC.RewardSource.Daily_Login, 0f), (mail.itemRewardData.id, mail.itemRewardCount, mail.source, (float)Game.Player.golds));
        Assert.False(menu.rewardsItem[1].claimBtn.interactable);   // day 2 counts down to tomorrow
        // The double reward does not claim a day that is already claimed.
        Game.Run("BelviriaGameDailyRewards.DoubleRewardAccepted");
        // The mailbox still holds the single mail of 100, so the double reward added nothing.
        Assert.Equal(new[] { 100 }, Game.Player.mailboxSaveData.Select(m => m.itemRewardCount));
        // This repeats the restart from DayOne, but with the reward stamp a day old, so the
        // calendar moves to day 2.
        DayPasses();
        BelviriaGameData.dailyRewardsHasBeenShowedUp = false;
        Game.Village(save);
        menu = Game.Live<BelviriaGameDailyRewards>();
        Assert.Equal("Days Attended : 2 Day(s)", menu.dayDetailedInfoText.text);
        // The day-1 claim survives the restart and its button stays off, while day 2 opens.
        Assert.True(menu.rewardsItem[1].claimBtn.interactable && Game.Player.dailyRewardData[0].claimed && !menu.rewardsItem[0].claimBtn.interactable);
        // Opening the menu on a new day mails nothing; only a claim does.
        Assert.Single(Game.Player.mailboxSaveData);
        Game.NoErrors();
    }

    [Fact]
    public void MissedDaysStayClaimableDaySevenWaitsForThemThenTheCycleStartsOver()
    {
        DayOne();
        // Each pass is one day. Later days backdate the stamp and reopen the menu with its button.
        // Day N claims item N-1, days 3 and 8 claim nothing, and day 8 leaves the menu open for
        // the checks below.
        for (int day = 1; day <= 8; day++)
        {
            if (day > 1) { DayPasses(); Game.Run("BelviriaMainController.OnDailyRewardsBtnTriggered"); }
            if (day != 3 && day != 8) Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#" + (day - 1), Game.Ok);
            if (day < 8) Game.Run("BelviriaGameDailyRewards.Deactivate");
        }
        // Day 3 was skipped: the calendar stays on day 7, and day 3 can still be claimed.
        Assert.Equal(7, Game.Player.daysAttended);
        Assert.True(Game.Live<BelviriaGameDailyRewards>().rewardsItem[2].claimBtn.interactable);
        // Claiming it on this later day starts the new cycle at once.
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#2", Game.Ok);
        // The late claim of day 3 completes the seven days, so the count restarts at 1 and every
        // claimed mark is cleared.
        Assert.Equal(1, Game.Player.daysAttended);
        Assert.DoesNotContain(Game.Player.dailyRewardData, d => d.claimed);
        // Days 1, 2, 4, 5, 6 and 7 mailed six rewards, and the late day-3 claim adds the seventh.
        Assert.Equal(7, Game.Player.mailboxSaveData.Count);
        Game.NoErrors();
    }

    [Fact]
    public void MailboxListsTheMailAndClaimingOneClaimingAllAndDeletingAreSaved()
    {
        var save = DayOne();
        // Day 1 mails 100 gold, and the menu is closed so the next day can reopen it.
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", Game.Ok, "BelviriaGameDailyRewards.Deactivate");
        DayPasses();
        // Day 2 mails its reward. The mailbox then opens, the first mail is claimed, and the
        // rewards popup is confirmed.
        Game.Run("BelviriaMainController.OnDailyRewardsBtnTriggered", "BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#1", Game.Ok,
            "BelviriaGameDailyRewards.Deactivate", "BelviriaMainController.OnMailBoxBtnTriggered", "BelviriaMailBoxCellView#0.OnClaimButtonClicked", "BelviriaRewardsMenu.OKBtnTriggered");
        var cells = Game.All<BelviriaMailBoxCellView>();
        // Only the first mail has been paid out, which gives the 100 gold.
        Assert.Equal((2, 100f), (cells.Length, (float)Game.Player.golds));
        Assert.Equal(("Claimed", false, true), (cells[0].timeLeftText.text, cells[0].claimButton.interactable, cells[1].claimButton.interactable));
        Assert.Equal("Received 2 Energy from Daily Login Reward", cells[1].descText.text);
        // Deleting the claimed day-1 mail leaves the day-2 mail.
        Game.Run("BelviriaMailBoxCellView#0.OnDeleteButtonClicked", Game.Ok);
        Assert.Single(Game.Player.mailboxSaveData);
        // Energy is read first, so the check after claim-all is relative to this value.
        int energy = (int)Game.Player.energy;
        Game.Run("BelviriaMailBoxMenu.OnClaimAllMailItem", "BelviriaRewardsMenu.OKBtnTriggered", "BelviriaMailBoxMenu.Deactivate");
        Assert.Equal(energy + 2, (int)Game.Player.energy);
        Game.NoErrors();
        Game.Village(save);
        // After the reload, the kept mail is marked claimed and both currencies hold, so all three
        // actions were saved.
        Assert.True(Assert.Single(Game.Player.mailboxSaveData).rewardClaimed);
        Assert.Equal((100f, energy + 2), ((float)Game.Player.golds, (int)Game.Player.energy));
    }

    [Fact]
    public void MailOlderThanAWeekIsExpiredAndGivesNothing()
    {
        var save = DayOne();
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", Game.Ok);
        // The mail's date moves back seven days and 60 s, which is 604,860 s, just over a week.
        Game.Backdate("mailbox_0", ',', 8, 7 * 86400 + 60);   // the date the mail's time left is counted from
        Game.Village(save);
        Game.Run("BelviriaMainController.OnMailBoxBtnTriggered");
        var cell = Game.Live<BelviriaMailBoxCellView>();
        Assert.Equal(("Expired", false), (cell.timeLeftText.text, cell.claimButton.interactable));
        Game.Run("BelviriaMailBoxMenu.OnClaimAllMailItem");
        // The expired mail counts as nothing left to claim, so claim-all answers with the
        // already-claimed message.
        Assert.Equal("You've already claimed all Mail's Rewards.", Game.Dialog);
        Game.Run(Game.Ok, "BelviriaMailBoxCellView#0.OnClaimButtonClicked");
        Assert.Equal("You've already claimed the Rewards.", Game.Dialog);
        // Neither claim path paid out the mail's 100 gold.
        Assert.Equal(0f, (float)Game.Player.golds);
        Game.NoErrors();
    }

    /// <summary>
    /// The helper searches the cells currently shown. First throws if no cell has that id, for
    /// example when the achievement menu is closed.
    /// </summary>
    static BelviriaAchievementCellView Achievement(string id) => Game.All<BelviriaAchievementCellView>().First(c => c.cellData.data.id == id);

    [Fact]
    public void PlacingABuildingCompletesItsAchievementAndClaimingMailsTheRewardAndMovesToTheNextLevel()
    {
        var save = Game.Village();
        // This buys shop item 1 with the granted gold, places it, and opens the achievements. The
        // waits let the timed UI steps finish before each next command.
        Game.Run("BelviriaMainController.GetGold", "BelviriaMainController.OnMarketBtnTriggered", "wait 1", "BelviriaShopCellView#1.OnBuyButtonClicked",
            Game.Ok, "wait 1", "BelviriaMainController.OnPlaceDraggedBuilding", "wait 2", "BelviriaMainController.OnNativeAchievementBtnTriggered");
        var cell = Achievement("acv_bld_deploy");
        Assert.Equal(("1/1", true, true), (cell.progressText.text, cell.claimButton.gameObject.activeSelf, cell.claimButton.interactable));
        // Game.Name gives the command prefix for this particular cell.
        Game.Run(Game.Name(cell) + ".OnClaimButtonClicked", Game.Ok);
        var mail = Assert.Single(Game.Player.mailboxSaveData);
        Assert.Equal(("gold", 100, HGC.RewardSource.Achievement), (mail.itemRewardData.id, mail.itemRewardCount, mail.source));
        cell = Achievement("acv_bld_deploy");
        // After the claim, the same achievement moves to its next level with a target of 3, and
        // its button is hidden until that is met.
        Assert.Equal(("1/3", false), (cell.progressText.text, cell.claimButton.gameObject.activeSelf));
        Game.NoErrors();
        Game.Village(save);
        var achievement = Game.Player.GetAchievementSaveData("acv_bld_deploy");
        // The save holds the new level (incLevel 1) with progress 1, not yet completed or claimed.
        Assert.Equal((1, 1, false, false), (achievement.incLevel, achievement.progress, achievement.completed, achievement.rewardClaimed));
        Assert.Single(Game.Player.mailboxSaveData);
    }

    [Fact]
    public void DailyAchievementsResetAfterADayAndOthersKeepTheirProgress()
    {
        var save = Game.Village();
        // Starting level 0 of the adventure map counts as one daily play.
        Game.Run("BelviriaMainController.GetGold", "BelviriaMainController.OnAdventureButtonTriggered", "wait 6", "BelviriaMapLevelSelectionController.SelectLevel BelviriaMapLevelList#0",
            "BelviriaMapLevelSelectionController.CheckEnergy");
        Assert.Equal(1, Game.Player.GetAchievementSaveData("acv_daily_play").progress);
        // 86400 - 120 is two minutes short of a day, so the reload must keep the progress.
        Game.Backdate("achievement_acv_daily_play", '-', 4, 86400 - 120);   // the date its day is counted from
        Game.Village(save);
        Assert.Equal(1, Game.Player.GetAchievementSaveData("acv_daily_play").progress);
        Game.Run("BelviriaMainController.OnNativeAchievementBtnTriggered", "BelviriaAchievementMenu.OnAchievementTabSelected BelviriaTabListAchievement#1");
        Assert.Equal("1/3", Achievement("acv_daily_play").progressText.text);
        // 86400 + 60 is past a day. The daily achievement resets to 0, while acv_collect_gold,
        // backdated the same way, keeps its completed state and 5000 target.
        Game.Backdate("achievement_acv_daily_play", '-', 4, 86400 + 60);
        Game.Backdate("achievement_acv_collect_gold", '-', 4, 86400 + 60);
        Game.Village(save);
        var gold = Game.Player.GetAchievementSaveData("acv_collect_gold");
        Assert.Equal((0, true, 5000), (Game.Player.GetAchievementSaveData("acv_daily_play").progress, gold.completed, gold.targetProgress));
        Game.NoErrors();
    }

    [Fact]
    public void SpentEnergyComesBackOnePointPerIntervalWhileRunningAndForTheTimeClosed()
    {
        var save = Game.Village();
        // Three points are spent, leaving 2, and 895 s pass without a point returning. With the
        // next wait, at about 905 s, one point comes back, which puts the interval between those
        // two times.
        Game.Run("BelviriaMainController.UseEnergy", "BelviriaMainController.UseEnergy", "BelviriaMainController.UseEnergy", "wait 895");
        Assert.Equal(2, (int)Game.Player.energy);
        Game.Run("wait 10");   // the saved dates count whole seconds
        Assert.Equal(3, (int)Game.Player.energy);
        // Game.Date(1000) is a date 1000 s in the past, saved as the game's own energy date.
        BelviriaSavePref.Save("energyEncryptedDate", Game.Date(1000));   // closed for 1000 s
        Game.Village(save);
        // The 1000 s closed cover one full interval, so 3 becomes 4. The leftover 100 s carry into
        // the running timer.
        Assert.Equal(4, (int)Game.Player.energy);
        Assert.InRange(BelviriaEnergyTimeSync.core.timeSync.timeElapsed, 785f, 801f);   // 900 - 100, then the login's wait
        Game.NoErrors();
    }

    [Fact]
    public void WithNoEnergyTheLevelStartOffersTheAdThatGivesEnergy()
    {
        var save = Game.Village();
        // Five uses empty the starting energy, which the check below confirms as 0.
        Game.Run(Enumerable.Repeat("BelviriaMainController.UseEnergy", 5).ToArray());
        Game.Run("BelviriaMainController.OnAdventureButtonTriggered", "wait 6", "BelviriaMapLevelSelectionController.SelectLevel BelviriaMapLevelList#0",
            "BelviriaMapLevelSelectionController.CheckEnergy");
        Assert.Equal("Insufficient Energy!\nGet Energy by Watching Video?", Game.Dialog);
        // Taking the dialog's right-hand choice grants nothing, so energy stays at 0.
        Game.Run("BelviriaDialog.CallRightCallback");
        Assert.Equal(0, (int)Game.Player.energy);
        // This time the dialog is confirmed with Ok. The ad's reward shows in the rewards menu,
        // energy becomes 2, and the level is not entered, since the scene stays MapSelection.
        Game.Run("BelviriaMapLevelSelectionController.CheckEnergy", Game.Ok);
        Assert.Equal((true, 2), (BelviriaRewardsMenu.core.IsShowing, (int)Game.Player.energy));
        Assert.Equal("MapSelection", UnityEngine.StandInPlayer.ActiveScene);
        Game.NoErrors();
        Game.Village(save);
        // The ad's energy is saved.
        Assert.Equal(2, (int)Game.Player.energy);
    }
}
