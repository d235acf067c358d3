/*
 * Shows a building's current level, its upgrade requirements and its drops, and drives the upgrade
 * and speed-up flow. Activate stores the building and rebuilds the display through InitUI and
 * UpdateBuildingInfo, which instantiate a model copy plus one row per required material and one
 * per non-gold drop. A shared timeSync mirrors either the building's upgrade timer or its restock
 * timer, and its callbacks keep the labels current. When an upgrade timer finishes, UpgradeFinish
 * plays effects and rebuilds everything. Confirm dialogs lead to ProcessUpgrade, which spends
 * materials and gold and starts the upgrade, or to ProcessSpeedUp, which spends 5 diamonds.
 * OnEnable refreshes the rows after a trip to the crafting menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using PathologicalGames;
using static HGC;

public class BelviriaUpgradeBuildingMenu : BelviriaMenu {
    [Header("Building Info")]
    public TextMeshProUGUI buildingName;
    public TextMeshProUGUI buildingLevel;
    public TextMeshProUGUI buildingRestockingInfo;
    public TextMeshProUGUI buildingCurrentRestockTimeInfo;
    public TextMeshProUGUI upgradeTimeText;

    [Header("Requirement Stuff")]
    public GameObject upgradeContainer;
    public GameObject upgradeLoadingTimeContainer;
    public GameObject upgradeLoadingReqContainer;
    public BelviriaBuildingUpgradeReqItem reqItemGO;
    public Transform requirementItemParent;
    public Image upgradeLoadingBar;
    public TextMeshProUGUI upgradeLoadingTimeText;
    public Button upgradeBtn;
    public Image upgradeBtnIcon;
    public TextMeshProUGUI upgradeBtnText;
    public Button upgradeSpeedUpBtn;
    public Image upgradeSpeedUpBtnIcon;
    public TextMeshProUGUI upgradeSpeedUpBtnText;

    [Header("Drop Stuff")]
    public BelviriaBuildingUpgradeDropItem dropItemGO;
    public Transform dropItemParent;

    [Header("Building Display")]
    public Transform displayParent;

    /// <summary>
    /// Building being inspected; after an upgrade completes it is replaced by a fresh lookup from
    /// the main controller.
    /// </summary>
    private BelviriaBuilding curRootBuilding;
    /// <summary>
    /// Save record fetched in InitUI; its id is used to look the building up again after an
    /// upgrade.
    /// </summary>
    private BelviriaSavePlayer.BuildingSaveData currentBuildingSaveData;
    private SOBuildingData currentBuildingData;
    /// <summary>
    /// Model copy shown in the menu on the UI layer; it is destroyed and recreated on each refresh.
    /// </summary>
    private BelviriaBuilding currentDisplayedBuilding;

    public Transform upgradeParticle;
    public Transform upgradeParticleParent;

    /// <summary>
    /// Rows created by UpdateBuildingInfo. ProcessUpgrade reads them by index alongside the
    /// material list, and they are destroyed on each refresh and on Deactivate.
    /// </summary>
    public List<BelviriaBuildingUpgradeReqItem> buildingReqItems = new List<BelviriaBuildingUpgradeReqItem>();
    public List<BelviriaBuildingUpgradeDropItem> buildingDropItems = new List<BelviriaBuildingUpgradeDropItem>();

    /// <summary>
    /// Level the next upgrade leads to; UpdateBuildingInfo sets it only when the building is below
    /// its final level.
    /// </summary>
    private int nextUpgradeLevel;

    /// <summary>
    /// Cached on the first Activate and kept for later activations; used to spawn the upgrade
    /// particle.
    /// </summary>
    private SpawnPool uiPool;

    public override void Init() {
        base.Init();
    }

    /// <summary>
    /// Set when the crafting menu is opened from a requirement row, so OnEnable refreshes
    /// quantities once when this menu shows again.
    /// </summary>
    private bool IsFromCraftingMenu;

    /// <summary>
    /// Single timer reused for either the upgrade countdown or the restock countdown, depending on
    /// which branch InitUI takes.
    /// </summary>
    public BelviriaTimeSync timeSync;

    public void Activate(BelviriaBuilding building, GameObject lastActiveGO = null) {
        Activate(lastActiveGO, true);

        if (uiPool == null) { uiPool = PoolManager.Pools["Game"]; }

        InitUI(building);
    }

    // Init first
    private void InitUI(BelviriaBuilding building) {
        // Rebuilds the display first, then re-creates the timer. A positive
        // upgradeTimeSync.timeElapsed means an upgrade is running: the timer copies that value
        // plus one and reports to the upgrade label and to UpgradeFinish. Otherwise it copies the
        // restock timer and has no finish callback. CalculateElapsedBasedOnLastTimeDate follows
        // Initialize in both branches.
        curRootBuilding = building;
        currentBuildingData = curRootBuilding.buildingData;
        currentBuildingSaveData = BelviriaUserData.GetSelectedPlayerData().GetSavedBuildingData(curRootBuilding);
        IsFromCraftingMenu = false;

        UpdateBuildingInfo();

        // Clears the previous timer setup before either branch reinitialises it.
        timeSync.DeInitialized();
        if (building.upgradeTimeSync.timeElapsed > 0)
        {
            timeSync.Initialize(building.upgradeTimeSync.timeElapsed + 1, building.upgradeTimeSync.GetEncodedCurrentTime(), false, null, null, UpdateCurrentUpgradeTimeInfo, UpgradeFinish);
            timeSync.CalculateElapsedBasedOnLastTimeDate();
            UIUpgradeMode(true);
        }
        else {
            timeSync.Initialize(building.timeSync.timeElapsed, building.timeSync.GetEncodedCurrentTime(), false, null, null, UpdateCurrentRestockTimeInfo, null);
            timeSync.CalculateElapsedBasedOnLastTimeDate();
            UIUpgradeMode(false);
        }
    }

    /// <summary>
    /// true shows the speed-up button and loading bar and hides the upgrade button, restock label
    /// and requirement list. false reverses that, except for upgradeTimeText, which
    /// UpdateBuildingInfo sets.
    /// </summary>
    private void UIUpgradeMode(bool cond) {
        if (cond) {
            upgradeSpeedUpBtn.gameObject.SetActive(true);
            upgradeBtn.gameObject.SetActive(false);
            buildingCurrentRestockTimeInfo.gameObject.SetActive(false);

            upgradeLoadingReqContainer.SetActive(false);
            upgradeLoadingTimeContainer.SetActive(true);

            upgradeTimeText.gameObject.SetActive(false);
        }
        else {
            upgradeSpeedUpBtn.gameObject.SetActive(false);
            upgradeBtn.gameObject.SetActive(true);
            buildingCurrentRestockTimeInfo.gameObject.SetActive(true);

            upgradeLoadingReqContainer.SetActive(true);
            upgradeLoadingTimeContainer.SetActive(false);

            upgradeBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs each time the menu object is enabled, but refreshes only after a return from the
    /// crafting menu, where held quantities may have changed.
    /// </summary>
    private void OnEnable() {
        if (IsFromCraftingMenu) {
            IsFromCraftingMenu = false;
            UpdateBuildingInfo();
        }
    }

    /// <summary>
    /// Switches back to requirement mode, plays the level-up effects, rebuilds the UI and timer for
    /// the refetched building, then pulses the new display.
    /// </summary>
    private void UpgradeFinish() { 
        UnityEngine.Debug.Log( "Should be called !!");
        UIUpgradeMode(false);
        UpgradeBuildingFinish();
        InitUI(curRootBuilding);
        AnimateCurrentDisplayedBuilding();
    }

    private void UpdateBuildingInfo() {
        // Frees assets left unreferenced by the previous display before a new model copy is
        // instantiated.
        Resources.UnloadUnusedAssets();
        if (currentBuildingData != null) {
            RemoveCurrentDisplayedBuilding();

            SOBuildingData data = currentBuildingData;

            // upgradeData is indexed by level minus one, so level 1 uses entry 0; a new building
            // also uses entry 0.
            int upgradeIndex = curRootBuilding.level - 1;
            if (curRootBuilding.IsNewbuilding) {
                upgradeIndex = 0;
            }

            // Instantiates the prefab for the current level; upgradeIndex must lie within
            // upgradeData.
            currentDisplayedBuilding = Instantiate(data.upgradeData[upgradeIndex].buildingObject).GetComponent<BelviriaBuilding>();

            if (currentDisplayedBuilding != null && data != null) {
                // The copy has its collider disabled and is scaled to 80, the resting size that
                // AnimateCurrentDisplayedBuilding returns to.
                currentDisplayedBuilding.DeactivateCollider();

                currentDisplayedBuilding.transform.SetParent(displayParent, false);

                currentDisplayedBuilding.transform.localPosition = data.buildingDisplayOffset;
                currentDisplayedBuilding.transform.localScale = new Vector3(80, 80, 80);

                // Copies the level onto the display copy; the level label below reads it from
                // there.
                currentDisplayedBuilding.level = curRootBuilding.level;
                currentDisplayedBuilding.SetLayer(LayerMask.NameToLayer("UI"));

                buildingName.text = HinolanguageMgr.core.GetTranslateFromID(currentBuildingData.id, "BUILDING", false);
                buildingLevel.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL", false) + " " + currentDisplayedBuilding.level;

                RemoveCurrentDisplayedDropItem();

                BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
                // Entry for the current level, used for drops and the restock text; requirements
                // come from the next level's entry instead.
                BelviriaBuildingUpgradeData currentUpgradeData = currentBuildingData.upgradeData[upgradeIndex];

                #region Init Requirement
                RemoveCurrentDisplayedRequirementItem();

                // Check if final Level
                if (currentDisplayedBuilding.level < currentBuildingData.upgradeData.Length) {
                    // Reached only below the final level. With 5 entries and level 2,
                    // nextUpgradeLevel becomes 3 and requirements come from upgradeData[2]; at
                    // level 5 the whole container is hidden.
                    upgradeContainer.SetActive(true);
                    nextUpgradeLevel = currentDisplayedBuilding.level + 1;
                    BelviriaBuildingUpgradeData upgradeData = currentBuildingData.upgradeData[nextUpgradeLevel - 1];

                    upgradeBtnText.text = upgradeData.goldPrice.ToString();
                    upgradeBtnText.ConvertToMoneyFormat();

                    // isEnough starts true and turns false for any short material or for too
                    // little gold; it decides whether the upgrade button is interactable.
                    if (upgradeData.upgradeMaterials != null) {
                        int ln = upgradeData.upgradeMaterials.Length;
                        bool isEnough = true;
                        float curGold = playerData.golds;

                        for (int j = 0; j < ln; j++) {
                            SOItemData itemData = upgradeData.upgradeMaterials[j].item;

                            // Material entries with no item are skipped and get no row.
                            if (itemData != null) {
                                BelviriaBuildingUpgradeReqItem reqItem = Instantiate(reqItemGO);
                                reqItem.transform.SetParent(requirementItemParent, false);

                                int curQuant = playerData.GetSavedItemQuantity(itemData.id);
                                int maxQuant = upgradeData.upgradeMaterials[j].quantity;

                                reqItem.item.sprite = itemData.icon;
                                reqItem.item.SetNativeSize();
                                reqItem.itemName.text = itemData.itemName;
                                reqItem.diamondPrice = itemData.diamondPrice;

                                // Fill is held at 1 when the player has more than needed: 3 of 5
                                // gives 0.6, 7 of 5 gives 1. The status shows the held amount in
                                // red when short and in green otherwise.
                                float f = ((float)curQuant / (float)maxQuant);
                                if (f > 1) { f = 1; }
                                reqItem.quantBar.fillAmount = f;
                                if (curQuant < maxQuant) {
                                    reqItem.itemReqStatus.text = "<color=#FF0000FF>" + curQuant + "</color>/" + maxQuant;
                                }
                                else {
                                    reqItem.itemReqStatus.text = "<color=#00FF00FF>" + curQuant + "</color>/" + maxQuant;
                                }

                                reqItem.buyBtnText.text = reqItem.diamondPrice.ToString();

                                reqItem.itemData = itemData;

                                reqItem.OnDiamondClickTriggered = OnDiamondReqItemTriggered;
                                reqItem.OnCraftClickTriggered = OnCraftReqItemTriggered;

                                buildingReqItems.Add(reqItem);
                                // A short material offers crafting only when its item has at least
                                // one crafting requirement; a null or empty requirement list
                                // offers the diamond purchase instead. A satisfied material shows
                                // the check mark and neither button.
                                if (curQuant < maxQuant) {
                                    isEnough = false;
                                    if( reqItem.itemData.craftingRequirement == null ) {
                                        reqItem.craftBtn.gameObject.SetActive( false );
                                        reqItem.buyBtn.gameObject.SetActive( true );
                                    } else if( reqItem.itemData.craftingRequirement.Length > 0 ) {
                                        reqItem.craftBtn.gameObject.SetActive( true );
                                        reqItem.buyBtn.gameObject.SetActive( false );
                                    } else {
                                        reqItem.craftBtn.gameObject.SetActive( false );
                                        reqItem.buyBtn.gameObject.SetActive( true );
                                    }
                                    reqItem.checkImg.gameObject.SetActive(false);
                                } else {
                                    reqItem.buyBtn.gameObject.SetActive(false);
                                    reqItem.craftBtn.gameObject.SetActive(false);
                                    reqItem.checkImg.gameObject.SetActive(true);
                                }
                            }
                        }

                        // Gold is checked after the materials, so a shortfall in either one
                        // disables the button.
                        if (curGold < upgradeData.goldPrice) {
                            isEnough = false;
                        }

                        upgradeBtn.interactable = isEnough;
                        upgradeTimeText.gameObject.SetActive(true);
                    } else {
                        // Without a material list the upgrade cannot be started at all.
                        upgradeBtn.interactable = false;
                        upgradeTimeText.gameObject.SetActive(false);
                    }
                    // Set in both branches, but visible only when a material list exists.
                    upgradeTimeText.text = "Upgrade Time : " + BelviriaMath.GetSmartElapsedWithTimeFormat(upgradeData.upgradeTime, true);
                } else { // final level
                    upgradeContainer.SetActive(false);
                }
                #endregion

                #region Init Drop
                // Gold drops appear only in the restock sentence, not as rows. goldDrop is the
                // quantity times 50, so a quantity of 4 gives 200, and a later gold entry replaces
                // an earlier one.
                int goldDrop = 0;
                if (currentUpgradeData.drops != null) {
                    int dropLength = currentUpgradeData.drops.Length;

                    BelviriaSavePlayer curPlayer = BelviriaUserData.GetSelectedPlayerData();

                    for (int i = 0; i < dropLength; i++) {
                        SOItemData dropItemData = currentUpgradeData.drops [i].item;

                        if (dropItemData != null)
                        {
                            if (dropItemData.subCategory == ItemSubCategory.Golds)
                            {
                                goldDrop = currentUpgradeData.drops[i].quantity * 50;
                            }
                            else
                            {
                                BelviriaBuildingUpgradeDropItem dropItem = Instantiate(dropItemGO);
                                dropItem.transform.SetParent(dropItemParent, false);

                                dropItem.item.sprite = dropItemData.icon;
                                dropItem.item.SetNativeSize();

                                dropItem.itemName.text = dropItemData.itemName;
                                dropItem.itemData = dropItemData;

                                // A quantity of 0 is displayed as 1.
                                dropItem.SetQuantity(currentUpgradeData.drops[i].quantity != 0 ? currentUpgradeData.drops[i].quantity : 1);
                                dropItem.SetLocked(false);

                                buildingDropItems.Add(dropItem);
                            }
                        }
                    }
                }
                #endregion

                
                // Uses the current level's gold drop and restock time, in seconds.
                buildingRestockingInfo.text = "Earns " + BelviriaUI46Extension.ShortNotation((double)goldDrop, false) + " Gold every " + currentUpgradeData.restockTime + " seconds";

                
                UpdateCurrentRestockTimeInfo();
            }
        }
    }

    /// <summary>
    /// Tick callback for the restock mode of timeSync.
    /// </summary>
    private void UpdateCurrentRestockTimeInfo() {
        buildingCurrentRestockTimeInfo.text = "Restocking in " + BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);
    }

    private void UpdateCurrentUpgradeTimeInfo() {
        upgradeLoadingTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);
        // Fill is 1 minus timeElapsed over the building's total upgrade time, so 30 of 120 gives
        // 0.75.
        upgradeLoadingBar.fillAmount = 1 - ((float)timeSync.timeElapsed / curRootBuilding.upgradeTimeSync.totalTime);

        // Re-attaches UpgradeFinish whenever the timer has no finish callback, so completion still
        // reaches this menu.
        if (timeSync.finishCallback == null) {
            timeSync.SetFinishCallback(UpgradeFinish);
        }
    }

    /// <summary>
    /// Asks for confirmation only when the player holds at least 5 diamonds; otherwise offers the
    /// route to the premium shop.
    /// </summary>
    public void OnSpeedUpUpgradeBuilding() {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        if (playerData.diamonds >= 5) {
            BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.PopupTwoSelections, string.Empty, "Speed Up Now?", BelviriaDialog.TWO_BUTTON
                , ProcessSpeedUp, null, "Ok", "Cancel");
        } else {
			BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.PopupTwoSelections, string.Empty, "Insufficient Diamonds!\nGo to Premium Shop?", BelviriaDialog.TWO_BUTTON
                , BelviriaMainController.core.OnMoreDiamondBtnTriggered, null, "Ok", "Cancel");
        }

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Re-checks the balance, since it can change while the dialog is open. It then spends 5
    /// diamonds, saves, refreshes the HUD, and force-finishes both the building's own upgrade timer
    /// and this menu's copy so the two agree.
    /// </summary>
    private void ProcessSpeedUp() {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

        if (playerData.diamonds >= 5) {
            playerData.diamonds -= 5;
            playerData.SaveDiamond();
            BelviriaMainController.core.RefreshPlayerInfo();

            curRootBuilding.upgradeTimeSync.ForceFinish();
            timeSync.ForceFinish();
        }
    }

    /// <summary>
    /// Only opens a confirm dialog; the spending happens in ProcessUpgrade.
    /// </summary>
    public void OnUpgradeBuilding() {
        BelviriaDialogController.core.AddDialog(BelviriaDialogController.DialogType.PopupTwoSelections, string.Empty, "Upgrade this building?", BelviriaDialog.TWO_BUTTON
            , ProcessUpgrade, null, "Ok", "Cancel");

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Runs only when requirement rows are present. Each material is consumed only when its id
    /// matches the row at the same index. Then the gold price is deducted, gold and items are
    /// saved, the HUD refreshes, the main controller starts the upgrade and the menu closes.
    /// Achievement progress uses nextUpgradeLevel, and reaching level 2 or 5 reveals a further
    /// achievement.
    /// </summary>
    private void ProcessUpgrade() {
        if (currentBuildingData != null && buildingReqItems.Count > 0) {
            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
            BelviriaBuildingUpgradeData upgradeData = currentBuildingData.upgradeData[nextUpgradeLevel - 1];

            int matLen = upgradeData.upgradeMaterials.Length;
            for (int i = 0; i < matLen; i++) {
                BelviriaMaterialData mat = upgradeData.upgradeMaterials[i];

                if (mat.item.id == buildingReqItems[i].itemData.id) {
                    playerData.UseItemData(mat.item.id, mat.quantity);
                }
            }

            playerData.golds -= upgradeData.goldPrice;
            playerData.SaveGold();
            playerData.SaveAllItems();

            BelviriaMainController.core.RefreshPlayerInfo();

            BelviriaMainController.core.UpgradeBuilding(curRootBuilding);

            if (BelviriaServiceAnalytics.core != null) {
                BelviriaServiceAnalytics.core.Log("UpgradeBuilding_" + curRootBuilding.buildingData.id, "Debug");
            }

            Deactivate();

            playerData.ProgressAchievement("acv_bld_upgrade", 1, nextUpgradeLevel);
            if( nextUpgradeLevel == 2 ) {
                BelviriaServiceCenter.core.RevealAchievement( "YOUR_KIOSK_ACHIEVEMENT_ID" );
            } else if( nextUpgradeLevel == 5 ) {
                BelviriaServiceCenter.core.RevealAchievement( "YOUR_VAN_ACHIEVEMENT_ID" );
            }
        }
    }

    /// <summary>
    /// Kills any running tweens on the display first so repeated pulses do not overlap; the display
    /// scales to 100 over 0.25 s, then bounces back to 80.
    /// </summary>
    private void AnimateCurrentDisplayedBuilding() {
        DOTween.Kill(currentDisplayedBuilding.transform, false);

        currentDisplayedBuilding.transform.DOScale(100, 0.25f).OnComplete(UpgradeBuildingDisplayBackToNormal);
    }

    public void UpgradeBuildingFinish() {
        // Parents the pooled particle under upgradeParticleParent to take its local placement,
        // then detaches it while keeping its world position.
        Transform particle = uiPool.Spawn(upgradeParticle);
        particle.SetParent(upgradeParticleParent, false);
        particle.SetParent(null, true);

        currentDisplayedBuilding.SetLevel(nextUpgradeLevel);

        // Refetches the building by its saved id so the menu works on the controller's current
        // instance.
        curRootBuilding = BelviriaMainController.core.GetBuilding(currentBuildingSaveData.id);

        AnimateCurrentDisplayedBuilding();

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySE(BelviriaResource.core.upgradeBuildingSfx);
        }
    }

    private void UpgradeBuildingDisplayBackToNormal() {
        currentDisplayedBuilding.transform.DOScale(80, 0.5f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// When affordable, buys one unit of the item for its diamond price, refreshes the rows, saves
    /// the item and diamonds, and updates the HUD. Nothing is bought when the balance is too low,
    /// though the select sound still plays.
    /// </summary>
    public void OnDiamondReqItemTriggered(BelviriaBuildingUpgradeReqItem reqItem) {
        if (reqItem.itemData != null) {
            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

            if (playerData.diamonds >= reqItem.diamondPrice) {
                    string newData = playerData.GetNewItemData(reqItem.itemData.id, 1);
                    UpdateBuildingInfo();
                    playerData.diamonds -= reqItem.diamondPrice;
                    playerData.SaveItem(newData);
                    playerData.SaveDiamond();

                    BelviriaMainController.core.RefreshPlayerInfo();

                    playerData.Save();
            }

            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    /// <summary>
    /// Opens the crafting menu from resources for this item and passes this menu as the object to
    /// return to; the flag makes OnEnable refresh the rows afterwards.
    /// </summary>
    public void OnCraftReqItemTriggered( BelviriaBuildingUpgradeReqItem reqItem ) {
        if (reqItem.itemData != null) {
            IsFromCraftingMenu = true;

            GameObject go = BelviriaMenuResourcesRef.core.ActivateMenu( BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting , null );

            if( go != null ) {
                BelviriaCraftingMenu menu = go.GetComponent<BelviriaCraftingMenu>();
                menu.IsLoadFromResource = true;
                menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting;
                menu.Activate( gameObject, reqItem.itemData.id );
            }

            if( BelviriaResource.core != null ) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    /// <summary>
    /// After the base close, destroys the display copy and all rows and de-initialises the shared
    /// timer.
    /// </summary>
    public override void Deactivate() {
        base.Deactivate();

        RemoveCurrentDisplayedBuilding();
        RemoveCurrentDisplayedRequirementItem();
        RemoveCurrentDisplayedDropItem();

        timeSync.DeInitialized();
    }

    #region Remove
    void RemoveCurrentDisplayedDropItem() {
        int ln = buildingDropItems.Count;
        // Walks backwards so RemoveAt never shifts an entry that has not been visited yet.
        for (int i = ln - 1; i >= 0; i--) {
            Destroy(buildingDropItems[i].gameObject);
            buildingDropItems.RemoveAt(i);
        }
    }

    void RemoveCurrentDisplayedBuilding() {
        if (currentDisplayedBuilding != null) {
            // Stops scale tweens before destroying, so none target a destroyed transform.
            DOTween.Kill(currentDisplayedBuilding.transform, false);

            Destroy(currentDisplayedBuilding.gameObject);
        }
        currentDisplayedBuilding = null;
    }

    void RemoveCurrentDisplayedRequirementItem() {
        int ln = buildingReqItems.Count;
        for (int i = ln - 1; i >= 0; i--) {
            // Clears the row's callbacks before destroying it, so it no longer refers back to this
            // menu.
            buildingReqItems[i].OnDiamondClickTriggered = null;
            buildingReqItems[i].OnCraftClickTriggered = null;
            Destroy(buildingReqItems[i].gameObject);
            buildingReqItems.RemoveAt(i);
        }
    }
    #endregion

    protected override void DeactivateComplete() {
        base.DeactivateComplete();
    }

    protected override void DeactivateLastGO() {
        base.DeactivateLastGO();
    }
}
