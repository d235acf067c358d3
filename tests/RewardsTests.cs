using System;
using System.Linq;
using Xunit;

/// <summary>Daily rewards, achievements, mailbox, energy and rewarded ads. The game reads DateTime.Now for days and
/// timers; a test makes time pass by stamping a saved date earlier, through the game's own save code.</summary>
public class RewardsTests
{
    static BelviriaSavePlayer P => Game.Player;
    static T[] All<T>() where T : UnityEngine.Component => UnityEngine.Object.FindObjectsOfType<T>();
    static string Dialog => BelviriaDialogController.core.activeDialogs.Last().dialogText.text;
    static string Date(double secondsAgo) { var d = DateTime.Now.AddSeconds(-secondsAgo); return d.Year + ":" + d.Month + ":" + d.Day + ":" + d.Hour + ":" + d.Minute + ":" + d.Second; }

    /// <summary>A save past the tutorials before the daily reward's (their Fungus blocks end with EventFinish; no button
    /// does), restarted as a new process (the once-per-process flag unset): the village opens the menu by itself.</summary>
    static string DayOne()
    {
        var save = Game.Village();
        Game.Run("BelviriaMenuEvents.EventFinish Tutorial02", "BelviriaMenuEvents.EventFinish Tutorial26");
        BelviriaGameData.dailyRewardsHasBeenShowedUp = false;
        Game.Village(save);
        return save;
    }

    /// <summary>The last reward stamped a day ago, saved as the game saves it.</summary>
    static void DayPasses()
    {
        var d = DateTime.Now.AddDays(-1).AddMinutes(-1);
        (P.lastRewardYear, P.lastRewardMonth, P.lastRewardDay, P.lastRewardHour, P.lastRewardMinutes, P.lastRewardSeconds) = (d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
        P.SaveDailyRewards();
    }

    [Fact]
    public void DailyRewardOpensByItselfSendsTheDaysRewardToTheMailboxAndTheNextOnlyOnALaterDay()
    {
        var save = DayOne();
        var menu = Game.Live<BelviriaGameDailyRewards>();
        Assert.Equal("Days Attended : 1 Day(s)", menu.dayDetailedInfoText.text);
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", "BelviriaDialog.CallLeftCallback");
        var mail = Assert.Single(P.mailboxSaveData);
        Assert.Equal(("gold", 100, HGC.RewardSource.Daily_Login, 0f), (mail.itemRewardData.id, mail.itemRewardCount, mail.source, (float)P.golds));
        Assert.False(menu.rewardsItem[1].claimBtn.interactable);   // day 2 counts down to tomorrow
        // The double reward plays the ad and claims the selected day again; the x2 is computed but not sent.
        Game.Run("BelviriaGameDailyRewards.DoubleRewardAccepted", "BelviriaDialog.CallLeftCallback");
        Assert.Equal(new[] { 100, 100 }, P.mailboxSaveData.Select(m => m.itemRewardCount));
        DayPasses();
        BelviriaGameData.dailyRewardsHasBeenShowedUp = false;
        Game.Village(save);
        menu = Game.Live<BelviriaGameDailyRewards>();
        Assert.Equal("Days Attended : 2 Day(s)", menu.dayDetailedInfoText.text);
        Assert.True(menu.rewardsItem[1].claimBtn.interactable && P.dailyRewardData[0].claimed && !menu.rewardsItem[0].claimBtn.interactable);
        Assert.Equal(2, P.mailboxSaveData.Count);
        Game.NoErrors();
    }

    [Fact]
    public void MissedDaysStayClaimableDaySevenWaitsForThemThenTheCycleStartsOver()
    {
        DayOne();
        for (int day = 1; day <= 8; day++)
        {
            if (day > 1) { DayPasses(); Game.Run("BelviriaMainController.OnDailyRewardsBtnTriggered"); }
            if (day != 3 && day != 8) Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#" + (day - 1), "BelviriaDialog.CallLeftCallback");
            if (day < 8) Game.Run("BelviriaGameDailyRewards.Deactivate");
        }
        // Day 3 was skipped: the calendar stays on day 7, and day 3 can still be claimed.
        Assert.Equal(7, P.daysAttended);
        Assert.True(Game.Live<BelviriaGameDailyRewards>().rewardsItem[2].claimBtn.interactable);
        // Claiming it on this later day starts the new cycle at once.
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#2", "BelviriaDialog.CallLeftCallback");
        Assert.Equal(1, P.daysAttended);
        Assert.DoesNotContain(P.dailyRewardData, d => d.claimed);
        Assert.Equal(7, P.mailboxSaveData.Count);
        Game.NoErrors();
    }

    [Fact]
    public void MailboxListsTheMailAndClaimingOneClaimingAllAndDeletingAreSaved()
    {
        var save = DayOne();
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", "BelviriaDialog.CallLeftCallback",
            "BelviriaGameDailyRewards.DoubleRewardAccepted", "BelviriaDialog.CallLeftCallback", "BelviriaGameDailyRewards.Deactivate",
            "BelviriaMainController.OnMailBoxBtnTriggered", "BelviriaMailBoxCellView#0.OnClaimButtonClicked", "BelviriaRewardsMenu.OKBtnTriggered");
        var cells = All<BelviriaMailBoxCellView>();
        Assert.Equal((2, 100f), (cells.Length, (float)P.golds));
        Assert.Equal(("Claimed", false, true), (cells[0].timeLeftText.text, cells[0].claimButton.interactable, cells[1].claimButton.interactable));
        Assert.Equal("Received 100 Gold from Daily Login Reward", cells[1].descText.text);
        Game.Run("BelviriaMailBoxCellView#0.OnDeleteButtonClicked", "BelviriaDialog.CallLeftCallback");
        Assert.Single(P.mailboxSaveData);
        Game.Run("BelviriaMailBoxMenu.OnClaimAllMailItem", "BelviriaRewardsMenu.OKBtnTriggered", "BelviriaMailBoxMenu.Deactivate");
        Assert.Equal(200f, (float)P.golds);
        Game.NoErrors();
        Game.Village(save);
        Assert.True(Assert.Single(P.mailboxSaveData).rewardClaimed);
        Assert.Equal(200f, (float)P.golds);
    }

    [Fact]
    public void MailOlderThanAWeekIsExpiredAndGivesNothing()
    {
        var save = DayOne();
        Game.Run("BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", "BelviriaDialog.CallLeftCallback");
        var saved = BelviriaSavePref.LoadString("mailbox_0").Split(',');
        saved[8] = Date(7 * 86400 + 60);   // the date the mail's time left is counted from
        BelviriaSavePref.Save("mailbox_0", string.Join(",", saved));
        Game.Village(save);
        Game.Run("BelviriaMainController.OnMailBoxBtnTriggered");
        var cell = Game.Live<BelviriaMailBoxCellView>();
        Assert.Equal(("Expired", false), (cell.timeLeftText.text, cell.claimButton.interactable));
        Game.Run("BelviriaMailBoxMenu.OnClaimAllMailItem");
        Assert.Equal("You've already claimed all Mail's Rewards.", Dialog);
        Game.Run("BelviriaDialog.CallLeftCallback", "BelviriaMailBoxCellView#0.OnClaimButtonClicked");
        Assert.Equal("You've already claimed the Rewards.", Dialog);
        Assert.Equal(0f, (float)P.golds);
        Game.NoErrors();
    }

    static int CellOf(string achievement) => Array.FindIndex(All<BelviriaAchievementCellView>(), c => c.cellData.data.id == achievement);

    [Fact]
    public void PlacingABuildingCompletesItsAchievementAndClaimingMailsTheRewardAndMovesToTheNextLevel()
    {
        var save = Game.Village();
        Game.Run("BelviriaMainController.GetGold", "BelviriaMainController.OnMarketBtnTriggered", "wait 1", "BelviriaShopCellView#1.OnBuyButtonClicked",
            "BelviriaDialog.CallLeftCallback", "wait 1", "BelviriaMainController.OnPlaceDraggedBuilding", "wait 2", "BelviriaMainController.OnNativeAchievementBtnTriggered");
        var cell = All<BelviriaAchievementCellView>()[CellOf("acv_bld_deploy")];
        Assert.Equal(("1/1", true, true), (cell.progressText.text, cell.claimButton.gameObject.activeSelf, cell.claimButton.interactable));
        Game.Run("BelviriaAchievementCellView#" + CellOf("acv_bld_deploy") + ".OnClaimButtonClicked", "BelviriaDialog.CallLeftCallback");
        var mail = Assert.Single(P.mailboxSaveData);
        Assert.Equal(("gold", 100, HGC.RewardSource.Achievement), (mail.itemRewardData.id, mail.itemRewardCount, mail.source));
        cell = All<BelviriaAchievementCellView>()[CellOf("acv_bld_deploy")];
        Assert.Equal(("1/3", false), (cell.progressText.text, cell.claimButton.gameObject.activeSelf));
        Game.NoErrors();
        Game.Village(save);
        var a = P.GetAchievementSaveData("acv_bld_deploy");
        Assert.Equal((1, 1, false, false), (a.incLevel, a.progress, a.completed, a.rewardClaimed));
        Assert.Single(P.mailboxSaveData);
    }

    /// <summary>The achievement's saved date (what its day is counted from) stamped the given time ago.</summary>
    static void AchievementDated(string id, double secondsAgo)
    {
        var saved = BelviriaSavePref.LoadString("achievement_" + id).Split('-');
        saved[4] = Date(secondsAgo);
        BelviriaSavePref.Save("achievement_" + id, string.Join("-", saved));
    }

    [Fact]
    public void DailyAchievementsResetAfterADayAndOthersKeepTheirProgress()
    {
        var save = Game.Village();
        Game.Run("BelviriaMainController.GetGold", "BelviriaMainController.OnAdventureButtonTriggered", "wait 6", "BelviriaMapLevelSelectionController.SelectLevel BelviriaMapLevelList#0",
            "BelviriaMapLevelSelectionController.CheckEnergy");
        Assert.Equal(1, P.GetAchievementSaveData("acv_daily_play").progress);
        AchievementDated("acv_daily_play", 86400 - 120);
        Game.Village(save);
        Assert.Equal(1, P.GetAchievementSaveData("acv_daily_play").progress);
        Game.Run("BelviriaMainController.OnNativeAchievementBtnTriggered", "BelviriaAchievementMenu.OnAchievementTabSelected BelviriaTabListAchievement#1");
        Assert.Equal("1/3", All<BelviriaAchievementCellView>()[CellOf("acv_daily_play")].progressText.text);
        AchievementDated("acv_daily_play", 86400 + 60);
        AchievementDated("acv_collect_gold", 86400 + 60);
        Game.Village(save);
        var gold = P.GetAchievementSaveData("acv_collect_gold");
        Assert.Equal((0, true, 5000), (P.GetAchievementSaveData("acv_daily_play").progress, gold.completed, gold.targetProgress));
        Game.NoErrors();
    }

    [Fact]
    public void SpentEnergyComesBackOnePointPerIntervalWhileRunningAndForTheTimeClosed()
    {
        var save = Game.Village();
        Game.Run("BelviriaMainController.UseEnergy", "BelviriaMainController.UseEnergy", "BelviriaMainController.UseEnergy", "wait 895");
        Assert.Equal(2, (int)P.energy);
        Game.Run("wait 10");   // the saved dates count whole seconds
        Assert.Equal(3, (int)P.energy);
        BelviriaSavePref.Save("energyEncryptedDate", Date(1000));   // closed for 1000 s
        Game.Village(save);
        Assert.Equal(4, (int)P.energy);
        Assert.InRange(BelviriaEnergyTimeSync.core.timeSync.timeElapsed, 785f, 801f);   // 900 - 100, then the login's wait
        Game.NoErrors();
    }

    [Fact]
    public void WithNoEnergyTheLevelStartOffersTheAdThatGivesEnergy()
    {
        var save = Game.Village();
        Game.Run(Enumerable.Repeat("BelviriaMainController.UseEnergy", 5).ToArray());
        Game.Run("BelviriaMainController.OnAdventureButtonTriggered", "wait 6", "BelviriaMapLevelSelectionController.SelectLevel BelviriaMapLevelList#0",
            "BelviriaMapLevelSelectionController.CheckEnergy");
        Assert.Equal("Insufficient Energy!\nGet Energy by Watching Video?", Dialog);
        Game.Run("BelviriaDialog.CallRightCallback");
        Assert.Equal(0, (int)P.energy);
        Game.Run("BelviriaMapLevelSelectionController.CheckEnergy", "BelviriaDialog.CallLeftCallback");
        Assert.Equal((true, 2), (BelviriaRewardsMenu.core.IsShowing, (int)P.energy));
        Assert.Equal("MapSelection", UnityEngine.StandInPlayer.ActiveScene);
        Game.NoErrors();
        Game.Village(save);
        Assert.Equal(2, (int)P.energy);
    }
}
