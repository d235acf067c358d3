/*
 * Shows the upgrade screen for one equipment item and carries out the upgrade. Activate stores the
 * unit, the item definition and the saved copy, and then UpdateView rebuilds the header and the
 * requirement list. The grade's weapon or armor material list becomes one row per non-currency
 * material, while gold or diamond entries go to a single price label. The upgrade button is
 * enabled only when every requirement is met. OnEnhanceItem asks for confirmation, and
 * ProcessEnhance raises the level, consumes the materials, saves, plays effects and calls
 * UpdateView again. Deactivate reopens the hero and item info menus with the selected data before
 * it clears that data.
 */
using System.Collections.Generic;
using System.Text;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaEquipmentUpgradeMenu : BelviriaMenu
{
	/// <summary>
	/// Rows cloned by UpdateView. They are destroyed at the start of each UpdateView so repeated
	/// refreshes do not stack them.
	/// </summary>
	private List<BelviriaCraftReqItem> craftReqItems = new List<BelviriaCraftReqItem>();

	public BelviriaSavePlayer.InventorySaveData selectedSavedItem;

	public SOItemData selectedItemData;

	public SOUnitData selectedUnitData;

	public Image 		itemBG;
	public Image 		icon;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemAttributeDisplayText;
	public TextMeshProUGUI upgradeText;

	public TextMeshProUGUI craftPriceText;
	public Image 			craftPriceIcon;

	private SpawnPool uiPool;

	private StringBuilder attributeBuilder;

	public Transform 	craftInfoTF;
	/// <summary>
	/// Template cloned once for each non-currency material, with each clone parented under craftTF.
	/// </summary>
	public BelviriaCraftReqItem craftItemRoot;
	public Transform 	craftTF;

	public Button 		upgradeBtn;

	/// <summary>
	/// Effect objects switched on by ProcessEnhance for the matching category and hidden again in
	/// Deactivate.
	/// </summary>
	public Transform    upgradeWeaponParticle;
	public Transform    upgradeArmorParticle;

	public AudioClip    upggradeSfx;

	public void Activate(SOUnitData unitData, SOItemData itemData, BelviriaSavePlayer.InventorySaveData itemSavData)
	{
		// The selection fields must be assigned before UpdateView runs, because UpdateView reads
		// them all.
		gameObject.SetActive(true);
		selectedItemData = itemData;
		selectedSavedItem = itemSavData;
		selectedUnitData = unitData;
		if (uiPool == null)
		{
			uiPool = PoolManager.Pools["UI"];
		}
		UpdateView();
	}

	private void UpdateView()
	{
		icon.gameObject.SetActive(true);
		SOGradeData gradeData = SOGameDatabase.core.GetGradeData(selectedItemData.grade);
		itemBG.sprite = gradeData.icon;
		itemNameText.text = "<color=" + BelviriaMath.ColorToRGBHex(gradeData.color) + ">[" + HinolanguageMgr.core.GetTranslateFromID(gradeData.id.ToString(), "GRADES") + "]</color> " + selectedItemData.itemName;
		icon.sprite = selectedItemData.icon;
		icon.SetNativeSize();
		string empty = string.Empty;
		if (selectedSavedItem.upgradeLevel > 0)
		{
			upgradeText.text = "+" + selectedSavedItem.upgradeLevel;
		}
		else
		{
			upgradeText.text = empty;
		}
		if (attributeBuilder == null)
		{
			attributeBuilder = new StringBuilder();
		}
		attributeBuilder.Clear(false);

		// Clears the rows from the previous view, for example the one shown before an upgrade.
		while (craftReqItems.Count > 0)
		{
			Destroy(craftReqItems[0].gameObject);
			craftReqItems.RemoveAt(0);
		}
		BelviriaMaterialData[] materials = null;
		// Any category other than Weapon takes the armor material list.
		if (selectedItemData.equipmentCategory == HGC.EquipmentCategory.Weapon)
		{
			materials = gradeData.weaponUpgradeMaterials;
		}
		else
		{
			materials = gradeData.armorUpgradeMaterials;
		}
		// Defaults that remain when the list has no gold or diamond entry: the label says "Free"
		// and its icon is hidden.
		craftPriceText.text = "Free";
		craftPriceIcon.gameObject.SetActive(false);
		if (materials != null)
		{
			int materialCount = materials.Length;
			// Starts true, and any shortfall in currency or materials sets it to false.
			bool canAfford = true;
			BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
			for (int i = 0; i < materialCount; i++)
			{
				SOItemData item = materials[i].item;
				// Entries with a null item are skipped here. ProcessEnhance skips them too.
				if (item != null)
				{
					// Currency entries get no row. If several exist, the label shows the last one,
					// but each one is still checked against its balance.
					if (item.subCategory == HGC.ItemSubCategory.Golds || item.subCategory == HGC.ItemSubCategory.Diamonds)
					{
						int price = materials[i].quantity;
						craftPriceText.text = price.ToString();
						craftPriceText.ConvertToMoneyFormat();
						craftPriceIcon.gameObject.SetActive(true);
						craftPriceIcon.sprite = materials[i].item.icon;
						craftPriceIcon.SetNativeSize();
						if (item.subCategory == HGC.ItemSubCategory.Golds)
						{
							// For example, a price of 500 against 300 gold disables the button.
							if (selectedPlayerData.golds < price)
							{
								canAfford = false;
							}
						}
						else if (item.subCategory == HGC.ItemSubCategory.Diamonds && selectedPlayerData.diamonds < price)
						{
							canAfford = false;
						}
						continue;
					}
					BelviriaCraftReqItem requirementRow = Instantiate(craftItemRoot);
					requirementRow.transform.SetParent(craftTF, false);
					requirementRow.item.sprite = item.icon;
					requirementRow.item.SetNativeSize();
					requirementRow.itemName.text = item.itemName;
					int savedItemQuantity = selectedPlayerData.GetSavedItemQuantity(item.id);
					int requiredQuantity = materials[i].quantity;
					requirementRow.diamondPrice = item.diamondPrice;
					// Red count for a shortfall and green otherwise, for example "2/5" with the 2
					// in red.
					if (savedItemQuantity < requiredQuantity)
					{
						requirementRow.itemReqStatus.text = "<color=#FF0000FF>" + savedItemQuantity + "</color>/" + requiredQuantity;
					}
					else
					{
						requirementRow.itemReqStatus.text = "<color=#00FF00FF>" + savedItemQuantity + "</color>/" + requiredQuantity;
					}
					requirementRow.buyBtnText.text = requirementRow.diamondPrice.ToString();
					// Fill bar ratio: having 2 of 5 gives 0.4, and having 7 of 5 gives 1.4, which
					// is capped at 1 below.
					float fillRatio = (float)savedItemQuantity / (float)requiredQuantity;
					if (fillRatio > 1f)
					{
						fillRatio = 1f;
					}
					requirementRow.quantBar.fillAmount = fillRatio;
					requirementRow.itemData = item;
					craftReqItems.Add(requirementRow);
					// A shortfall shows the buy button in place of the check mark.
					if (savedItemQuantity < requiredQuantity)
					{
						canAfford = false;
						requirementRow.checkImg.gameObject.SetActive(false);
						requirementRow.buyBtn.gameObject.SetActive(true);
					}
					else
					{
						requirementRow.checkImg.gameObject.SetActive(true);
						requirementRow.buyBtn.gameObject.SetActive(false);
					}
				}
			}
			upgradeBtn.interactable = canAfford;
		}
		else
		{
			// With no material list for this grade and category, the upgrade cannot start.
			upgradeBtn.interactable = false;
		}
	}

	public override void Deactivate()
	{
		// Hides any effect still showing from an upgrade so it does not reappear when the menu
		// opens again.
		upgradeArmorParticle.gameObject.SetActive(false);
		upgradeWeaponParticle.gameObject.SetActive(false);

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlayCancelSFX();
		}
		if (BelviriaHeroInfoMenu.core != null)
		{
			// Reopens hero info for the same unit and its current info page so the upgraded stats
			// show.
			BelviriaHeroInfoMenu.core.Activate(selectedUnitData, BelviriaHeroInfoMenu.core.curMenuInfo, false);
		}
		if (BelviriaInventoryItemInfoMenu.core != null)
		{
			BelviriaInventoryItemInfoMenu.core.Activate(selectedItemData, selectedUnitData, selectedSavedItem);
			BelviriaInventoryItemInfoMenu.core.UpdateAttributeDisplayInHeroesStatusInfo();
		}
		// Cleared only after both reopen calls, because those calls read these fields.
		selectedSavedItem = null;
		selectedUnitData = null;
		selectedItemData = null;
		// A menu loaded from resources is handed back by name and its flag reset; otherwise the
		// object is just hidden.
		if (!IsLoadFromResource)
		{
			gameObject.SetActive(false);
		}
		else
		{
			IsLoadFromResource = false;
			BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
		}
	}

	public void OnEnhanceItem()
	{
		// ProcessEnhance is passed as the dialog's callback, so the upgrade runs from the dialog
		// and not here.
		BelviriaDialogController.core.AddDialog(DialogType.OkCancel, string.Empty, "Upgrade this item?", BelviriaDialog.TWO_BUTTON, ProcessEnhance);
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	private void ProcessEnhance()
	{
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		// There is no affordability check here. The button state set by UpdateView is what gates
		// this call.
		selectedSavedItem.upgradeLevel++;
		selectedPlayerData.SaveItem(selectedSavedItem.id);
		SOGradeData gradeData = SOGameDatabase.core.GetGradeData(selectedItemData.grade);
		BelviriaMaterialData[] materials = null;
		if (selectedItemData.equipmentCategory == HGC.EquipmentCategory.Weapon)
		{
			materials = gradeData.weaponUpgradeMaterials;
		}
		else
		{
			materials = gradeData.armorUpgradeMaterials;
		}
		// Expects a non-null list, since UpdateView disables the button when there is none.
		int materialCount = materials.Length;
		for (int i = 0; i < materialCount; i++)
		{
			BelviriaMaterialData material = materials[i];
			if (material.item == null)
			{
				continue;
			}
			// Unlike the rows in UpdateView, gold and diamond entries are not filtered out here.
			// The balances are saved right after.
			selectedPlayerData.UseItemData(material.item.id, material.quantity);
		}
		selectedPlayerData.SaveGold();
		selectedPlayerData.SaveDiamond();
		selectedPlayerData.SaveEnergy();
		selectedPlayerData.SaveAllItems();
		selectedPlayerData.Save();
		// Both effects are switched off before the matching one is switched on, so a repeat
		// upgrade re-enables it even while it is still active.
		if (selectedSavedItem.item.equipmentCategory == HGC.EquipmentCategory.Weapon)
		{
			upgradeArmorParticle.gameObject.SetActive(false);
			upgradeWeaponParticle.gameObject.SetActive(false);
			upgradeWeaponParticle.gameObject.SetActive(true);
		}
		else if (selectedSavedItem.item.equipmentCategory == HGC.EquipmentCategory.Armor)
		{
			upgradeWeaponParticle.gameObject.SetActive(false);
			upgradeArmorParticle.gameObject.SetActive(false);
			upgradeArmorParticle.gameObject.SetActive(true);
		}

		BelviriaResource.core.PlaySE(upggradeSfx);

		// Rebuilds the rows with the reduced counts and re-evaluates the button for the next
		// upgrade.
		UpdateView();
		if (BelviriaMainController.core != null)
		{
			BelviriaMainController.core.RefreshPlayerInfo();
		}
		if (BelviriaInventoryMenu.core != null)
		{
			// Reloads the inventory list at its current scroll spot. ScrollRect reports 1 at the
			// top, so 1 minus the position turns it into a top-based offset.
			BelviriaInventoryMenu.core.inventoryScrollview.scroller.ReloadData(1f - BelviriaInventoryMenu.core.inventoryScrollview.scrollRect.verticalNormalizedPosition);
		}
		if (BelviriaServiceAnalytics.core != null)
		{
			BelviriaServiceAnalytics.core.Log("EnhanchingItem", "Debug");
		}
		selectedPlayerData.ProgressAchievement("acv_hero_equip", 1);
		// The max-level achievement advances only when the new level equals the maximum exactly.
		if (selectedSavedItem.upgradeLevel == BelviriaGameData.MAX_EQUIPMENT_UPGRADE_LEVEL)
		{
			selectedPlayerData.ProgressAchievement("acv_hero_equipMax", 1);
		}
	}
}
