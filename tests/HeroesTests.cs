using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Crafting, inventory and equipment, equipment upgrades, heroes, runes. Beyond a first craft, the materials these
/// jobs use take days of play to collect (daily rewards, black market, gacha, stage loot): a test puts them in the save
/// as the game's rewards do, through the save API (GetNewItemData, then saved).</summary>
public class HeroesTests
{
    static BelviriaSavePlayer P => Game.Player;
    static int Qty(string id) => P.GetSavedItemQuantity(id);
    static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();
    /// <summary>The host's name ("Type#N") of the live component that matches, to tap it.</summary>
    static string Nth<T>(Func<T, bool> match) where T : Component => typeof(T).Name + "#" + Array.FindIndex(All<T>(), x => match(x));
    const string Ok = "BelviriaDialog.CallLeftCallback";
    static void Run(params string[] lines) => Game.Run(lines);

    static void Give(params (string id, int n)[] items)
    {
        foreach (var (id, n) in items) P.GetNewItemData(id, n);
        P.SaveAllItems(); P.SaveGold(); P.SaveDiamond(); P.Save();
    }

    /// <summary>Heroes menu, a hero's card, then (slot given) that equipment slot: the inventory lists what fits.</summary>
    static BelviriaHeroInfoMenu OpenHero(string unit, int slot = -1)
    {
        Run("BelviriaMainController.OnHeroesBtnTriggered");
        Run(Nth<BelviriaHeroItem>(h => h.itemData.id == unit) + ".OnItemClicked");
        if (slot >= 0) Run("BelviriaHeroItemList#" + slot + ".OnItemClicked");
        return Game.Live<BelviriaHeroInfoMenu>();
    }

    [Fact]
    public void CraftingTakesTheMaterialsWaitsTheCraftingTimeThenAddsTheItemSaved()
    {
        var save = Game.Village();
        // The game's way to the materials: the first daily reward (100 gold) through the mailbox, 3 wood from the black market.
        Run("BelviriaMainController.OnDailyRewardsBtnTriggered", "BelviriaGameDailyRewards.GetReward BelviriaDailyRewardsItem#0", Ok,
            "BelviriaGameDailyRewards.Deactivate", "BelviriaMainController.OnMailBoxBtnTriggered", "BelviriaMailBoxMenu.OnClaimAllMailItem",
            "BelviriaRewardsMenu.OKBtnTriggered", "BelviriaMailBoxMenu.Deactivate", "BelviriaMainController.OnBlackMarketTriggered");
        for (int i = 0; i < 3; i++) Run("BelviriaBlackMarketCellView#0.OnBuyButtonClicked", Ok, "BelviriaRewardsMenu.OKBtnTriggered");
        Assert.Equal((3, 40), (Qty("wood"), (int)P.golds));
        Run("BelviriaBlackMarketMenu.Deactivate", "BelviriaMainController.OnCraftBtnTriggered");
        var menu = Game.Live<BelviriaCraftingMenu>();
        Assert.Equal(new[] { "plank", "enhance_stone", "sword_iron", "armor_chain" }, All<BelviriaCraftItem>().Select(c => c.itemData.id));
        Assert.True(menu.craftItemData.id == "plank" && menu.craftBtn.interactable);
        Run("BelviriaCraftingMenu.OnCraftingItem", Ok, "wait 1.5");
        Assert.Equal((0, 3), (Qty("plank"), Qty("wood")));      // CRAFTING_TIME (2 s) has not run out
        Run("wait 1");
        Assert.Equal((1, 0, 20), (Qty("plank"), Qty("wood"), (int)P.golds));
        Assert.True(BelviriaRewardsMenu.core.IsShowing);
        Assert.False(menu.craftBtn.interactable);                // nothing left for another
        Run(Nth<BelviriaCraftItem>(c => c.itemData.id == "sword_iron") + ".OnItemClicked");
        Assert.False(menu.craftBtn.interactable);                // no iron ore, too little gold
        Game.NoErrors();
        Game.Village(save);
        Assert.Equal((1, 0, 20), (Qty("plank"), Qty("wood"), (int)P.golds));
    }

    [Fact]
    public void DiamondsSpeedUpACraftAndBuyAMissingMaterialOnlyWhenEnough()
    {
        Game.Village();
        Give(("wood", 5), ("gold", 40), ("diamonds", 4));     // 6 diamonds
        Run("BelviriaMainController.OnCraftBtnTriggered", "BelviriaCraftingMenu.OnCraftingItem", Ok, "BelviriaCraftingMenu.OnSpeedUpCraftingProccess", "wait 0.1");
        Assert.Equal((1, 2, 1), (Qty("plank"), Qty("wood"), (int)P.diamonds));   // done at once for 5 diamonds
        var menu = Game.Live<BelviriaCraftingMenu>();
        Assert.False(menu.craftBtn.interactable);
        Run("BelviriaRewardsMenu.OKBtnTriggered", "BelviriaCraftReqItem#0.OnDiamondClicked");                           // one wood for its 1 diamond
        Assert.Equal((3, 0), (Qty("wood"), (int)P.diamonds));
        Assert.True(menu.craftBtn.interactable);
        Run("BelviriaCraftingMenu.OnCraftingItem", Ok, "BelviriaCraftingMenu.OnSpeedUpCraftingProccess", "wait 1");
        Assert.Equal(1, Qty("plank"));                                            // no diamonds: the timer runs on
        Run("wait 1.5");
        Assert.Equal((2, 0, 0), (Qty("plank"), Qty("wood"), (int)P.golds));
        Game.NoErrors();
    }

    [Fact]
    public void TheBagListsItemsAndAHeroEquipsWhatItsClassAllowsWhichChangesItsAttributesSaved()
    {
        var save = Game.Village();
        Give(("sword_iron", 1), ("wand_oak", 1), ("wood", 2));
        Run("BelviriaMainController.OnBagBtnTriggered");
        Assert.Equal(new[] { "sword_iron", "wand_oak", "wood" }, All<BelviriaItem>().Select(i => i.itemSavData.item.id));
        Assert.False(Game.Live<BelviriaInventoryMenu>().allTabs[1].button.interactable);   // no hero: no "available" tab
        Run("BelviriaInventoryMenu.Deactivate");
        OpenHero("warrior", 0);
        Assert.Equal("sword_iron", Assert.Single(All<BelviriaItem>()).itemSavData.item.id);  // the warrior's weapons only
        Run("BelviriaItem#0.OnItemClicked", "BelviriaInventoryItemInfoMenu.OnEquipItem");
        var warrior = P.GetCharacterData("warrior");
        Assert.InRange(warrior.GetEquipmentsAttributeValue(2), 25, 32);   // P_ATK: 25 + a Rare bonus roll
        Game.NoErrors();
        Game.Village(save);
        var sword = P.GetCharacterData("warrior").equipments[0].data;
        Assert.Equal(("sword_iron", "warrior"), (sword.item.id, sword.usedByUnitID));
        OpenHero("warrior", 0);
        Run("BelviriaItem#0.OnItemClicked", "BelviriaInventoryItemInfoMenu.OnUnEquipItem");
        Game.Village(save);
        Assert.Null(P.GetCharacterData("warrior").equipments[0].data);
        Assert.Equal(("", 0), (P.inventorySaveData.First(i => i.item.id == "sword_iron").usedByUnitID ?? "", P.GetCharacterData("warrior").GetEquipmentsAttributeValue(2)));
    }

    [Fact]
    public void EnhanceUsesTheGradesMaterialsLevelUpRaisesTheTierAndModifyRerollsForFreeAllSaved()
    {
        var save = Game.Village();
        Give(("sword_iron", 1), ("armor_plate", 1), ("enhance_stone", 20), ("gold", 1000));
        OpenHero("warrior", 0);
        Run("BelviriaItem#0.OnItemClicked");
        var info = Game.Live<BelviriaInventoryItemInfoMenu>();
        var sword = info.selectedSavedItem;
        Assert.False(info.modifyBtn.interactable);                        // a Rare item
        Run("BelviriaInventoryItemInfoMenu.OnEnhanceItem");
        for (int i = 0; i < 10; i++) Run("BelviriaEquipmentUpgradeMenu.OnEnhanceItem", Ok);   // Rare weapon: 100 gold, 2 stones
        Assert.Equal((10, 0, 0), (sword.upgradeLevel, (int)P.golds, Qty("enhance_stone")));
        Assert.False(Game.Live<BelviriaEquipmentUpgradeMenu>().upgradeBtn.interactable);
        Run("BelviriaEquipmentUpgradeMenu.Deactivate", "wait 1");
        Assert.True(info.levelUpBtn.gameObject.activeSelf && !info.enhanceBtn.gameObject.activeSelf);
        Run("BelviriaInventoryItemInfoMenu.OnLevelUpItem", Ok);
        Assert.Equal((0, HGC.GradeTier.Special, 2), (sword.upgradeLevel, sword.gradeTier, sword.bonusData.Count));
        Run("BelviriaInventoryItemInfoMenu.Deactivate", "BelviriaHeroItemList#1.OnItemClicked", "BelviriaItem#0.OnItemClicked");
        info = Game.Live<BelviriaInventoryItemInfoMenu>();
        var plate = info.selectedSavedItem;
        Assert.True(plate.item.id == "armor_plate" && info.modifyBtn.interactable);
        var before = plate.bonusData.ToList();
        Run("BelviriaInventoryItemInfoMenu.OnModifyItem", Ok);
        Assert.Equal(3, plate.bonusData.Count);                           // Epic: tier - 1 fresh rolls
        Assert.Empty(plate.bonusData.Intersect(before));
        Assert.Equal(0, (int)P.golds);
        Game.NoErrors();
        var rolls = plate.bonusData.Select(b => b.attributes + " " + b.value).ToList();
        Game.Village(save);
        sword = P.GetInventorySaveData(sword.id);
        Assert.Equal((0, HGC.GradeTier.Special, 2), (sword.upgradeLevel, sword.gradeTier, sword.bonusData.Count));
        Assert.Equal(rolls, P.GetInventorySaveData(plate.id).bonusData.Select(b => b.attributes + " " + b.value));
    }

    [Fact]
    public void AHeroIsSummonedFromFragmentsSelectedLevelledToTheStarsCapSkilledAndPromotedAllSaved()
    {
        var save = Game.Village();
        Give(("fragment_mage", 5), ("gold", 19 * 150 + 4 * 100 + 150));
        Run("BelviriaMainController.OnHeroesBtnTriggered");
        Assert.Equal(new[] { "warrior", "mage" }, All<BelviriaHeroItem>().Select(h => h.itemData.id));
        Run("BelviriaHeroItem#1.OnItemClicked");
        var sub = Game.Live<BelviriaHeroSubMenuInfo>();
        Assert.True(sub.craftBtn.interactable);
        Run("BelviriaHeroSubMenuInfo.OnCraftUnitTriggered", Ok, "wait 9");
        Assert.True(Game.Live<BelviriaSpawnUnitAnimation>().okBtn.gameObject.activeSelf);
        Run("BelviriaSpawnUnitAnimation.Deactivate", "wait 1", "BelviriaHeroInfoMenu.SelectCurrentHero");
        var mage = P.GetCharacterData("mage");
        Assert.Equal((true, 0, "mage"), (mage.owned, Qty("fragment_mage"), P.usedCharacterID));
        for (int i = 0; i < 19; i++) Run("BelviriaHeroSubMenuInfo.OnLevelUpBtnTriggered", Ok);   // 150 gold each
        Assert.Equal(20, mage.level);                                     // the cap of one star
        Assert.True(sub.promoteBtn.gameObject.activeSelf && !sub.levelUpBtn.gameObject.activeSelf);
        Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#2");
        for (int i = 0; i < 4; i++) Run("BelviriaHeroInfoSkillList#0.OnEhanceSkill", Ok);            // 100 gold each
        Assert.Equal((5, 150), (mage.skills2048[0].level, (int)P.golds));
        Assert.False(Game.Live<BelviriaHeroInfoSkillList>().enhanceBtn.gameObject.activeSelf);   // its max level
        Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#0", "BelviriaHeroSubMenuInfo.OnPromoteBtnTriggered", Ok);
        Assert.Equal((2, 1, 150), (mage.star, mage.level, (int)P.golds));   // promoting costs nothing
        Game.NoErrors();
        Game.Village(save);
        mage = P.GetCharacterData("mage");
        Assert.Equal((true, 1, 2, 5, "mage", 150), (mage.owned, mage.level, mage.star, mage.skills2048[0].level, P.usedCharacterID, (int)P.golds));
    }

    [Fact]
    public void SummonLevelUpAndSkillButtonsStayDisabledWithoutFragmentsMaterialsOrHeroLevel()
    {
        Game.Village();
        Give(("fragment_mage", 4), ("gold", 1000));
        OpenHero("mage");
        Assert.False(Game.Live<BelviriaHeroSubMenuInfo>().craftBtn.interactable);   // 4 of 5 fragments
        Run("BelviriaHeroInfoMenu.OnPreviousPreviewTriggered");
        Assert.False(Game.Live<BelviriaHeroSubMenuInfo>().levelUpBtn.interactable); // the warrior needs a crest
        Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#2");
        Assert.All(All<BelviriaHeroInfoSkillList>(), s => Assert.False(s.enhanceBtn.interactable));   // hero level 1 < 2
        Game.NoErrors();
    }

    [Fact]
    public void RunesShowTheHerosSlotsLockedAboveItsStarsAndRebirthAndTrainingOpenTheNews()
    {
        Game.Village();
        OpenHero("warrior");
        Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#3");
        Assert.Equal(new[] { true, true, true, true }, All<BelviriaHeroInfoRuneList>().Select(r => r.lockImg.gameObject.activeSelf));   // 1 star
        Run("BelviriaHeroInfoMenu.Deactivate", "BelviriaHeroesMenu.Deactivate", "BelviriaMainController.OnRebirthTriggered");
        Assert.NotNull(Game.Live<BelviriaMenuNews>());
        Run("BelviriaMenuNews.Deactivate", "wait 1", "BelviriaMainController.OnHeroTrainingTriggered");
        Assert.NotNull(Game.Live<BelviriaMenuNews>());
        Assert.Equal("none", P.GetCharacterData("warrior").rebirthCharID);
        Game.NoErrors();
    }
}
