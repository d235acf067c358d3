/*
 * Shows the detail panel for one inventory item and carries out the actions offered on it:
 * equipping it to or removing it from the hero chosen in the hero info menu, opening the upgrade
 * menu, raising its grade tier and rerolling its bonus attributes. Activate fills the panel from
 * the static item data, the saved item record and an optional unit. With a unit it decides which
 * action buttons are shown and clickable; without one it hides them all. Each action edits the
 * saved item or character record, saves, then refreshes the inventory scroller and the hero status
 * views. Level-up and modify first ask through a two-button dialog whose callback runs the private
 * Process methods, and Deactivate clears the held references before hiding the panel or handing it
 * back to the resource menu manager.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using Facebook.Unity;
using static HGC;
using PathologicalGames;
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class BelviriaInventoryItemInfoMenu : MonoBehaviour {
    /// <summary>
    /// Set on every Activate, so it always points at the last panel shown; BelviriaInventoryMenu
    /// checks it for null to decide whether the panel must first be loaded from resources.
    /// </summary>
    public static BelviriaInventoryItemInfoMenu core;
    public GameObject overlay1;
    public GameObject overlay2;
    public Image itemBG;
    public Image icon;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemAttributeDisplayText;
    public TextMeshProUGUI upgradeText;

    #region Belviria Save Var
    /// <summary>
    /// The save record being shown; every action writes to it directly and then saves it by its id.
    /// </summary>
    public BelviriaSavePlayer.InventorySaveData selectedSavedItem;
    #endregion
    #region Static Data
    /// <summary>
    /// Null when the panel is opened without a hero, in which case every action button and both
    /// overlays are hidden.
    /// </summary>
    public SOUnitData unitData;
    public SOItemData selectedItemData;
    #endregion

    private SpawnPool uiPool;

    public Button enhanceBtn;
    public Button equipBtn;
    public Button modifyBtn;
    public Button unequipBtn;
    public Button replaceBtn;
    public Button levelUpBtn;
    public Button inventoryCloseButton;

    private StringBuilder attributeBuilder;

    public Transform modifyParticle;
    public AudioClip modifySfx;

    /// <summary>
    /// Set by whoever loads the panel through BelviriaMenuResourcesRef; when IsLoadFromResource is
    /// true, Deactivate releases the panel through the manager under this name instead of just
    /// disabling the object.
    /// </summary>
    public BelviriaMenuResourcesRef.MenuName resourceMenuName;
    public bool IsLoadFromResource;

    /// <summary>
    /// Also called again after a level-up or modify, so the panel is redrawn from the changed saved
    /// record.
    /// </summary>
    public void Activate(SOItemData itemData, SOUnitData unitData, BelviriaSavePlayer.InventorySaveData itemSavData) {
        core = this;
        this.gameObject.SetActive(true);

        this.unitData = unitData;
        this.selectedItemData = itemData;
        this.selectedSavedItem = itemSavData;

        if (uiPool == null) {
            uiPool = PoolManager.Pools["UI"];
        }

        icon.gameObject.SetActive(true);

        SOGradeData gradeData = null;

        // Background and name colour come from the item's static grade, not from the saved
        // gradeTier that level-up raises.
        gradeData = SOGameDatabase.core.GetGradeData(itemData.grade);
        itemBG.sprite = gradeData.icon;

        // Builds a TextMeshPro rich-text name: the translated grade label in square brackets,
        // coloured with the grade's hex colour, followed by the item name.
        itemNameText.text = "<color=" + BelviriaMath.ColorToRGBHex(gradeData.color) + ">" + "[" + HinolanguageMgr.core.GetTranslateFromID(gradeData.id.ToString(), "GRADES", false) + "]" +
                        "</color> " + itemData.itemName;
        icon.sprite = itemData.icon;
        icon.SetNativeSize();

        // Only a positive upgrade level gets a label, for example 3 gives "+3"; level 0 clears the
        // text so no "+0" appears.
        if (itemSavData.upgradeLevel > 0) {
            upgradeText.text = "+" + itemSavData.upgradeLevel.ToString();
        } else {
            upgradeText.text = string.Empty;
        }

        #region Character Information
        if (unitData != null) {
            // An item already worn by this unit offers only Unequip; otherwise Replace is shown
            // when the hero's selected slot is occupied and Equip when it is empty.
            if (itemSavData.usedByUnitID == unitData.id) {
                unequipBtn.gameObject.SetActive(true);
                equipBtn.gameObject.SetActive(false);
                replaceBtn.gameObject.SetActive(false);
            } else {
                unequipBtn.gameObject.SetActive(false);

                if (IsUsedEquipmentExist()) {
                    equipBtn.gameObject.SetActive(false);
                    replaceBtn.gameObject.SetActive(true);
                } else {
                    equipBtn.gameObject.SetActive(true);
                    replaceBtn.gameObject.SetActive(false);
                }
            }

            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial24")) {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial25");
            }
        }
        #endregion

        // The builder is kept between calls and cleared right after its text is used, so
        // descriptions from the previously shown item never carry over.
        if (attributeBuilder == null) {
            attributeBuilder = new StringBuilder();
        }

        attributeBuilder.Append(itemData.itemDesc).Append("\n\n");

        int length = itemData.skill2048s.Length;
        if (length > 0) {

            for (int i = 0; i < length; i++) {
                // Skill descriptions use half the upgrade level rounded up: upgrade 5 gives 2.5
                // and then 3, upgrade 4 gives 2, upgrade 0 gives 0.
                attributeBuilder.Append(itemData.skill2048s[i].GetAutomatedDescription(Mathf.CeilToInt(itemSavData.upgradeLevel * 0.5f)) + "\n\n");
            }
        }

        itemAttributeDisplayText.text = attributeBuilder.ToString();

        attributeBuilder.Clear();

        HGC.ItemCategory category = itemData.category;
        HGC.ItemSubCategory subCategory = itemData.subCategory;

        if (unitData != null) {
            // Equip and Replace become clickable only when the hero's base class matches the item
            // or the item allows all classes, the item's category and subcategory equal the filter
            // the inventory menu was opened with, the item is equipment, and no unit already uses
            // it; the flags are set even on buttons hidden above.
            if (unitData.job.baseClass == itemData.availableClass || itemData.availableClass == HGC.UnitClass.All) {
                if (category == BelviriaInventoryMenu.core.category &&
                   subCategory == BelviriaInventoryMenu.core.subCategory &&
                   itemData.category == HGC.ItemCategory.Equipment &&
                   string.IsNullOrEmpty(itemSavData.usedByUnitID)) {
                    equipBtn.interactable = true;
                    replaceBtn.interactable = true;
                } else {
                    equipBtn.interactable = false;
                    replaceBtn.interactable = false;
                }
            } else {
                equipBtn.interactable = false;
                replaceBtn.interactable = false;
            }

            modifyBtn.gameObject.SetActive(true);

            // Modify is offered only for equipment whose static grade is Epic or higher.
            if (itemData.grade >= GradeTier.Epic && itemData.category == HGC.ItemCategory.Equipment) {
                modifyBtn.interactable = true;
            } else {
                modifyBtn.interactable = false;
            }

            // Enhance shows while equipment is below the maximum upgrade level; otherwise Level Up
            // shows instead, which also applies to non-equipment items, and it stays disabled once
            // the saved gradeTier reaches Legendary.
            if (itemSavData.upgradeLevel < BelviriaGameData.MAX_EQUIPMENT_UPGRADE_LEVEL && itemData.category == HGC.ItemCategory.Equipment) {
                enhanceBtn.gameObject.SetActive(true);
                levelUpBtn.gameObject.SetActive(false);
            } else {
                enhanceBtn.gameObject.SetActive(false);
                levelUpBtn.gameObject.SetActive(true);

                if (itemSavData.gradeTier >= GradeTier.Legendary) {
                    levelUpBtn.interactable = false;
                } else {
                    levelUpBtn.interactable = true;
                }
            }

            overlay1.SetActive(true);
            overlay2.SetActive(true);
        } else {
            equipBtn.gameObject.SetActive(false);
            replaceBtn.gameObject.SetActive(false);
            modifyBtn.gameObject.SetActive(false);
            unequipBtn.gameObject.SetActive(false);

            enhanceBtn.gameObject.SetActive(false);
            levelUpBtn.gameObject.SetActive(false);

            overlay1.SetActive(false);
            overlay2.SetActive(false);
        }

        // The inventory's close button is locked while this panel is open; Deactivate unlocks it
        // again.
        if (inventoryCloseButton != null) {
            inventoryCloseButton.interactable = false;
        }
    }

    /// <summary>
    /// Drops the held item and unit, plays the cancel sound and turns off the modify particle so it
    /// does not keep playing on the next open.
    /// </summary>
    public void Deactivate() {
        selectedSavedItem = null;

        unitData = null;
        selectedItemData = null;

        if (inventoryCloseButton != null) {
            inventoryCloseButton.interactable = true;
        }

        modifyParticle.gameObject.SetActive(false);

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlayCancelSFX();
        }

        if (!IsLoadFromResource) {
            this.gameObject.SetActive(false);
        } else {
            // The flag is reset here, so the next opener has to set it again before a resource
            // release happens.
            IsLoadFromResource = false;
            BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
        }
    }

    /// <summary>
    /// Puts the shown item into the slot of the item list selected in the hero info menu. The
    /// slot's previous item gets its owner id cleared and is saved too, so both records stay
    /// consistent. With no selected list or no character record nothing is changed, though the
    /// sound and the status refresh still run.
    /// </summary>
    public void OnEquipItem() {
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = saveData.GetCharacterData(unitData.id);

        BelviriaHeroInfoMenu infoMenu = BelviriaHeroInfoMenu.core;
        BelviriaHeroItemList itemList = infoMenu.selectedItemList;

        if (itemList != null && charData != null) {
            BelviriaSaveCharacter.Equipments equipment = charData.equipments[(int)itemList.equipmentCategory];

            var savedItem = equipment.data;

            if (savedItem != null) {
                savedItem.usedByUnitID = string.Empty;
            }

            itemList.SetData(unitData, selectedSavedItem);
            equipment.data = selectedSavedItem;

            selectedSavedItem.usedByUnitID = unitData.id;

            equipBtn.gameObject.SetActive(false);
            replaceBtn.gameObject.SetActive(false);

            unequipBtn.gameObject.SetActive(true);

            // The ScrollRect position runs from 1 at the top, so it is flipped before being passed
            // to the scroller to keep the list near the same place after reloading.
            BelviriaInventoryMenu.core.inventoryScrollview.scroller.ReloadData(1 - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);

            if (savedItem != null) {
                saveData.SaveItem(savedItem.id);
            }

            saveData.SaveItem(selectedSavedItem.id);
            saveData.SaveCharacters();
            saveData.Save();

            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial25")) {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial26");
            }

            // Each equip adds one step to the equip achievement.
            saveData.ProgressAchievement("acv_basic_useEquip", 1);
        }

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }

        UpdateAttributeDisplayInHeroesStatusInfo();
    }

    /// <summary>
    /// True only when the hero's currently selected slot already holds an item; false when no item
    /// list is selected or the hero has no character record.
    /// </summary>
    private bool IsUsedEquipmentExist() {
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = saveData.GetCharacterData(unitData.id);

        BelviriaHeroInfoMenu infoMenu = BelviriaHeroInfoMenu.core;
        BelviriaHeroItemList itemList = infoMenu.selectedItemList;

        if (itemList != null && charData != null) {
            BelviriaSaveCharacter.Equipments equipment = charData.equipments[(int)itemList.equipmentCategory];
            var savedItem = equipment.data;
            if (savedItem != null) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Empties the selected slot, clears the item's owner, switches the panel back to showing Equip
    /// and saves both the item and the characters.
    /// </summary>
    public void OnUnEquipItem() {
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = saveData.GetCharacterData(unitData.id);

        BelviriaHeroInfoMenu infoMenu = BelviriaHeroInfoMenu.core;
        BelviriaHeroItemList itemList = infoMenu.selectedItemList;

        if (itemList != null && charData != null) {
            var equipment = charData.equipments[(int)itemList.equipmentCategory];
            equipment.data = null;

            selectedSavedItem.usedByUnitID = string.Empty;

            equipBtn.interactable = true;
            replaceBtn.interactable = true;

            equipBtn.gameObject.SetActive(true);
            replaceBtn.gameObject.SetActive(false);
            unequipBtn.gameObject.SetActive(false);

            itemList.SetData(unitData, null);

            // Reloads keeping roughly the current scroll place, using the same flipped position as
            // the equip path.
            BelviriaInventoryMenu.core.inventoryScrollview.ReloadData(1 - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);

            saveData.SaveItem(selectedSavedItem.id);
            saveData.SaveCharacters();
            saveData.Save();
        }

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }

        UpdateAttributeDisplayInHeroesStatusInfo();
    }

    /// <summary>
    /// Opens the equipment upgrade menu from resources and marks it so it releases itself through
    /// the manager on close.
    /// </summary>
    public void OnEnhanceItem() {
        GameObject dialog = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeEquipment);

        if (dialog != null) {
            BelviriaEquipmentUpgradeMenu menu = dialog.GetComponent<BelviriaEquipmentUpgradeMenu>();

            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeEquipment;

            menu.Activate(this.unitData, selectedItemData, selectedSavedItem);

            BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, "Debug");
        }
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void OnLevelUpItem() {
        // ProcessLevelUp runs only as the dialog's confirm callback.
        BelviriaDialogController.core.AddDialog(HGC.DialogType.Conditional, string.Empty, "Level Up this item?", BelviriaDialog.TWO_BUTTON, ProcessLevelUp);

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Resets the upgrade level to 0 and raises the saved gradeTier by one step, for example a tier
    /// value of 2 becomes 3, then rerolls the bonuses for the new tier and saves.
    /// </summary>
    private void ProcessLevelUp() {
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        selectedSavedItem.upgradeLevel = 0;

        int gradeTierInt = (int)selectedSavedItem.gradeTier;
        gradeTierInt++;

        selectedSavedItem.gradeTier = (GradeTier)gradeTierInt;

        ModifySelectedSavedItem();

        saveData.SaveItem(selectedSavedItem.id);
        saveData.Save();

        if ((int)selectedSavedItem.item.equipmentCategory == 0) {
            modifyParticle.gameObject.SetActive(false);
        } else if (selectedSavedItem.item.equipmentCategory == EquipmentCategory.Armor) {
            modifyParticle.gameObject.SetActive(false);
        }

        modifyParticle.gameObject.SetActive(true);

        BelviriaResource.core.PlaySE(modifySfx);

        // Redrawing after the reset makes Enhance appear again, because the upgrade level is now
        // 0.
        Activate(selectedItemData, unitData, selectedSavedItem);

        UpdateAttributeDisplayInHeroesStatusInfo();

        BelviriaInventoryMenu.core.inventoryScrollview.scroller.ReloadData(1 - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);

        if(BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.Log("LevelUpItem_" + selectedItemData.id, "Debug");
        }
    }

    public void OnModifyItem() {
        // ProcessModify runs only as the dialog's confirm callback.
        BelviriaDialogController.core.AddDialog(HGC.DialogType.Conditional, string.Empty, "Modify this item?", BelviriaDialog.TWO_BUTTON, ProcessModify);

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void ProcessModify() {
        // Turning the particle off before on restarts its effect even when it is still active from
        // an earlier use.
        modifyParticle.gameObject.SetActive(false);
        modifyParticle.gameObject.SetActive(true);

        BelviriaResource.core.PlaySE(modifySfx);

        ModifySelectedSavedItem();

        UpdateAttributeDisplayInHeroesStatusInfo();
    }

    /// <summary>
    /// Rerolls the saved item's bonus attributes for its tier; tiers below 2 leave them unchanged.
    /// A tier n item gets n minus 1 bonuses, one from each of grades[1] to grades[n-1] of the
    /// potential attribute data for its subcategory, so tier 4 draws from grades 1, 2 and 3.
    /// </summary>
    private void ModifySelectedSavedItem() {
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        int gradeTierInt = (int)selectedSavedItem.gradeTier;

        if (gradeTierInt >= 2) {
            SOEquipmentPotentialAttributesData data = SOGameDatabase.core.GetEquipmentPotentialAttributesData(selectedSavedItem.item.subCategory);

            if (data != null) {
                // Old bonuses are removed first, so a reroll replaces them rather than adding to
                // them.
                selectedSavedItem.bonusData.Clear();

                for (int i = 1; i < gradeTierInt; i++) {
                    SOEquipmentPotentialAttributesData.Grade grade = data.grades[i];

                    float[] bonusMulti = new float[] { 0.6f, 0.8f, 1.0f, 1.2f, 1.4f };
                    // Random.Range with integers excludes the upper bound, so any of the five
                    // multipliers can be picked; a base value of 10 with 1.2 becomes 12.
                    float selectedBonusMu = bonusMulti[UnityEngine.Random.Range(0, bonusMulti.Length)];

                    BelviriaAttributesBonusData dData = grade.randAttributeData[UnityEngine.Random.Range(0, grade.randAttributeData.Length)];

                    // A new bonus object is filled field by field and only its value is scaled.
                    BelviriaAttributesBonusData selData = new BelviriaAttributesBonusData();
                    selData.attributes = dData.attributes;
                    selData.addType = dData.addType;
                    selData.fromAttribute = dData.fromAttribute;
                    selData.value = dData.value * selectedBonusMu;
                    
                    selectedSavedItem.bonusData.Add(selData);

                    // The item is saved and the panel redrawn after each bonus is added, inside
                    // the loop.
                    saveData.SaveItem(selectedSavedItem.id);
                    saveData.Save();

                    Activate(selectedItemData, unitData, selectedSavedItem);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the hero status submenu when it exists and the hero info menu's equipment display,
    /// so stat changes show right after equipping, unequipping or rerolling.
    /// </summary>
    public void UpdateAttributeDisplayInHeroesStatusInfo() {
        if (BelviriaHeroSubMenuStatus.core != null) {
            BelviriaHeroSubMenuStatus.core.UpdateAttributesDisplay(unitData);
        }

        BelviriaHeroInfoMenu.core.DisplayCurrentUnitEquipment();
    }
}
