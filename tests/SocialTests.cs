/*
 * These tests cover the friend menu's Facebook sign-in and invite, the news list, the options,
 * coupons, language lookups, Fungus tutorial events, the rate and exit dialogs run through
 * BelviriaHost.Main, and a full save round trip. Console output is captured with Game.Printed to
 * see calls that only print, such as ExecuteBlock, OpenURL or GooglePlay connect. Snapshot joins
 * the saved values a restart must bring back into one string, so a whole play session can be
 * compared before and after Game.Village(save).
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Xunit;

public class SocialTests
{
    [Fact]
    public void SignedInPlayerSeesProfileAndFriendsAndAnInviteGives250GoldSaved()
    {
        var save = Game.Village();
        // The sign-in answer carries a profile and two friends, given as JSON, before the menu
        // tries to connect.
        FB.StandInSignIn("{\"id\":\"7\",\"name\":\"Ann Lee\",\"first_name\":\"Ann\"}", "{\"data\":[{\"id\":\"8\",\"name\":\"Bob\"},{\"id\":\"9\",\"name\":\"Cy\"}]}");
        float gold = Game.Player.golds;
        // The invite happens after the connect, so its gold depends on the sign-in having
        // succeeded.
        Game.Run("BelviriaMainController.OnFriendBtnTriggered", "BelviriaFriendMenu.ConnectWithFBTriggered", "BelviriaFriendMenu.InviteFriendButtonTriggered");
        var menu = Game.Live<BelviriaFriendMenu>();
        Assert.True(menu.connectedPanel.activeSelf);
        // The greeting uses the profile's first_name.
        Assert.Equal("Hello, Ann", menu.profileName.text);
        // The friend cells follow the order of the data array.
        Assert.Equal(new[] { "Bob", "Cy" }, menu.GetComponentsInChildren<BelviriaFriendCellView>().Select(c => c.playerNameText.text));
        Game.NoErrors();
        Game.Village(save);
        // The 250 gold from the invite survives the restart.
        Assert.Equal(gold + 250f, (float)Game.Player.golds);
    }

    [Fact]
    public void NotSignedInTheMenuStaysDisconnectedAndAnInviteGivesNothing()
    {
        Game.Village();
        float gold = Game.Player.golds;
        Game.Run("BelviriaMainController.OnFriendBtnTriggered", "BelviriaFriendMenu.ConnectWithFBTriggered", "BelviriaFriendMenu.InviteFriendButtonTriggered");
        var menu = Game.Live<BelviriaFriendMenu>();
        Assert.True(menu.disconnectedPanel.activeSelf);
        // No sign-in request is left running after the failed connect.
        Assert.False(menu.connectedPanel.activeSelf || menu.IsFBProcessing);
        Assert.Equal(gold, (float)Game.Player.golds);
        Game.NoErrors();
    }

    [Fact]
    public void NewsListsTheDatabaseNews()
    {
        Game.Village();
        Game.Run("BelviriaMainController.OnNewsBtnTriggered");
        var cells = Game.Live<BelviriaMenuNews>().GetComponentsInChildren<BelviriaNewsCellView>();
        // The cells hold the database's news entries in the same order.
        Assert.Equal(SOGameDatabase.core.allNewsData, cells.Select(c => c.cellData.data));
        Game.NoErrors();
    }

    [Fact]
    public void OptionsSaveTheVolumesPrintTheSocialLinksAndReachGooglePlaySignIn()
    {
        var save = Game.Village();
        Game.Run("BelviriaMainController.OnGameOptionsBtnTriggered");
        var general = Game.Live<BelviriaGameOptionSubGeneral>();
        Assert.Equal((1f, 1f), (general.bgmSlider.value, general.sfxSlider.value));   // a new save: the full volumes
        Game.Run("BelviriaGameOptionSubGeneral.OnBGMSliderChange 0.3", "BelviriaGameOptionSubGeneral.OnSfxSliderChange 0.6");
        // Game.Printed returns what the commands wrote to the console. Each of the two calls
        // prints one GooglePlay connect.
        string googlePlay = Game.Printed("BelviriaGameOptionsMenu.OpenLeaderboard", "BelviriaGameOptionsMenu.OpenAchievement");
        // Splitting on the text gives one more piece than there are matches, so subtracting 1
        // counts the matches.
        Assert.Equal(2, googlePlay.Split("GooglePlay: Connect").Length - 1);
        string links = Game.Printed("BelviriaGameOptionsMenu.OnGameOptionTabSelected BelviriaTabListGameOption#2", "BelviriaGameOptionSubSocial.OnFacebookBtnTriggered",
            "BelviriaGameOptionSubSocial.OnYoutubeBtnTriggered", "BelviriaGameOptionSubSocial.OnWebsiteBtnTriggered");
        Assert.Contains("OpenURL: https://www.facebook.com/samplegamepage/", links);
        Assert.Contains("OpenURL: https://www.youtube.com/channel/SAMPLE_CHANNEL_ID", links);
        Assert.Contains("OpenURL: http://studio.example/", links);
        Game.NoErrors();
        Game.Village(save);
        // The reload applies the saved volumes to the audio sources before any menu opens.
        Assert.Equal(0.3f, BelviriaResource.core.bgmSource.volume);
        Assert.Equal(0.6f, BelviriaResource.core.sfxSource.volume);
        Game.Run("BelviriaMainController.OnGameOptionsBtnTriggered");
        Assert.Equal(0.3f, Game.Live<BelviriaGameOptionSubGeneral>().bgmSlider.value);
        Game.Run("BelviriaSubOptions.OnExitTriggered", Game.Ok);   // the village's exit option quits once confirmed
        Assert.True(UnityEngine.StandInPlayer.QuitRequested);
    }

    [Fact]
    public void EveryCouponCodeEvenAnEmptyOneIsAnsweredNotFoundAndGivesNothing()
    {
        Game.Village();
        float gold = Game.Player.golds;
        foreach (var code in new[] { "GIFT100", "" })
        {
            Game.Run("BelviriaMainController.OnGameCouponTriggered");
            Game.Live<BelviriaCouponDialog>().inputField.text = code;   // typing: no host line sets a field
            Game.Run("BelviriaCouponDialog.EnterCoupon");
            // This dialog shows while the claim is pending, and the answer comes after the
            // three-second wait.
            Assert.Equal("Claiming Coupon...", Game.Dialog);
            Game.Run("wait 3");
            Assert.Equal("Coupon Code Not Found!\nPlease try another one.", Game.Dialog);
            Game.Run(Game.Ok, "BelviriaCouponDialog.Deactivate");
        }
        // Neither code, including the empty one, changed the gold.
        Assert.Equal(gold, (float)Game.Player.golds);
        Game.NoErrors();
    }

    [Fact]
    public void LabelsComeFromTheEnglishXmlAndAMissingIdShowsWithItsErrorMark()
    {
        Game.Village();
        Game.Run("BelviriaMainController.OnPlayerProfileBtnTriggered");
        Assert.StartsWith("Lv. ", Game.Live<BelviriaMenuProfileOwnedHeroCellView>().levelText.text);
        Game.Run("BelviriaPlayerProfileMenu.Deactivate", "BelviriaMainController.OnNewsBtnTriggered");
        Assert.Equal("News", Game.Live<BelviriaLanguageConverter>().GetComponent<TMPro.TextMeshProUGUI>().text);
        // The second argument picks the group the id is looked up in.
        Assert.Equal("Physical Attack", Game.Run("HinolanguageMgr.GetTranslateFromID P_ATK ATTRIBUTES"));
        // An id not in the default group returns the id with "_ERROR_1" appended instead of
        // throwing.
        Assert.Equal("nope_ERROR_1", Game.Run("HinolanguageMgr.GetTranslateFromID nope"));
        Game.NoErrors();
        // This check runs after Game.NoErrors, because an unknown group is expected to log a
        // KeyNotFoundException rather than throw it.
        Game.Run("HinolanguageMgr.GetTranslateFromID lvl NOPE");
        Assert.IsType<System.Collections.Generic.KeyNotFoundException>(Assert.Single(UnityEngine.StandInPlayer.LoggedExceptions));
    }

    [Fact]
    public void ATutorialEventAsksFungusUntilItFinishesThenNeverAgainEvenAfterARestart()
    {
        string save = null;
        // Opening a new village starts Tutorial01 by itself.
        Assert.Contains("Fungus: ExecuteBlock Tutorial01", Game.Printed(() => save = Game.Village()));
        Assert.Contains("Fungus: ExecuteBlock Tutorial01", Game.Printed("BelviriaMenuEvents.ExecuteEvent Tutorial01"));
        Game.Run("BelviriaMenuEvents.EventFinish Tutorial01");   // the block's last command
        // Once finished, the event asks Fungus for nothing, whether run by a command here or after
        // the restart below.
        Assert.DoesNotContain("ExecuteBlock", Game.Printed("BelviriaMenuEvents.ExecuteEvent Tutorial01"));
        Assert.DoesNotContain("ExecuteBlock", Game.Printed(() => Game.Village(save)));
        // Commands return their results as strings, so the check compares against "True".
        Assert.Equal("True", Game.Run("BelviriaMenuEvents.IsEventCompleted Tutorial01"));
        Game.NoErrors();
    }

    [Fact]
    public void InDeveloperModeTutorialEventsAreSkipped()
    {
        Game.Village();
        BelviriaGameConfig.DeveloperMode = true;   // BelviriaPreInit's inspector flag: no button sets it
        // DeveloperMode is static, so the finally clears it even if the assertion fails and keeps
        // it from reaching other tests.
        try { Assert.DoesNotContain("ExecuteBlock", Game.Printed("BelviriaMenuEvents.ExecuteEvent Tutorial05")); }
        finally { BelviriaGameConfig.DeveloperMode = false; }
        // Skipping the event does not mark it completed.
        Assert.Equal("False", Game.Run("BelviriaMenuEvents.IsEventCompleted Tutorial05"));
    }

    [Fact]
    public void RateOpensTheStoreExitEndsTheHostsRunAndTheProfileShowsTheStats()
    {
        var save = Game.Boot();   // the save folder; the host's Main starts the program itself
        Console.SetIn(new StringReader(string.Join("\n", "BelviriaTitleScreenController.RegulerLogin", "wait 6",
            "BelviriaMainController.OnPlayerProfileBtnTriggered", "BelviriaMainController.OnRateDialogTriggered", "BelviriaRateDialog.RateUs",
            "BelviriaMainController.OnExitDialogTriggered", "BelviriaExitDialog.OnExit", "# not read")));
        // Main returns 0 after the exit dialog ends its run.
        string run = Game.Printed(() => Assert.Equal(0, BelviriaHost.Main(new[] { "--data", save })));
        Assert.Contains("OpenURL: market://details?id=com.dradatec.fs", run);
        Assert.True(UnityEngine.StandInPlayer.QuitRequested);
        Assert.DoesNotContain("# not read", run);
        var player = Game.Player;
        var profile = Game.Live<BelviriaPlayerProfileMenu>();
        // A fresh player's profile shows its level, "No Name", and zero completed levels and
        // stars.
        Assert.Equal(new[] { player.level.ToString(), "No Name", "0", "0" }, new[] { profile.levelText.text, profile.nameText.text, profile.totalCompletedLevelText.text, profile.totalStarsText.text });
        // One hero cell is shown for each non-null character marked owned.
        Assert.Equal(player.characterDatas.Count(c => c != null && c.owned), profile.GetComponentsInChildren<BelviriaMenuProfileOwnedHeroCellView>().Length);
        Game.NoErrors();
        Game.Village(save);
        // The rate action saved alreadyRated.
        Assert.True(Game.Player.alreadyRated);
    }

    /// <summary>What a restart must bring back: currencies, items, heroes, buildings, progress, achievements, mail.</summary>
    static string Snapshot()
    {
        // The fields are gold, diamonds, level, exp, crests, the warrior's level, building ids,
        // the last progress level, the stars of stage 1-1-1, and the achievement's level and
        // progress, followed by each mail's item and count.
        var player = Game.Player;
        var achievement = player.GetAchievementSaveData("acv_bld_deploy");
        return string.Join(" ", (int)player.golds, (int)player.diamonds, (int)player.level, (int)player.exp, player.GetSavedItemQuantity("crestWarrior"),
            player.GetCharacterData("warrior").level, string.Join(",", player.buildingSaveData.Select(b => b.buildingID)), player.lastProgressLevel,
            player.GetLevelSaveData("1", "1", "1").star, achievement.incLevel, achievement.progress,
            string.Join(",", player.mailboxSaveData.Select(m => m.itemRewardData.id + ":" + m.itemRewardCount)));
    }

    [Fact]
    public void EverythingTheJobsChangedIsThereAfterAStopAndStart()
    {
        var save = Game.Village();   // a new player: "0 2 1 0 0 1  1 0 0 0 "
        // Win stage 1-1 (a left swipe makes its 8) and go on: progress, gold, diamonds, player level, crest loot.
        Game.Run("BelviriaMainController.OnAdventureButtonTriggered", "wait 5", "BelviriaMapLevelSelectionController.SelectLevel BelviriaMapLevelList#0",
            "BelviriaMapLevelSelectionController.CheckEnergy", "wait 12", "Belviria2048Manager.Move Left", "wait 20", "press BelviriaMenuGameOver.nextBtn", "wait 15",
            "BelviriaLevelUpMenu.Deactivate", "BelviriaMapLevelSelectionController.BackToVillage", Game.Ok, "wait 6");
        // Level the warrior up (a crest and 100 gold), buy and place a building, claim its achievement into the mailbox.
        Game.Run("BelviriaMainController.OnHeroesBtnTriggered", "BelviriaHeroItem#0.OnItemClicked", "BelviriaHeroSubMenuInfo.OnLevelUpBtnTriggered", Game.Ok,
            "BelviriaHeroInfoMenu.Deactivate", "BelviriaHeroesMenu.Deactivate", "BelviriaMainController.GetGold", "BelviriaMainController.OnMarketBtnTriggered", "BelviriaShopCellView#1.OnBuyButtonClicked", Game.Ok,
            "BelviriaMainController.OnPlaceDraggedBuilding", "wait 2", "BelviriaMainController.OnNativeAchievementBtnTriggered");
        // Game.Nth gives the command prefix of the matching achievement cell.
        Game.Run(Game.Nth<BelviriaAchievementCellView>(c => c.cellData.data.id == "acv_bld_deploy") + ".OnClaimButtonClicked", Game.Ok);
        // Read as 5000 gold, 4 diamonds, player level 2, 15 exp, 2 crests, warrior level 2, the
        // inn, last progress 2, 3 stars, achievement level 1 with progress 1, and one mail of 100
        // gold.
        const string changed = "5000 4 2 15 2 2 inn 2 3 1 1 gold:100";
        Assert.Equal(changed, Snapshot());
        Game.NoErrors();
        Game.Village(save);
        Assert.Equal(changed, Snapshot());
    }
}
