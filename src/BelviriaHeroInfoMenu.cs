/*
 * Hero details menu. It shows one unit's graphics, equipment slots, tabs and select button, and
 * lets the player step through a unit list built from the game database. The overload that takes a
 * previous object runs base menu activation and then the data-only overload. That overload
 * rebuilds the list, refreshes the view through UpdateView, selects a tab, and either keeps or
 * closes an open inventory menu. Clicking an equipment slot opens the inventory for that slot, and
 * summoning fades in a cover overlay before the spawning scene opens.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class BelviriaHeroInfoMenu : BelviriaMenu
{
	/// <summary>
	/// Indexed by the HeroMenuInfo value cast to int, so the array order must follow that enum's
	/// order.
	/// </summary>
	public BelviriaTabListHeroInfo[] allTabs;
	BelviriaTabListHeroInfo currentSelectedTab;
	BelviriaTabListHeroInfo defaultTab;
	/// <summary>
	/// False during setup so the first tab selection after Activate is silent; OnTabSelected turns
	/// it on afterwards.
	/// </summary>
	bool playTabClickSound = false;

	public BelviriaUnit characterGraphics;
	/// <summary>
	/// Units the arrows step through. In normal mode this is every database unit; in rebirth mode
	/// it is only units whose advancementFrom unit is owned.
	/// </summary>
	public List<SOUnitData> displayedUnitData = new List<SOUnitData>();

	public BelviriaHeroItemList[] equipmentSlots;

	SpawnPool uiPool;
	SOUnitData curDisplayedUnitData;

	Vector2 originalCGAnchorPos;

	/// <summary>
	/// Equipment slot that is currently highlighted and feeding the inventory menu; Activate clears
	/// it when it closes that menu.
	/// </summary>
	public BelviriaHeroItemList selectedItemList;

	//---- Info Panel
	public static BelviriaHeroInfoMenu core;

	public Button nextPreviewButton;
	public Button prevPreviewButton;

	public Button selectCharacterButton;
	public TextMeshProUGUI selectButtonText;

	public Transform regulerBasicInfo;
	public Transform regulerBasicPanelInfo;
	public Transform rebirthPanelInfo;

	public bool IsRebirthMode;

	public Transform levelUpParticle;
	public AudioClip levelUpSfx;
	public HGC.HeroMenuInfo curMenuInfo;

	public CanvasGroup coverOverlay;

	void Awake ()
	{
		// core always points at the most recently awakened instance.
		core = this;
	}

	public override void Init ()
	{
		base.Init ();
	}

	/// <summary>
	/// Entry point from another menu. It runs base activation, then the shared setup, then the
	/// arrow update, which needs the displayedUnitData list filled by the inner call.
	/// </summary>
	public void Activate (GameObject lastActiveGO, SOUnitData data, HGC.HeroMenuInfo selectedInfo = HGC.HeroMenuInfo.Information, bool rebirthMode = false)
	{
		base.Activate (lastActiveGO, true);
		IsRebirthMode = rebirthMode;

		Activate (data, selectedInfo, rebirthMode);
		UpdateNextPrevArrow ();
		levelUpParticle.gameObject.SetActive (false);
	}

	public void Activate (SOUnitData data, HGC.HeroMenuInfo selectedInfo = HGC.HeroMenuInfo.Information, bool rebirthMode = false)
	{
		// Forgets the current tab so that OnTabSelected below doesn't return early when the same
		// tab is chosen again.
		DeactivateUI ();

		IsRebirthMode = rebirthMode;
		curMenuInfo = selectedInfo;

		regulerBasicInfo.gameObject.SetActive (!IsRebirthMode);
		regulerBasicPanelInfo.gameObject.SetActive (!IsRebirthMode);
		rebirthPanelInfo.gameObject.SetActive (IsRebirthMode);

		playTabClickSound = false;
		curDisplayedUnitData = data;

		DeselectCurrentItemList ();

		// Example: with 10 database units, a normal-mode list of 10 is kept, while a list of 4
		// left over from rebirth mode is cleared and rebuilt.
		if (rebirthMode || displayedUnitData.Count != SOGameDatabase.core.allUnitData.Length) {
			// Rebirth mode always rebuilds the list; normal mode reuses the list only when it
			// already holds every unit.
			displayedUnitData.Clear ();
		}

		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData ();
		// Kept for the inventory check further down, which requires the shown unit to be
		// discovered and owned.
		BelviriaSaveCharacter selectedCharData = player.GetCharacterData (data.id);

		if (displayedUnitData.Count == 0) {
			int listedChar = SOGameDatabase.core.allUnitData.Length;

			for (int i = 0; i < listedChar; i++) {
				SOUnitData curUnitData = SOGameDatabase.core.allUnitData [i];

				if (!IsRebirthMode) {
					displayedUnitData.Add (curUnitData);
				} else {
					// A unit with no advancementFrom never appears in rebirth mode.
					if (curUnitData.advancementFrom != null) {
						BelviriaSaveCharacter sav = player.GetCharacterData (curUnitData.advancementFrom.id);

						if (sav.owned) {
							displayedUnitData.Add (curUnitData);
						}
					}
				}
			}
		}

		//LOGIC
		UpdateView ();
		// Every HeroMenuInfo value needs a matching entry in allTabs, or this index throws.
		defaultTab = allTabs [(int)selectedInfo];


		//---UI
		OnTabSelected (defaultTab);

		// An open inventory only follows the new unit when a slot is selected and the unit is
		// discovered and owned. Otherwise the inventory is closed and the slot selection is
		// dropped.
		GameObject inventoryTemp = BelviriaMenuResourcesRef.core.GetActiveMenu (BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
		bool deactivateItemList = true;

		if (inventoryTemp != null) {
			BelviriaInventoryMenu inventory = inventoryTemp.GetComponent<BelviriaInventoryMenu> ();
			if (inventory != null && inventory.gameObject.activeSelf) {
				if (selectedItemList != null && selectedCharData.discovered && selectedCharData.owned) {
					selectedItemList.Selected ();
					inventory.Activate (curDisplayedUnitData, selectedItemList.category, selectedItemList.subCategory, selectedItemList.savData);
					deactivateItemList = false;
				} else {
					inventory.Deactivate (false);
				}
			}
		}

		if (deactivateItemList) {
			DeselectCurrentItemList ();
			selectedItemList = null;
		}

		// The UI pool is looked up on the first Activate and cached.
		if (uiPool == null)
			uiPool = PoolManager.Pools ["UI"];
	}

	public void DeselectCurrentItemList ()
	{
		if (selectedItemList != null)
			selectedItemList.Deselected ();
	}

	public void SummoningUnit ()
	{
		// The overlay is shown and faded in over 0.5 s; the spawn scene only opens when the fade
		// completes.
		coverOverlay.gameObject.SetActive (true);
		coverOverlay.DOFade (1f, 0.5f).OnComplete (OpenSpawningUnitScene);
	}

	void OpenSpawningUnitScene ()
	{
		// With no unit data, the method only releases the escape button.
		if (characterGraphics.unitData != null) {

			GameObject spawnSceneTemp = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_MenuUnitSpawningScene);

			if (spawnSceneTemp != null) {
				BelviriaSpawnUnitAnimation spawnScene = spawnSceneTemp.GetComponent<BelviriaSpawnUnitAnimation> ();
				spawnScene.IsLoadFromResource = true;
				spawnScene.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuUnitSpawningScene;

				spawnScene.Activate (gameObject, characterGraphics.unitData);
				if (BelviriaMainController.core != null)
					BelviriaMainController.core.RefreshPlayerInfo ();
			}

			// Refreshes the current tab's sub menu and redraws the same unit with its greeting
			// animation.
			currentSelectedTab.subMenu.Activate (characterGraphics.unitData);
			UpdateView (true);
		}

		// freezeEscapeBtn is static and shared by all menus; it is released here whether or not a
		// unit was shown.
		BelviriaMenu.freezeEscapeBtn = false;
	}

	public void ShowLevelUpEffect ()
	{
		BelviriaResource.core.PlaySE (levelUpSfx);

		// Disabling before enabling makes the effect start over when it is already active.
		levelUpParticle.gameObject.SetActive (false);
		levelUpParticle.gameObject.SetActive (true);
		characterGraphics.animator.SetAnimation ("greeting_" + characterGraphics.unitData.animId, false, 0, true);
	}

	/// <summary>
	/// Rebuilds the view from curDisplayedUnitData and the selected player's save, so
	/// curDisplayedUnitData must be set first.
	/// </summary>
	public void UpdateView (bool animateCharacterGreeting = false)
	{
		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter curSavData = player.GetCharacterData (curDisplayedUnitData.id);
		characterGraphics.unitData = SOGameDatabase.core.GetUnitData (curDisplayedUnitData.id);
		characterGraphics.SetSkin (curDisplayedUnitData.id);

		characterGraphics.Spawn ();

		if (!IsRebirthMode) {
			// In normal mode, undiscovered units are drawn almost black as a silhouette; rebirth
			// mode always draws them in full colour.
			characterGraphics.animator.SetSpriteColor (!curSavData.discovered ? new Color32(25,25,25,255) : new Color32(255,255,255,255));
		} else {
			characterGraphics.animator.SetSpriteColor (new Color32(255,255,255,255));
		}

		// Slot i reads curSavData.equipments[i], so the save must hold at least as many equipment
		// entries as there are slots. Slots stay hidden unless the unit is discovered and owned.
		for (int i = 0, length = equipmentSlots.Length; i < length; i++) {
			equipmentSlots[i].SetData (curDisplayedUnitData, curSavData.equipments [i].data);
			equipmentSlots [i].OnItemClickedDelegate = OnClickEquipmentSlot;
			equipmentSlots [i].Deselected ();

			equipmentSlots [i].gameObject.SetActive (curSavData.discovered && curSavData.owned);
		}

		// Runs after the SetData calls so the graphics use the new slot data.
		DisplayCurrentUnitEquipment ();

		// The unit already in use gets a disabled "Selected" button. Other units become selectable
		// once discovered, even if not owned.
		if (player.usedCharacterID == curDisplayedUnitData.id) {
			selectCharacterButton.interactable = false;
			selectButtonText.text = "Selected";
		} else {
			selectCharacterButton.interactable = curSavData.discovered;
			selectButtonText.text = "Select";
		}

		if (animateCharacterGreeting) {
			characterGraphics.animator.SetAnimation ("greeting_" + characterGraphics.unitData.animId, false, 0, true);
		}
	}

	void SetCurrentViewToLocked ()
	{

	}

	public void DisplayCurrentUnitEquipment ()
	{
		// The skin is reset and all displayed equipment removed before each slot is reapplied, so
		// items from the previously shown unit don't remain.
		characterGraphics.SetSkin (curDisplayedUnitData.id);
		characterGraphics.RemoveAllDisplayEquipment ();

		for (int i = 0, length = equipmentSlots.Length; i < length; i++) {
			characterGraphics.SetEquipment (equipmentSlots [i]);
		}
	}

	void OnClickEquipmentSlot (BelviriaHeroItemList itemList)
	{
		// Closes any open item info menu and moves the highlight to the clicked slot. It then
		// opens the inventory for that slot's category, subcategory and saved item, reusing an
		// active inventory menu or loading one.
		GameObject itemInfoMenuTemp = BelviriaMenuResourcesRef.core.GetActiveMenu (BelviriaMenuResourcesRef.MenuName.Canvas_InventoryItemInfo);
		if (itemInfoMenuTemp != null) {
			BelviriaInventoryItemInfoMenu itemInfoMenu = itemInfoMenuTemp.GetComponent<BelviriaInventoryItemInfoMenu> ();
			if (itemInfoMenu != null && itemInfoMenu.gameObject.activeSelf) {
				itemInfoMenu.Deactivate ();
			}
		}

		DeselectCurrentItemList ();

		selectedItemList = itemList;
		selectedItemList.Selected ();

		BelviriaInventoryMenu invMenu = null;
		GameObject invTemp = BelviriaMenuResourcesRef.core.GetActiveMenu (BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
		if (invTemp != null) {
			invMenu = invTemp.GetComponent<BelviriaInventoryMenu> ();
		}

		if (invMenu == null) {
			GameObject inventoryTemp = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
			if (inventoryTemp != null) {
				BelviriaInventoryMenu inventory = inventoryTemp.GetComponent<BelviriaInventoryMenu> ();
				inventory.IsLoadFromResource = true;
				inventory.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_Inventory;

				inventory.Activate (curDisplayedUnitData, itemList.category, itemList.subCategory, itemList.savData);
			}
		} else {
			invMenu.Activate (curDisplayedUnitData, itemList.category, itemList.subCategory, itemList.savData);
		}

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	public void OnTabSelected (BelviriaTabListHeroInfo selectedTab)
	{
		// Choosing the current tab again does nothing, and no sound plays.
		if (currentSelectedTab != null) {
			if (currentSelectedTab == selectedTab)
				return;
			else
				currentSelectedTab.Deselected ();
		}

		currentSelectedTab = selectedTab;
		currentSelectedTab.Selected (curDisplayedUnitData);

		// Example: Activate clears the flag, so its own tab selection is silent and turns the flag
		// on; the next click plays the sound.
		if (playTabClickSound) {
			if (BelviriaResource.core != null) {
				BelviriaResource.core.PlayItemSelectSFX ();
			}
		} else {
			playTabClickSound = true;
		}
	}

	public void OnNextPreviewTriggered ()
	{

		// If the shown unit isn't in the list (index -1), nothing happens apart from the arrow
		// refresh. At the last entry, only the sound plays.
		int curIndex = GetCurrentDisplayedIndex (curDisplayedUnitData.id);

		if (curIndex != -1) {
			if (curIndex < (displayedUnitData.Count - 1)) {
				// Calls the data-only Activate, which keeps the current tab's category and the
				// current mode but skips base menu activation.
				Activate (displayedUnitData [curIndex + 1], currentSelectedTab.category, IsRebirthMode);
			}

			if (BelviriaResource.core != null) {
				BelviriaResource.core.PlaySelectSFX ();
			}
		}

		UpdateNextPrevArrow ();
	}

	public void OnPreviousPreviewTriggered ()
	{
		int curIndex = GetCurrentDisplayedIndex (curDisplayedUnitData.id);

		if (curIndex != -1) {
			if (curIndex > 0) {
				Activate (displayedUnitData [curIndex - 1], currentSelectedTab.category, IsRebirthMode);
			}

			if (BelviriaResource.core != null) {
				BelviriaResource.core.PlaySelectSFX ();
			}
		}

		UpdateNextPrevArrow ();
	}

	void UpdateNextPrevArrow ()
	{
		// Example: with 5 units at index 0, previous is disabled and next is enabled; with a
		// single unit both are disabled. Buttons are left unchanged when the unit isn't in the
		// list.
		int curIndex = GetCurrentDisplayedIndex (curDisplayedUnitData.id);

		if (curIndex != -1) {
			if (curIndex == 0) {
				prevPreviewButton.interactable = false;
			} else {
				prevPreviewButton.interactable = true;
			}

			if (curIndex == (displayedUnitData.Count - 1)) {
				nextPreviewButton.interactable = false;
			} else {
				nextPreviewButton.interactable = true;
			}
		}
	}

	/// <summary>
	/// Linear search by id that returns the first match.
	/// </summary>
	int GetCurrentDisplayedIndex (string id)
	{
		int total = displayedUnitData.Count;

		for (int i = 0; i < total; i++) {
			if (id == displayedUnitData [i].id) {
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// The button is disabled here, but its label only changes to "Selected" on the next
	/// UpdateView. Characters are saved before the player data.
	/// </summary>
	public void SelectCurrentHero ()
	{
		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX ();
		}

		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData ();
		player.SetSelectedCharacter (curDisplayedUnitData.id);

		selectCharacterButton.interactable = false;

		if (BelviriaMainController.core != null)
			BelviriaMainController.core.RefreshPlayerInfo ();

		player.SaveCharacters ();
		player.Save ();
	}

	public override void Deactivate ()
	{
		// Also closes an open inventory menu, passing true, whereas Activate passes false when it
		// closes the inventory.
		base.Deactivate ();

		GameObject inventoryTemp = BelviriaMenuResourcesRef.core.GetActiveMenu (BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
		if (inventoryTemp != null) {
			BelviriaInventoryMenu inventory = inventoryTemp.GetComponent<BelviriaInventoryMenu> ();
			if (inventory != null && inventory.gameObject.activeSelf) {
				inventory.Deactivate (true);
			}
		}

		DeactivateUI ();
	}

	void DeactivateUI ()
	{
		if (currentSelectedTab != null)
			currentSelectedTab.Deselected ();

		currentSelectedTab = null;
	}

	protected override void DeactivateComplete ()
	{
		base.DeactivateComplete ();
	}

	protected override void DeactivateLastGO ()
	{
		base.DeactivateLastGO ();
	}

	public void FadeOutCoverOverlay ()
	{
		// Fades the overlay out over 0.5 s and then hides it, so it no longer covers the menu.
		coverOverlay.DOFade (0f, 0.5f).OnComplete(CoverOverlayFadeOutComplete);
	}

	void CoverOverlayFadeOutComplete ()
	{
		// Sets alpha to exactly 0 before hiding, so the next SummoningUnit fade starts from fully
		// transparent.
		coverOverlay.alpha = 0f;
		coverOverlay.gameObject.SetActive (false);
	}
}
