using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class HeroesTests
{
    readonly ITestOutputHelper o;
    public HeroesTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        StandInPlayer.LogToConsole = false;
        string save = Game.Village();
        var p = Game.Player;
        p.GetNewItemData("wood", 3); p.golds = 30; p.SaveAllItems(); p.SaveGold(); p.Save();
        Game.Run("BelviriaMainController.OnCraftBtnTriggered", "wait 1");
        for (int i = 0; ; i++) { try { var c = Game.Live<BelviriaCraftItem>(i); o.WriteLine(i + " " + c.itemData?.id + " " + c.quantityText.text); } catch (InvalidOperationException) { break; } }
        var m = Game.Live<BelviriaCraftingMenu>();
        o.WriteLine("sel " + m.craftItemData?.id + " btn " + m.craftBtn.interactable);
        Game.Run("BelviriaCraftItem#0.OnItemClicked");
        o.WriteLine("sel " + m.craftItemData?.id + " btn " + m.craftBtn.interactable);
        Game.Run("BelviriaCraftingMenu.OnCraftingItem", "BelviriaDialog.CallLeftCallback", "wait 3");
        o.WriteLine("gold " + (int)p.golds + " wood " + p.GetSavedItemQuantity("wood") + " plank " + p.GetSavedItemQuantity("plank"));
        foreach (var e in StandInPlayer.LoggedExceptions) o.WriteLine(e.ToString());
    }

    void Dump<T>(Func<T, string> f) where T : Component
    {
        for (int i = 0; ; i++) { try { o.WriteLine(typeof(T).Name + "#" + i + " " + f(Game.Live<T>(i))); } catch (InvalidOperationException) { break; } }
    }

    [Fact]
    public void ExploreHeroes()
    {
        StandInPlayer.LogToConsole = false;
        string save = Game.Village();
        var p = Game.Player;
        p.GetNewItemData("fragment_mage", 5); p.GetNewItemData("sword_iron", 1); p.GetNewItemData("crestWarrior", 3); p.golds = 1000; p.SaveAllItems(); p.SaveGold(); p.Save();
        Game.Run("BelviriaMainController.OnHeroesBtnTriggered", "wait 1");
        Dump<BelviriaHeroItem>(h => h.itemData?.id);
        Game.Run("BelviriaHeroItem#0.OnItemClicked", "wait 1");
        var info = Game.Live<BelviriaHeroInfoMenu>();
        o.WriteLine("sel " + info.selectButtonText.text + " " + p.usedCharacterID);
        Dump<BelviriaHeroSubMenuInfo>(m => m.levelUpBtn.interactable + " " + m.promoteBtn.gameObject.activeSelf);
        Game.Run("BelviriaHeroSubMenuInfo.OnLevelUpBtnTriggered", "BelviriaDialog.CallLeftCallback", "wait 1");
        o.WriteLine("lvl " + p.GetCharacterData("warrior").level + " gold " + (int)p.golds + " crest " + p.GetSavedItemQuantity("crestWarrior"));
        Game.Run("BelviriaHeroItemList#0.OnItemClicked", "wait 1");
        Dump<BelviriaItem>(i => i.itemSavData?.item?.id);
        Game.Run("BelviriaItem#0.OnItemClicked", "wait 1");
        var ii = Game.Live<BelviriaInventoryItemInfoMenu>();
        o.WriteLine("equip " + ii.equipBtn.interactable + " " + ii.equipBtn.gameObject.activeSelf);
        int atk = p.GetCharacterData("warrior").GetEquipmentsAttributeValue(2);
        Game.Run("BelviriaInventoryItemInfoMenu.OnEquipItem", "wait 1");
        o.WriteLine("atk " + atk + " -> " + p.GetCharacterData("warrior").GetEquipmentsAttributeValue(2) + " used " + p.inventorySaveData.First(x => x.item.id == "sword_iron").usedByUnitID);
        Game.Run("BelviriaInventoryItemInfoMenu.OnEnhanceItem", "wait 1");
        var up = Game.Live<BelviriaEquipmentUpgradeMenu>();
        o.WriteLine("upgrade btn " + up.upgradeBtn.interactable);
        foreach (var e in StandInPlayer.LoggedExceptions) o.WriteLine(e.ToString());
    }

    [Fact]
    public void ExploreMore()
    {
        StandInPlayer.LogToConsole = false;
        string save = Game.Village();
        var p = Game.Player;
        p.GetNewItemData("fragment_mage", 5); p.GetNewItemData("armor_plate", 1); p.GetNewItemData("enhance_stone", 10); p.golds = 1000; p.SaveAllItems(); p.SaveGold(); p.Save();
        Game.Run("BelviriaMainController.OnHeroesBtnTriggered", "wait 1", "BelviriaHeroItem#1.OnItemClicked", "wait 1");
        Dump<BelviriaHeroSubMenuInfo>(m => m.craftBtn.interactable + " " + m.craftInfoTF.gameObject.activeSelf);
        Game.Run("BelviriaHeroSubMenuInfo.OnCraftUnitTriggered", "BelviriaDialog.CallLeftCallback", "wait 10");
        o.WriteLine("mage owned " + p.GetCharacterData("mage").owned + " frag " + p.GetSavedItemQuantity("fragment_mage"));
        Dump<BelviriaSpawnUnitAnimation>(m => m.okBtn.gameObject.activeSelf.ToString());
        Game.Run("BelviriaSpawnUnitAnimation.Deactivate", "wait 2");
        Dump<BelviriaSpawnUnitAnimation>(m => m.okBtn.gameObject.activeSelf.ToString());
        var info = Game.Live<BelviriaHeroInfoMenu>();
        o.WriteLine("cover " + info.coverOverlay.gameObject.activeSelf + " sel " + info.selectButtonText.text);
        Game.Run("BelviriaHeroInfoMenu.SelectCurrentHero");
        o.WriteLine("used " + p.usedCharacterID);
        // promote: mage at cap
        var mage = p.GetCharacterData("mage"); mage.level = 20; p.SaveCharacter("mage");
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#1", "BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#0");
        Dump<BelviriaHeroSubMenuInfo>(m => m.levelUpBtn.gameObject.activeSelf + " promote " + m.promoteBtn.gameObject.activeSelf + " " + m.promoteBtn.interactable);
        Game.Run("BelviriaHeroSubMenuInfo.OnPromoteBtnTriggered", "BelviriaDialog.CallLeftCallback", "wait 1");
        o.WriteLine("mage " + mage.level + " star " + mage.star + " gold " + (int)p.golds);
        Dump<BelviriaTabListHeroInfo>(t => t.category.ToString());
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#2");
        Dump<BelviriaHeroInfoSkillList>(t => t.skillData?.id + " " + t.enhanceBtn.interactable);
        Game.Run("BelviriaHeroInfoSkillList#0.OnEhanceSkill", "BelviriaDialog.CallLeftCallback", "wait 1");
        o.WriteLine("skill " + mage.skills2048[0].level + " gold " + (int)p.golds);
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#3");
        Dump<BelviriaHeroInfoRuneList>(t => t.gradeTier + " " + t.lockImg.name + t.lockImg.gameObject.activeSelf + " " + t.plusIcon.gameObject.activeSelf);
        Game.Run("BelviriaHeroInfoMenu.OnTabSelected BelviriaTabListHeroInfo#0", "BelviriaHeroItemList#1.OnItemClicked", "wait 1");
        Dump<BelviriaItem>(i => i.itemSavData?.item?.id);
        Game.Run("BelviriaItem#0.OnItemClicked", "wait 1");
        var ii = Game.Live<BelviriaInventoryItemInfoMenu>();
        var sw = p.inventorySaveData.First(x => x.item.id == "armor_plate");
        o.WriteLine("equip " + ii.equipBtn.interactable + " modify " + ii.modifyBtn.interactable + " tier " + sw.gradeTier + " bonus " + string.Join(",", sw.bonusData.Select(b => b.attributes + ":" + b.value)));
        Game.Run("BelviriaInventoryItemInfoMenu.OnModifyItem", "BelviriaDialog.CallLeftCallback", "wait 1");
        o.WriteLine("bonus " + string.Join(",", sw.bonusData.Select(b => b.attributes + ":" + b.value)));
        Game.Run("BelviriaInventoryItemInfoMenu.OnEnhanceItem", "wait 1");
        var up = Game.Live<BelviriaEquipmentUpgradeMenu>();
        o.WriteLine("upgrade btn " + up.upgradeBtn.interactable);
        Game.Run("BelviriaEquipmentUpgradeMenu.OnEnhanceItem", "BelviriaDialog.CallLeftCallback", "wait 1");
        o.WriteLine("lvl " + sw.upgradeLevel + " gold " + (int)p.golds + " stones " + p.GetSavedItemQuantity("enhance_stone") + " btn " + up.upgradeBtn.interactable);
        Game.Run("BelviriaEquipmentUpgradeMenu.Deactivate", "wait 1");
        sw.upgradeLevel = 10; p.SaveItem(sw.id);
        Game.Run("BelviriaItem#0.OnItemClicked", "wait 1");
        o.WriteLine("levelup " + ii.levelUpBtn.gameObject.activeSelf + " " + ii.levelUpBtn.interactable + " enh " + ii.enhanceBtn.gameObject.activeSelf);
        Game.Run("BelviriaInventoryItemInfoMenu.OnLevelUpItem", "BelviriaDialog.CallLeftCallback", "wait 1");
        o.WriteLine("tier " + sw.gradeTier + " lvl " + sw.upgradeLevel + " bonus " + string.Join(",", sw.bonusData.Select(b => b.attributes + ":" + b.value)));
        Game.Run("BelviriaHeroInfoMenu.Deactivate", "wait 1", "BelviriaHeroesMenu.Deactivate", "wait 1", "BelviriaMainController.OnRebirthTriggered", "wait 1");
        Dump<BelviriaMenuNews>(m => m.name);
        foreach (var e in StandInPlayer.LoggedExceptions) o.WriteLine(e.ToString());
    }

    [Fact]
    public void ExploreRune()
    {
        Game.Village();
        foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) { Type[] ts; try { ts = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); } foreach (var t in ts.Where(t => t.Name == "Image")) o.WriteLine("IMG " + a.GetName().Name + " " + t.FullName); }
        var pre = Resources.Load<BelviriaHeroInfoMenu>("Menus/Canvas_MenuHeroInfo");
        foreach (var r in pre.GetComponentsInChildren<BelviriaHeroInfoRuneList>(true)) o.WriteLine(r.name + " " + r.lockImg?.name + " " + r.icon?.name);
        foreach (var r in pre.GetComponentsInChildren<BelviriaHeroInfoSkillList>(true)) o.WriteLine(r.name + " " + r.lockImg?.name + " " + r.enhanceBtn?.name);
        foreach (var w in StandInPlayer.LoggedExceptions) o.WriteLine(w.ToString());
    }
}
