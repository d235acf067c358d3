/*
 * These tests drive the premium shop, the black market and the gacha through Game.Run, then reopen
 * the save to check the currencies, items and market state that were kept. Paid packs go through
 * AndroidInAppPurchaseManager, whose next answer is armed as paid before the buy. Gold,
 * black-market items and rerolls are priced in gold or diamonds. The tests check what is granted
 * and what is taken, the timer that restocks the market, and the dialogs shown when the player
 * cannot pay or the stock is gone.
 */
using System;
using System.Linq;
using Xunit;

public class ShopsTests
{
    [Fact]
    public void PaidDiamondPackAndDiamondPricedGoldAreGrantedWithTheirBonusesAndSaved()
    {
        var save = Game.Village();
        Game.Run("BelviriaMainController.OnMoreDiamondBtnTriggered");
        AndroidInAppPurchaseManager.StandInAnswerPaidOnce();
        Game.Run("press BelviriaPremiumShopCellView#1.buyButton", Game.Ok, "wait 1");
        Assert.False(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("diamonds_300"));   // paid, then consumed
        // 2 starting diamonds plus the 300 in the pack plus a 30 bonus give 332.
        Assert.Equal(2 + 300 + 30, (int)Game.Player.diamonds);
        Game.Run("BelviriaRewardsMenu.OKBtnTriggered", "BelviriaPremiumShopMenu.OnPremiumShopTabSelected BelviriaTabListPremiumShop#1",
            "press BelviriaPremiumShopCellView#1.buyButton", Game.Ok);
        // Tab 1, cell 1 takes 45 diamonds and grants 5000 gold with a 500 bonus.
        Assert.Equal(332 - 45, (int)Game.Player.diamonds);
        Assert.Equal(5000 + 500, (int)Game.Player.golds);
        Game.NoErrors();
        Game.Village(save);
        // totalBuyPremium is 2 after the two buys, and all values survive the reload.
        Assert.Equal((287, 5500, true, 2), ((int)Game.Player.diamonds, (int)Game.Player.golds, Game.Player.premiumUser, (int)Game.Player.totalBuyPremium));
    }

    [Fact]
    public void UnpaidPackAndTooFewDiamondsGrantNothingAndSayWhy()
    {
        Game.Village();
        Game.Run("BelviriaMainController.OnMoreDiamondBtnTriggered");
        Assert.Throws<InvalidOperationException>(() => Game.Run("AndroidInAppPurchaseManager.StandInAnswerPaidOnce"));   // no input line pays
        // With no paid answer armed, buying pack 0 ends in the cancellation dialog.
        Game.Run("press BelviriaPremiumShopCellView#0.buyButton", Game.Ok, "wait 1");
        Assert.Equal("Purchase was cancelled.\nNo charges have been made.", Game.Dialog);
        Game.Run(Game.Ok, "BelviriaPremiumShopMenu.OnPremiumShopTabSelected BelviriaTabListPremiumShop#1", "press BelviriaPremiumShopCellView#0.buyButton");
        // The gold item in tab 1, cell 0 costs more than the 2 diamonds the player has.
        Assert.Equal("Insufficient Diamonds!\nGo to Premium Shop?", Game.Dialog);
        Game.Run(Game.Ok);
        // Confirming that dialog switches to the diamond tab, whose first cell is the diamonds
        // item.
        Assert.Equal("diamonds", Game.All<BelviriaPremiumShopCellView>()[0].cellData.data.shopItemData.item.id);
        Assert.Equal((2, 0, false), ((int)Game.Player.diamonds, (int)Game.Player.golds, Game.Player.premiumUser));
        Game.NoErrors();
    }

    /// <summary>
    /// Each cell reads as "item id" plus its quantity text, in cell order, so whole stocks can be
    /// compared as arrays.
    /// </summary>
    static string[] Stock => Game.All<BelviriaBlackMarketCellView>().Select(c => c.cellData.data.item.id + " " + c.itemQuantityText.text).ToArray();

    [Fact]
    public void BlackMarketSellsFromItsStockAndTheDiamondRerollSwitchesMarketAllSaved()
    {
        var save = Game.Village();
        // Starting funds are 100 gold and 25 diamonds.
        Game.Player.golds = 100; Game.Player.diamonds = 25;
        Game.Run("BelviriaMainController.OnBlackMarketTriggered");
        Assert.Equal(new[] { "wood 10 Item(s) Left", "iron_ore 5 Item(s) Left", "enhance_stone 3 Item(s) Left" }, Stock);
        // Two wood buys take 10 to 8 and gold from 100 to 60, so each costs 20.
        for (int i = 0; i < 2; i++) Game.Run("press BelviriaBlackMarketCellView#0.buyButton", Game.Ok, "BelviriaRewardsMenu.OKBtnTriggered");
        Assert.Equal("wood 8 Item(s) Left", Stock[0]);
        // The reroll costs 20 diamonds, taking 25 to 5, and switches the stock to market_b.
        Game.Run("press BelviriaBlackMarketMenu.rerollBtn", Game.Ok);
        Assert.Equal(new[] { "plank 5 Item(s) Left", "fragment_mage 3 Item(s) Left", "crestWarrior 5 Item(s) Left" }, Stock);
        Assert.Equal("Black Market is just Refreshed", Game.Dialog);
        Game.NoErrors();
        Game.Village(save);
        // After the reload, gold, diamonds, the 2 wood and market_b are all kept.
        Assert.Equal((60, 5, 2, "market_b"), ((int)Game.Player.golds, (int)Game.Player.diamonds, Game.Player.GetSavedItemQuantity("wood"), Game.Player.lastBlackMarketID));
    }

    [Fact]
    public void StockChangesOnlyWhenTheFourHourTimerRunsOutWhileOpenOrAcrossARestart()
    {
        var save = Game.Village();
        // Only the in-memory date is set here, because the market is opened without a reload.
        Game.Player.blackMarketEncryptedDate = Game.Date(4 * 3600 - 3);   // the clock: the market was stocked 3 s short of 4 hours ago
        Game.Run("BelviriaMainController.OnBlackMarketTriggered");
        Assert.Equal("wood", Stock[0].Split(' ')[0]);
        // Five seconds cross the four-hour mark while the menu is open. The market restocks, and
        // its first item becomes plank.
        Game.Run("wait 5");
        Assert.Equal(("plank", "Black Market is just Refreshed"), (Stock[0].Split(' ')[0], Game.Dialog));
        Game.Run(Game.Ok, "BelviriaBlackMarketMenu.Deactivate", "wait 1");
        // The restock made while the game was open was saved, so plank is still first after the
        // restart.
        Game.Village(save);
        Game.Run("BelviriaMainController.OnBlackMarketTriggered");
        Assert.Equal("plank", Stock[0].Split(' ')[0]);
        Game.Run("BelviriaBlackMarketMenu.Deactivate", "wait 1");
        // This time the date is written to the save before the reload, since Game.Village(save)
        // reads it from there.
        BelviriaSavePref.Save("blackMarketEncryptedDate", Game.Date(4 * 3600 + 60));   // the app stayed closed for 4 hours
        Game.Village(save);
        Game.Run("BelviriaMainController.OnBlackMarketTriggered");
        // A fresh restock brings back wood with the full 10.
        Assert.Equal("wood 10 Item(s) Left", Stock[0]);
        Game.NoErrors();
    }

    [Fact]
    public void GachaBoxTakesItsPriceAndTheChestRollsItsLootTableIntoTheSave()
    {
        var save = Game.Village();
        Game.Player.golds = 500;
        // Single throws unless exactly one gacha box has the id gachaD.
        var box = SOGameDatabase.core.allGachaData.Single(g => g.id == "gachaD");
        var ids = box.gachaItems.Select(l => l.item.id).Distinct().ToArray();
        // Quantities are recorded per item id before the roll, so the sums after the reload are
        // relative to them.
        var before = ids.ToDictionary(id => id, id => Game.Player.GetSavedItemQuantity(id));
        // Tab 1, cell 0 buys the box. The chest is then opened, with waits covering its animation.
        Game.Run("BelviriaMainController.OnGachaTriggered", "BelviriaMenuGachaShop.OnGachaTabSelected BelviriaTabListGacha#1",
            "press BelviriaGachaCellView#0.buyButton", Game.Ok, "wait 3", "BelviriaGachaSceneAnimation.OnChestClicked", "wait 4");
        var chest = Game.Live<BelviriaGachaSceneAnimation>();
        var rolled = chest.gachaRewardItems.ToList();
        Assert.Equal(box.totalItem, rolled.Count);
        Assert.All(rolled, r => Assert.Contains(box.gachaItems, l => l.item == r.item && l.quantity == r.quantity));
        Assert.Equal(rolled.Select(r => r.item), chest.rewardItems.Select(r => r.itemData));   // the chest showed each one
        Assert.True(chest.backButton.gameObject.activeSelf);
        Game.NoErrors();
        Game.Village(save);
        foreach (var id in ids)
            Assert.Equal(before[id] + rolled.Where(r => r.item.id == id).Sum(r => r.quantity) - (id == "gold" ? 300 : 0), Game.Player.GetSavedItemQuantity(id));
    }

    [Fact]
    public void MarketAndGachaRefuseWhatThePlayerCannotPayOrWhatIsSoldOut()
    {
        Game.Village();
        Game.Player.golds = 300;   // 2 diamonds
        Game.Run("BelviriaMainController.OnBlackMarketTriggered");
        // Three buys empty the 3 enhance stones and spend all 300 gold, so each costs 100.
        for (int i = 0; i < 3; i++) Game.Run("press BelviriaBlackMarketCellView#2.buyButton", Game.Ok, "BelviriaRewardsMenu.OKBtnTriggered");
        Assert.Equal("enhance_stone Sold Out !!", Stock[2]);
        // Game.Run returns "not interactable" when the pressed button is disabled.
        Assert.Equal(new[] { "not interactable", "not interactable" }, new[] { 0, 2 }.Select(i => Game.Run("press BelviriaBlackMarketCellView#" + i + ".buyButton")));   // 0 gold left
        Assert.True(Game.All<BelviriaBlackMarketCellView>()[1].buyButton.interactable);                                                  // 1 diamond is enough
        // The reroll costs more than the 2 diamonds the player has.
        Game.Run("press BelviriaBlackMarketMenu.rerollBtn");
        Assert.Equal("Insufficient Diamonds!\nGo to Premium Shop?", Game.Dialog);
        Game.Run(Game.Ok, "BelviriaPremiumShopMenu.Deactivate", "BelviriaBlackMarketMenu.Deactivate", "wait 1");
        // The refused reroll left market_a and both diamonds in place.
        Assert.Equal(("market_a", 2), (Game.Player.lastBlackMarketID, (int)Game.Player.diamonds));
        Game.Run("BelviriaMainController.OnGachaTriggered");
        Assert.Equal("not interactable", Game.Run("press BelviriaGachaCellView#0.buyButton"));   // the silver chest costs 10 diamonds
        Game.NoErrors();
    }
}
