/*
 * Fills a building shop cell from its row data. SetData caps the effective level at the smaller of
 * the village upgrade count and the player level, and reads the first upgrade entry for price and
 * unlock rules. It then rebuilds a requirement row for each upgrade material and decides the lock
 * state, panel visibility, description text and whether buy is interactable. Requirement rows are
 * instantiated under planItemParent and tracked in buildingPlans, which
 * RemoveCurrentDisplayedRequirementItem empties before each refill. OnBuyButtonClicked passes the
 * row data to the assigned handler.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using System;
using System.Text;
using TMPro;
using System.Collections.Generic;

public class BelviriaShopCellView : EnhancedScrollerCellView {
	public delegate void OnBuyItemTriggeredDelegate (BelviriaShopCellViewData value);

	public Transform graphic;
	public Image bg;

	public Image img;
	public Transform displayParent;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemDescriptionText;
	public Button buyButton;
	public TextMeshProUGUI buyPriceText;
	public Image buyPriceIcon;
	public TextMeshProUGUI unlockedLevelText;

	public BelviriaShopCellViewData cellData;
	public OnBuyItemTriggeredDelegate OnBuyItemTriggered;

	System.Text.StringBuilder shopDesc;
	BelviriaBuilding currentDisplayedBuilding;
	PathologicalGames.SpawnPool gamePool;

	[Header("Blueprint Stuff")]
	public BelviriaBuildingPlansReqItem planItemGO;
	public Transform planItemParent;
	public List<BelviriaBuildingPlansReqItem> buildingPlans		=	new List<BelviriaBuildingPlansReqItem> ();

	public TextMeshProUGUI buildTimeText;
	public TextMeshProUGUI dimensionText;
	public TextMeshProUGUI populationText;

	public Transform craftPanel;
	public Transform descPanel;

	public void SetData (BelviriaShopCellViewData _data) {
		if (gamePool == null) {
			gamePool = PathologicalGames.PoolManager.Pools ["Game"];
		}

		BelviriaSavePlayer playerData	=	BelviriaUserData.GetSelectedPlayerData ();
		// Example: with 10 upgrade entries and a level 14 player, maxLevel is 10; at player level
		// 4 it is 4.
		int maxLevel				=	Mathf.Min(SOGameDatabase.core.villageData.upgradeData.Count, (int)playerData.level);

		cellData 					= 	_data;
		SOBuildingData buildingdata	=	cellData.data;
		// Each buy button is renamed with "tut_buyBtn_" followed by the building id, so buttons
		// for different buildings carry different names.
		buyButton.name 				= 	"tut_buyBtn_" + buildingdata.id;

		float goldPrice				=	buildingdata.upgradeData [0].goldPrice;
		int unlockAtLevel			=	buildingdata.upgradeData [0].unlockAtLevel;
		int unlockAtStageChapter	=	buildingdata.upgradeData [0].unlockAtStageChapter;
		int unlockAtStageLevel		=	buildingdata.upgradeData [0].unlockAtStageLevel;

		int the_population			=	buildingdata.GetTotalPopulation (1);

		BelviriaSavePlayer.BuildingAuthotirySaveData currentSavedData	=	playerData.GetSavedBuildingAuthority (buildingdata.id);
		itemNameText.text 				= 	HinolanguageMgr.core.GetTranslateFromID (buildingdata.id, "BUILDING");

		if(shopDesc != null)
			shopDesc.Clear (true);
		else 
			shopDesc		=	new StringBuilder ();

		shopDesc.Append (buildingdata.buildingDesc);

		
		SOVillageData villageData		=	SOGameDatabase.core.villageData;
		// In the cap checks below, a maxBuilding equal to -1 is treated as having no cap.
		int infinity					=	-1;
		int maxBuilding					=	villageData.GetTotalAvailableBuilding (maxLevel, buildingdata.id);

		int bCount						=	playerData.GetTotalOwnedBuilding (buildingdata.id);

		// The sprite, image scale, subcategory, building type and aura skills are read from this
		// resource lookup by id and categories, not from the row's own asset.
		SOBuildingData theData			=	BelviriaResource.core.GetSOBuildingData (buildingdata.id, buildingdata.category, buildingdata.subCategory);

		img.sprite 						= 	theData.shopSprite;
		img.SetNativeSize ();
		img.transform.localScale		=	new Vector3 (theData.shopImgScale, theData.shopImgScale, 1);

		// The index is fixed at 1, so upgradeData[0] is the entry used, the same one read for
		// goldPrice above.
		int currLevelIdx				=	1;


		BelviriaBuildingUpgradeData upgradeData 		=	buildingdata.upgradeData [currLevelIdx - 1];
		buyPriceText.text						=	upgradeData.goldPrice.ToString ();
		buyPriceText.ConvertToMoneyFormat ();

		// Old requirement rows are destroyed before new ones are added; without this a reused cell
		// would stack rows from its previous building.
		RemoveCurrentDisplayedRequirementItem ();

		bool goldValid								=	true;
		bool itemValid								=	false;

		// goldValid starts true and turns false if any material is short or saved gold is below
		// the upgrade price. itemValid turns true once any non-null material creates a row. With
		// no materials array, both keep their start values and the build time text is hidden.
		if (upgradeData.upgradeMaterials != null) {
			int length								=	upgradeData.upgradeMaterials.Length;

			float savedGold							=	(float)playerData.golds;
			for (int i = 0; i < length; i++) {
				SOItemData itemdata					=	upgradeData.upgradeMaterials [i].item;

				if (itemdata != null) {
					BelviriaBuildingPlansReqItem temp_plan	=	Instantiate (planItemGO);
					temp_plan.transform.SetParent (planItemParent, false);

					int savedQuantity 					=	playerData.GetSavedItemQuantity (itemdata.id);
					int requiredQuantity				=	upgradeData.upgradeMaterials [i].quantity;

					temp_plan.item.sprite 				=	itemdata.icon;
					temp_plan.item.SetNativeSize ();

					temp_plan.itemName.text 			=	itemdata.itemName;

					temp_plan.diamondPrice 				=	itemdata.diamondPrice;

					// Example: 3 saved of 5 required gives fill 0.6 and a red count; 7 of 5 is
					// clamped to 1 and shown green.
					float fill							=	(float)savedQuantity / (float)requiredQuantity;
					if (fill > 1)
						fill							=	1;

					temp_plan.quantBar.fillAmount 		=	fill;

					if (savedQuantity < requiredQuantity) {
						temp_plan.itemReqStatus.text 	= 	"<color=#FF0000FF>" + savedQuantity + "</color>/" + requiredQuantity;
					} else { 
						temp_plan.itemReqStatus.text 	= 	"<color=#00FF00FF>" + savedQuantity + "</color>/" + requiredQuantity;
					}

					temp_plan.buyBtnText.text 			=	temp_plan.diamondPrice.ToString ();

					temp_plan.itemData					=	itemdata;

					temp_plan.OnDiamondClickTriggered	=	BelviriaShopMenu.core.OnDiamondReqItemTriggered;
					temp_plan.OnCraftClickTriggered 	=	BelviriaShopMenu.core.OnCraftReqItemTriggered;

					buildingPlans.Add (temp_plan);

					if (savedQuantity < requiredQuantity) {
						goldValid 						=	false;
						// A short material with a non-empty crafting requirement shows the craft
						// button. A null or empty requirement shows the buy button, labeled with
						// the diamond price.
						if (temp_plan.itemData.craftingRequirement == null) {
							temp_plan.craftBtn.gameObject.SetActive (false);
							temp_plan.buyBtn.gameObject.SetActive (true);
						} else if(temp_plan.itemData.craftingRequirement.Length > 0) {
							temp_plan.craftBtn.gameObject.SetActive (true);
							temp_plan.buyBtn.gameObject.SetActive (false);
						} else {
							temp_plan.craftBtn.gameObject.SetActive (false);
							temp_plan.buyBtn.gameObject.SetActive (true);
						}
						temp_plan.checkImg.gameObject.SetActive (false);
						temp_plan.uncheckedImg.gameObject.SetActive (true);
					} else {
						temp_plan.buyBtn.gameObject.SetActive (false);
						temp_plan.craftBtn.gameObject.SetActive (false);
						temp_plan.checkImg.gameObject.SetActive (true);
						temp_plan.uncheckedImg.gameObject.SetActive (false);
					}

					itemValid 							=	true;
				}
			}

			if (savedGold < upgradeData.goldPrice)
				goldValid								=	false;

			buildTimeText.gameObject.SetActive (true);
		} else {
			buildTimeText.gameObject.SetActive (false);
		}


		// The build time text is set even when it was hidden above.
		buildTimeText.text								=	"Build Time : " + BelviriaMath.GetSmartElapsedWithTimeFormat (upgradeData.upgradeTime, true);
		dimensionText.text								=	"Dimension : " + buildingdata.dimension.x + "x" + buildingdata.dimension.y;
		if (the_population > 0) {
			populationText.text								=	"Population +" + the_population;
		} else {
			populationText.text								=	string.Empty;
		}

		bool valid					=	true;

		if (playerData.golds < goldPrice) {
			valid 					=	false;
		}

		// Once the owned count reaches a real cap, the craft panel is hidden and the description
		// shown. Otherwise the craft panel shows only when requirement rows exist.
		if (bCount >= maxBuilding && maxBuilding != infinity) {
			valid 					= 	false;
			craftPanel.gameObject.SetActive (false);
			descPanel.gameObject.SetActive (true);
		} else {
			craftPanel.gameObject.SetActive (itemValid);
			descPanel.gameObject.SetActive (!itemValid);
		}

		// A level lock darkens the image. The stage check below runs only while the image is still
		// white, so a level-locked image stays dark.
		if (buildingdata.upgradeData [0].unlockWithPlayerLevel) {
			img.color 					= 	(maxLevel < unlockAtLevel) ? 
														new Color (0.1f, 0.1f, 0.1f, 1) : 
														Color.white;
		}

		// Stage progress is looked up with "1" as the first key, plus the chapter and level from
		// the first upgrade entry.
		BelviriaSavePlayer.LevelSaveData theData2	=	playerData.GetLevelSaveData ("1", unlockAtStageChapter.ToString (), unlockAtStageLevel.ToString ());
		bool beaten						=	theData2.finished;

		if (buildingdata.upgradeData [0].unlockWithStageProgression && img.color == Color.white) {
			img.color 					= 	(!beaten) ? 
													new Color (0.1f, 0.1f, 0.1f, 1) : 
													Color.white;
		}

		// A level lock takes priority over a stage lock for the message. When neither lock applies
		// and the cap is -1, valid is set back to true, overriding the earlier gold check on
		// valid.
		if (buildingdata.upgradeData [0].unlockWithPlayerLevel && maxLevel < unlockAtLevel) {
			valid 						= 	false;
			unlockedLevelText.gameObject.SetActive (true);
			unlockedLevelText.text		=	HinolanguageMgr.core.GetTranslateFromID ("unlockAtLevel", "INFO") + " " + unlockAtLevel;
		} else if (buildingdata.upgradeData [0].unlockWithStageProgression && !beaten) {
			valid 						= 	false;
			unlockedLevelText.gameObject.SetActive (true);
			unlockedLevelText.text		=	"Unlocked at\nStage "+unlockAtStageChapter +"-"+unlockAtStageLevel;
		} else if(maxBuilding != infinity) {
			unlockedLevelText.gameObject.SetActive (false);
		} else {
			unlockedLevelText.gameObject.SetActive (false);
			valid						=	true;
		}

		// Each aura skill adds its level-1 automated description, followed by a blank line.
		int auraValCount 				= 	theData.skill2048s.Length;
		if (auraValCount > 0) {
			for (int j=0; j<auraValCount; j++) {
				shopDesc.Append (theData.skill2048s[j].GetAutomatedDescription(1) + "\n\n");
			}
		}

		itemDescriptionText.text 		= shopDesc.ToString ();
		// The builder is cleared after its text is copied, and the same instance is reused on the
		// next SetData call.
		shopDesc.Clear (false);

		// Buy is interactable only when both valid and goldValid are true.
		buyButton.interactable 			= (valid == false) ? false : goldValid;

		// The price shows for decor, mines, any building under its cap, or an uncapped one.
		// Otherwise the label reads "Owned" and the price icon is hidden.
		if(theData.subCategory == HGC.ShopSubCategory.Decor || theData.buildingType == HGC.BuildingType.Mines || bCount < maxBuilding || maxBuilding == infinity) {
			buyPriceText.text =	goldPrice.ToString ();
			buyPriceText.ConvertToMoneyFormat ();

			buyPriceIcon.gameObject.SetActive (true);
		} else {
			buyPriceText.text = "Owned";
			buyPriceIcon.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Despawns any building shown through the pool and clears the reference. gamePool is assigned
	/// only in SetData, so a displayed building needs SetData to have run first.
	/// </summary>
	public void RemoveCurrentDisplayedBuilding () {
		if (currentDisplayedBuilding != null) {
			gamePool.Despawn (currentDisplayedBuilding.transform);
			currentDisplayedBuilding.transform.SetParent (null);
		}
		currentDisplayedBuilding 			=	null;
	}

	public void OnBuyButtonClicked () {
		if (OnBuyItemTriggered != null)
			OnBuyItemTriggered (cellData);
	}

	/// <summary>
	/// Each row's click handlers are unhooked before its object is destroyed, removing from the
	/// front until the list is empty.
	/// </summary>
	void RemoveCurrentDisplayedRequirementItem () {
		while (buildingPlans.Count > 0) {
			buildingPlans [0].OnDiamondClickTriggered 			=	null;
			buildingPlans [0].OnCraftClickTriggered 			=	null;

			Destroy (buildingPlans [0].gameObject);
			buildingPlans.RemoveAt (0);
		}
	}
}
