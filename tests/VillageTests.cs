using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The village jobs: buy, place, move, rotate and sell a building; upgrade it; collect its payout; farm.
/// Taps and drags on the map are the host's tap/drag lines: real touches that BelviriaMainController's touch handling reads.
/// A new player has no gold: the tests take it from the controller's GetGold button.</summary>
public class VillageTests
{
    static void Tap(Component c) => Game.Run("tap " + Game.Name(c));
    static void Drag(Component c, int tileX, int tileY) => Game.Run("drag " + Game.Name(c) + " " + Game.Name(BelviriaMainController.core.isoMgr.tiles[tileY, tileX]));

    static BelviriaShopCellView ShopCell(string id) => Game.All<BelviriaShopCellView>().First(c => c.cellData.data.id == id);

    /// <summary>Opens the shop, buys the building and places it where the shop drops it (the middle of the map).</summary>
    static void Buy(string id)
    {
        Game.Run("BelviriaMainController.OnMarketBtnTriggered");
        Game.Run("press " + Game.Name(ShopCell(id)) + ".buyButton");
        Game.Run("press " + Game.Name(Game.Live<BelviriaDialog>().leftButton), "BelviriaMainController.OnPlaceDraggedBuilding", "wait 1");
    }

    static BelviriaBuilding Placed => BelviriaMainController.core.activeBuildings.Single();
    static int Gold => (int)Game.Player.golds;

    static void GiveUpgradeMaterials() => Game.Give(("plank", 2), ("iron_ore", 1));   // what the inn's level 2 needs; players get them from crafting and loot

    [Fact]
    public void BuildingIsBoughtPlacedMovedRotatedAndSold()
    {
        string save = Game.Village();
        Game.Run("BelviriaMainController.GetGold");
        Buy("inn");
        Assert.Equal(5000 - 200, Gold);
        Assert.Equal(5 + 1, BelviriaMainController.core.activeVillagers.Count);   // the inn houses one villager

        Game.Village(save);
        Assert.Equal((10, 10, 1), (Placed.tileX, Placed.tileY, Placed.level));
        Game.Run("BelviriaMainController.OnEditBtnTriggered");
        Tap(Placed);
        Drag(Placed, 12, 9);
        Game.Run("BelviriaMainController.OnRotateDraggedBuilding", "BelviriaMainController.OnPlaceDraggedBuilding", "wait 1");

        Game.Village(save);
        Assert.Equal((12, 9, -1), (Placed.tileX, Placed.tileY, Placed.scaleX));
        Game.Run("BelviriaMainController.OnEditBtnTriggered");
        Tap(Placed);
        Game.Run("BelviriaMainController.OnRemoveDraggedBuilding", Game.Ok, "wait 1");
        Assert.Equal(4800 + 100, Gold);                                            // half the price back

        Game.Village(save);
        Assert.Empty(Game.Player.buildingSaveData);
        Assert.Equal(4900, Gold);
        Game.NoErrors();
    }

    [Fact]
    public void ShopRefusesTooLittleGoldBuildingsOverTheLevelLimitAndTakenTiles()
    {
        Game.Village();
        Game.Run("BelviriaMainController.OnMarketBtnTriggered");
        Assert.Equal("not interactable", Game.Run("press " + Game.Name(ShopCell("inn")) + ".buyButton"));   // 200 gold
        Assert.Empty(Game.Player.buildingSaveData);
        Assert.Equal(0, Gold);

        Game.Run("BelviriaShopMenu.Deactivate", "BelviriaMainController.GetGold");
        Buy("farm");
        Game.Run("BelviriaMainController.OnMarketBtnTriggered");
        var farmCell = ShopCell("farm");
        Assert.Equal("not interactable", Game.Run("press " + Game.Name(farmCell) + ".buyButton"));   // level 1 allows one farm
        Assert.Equal("Owned", farmCell.buyPriceText.text);

        // The inn is dropped on the farm's tile: it cannot be placed there.
        Game.Run("press " + Game.Name(ShopCell("inn")) + ".buyButton", Game.Ok, "BelviriaMainController.OnPlaceDraggedBuilding");
        Assert.Single(Game.Player.buildingSaveData);
        Assert.Equal(5000 - 50, Gold);
        Game.NoErrors();
    }

    [Fact]
    public void UpgradeTakesItsPriceAndFinishesAcrossARestart()
    {
        string save = Game.Village();
        Game.Run("BelviriaMainController.GetGold");
        Buy("inn");
        GiveUpgradeMaterials();
        Tap(Placed);
        Game.Run("press BelviriaUpgradeBuildingMenu.upgradeBtn", Game.Ok);
        Assert.Equal(4800 - 400, Gold);
        Assert.Equal(0, Game.Player.GetSavedItemQuantity("plank"));

        Game.Village(save);                                 // the 10 s upgrade goes on in game time after the restart
        Assert.True(Placed.IsUpgrading);
        Assert.Equal(1, Placed.level);
        Game.Run("wait 10");
        Assert.Equal(2, Placed.level);

        Game.Village(save);
        Assert.Equal(2, Placed.level);
        Tap(Placed);
        Assert.Equal("not interactable", Game.Run("press BelviriaUpgradeBuildingMenu.upgradeBtn"));   // the inn's last level
        Game.NoErrors();
    }

    [Fact]
    public void UpgradeNeedsItsMaterialsAndTheSpeedUpFiveDiamonds()
    {
        string save = Game.Village();
        Game.Run("BelviriaMainController.GetGold");
        Buy("inn");
        Tap(Placed);
        Assert.Equal("not interactable", Game.Run("press BelviriaUpgradeBuildingMenu.upgradeBtn"));   // no planks or ore yet
        Game.Run("BelviriaUpgradeBuildingMenu.Deactivate");

        Game.Give(("plank", 1), ("iron_ore", 1));          // one plank short: its row buys it for 2 diamonds
        Tap(Placed);
        var plankRow = Game.Nth<BelviriaBuildingUpgradeReqItem>(r => r.itemData.id == "plank");
        Game.Run(plankRow + ".OnDiamondClicked");
        Assert.Equal(0, (int)Game.Player.diamonds);
        Assert.True(Game.Live<BelviriaUpgradeBuildingMenu>().upgradeBtn.interactable);
        Game.Village(save);                                 // the plank and the diamonds were saved
        Assert.Equal((2, 0), (Game.Player.GetSavedItemQuantity("plank"), (int)Game.Player.diamonds));
        Tap(Placed);
        Game.Run("press BelviriaUpgradeBuildingMenu.upgradeBtn", Game.Ok);
        Tap(Placed);                                        // an upgrading building opens its countdown
        Game.Run("BelviriaUpgradeBuildingMenu.OnSpeedUpUpgradeBuilding");
        Assert.StartsWith("Insufficient Diamonds!", Game.Dialog);   // 0 of 5
        Game.Run("BelviriaDialog.CallRightCallback");
        Assert.True(Placed.IsUpgrading);

        Game.Player.diamonds = 5;
        Game.Run("BelviriaUpgradeBuildingMenu.OnSpeedUpUpgradeBuilding", Game.Ok);
        Assert.Equal(2, Placed.level);
        Assert.Equal(0, (int)Game.Player.diamonds);
        Game.NoErrors();
    }

    [Fact]
    public void DraggingTheMapPansTheCameraNoFurtherThanItsEdgeAndTheShopDropsThere()
    {
        Game.Village();
        var tiles = BelviriaMainController.core.isoMgr.tiles;
        Game.Run("drag " + Game.Name(tiles[13, 13]) + " " + Game.Name(tiles[7, 7]));   // the finger 3.84 down: the camera up, to the edge
        Assert.Equal((0f, 7.2f), (Camera.main.transform.position.x, (float)System.Math.Round(Camera.main.transform.position.y, 3)));
        Game.Run("BelviriaMainController.GetGold");
        Buy("farm");
        Assert.Equal((11, 11), (Placed.tileX, Placed.tileY));               // the middle of the view
        Game.NoErrors();
    }

    [Fact]
    public void PayoutIsCollectedOnTapOnceItsTimerRunsOutAlsoAcrossARestart()
    {
        string save = Game.Village();
        Game.Run("BelviriaMainController.GetGold");
        Buy("inn");
        Tap(Placed);                                        // not ready yet: the tap opens the upgrade menu instead
        Assert.Equal(4800, Gold);
        Game.Run("BelviriaUpgradeBuildingMenu.Deactivate", "wait 10");
        Tap(Placed);
        Assert.Equal(4800 + 2 * 50, Gold);                  // 2 gold drops, saved at 50 gold each
        Assert.False(Placed.IsPayoutReady);                 // the 10 s timer starts again

        Game.Backdate("building0", ',', 8, 60);             // the saved date of its payout timer
        Game.Village(save);
        Assert.True(Placed.IsPayoutReady);
        Tap(Placed);
        Assert.Equal(5000, Gold);
        Game.NoErrors();
    }

    [Fact]
    public void FarmPlantsASeedForItsPriceAndHarvestsGoodsAndLootWhenRipe()
    {
        string save = Game.Village();
        Game.Run("BelviriaMainController.GetGold");
        Buy("farm");
        float goods = Game.Player.goods;
        Tap(Placed);
        Assert.Equal("not interactable", Game.Run("press " + Game.Nth<BelviriaFarmSeedCellView>(c => c.cellData.data.id == "carrot") + ".buyButton"));   // level 2 seed
        Game.Run("press " + Game.Nth<BelviriaFarmSeedCellView>(c => c.cellData.data.id == "wheat") + ".buyButton");
        Assert.Equal(4950 - 10, Gold);

        Game.Village(save);                                 // the 30 s harvest timer goes on after a restart
        var farm = (BelviriaBuildingFarm)Placed;
        Assert.Equal("wheat", farm.seedID);
        Tap(farm);                                          // still growing: nothing happens
        Assert.Equal(4940, Gold);
        Game.Run("wait 30");
        Tap(farm);
        Assert.Equal(4940 + 50, Gold);                      // 1 gold loot, saved at 50
        Assert.Equal(goods + 5, (float)Game.Player.goods);
        Assert.Equal("", farm.seedID);

        Game.Village(save);
        Assert.Equal(goods + 5, (float)Game.Player.goods);
        Assert.Equal("", Game.Player.buildingSaveData[0].param);
        Game.NoErrors();
    }
}
