/*
 * Drives the crafting, bag, equipment-upgrade, hero and rune menus through host input lines and
 * checks quantities, gold, diamonds and item state after each step. Each test boots to the
 * village, often seeds the save with Game.Give, and then presses menu buttons by their host names
 * ("Type#N.Method" or "press Type.field"). A press on a disabled button returns "not
 * interactable", which is how the tests check that an action is refused. Where the saved folder is
 * kept, Game.Village(save) restarts the game on it, so the checks that follow read reloaded data
 * and not the live objects. Most tests end with Game.NoErrors, which fails if any game callback
 * threw since the boot.
 */
using System.Linq;
using Xunit;

/// <summary>Crafting, inventory and equipment, equipment upgrades, heroes, runes. Beyond a first craft, the materials these
/// jobs use take days of play to collect (daily rewards, black market, gacha, stage loot): a test puts them in the save
/// as the game's rewards do, through the save API (GetNewItemData, then saved).</summary>
public class HeroesTests
{
    /// <summary>
    /// Reads the count from the save API of the currently selected player, so after a restart it
    /// reflects reloaded data.
    /// </summary>
    static int Quantity(string id) => Game.Player.GetSavedItemQuantity(id);

    /// <summary>Heroes menu, a hero's card, then (slot given) that equipment slot: the inventory lists what fits.</summary>
    static BelviriaHeroInfoMenu OpenHero(string unit, int slot = -1)
    {
        // The hero card is found by its item id rather than a fixed index; Game.Nth turns the
        // match into the card's position among the live BelviriaHeroItem components.
        Game.Run("BelviriaMainController.OnHeroesBtnTriggered");
        Game.Run(Game.Nth<BelviriaHeroItem>(h => h.itemData.id == unit) + ".OnItemClicked");
        // Slot 0 is the weapon slot and slot 1 holds armor, as the sword and plate tests use them;
        // a negative slot leaves the hero's info menu open without an inventory list.
        if (slot >= 0) Game.Run("BelviriaHeroItemList#" + slot + ".OnItemClicked");
        return Game.Live<BelviriaHeroInfoMenu>();
    }

    [Fact]
    public void CraftingTakesTheMaterialsWaitsTheCraftingTimeThenAddsTheItemSaved()
    {
        // The returned folder is kept so the final restart reloads this save.
        var save = Game.Village();
        // The game's way to the materials: the first daily reward (100 gold) through the mailbox, 3 wood from the black market.
        Game.Run("BelviriaMainController.OnDailyRewardsBtnTriggered", "BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", Game.Ok,
            "BelviriaGameDailyRewards.Deactivate", "BelviriaMainController.OnMailBoxBtnTriggered", "BelviriaMailBoxMenu.OnClaimAllMailItem",
            "BelviriaRewardsMenu.OKBtnTriggered", "BelviriaMailBoxMenu.Deactivate", "BelviriaMainController.OnBlackMarketTriggered");
        // Each round buys cell 0, confirms the dialog and closes the rewards popup. The 100 gold
        // from the daily reward minus 3 buys leaves 40, so each wood costs 20.
        for (int i = 0; i < 3; i++) Game.Run("BelviriaBlackMarketCellView#0.OnBuyButtonClicked", Game.Ok, "BelviriaRewardsMenu.OKBtnTriggered");
        Assert.Equal((3, 40), (Quantity("wood"), (int)Game.Player.golds));
        Game.Run("BelviriaBlackMarketMenu.Deactivate", "BelviriaMainController.OnCraftBtnTriggered");
        var menu = Game.Live<BelviriaCraftingMenu>();
        // The craft list comes in this order, and the first entry is selected with its button
        // enabled while 3 wood and 40 gold are held.
        Assert.Equal(new[] { "plank", "enhance_stone", "sword_iron", "armor_chain" }, Game.All<BelviriaCraftItem>().Select(c => c.itemData.id));
        Assert.True(menu.craftItemData.id == "plank" && menu.craftBtn.interactable);
        // The wait of 1.5 s is shorter than the 2 s crafting time, so nothing has changed yet; the
        // next wait of 1 s brings the total to 2.5 s.
        Game.Run("press BelviriaCraftingMenu.craftBtn", Game.Ok, "wait 1.5");
        Assert.Equal((0, 3), (Quantity("plank"), Quantity("wood")));      // CRAFTING_TIME (2 s) has not run out
        Game.Run("wait 1");
        // One plank cost 3 wood and 20 gold (40 to 20).
        Assert.Equal((1, 0, 20), (Quantity("plank"), Quantity("wood"), (int)Game.Player.golds));
        Assert.True(BelviriaRewardsMenu.core.IsShowing);
        Assert.Equal("not interactable", Game.Run("press BelviriaCraftingMenu.craftBtn"));   // nothing left for another
        // Selecting the sword only changes the selection, so the craft button is checked again for
        // that recipe.
        Game.Run("press " + Game.Nth<BelviriaCraftItem>(c => c.itemData.id == "sword_iron"));
        Assert.Equal("not interactable", Game.Run("press BelviriaCraftingMenu.craftBtn"));   // no iron ore, too little gold
        Game.NoErrors();
        // This restarts on the same folder, so the tuple is read back from disk.
        Game.Village(save);
        Assert.Equal((1, 0, 20), (Quantity("plank"), Quantity("wood"), (int)Game.Player.golds));
    }

    [Fact]
    public void DiamondsSpeedUpACraftAndBuyAMissingMaterialOnlyWhenEnough()
    {
        Game.Village();
        // Adding 4 diamonds brings the total to 6, which means the village start already holds 2.
        // The 40 gold pays for two crafts of 20.
        Game.Give(("wood", 5), ("gold", 40), ("diamonds", 4));     // 6 diamonds
        Game.Run("BelviriaMainController.OnCraftBtnTriggered", "BelviriaCraftingMenu.OnCraftingItem", Game.Ok, "BelviriaCraftingMenu.OnSpeedUpCraftingProccess", "wait 0.1");
        // 5 wood minus 3 leaves 2. The speed-up took 5 of the 6 diamonds, leaving 1.
        Assert.Equal((1, 2, 1), (Quantity("plank"), Quantity("wood"), (int)Game.Player.diamonds));   // done at once for 5 diamonds
        var menu = Game.Live<BelviriaCraftingMenu>();
        // With 2 wood, below the 3 the plank needs, the button is off.
        Assert.False(menu.craftBtn.interactable);
        // The rewards popup is closed before the diamond buy. One wood for the last diamond gives
        // 2 + 1 = 3 wood and 0 diamonds.
        Game.Run("BelviriaRewardsMenu.OKBtnTriggered", "BelviriaCraftReqItem#0.OnDiamondClicked");                           // one wood for its 1 diamond
        Assert.Equal((3, 0), (Quantity("wood"), (int)Game.Player.diamonds));
        Assert.True(menu.craftBtn.interactable);
        // This craft is started with no diamonds left, so the speed-up changes nothing and only
        // the timer finishes it.
        Game.Run("BelviriaCraftingMenu.OnCraftingItem", Game.Ok, "BelviriaCraftingMenu.OnSpeedUpCraftingProccess", "wait 1");
        Assert.Equal(1, Quantity("plank"));                                            // no diamonds: the timer runs on
        // 1 s + 1.5 s = 2.5 s, past the 2 s crafting time.
        Game.Run("wait 1.5");
        Assert.Equal((2, 0, 0), (Quantity("plank"), Quantity("wood"), (int)Game.Player.golds));
        Game.NoErrors();
    }

    [Fact]
    public void TheBagListsItemsAndAHeroEquipsWhatItsClassAllowsWhichChangesItsAttributesSaved()
    {
        var save = Game.Village();
        Game.Give(("sword_iron", 1), ("wand_oak", 1), ("wood", 2));
        Game.Run("BelviriaMainController.OnBagBtnTriggered");
        // The bag lists the three given items in this order.
        Assert.Equal(new[] { "sword_iron", "wand_oak", "wood" }, Game.All<BelviriaItem>().Select(i => i.itemSavData.item.id));
        Assert.False(Game.Live<BelviriaInventoryMenu>().allTabs[1].button.interactable);   // no hero: no "available" tab
        Game.Run("BelviriaInventoryMenu.Deactivate");
        OpenHero("warrior", 0);
        // In the weapon slot only the warrior's weapon is listed, so the wand is filtered out and
        // exactly one item remains.
        Assert.Equal("sword_iron", Assert.Single(Game.All<BelviriaItem>()).itemSavData.item.id);  // the warrior's weapons only
        Game.Run("BelviriaItem#0.OnItemClicked", "BelviriaInventoryItemInfoMenu.OnEquipItem");
        var warrior = Game.Player.GetCharacterData("warrior");
        // Attribute index 2 is read as physical attack, and the sword's bonus roll can add up to 7
        // on top of the base 25.
        Assert.InRange(warrior.GetEquipmentsAttributeValue(2), 25, 32);   // P_ATK: 25 + a Rare bonus roll
        Game.NoErrors();
        Game.Village(save);
        // After the restart the equipped sword is read back from the save, along with which unit
        // uses it.
        var sword = Game.Player.GetCharacterData("warrior").equipments[0].data;
        Assert.Equal(("sword_iron", "warrior"), (sword.item.id, sword.usedByUnitID));
        OpenHero("warrior", 0);
        Game.Run("BelviriaItem#0.OnItemClicked", "BelviriaInventoryItemInfoMenu.OnUnEquipItem");
        Game.Village(save);
        Assert.Null(Game.Player.GetCharacterData("warrior").equipments[0].data);
        // Null and empty usedByUnitID both map to "" through ??, so either way the unequipped
        // sword counts as free, and the warrior's attack bonus drops to 0.
        Assert.Equal(("", 0), (Game.Player.inventorySaveData.First(i => i.item.id == "sword_iron").usedByUnitID ?? "", Game.Player.GetCharacterData("warrior").GetEquipmentsAttributeValue(2)));
    }

    [Fact]
    public void EnhanceUsesTheGradesMaterialsLevelUpRaisesTheTierAndModifyRerollsForFreeAllSaved()
    {
        var save = Game.Village();
        // The gold and stones given match 10 enhances exactly: 10 x 100 gold = 1000 and 10 x 2
        // stones = 20.
        Game.Give(("sword_iron", 1), ("armor_plate", 1), ("enhance_stone", 20), ("gold", 1000));
        OpenHero("warrior", 0);
        Game.Run("BelviriaItem#0.OnItemClicked");
        var info = Game.Live<BelviriaInventoryItemInfoMenu>();
        var sword = info.selectedSavedItem;
        Assert.Equal("not interactable", Game.Run("press BelviriaInventoryItemInfoMenu.modifyBtn"));   // a Rare item
        Game.Run("press BelviriaInventoryItemInfoMenu.enhanceBtn");
        // Each press is followed by Ok to confirm the cost dialog.
        for (int i = 0; i < 10; i++) Game.Run("press BelviriaEquipmentUpgradeMenu.upgradeBtn", Game.Ok);   // Rare weapon: 100 gold, 2 stones
        Assert.Equal((10, 0, 0), (sword.upgradeLevel, (int)Game.Player.golds, Quantity("enhance_stone")));
        // With no gold or stones left and level 10 reached, the eleventh upgrade is refused.
        Assert.Equal("not interactable", Game.Run("press BelviriaEquipmentUpgradeMenu.upgradeBtn"));
        Game.Run("BelviriaEquipmentUpgradeMenu.Deactivate", "wait 1");
        // The wait lets the info menu refresh after the upgrade menu closes. At level 10 it shows
        // level-up in place of enhance.
        Assert.True(info.levelUpBtn.gameObject.activeSelf && !info.enhanceBtn.gameObject.activeSelf);
        Game.Run("press BelviriaInventoryItemInfoMenu.levelUpBtn", Game.Ok);
        // Levelling up resets upgradeLevel to 0, raises the tier, and leaves 2 bonus rolls.
        Assert.Equal((0, HGC.GradeTier.Special, 2), (sword.upgradeLevel, sword.gradeTier, sword.bonusData.Count));
        // This closes the sword's info, opens the armor slot (1) and picks its single item.
        Game.Run("BelviriaInventoryItemInfoMenu.Deactivate", "BelviriaHeroItemList#1.OnItemClicked", "BelviriaItem#0.OnItemClicked");
        info = Game.Live<BelviriaInventoryItemInfoMenu>();
        var plate = info.selectedSavedItem;
        Assert.True(plate.item.id == "armor_plate" && info.modifyBtn.interactable);
        // ToList copies the rolls now, so the Intersect below compares old against new whether the
        // modify changes the list in place or replaces it.
        var before = plate.bonusData.ToList();
        Game.Run("press BelviriaInventoryItemInfoMenu.modifyBtn", Game.Ok);
        Assert.Equal(3, plate.bonusData.Count);                           // Epic: tier - 1 fresh rolls
        Assert.Empty(plate.bonusData.Intersect(before));
        // Gold stays at 0 after the modify, so the reroll cost nothing.
        Assert.Equal(0, (int)Game.Player.golds);
        Game.NoErrors();
        // The rolls are kept as text so the comparison after the restart does not depend on how
        // bonus entries compare between loads.
        var rolls = plate.bonusData.Select(b => b.attributes + " " + b.value).ToList();
        Game.Village(save);
        // The sword is fetched again by id, because the object held before belongs to the previous
        // boot.
        sword = Game.Player.GetInventorySaveData(sword.id);
        Assert.Equal((0, HGC.GradeTier.Special, 2), (sword.upgradeLevel, sword.gradeTier, sword.bonusData.Count));
        Assert.Equal(rolls, Game.Player.GetInventorySaveData(plate.id).bonusData.Select(b => b.attributes + " " + b.value));
    }

    [Fact]
    public void AnItemLevelsUpTierByTierAndNoFurtherThanLegendary()
    {
        Game.Village();
        // The given amounts match exactly: 2 rounds x 10 enhances x 160 gold = 3200, and 2 x 10 x
        // 4 stones = 80.
        Game.Give(("armor_plate", 1), ("enhance_stone", 80), ("gold", 3200));   // 2 x 10 enhances of an Epic armor: 160 gold, 4 stones
        OpenHero("warrior", 1);
        Game.Run("BelviriaItem#0.OnItemClicked");
        var plate = Game.Live<BelviriaInventoryItemInfoMenu>().selectedSavedItem;
        for (int round = 0; round < 2; round++)
        {
            // Only the second round levels the plate up first, taking it from Epic to Legendary
            // before its enhances.
            if (round > 0) Game.Run("press BelviriaInventoryItemInfoMenu.levelUpBtn", Game.Ok);
            Game.Run("press BelviriaInventoryItemInfoMenu.enhanceBtn");
            for (int i = 0; i < 10; i++) Game.Run("press BelviriaEquipmentUpgradeMenu.upgradeBtn", Game.Ok);
            Game.Run("BelviriaEquipmentUpgradeMenu.Deactivate", "wait 1");
        }
        Assert.Equal((10, HGC.GradeTier.Legendary), (plate.upgradeLevel, plate.gradeTier));
        // At Legendary with level 10 reached, the level-up button still shows but is refused.
        Assert.Equal("not interactable", Game.Run("press BelviriaInventoryItemInfoMenu.levelUpBtn"));
        Game.NoErrors();
    }

    [Fact]
    public void AHeroIsSummonedFromFragmentsSelectedLevelledToTheStarsCapSkilledAndPromotedAllSaved()
    {
        var save = Game.Village();
        // 19 x 150 + 4 x 100 + 150 = 3400 gold: 19 hero level-ups and 4 skill enhances, leaving
        // the 150 checked at the end.
        Game.Give(("fragment_mage", 5), ("gold", 19 * 150 + 4 * 100 + 150));
        Game.Run("BelviriaMainController.OnHeroesBtnTriggered");
        Assert.Equal(new[] { "warrior", "mage" }, Game.All<BelviriaHeroItem>().Select(h => h.itemData.id));
        Game.Run("BelviriaHeroItem#1.OnItemClicked");
        var sub = Game.Live<BelviriaHeroSubMenuInfo>();
        // The wait of 9 s lets the summon animation reach its OK button.
        Game.Run("press BelviriaHeroSubMenuInfo.craftBtn", Game.Ok, "wait 9");
        Assert.True(Game.Live<BelviriaSpawnUnitAnimation>().okBtn.gameObject.activeSelf);
        Game.Run("BelviriaSpawnUnitAnimation.Deactivate", "wait 1", "BelviriaHeroInfoMenu.SelectCurrentHero");
        var mage = Game.Player.GetCharacterData("mage");
        Assert.Equal((true, 0, "mage"), (mage.owned, Quantity("fragment_mage"), Game.Player.usedCharacterID));
        // 19 level-ups take the mage from 1 to 20 and spend 2850 gold. The saved 550 = 3400 - 2850
        // shows that the summon itself cost no gold.
        for (int i = 0; i < 19; i++) Game.Run("press BelviriaHeroSubMenuInfo.levelUpBtn", Game.Ok);   // 150 gold each
        Assert.Equal(20, mage.level);                                     // the cap of one star
        Assert.Equal(550f, BelviriaSavePref.LoadFloat("golds"));          // saved, though the summon emptied the bag
        Assert.True(sub.promoteBtn.gameObject.activeSelf && !sub.levelUpBtn.gameObject.activeSelf);
        // Tab 2 is the skills tab; tab 0 (used below) returns to the info page with the promote
        // button.
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#2");
        for (int i = 0; i < 4; i++) Game.Run("press BelviriaHeroInfoSkillList#0.enhanceBtn", Game.Ok);         // 100 gold each
        // 4 enhances take skill 0 from level 1 to 5 and spend 400 gold (550 to 150).
        Assert.Equal((5, 150), (mage.skills2048[0].level, (int)Game.Player.golds));
        Assert.False(Game.Live<BelviriaHeroInfoSkillList>().enhanceBtn.gameObject.activeSelf);   // its max level
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#0", "press BelviriaHeroSubMenuInfo.promoteBtn", Game.Ok);
        // Promotion adds a star and resets the hero's level to 1.
        Assert.Equal((2, 1, 150), (mage.star, mage.level, (int)Game.Player.golds));   // promoting costs nothing
        Game.NoErrors();
        Game.Village(save);
        mage = Game.Player.GetCharacterData("mage");
        // After the restart every value set above is read back, including which hero is selected.
        Assert.Equal((true, 1, 2, 5, "mage", 150), (mage.owned, mage.level, mage.star, mage.skills2048[0].level, Game.Player.usedCharacterID, (int)Game.Player.golds));
    }

    [Fact]
    public void SummonLevelUpAndSkillButtonsStayDisabledWithoutFragmentsMaterialsOrHeroLevel()
    {
        Game.Village();
        Game.Give(("fragment_mage", 4), ("gold", 1000));
        OpenHero("mage");
        Assert.Equal("not interactable", Game.Run("press BelviriaHeroSubMenuInfo.craftBtn"));    // 4 of 5 fragments
        // This moves the preview from the mage to the warrior.
        Game.Run("BelviriaHeroInfoMenu.OnPreviousPreviewTriggered");
        Assert.Equal("not interactable", Game.Run("press BelviriaHeroSubMenuInfo.levelUpBtn"));  // the warrior needs a crest
        Game.Give(("crestWarrior", 1));
        // Moving to the next hero and back makes the warrior's card show again after the crest
        // arrives, so its level-up button reflects the new quantity.
        Game.Run("BelviriaHeroInfoMenu.OnNextPreviewTriggered", "BelviriaHeroInfoMenu.OnPreviousPreviewTriggered");
        Assert.True(Game.Live<BelviriaHeroSubMenuInfo>().levelUpBtn.interactable);                // the warrior could level up now
        Game.Run("BelviriaHeroInfoMenu.OnNextPreviewTriggered");
        Assert.Equal("not interactable", Game.Run("press BelviriaHeroSubMenuInfo.levelUpBtn"));  // the mage is not summoned yet
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#2");
        // Game.Name gives each skill row's host index, so every row's enhance button is pressed
        // and each must refuse.
        Assert.All(Game.All<BelviriaHeroInfoSkillList>(), s => Assert.Equal("not interactable", Game.Run("press " + Game.Name(s) + ".enhanceBtn")));   // hero level 1 < 2
        // All the refused presses left the 1000 gold untouched.
        Assert.Equal(1000, (int)Game.Player.golds);
        Game.NoErrors();
    }

    [Fact]
    public void RunesShowTheHerosSlotsLockedAboveItsStarsAndRebirthAndTrainingOpenTheNews()
    {
        Game.Village();
        OpenHero("warrior");
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#3");
        // Tab 3 lists the rune slots; each of the four shows its lock image for a 1-star warrior.
        Assert.Equal(new[] { true, true, true, true }, Game.All<BelviriaHeroInfoRuneList>().Select(r => r.lockImg.gameObject.activeSelf));   // 1 star
        Game.Run("BelviriaHeroInfoMenu.Deactivate", "BelviriaHeroesMenu.Deactivate", "BelviriaMainController.OnRebirthTriggered");
        Game.Live<BelviriaMenuNews>();   // throws unless the news menu is open
        Game.Run("BelviriaMenuNews.Deactivate", "wait 1", "BelviriaMainController.OnHeroTrainingTriggered");
        Game.Live<BelviriaMenuNews>();
        // Opening rebirth only showed the news menu, so the warrior's rebirth id stays "none".
        Assert.Equal("none", Game.Player.GetCharacterData("warrior").rebirthCharID);
        Game.NoErrors();
    }
}
