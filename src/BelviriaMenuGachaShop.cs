/*
 * Gacha shop where tabs pick a category of chests shown in a scroll view. Buying a chest asks for
 * confirmation: a plain dialog when the chest has a single price, or the purchase dialog when an
 * optional second price exists. A confirmed purchase fades in a cover overlay. When the fade ends,
 * OpenGachaScene charges the chosen price, opens the gacha scene menu and rolls the chest contents
 * into it. FadeOutCoverOverlay hides the overlay again. TutorialGacha events chain across these
 * steps, each firing only once the previous one is completed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaMenuGachaShop : BelviriaMenu
{
    /// <summary>
    /// Assigned in Activate, not Awake, so it is set only after the shop has been opened.
    /// </summary>
    public static BelviriaMenuGachaShop core;

    public BelviriaTabListGacha[] allTabs;

    private BelviriaTabListGacha currentSelectedTab;

    private BelviriaTabListGacha defaultTab;

    public BelviriaGachaScrollView gachaScrollView;

    private bool playTabClickSound;

    /// <summary>
    /// Chest picked by the last buy click; read by both PurchaseSuccess overloads and by
    /// OpenGachaScene.
    /// </summary>
    public BelviriaGachaCellViewData selectedInAppList;

    public BelviriaPurchaseOptionDialog purchaseDialog;

    public CanvasGroup coverOverlay;

    /// <summary>
    /// Price chosen at confirmation; OpenGachaScene deducts it.
    /// </summary>
    private BelviriaMaterialData curUsesItem;

    public BelviriaMenuGachaShop()
    {
        
    }

    public override void Init()
    {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO)
    {
        base.Activate(lastActiveGO, true);
        core = this;
        // No sound for the default tab's programmatic selection.
        playTabClickSound = false;
        curUsesItem = null;
        coverOverlay.alpha = 0;
        coverOverlay.gameObject.SetActive(false);
        defaultTab = allTabs[0];
        defaultTab.Selected();
        OnGachaTabSelected(defaultTab);
        gachaScrollView.NormalizePosition();

        if (BelviriaMenuEvents.core.IsEventCompleted("TutorialGacha02"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha03");
        }

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.SendView("Scene_Gacha");
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (currentSelectedTab != null)
            currentSelectedTab.Deselected();
        currentSelectedTab = null;
    }

    public void OnGachaTabSelected(BelviriaTabListGacha selectedTab)
    {
        if (currentSelectedTab != null)
        {
            if (currentSelectedTab == selectedTab)
                return;

            currentSelectedTab.Deselected();
        }

        currentSelectedTab = selectedTab;
        currentSelectedTab.Selected();
        // Loads only the chests in the tab's category.
        gachaScrollView.LoadData(selectedTab.category);
        gachaScrollView.NormalizePosition();

        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlayItemSelectSFX();
        }
        else
            playTabClickSound = true;
    }

    public void OnBuyGachaContentItem(BelviriaGachaCellViewData cellData)
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        selectedInAppList = cellData;
        // Escape stays blocked until OpenGachaScene finishes.
        BelviriaMenu.freezeEscapeBtn = true;

        if (BelviriaMenuEvents.core.IsEventCompleted("TutorialGacha03"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha04");
        }

        // A chest without an optional price gets a simple confirmation. Otherwise the purchase
        // dialog receives both prices, with PurchaseSuccess as its callback.
        if (cellData.data.optionalPriceData.item == null)
            BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty, "Buy this Gacha?", BelviriaDialog.TWO_BUTTON, PurchaseSuccess, null, "Ok", "Cancel");
        else
        {
            purchaseDialog.Activate();
            purchaseDialog.SetItem(cellData.data.priceData, cellData.data.optionalPriceData, PurchaseSuccess);
        }

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    private void RemoveAllDialog()
    {
        BelviriaDialogController.core.RemoveAllDialog();
    }

    private void PurchaseSuccess()
    {
        // The plain confirmation always pays with priceData.
        PurchaseSuccess(selectedInAppList.data.priceData);
    }

    private void PurchaseSuccess(BelviriaMaterialData usesItem)
    {
        if (BelviriaMenuEvents.core.IsEventCompleted("TutorialGacha04"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha04b");
        }

        RemoveAllDialog();
        BelviriaMenu.freezeEscapeBtn = true;
        curUsesItem = usesItem;
        coverOverlay.gameObject.SetActive(true);
        // No currency is taken here; it is deducted in OpenGachaScene once the half-second fade
        // completes.
        coverOverlay.DOFade(1, .5F).OnComplete(OpenGachaScene);

        var player = BelviriaUserData.GetSelectedPlayerData();
        // Achievements advance at confirmation, before the chest opens. The ids gachaC/gacha6 and
        // gachaD/gacha5 each feed their own basic achievement.
        player.ProgressAchievement("acv_collect_box", 1);
        if (selectedInAppList.data.id == "gachaC" || selectedInAppList.data.id == "gacha6")
            player.ProgressAchievement("acv_basic_gachaSilver", 1);
        else if (selectedInAppList.data.id == "gachaD" || selectedInAppList.data.id == "gacha5")
            player.ProgressAchievement("acv_basic_gachaWooden", 1);

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("Buy_Gacha_" + selectedInAppList.data.id, "Debug");
    }

    private void OpenGachaScene()
    {
        if (selectedInAppList != null)
        {
            var player = BelviriaUserData.GetSelectedPlayerData();
            // Gold, diamonds and energy are subtracted from their counters, and any other item is
            // consumed from the inventory. All four stores are saved whatever was spent.
            if (curUsesItem.item.subCategory == HGC.ItemSubCategory.Golds)
                player.golds -= (int)curUsesItem.quantity;
            else if (curUsesItem.item.subCategory == HGC.ItemSubCategory.Diamonds)
                player.diamonds -= (int)curUsesItem.quantity;
            else if (curUsesItem.item.subCategory == HGC.ItemSubCategory.Energy)
                player.energy -= (int)curUsesItem.quantity;
            else
                player.UseItemData(curUsesItem.item.id, (int)curUsesItem.quantity);

            player.SaveGold();
            player.SaveDiamond();
            player.SaveEnergy();
            player.SaveAllItems();
            var gachaScene = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuGachaScene, null);
            if (gachaScene != null)
            {
                BelviriaGachaSceneAnimation gachaSceneMenu = gachaScene.GetComponent<BelviriaGachaSceneAnimation>();
                gachaSceneMenu.IsLoadFromResource = true;
                gachaSceneMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuGachaScene;
                gachaSceneMenu.Activate(this.gameObject);
                gachaSceneMenu.SetChestSprite(selectedInAppList.data.gachaSpriteClosed, selectedInAppList.data.gachaSpriteOpened);

                int itemCount = selectedInAppList.data.gachaItems.Length;
                int pickedUpItem = selectedInAppList.data.totalItem;
                // Random.Range with ints excludes its upper bound, so the +1 keeps totalItem a
                // possible count. Example: totalItem 3 yields 1, 2 or 3 items.
                if (selectedInAppList.data.randomizeTotalItem)
                    pickedUpItem = UnityEngine.Random.Range(1, pickedUpItem+1);

                var countTempItem = 0;

                // Each pass picks an entry uniformly, repeats allowed, and keeps it when a roll of
                // 0 to 100 is at most its percentage. Passes repeat until pickedUpItem rewards are
                // kept. Example: percentage 30 accepts 31 of the 101 roll values, and 100 always
                // accepts.
                do
                {
                    BelviriaMaterialLootsData materialLoot = selectedInAppList.data.gachaItems[UnityEngine.Random.Range(0, itemCount)];
                    SOItemData item = materialLoot.item;
                    int percentage = UnityEngine.Random.Range(0, 101);
                    if (percentage <= materialLoot.percentage)
                    {
                        BelviriaMaterialData materialData = new BelviriaMaterialData();
                        materialData.item = item;
                        materialData.quantity = materialLoot.quantity;
                        gachaSceneMenu.AddGachaRewardItem(materialData);
                        countTempItem++;
                    }
                } while (countTempItem < pickedUpItem);

                player.Save();
                player.SaveCustomAnalytics();
                if (BelviriaMainController.core != null)
                    BelviriaMainController.core.RefreshPlayerInfo();

                gachaScrollView.ReloadData();
            }
        }

        // Escape is unfrozen even when no chest was selected.
        BelviriaMenu.freezeEscapeBtn = false;
    }

    public void FadeOutCoverOverlay()
    {
        Debug.Log("Fade Out Gacha Shop Overlay!");
        // Half-second fade; afterwards the overlay is disabled and the next tutorial step may run.
        coverOverlay.DOFade(0, .5F).OnComplete(CoverOverlayFadeOutComplete);
    }

    private void CoverOverlayFadeOutComplete()
    {
        coverOverlay.alpha = 0;
        coverOverlay.gameObject.SetActive(false);

        if (BelviriaMenuEvents.core.IsEventCompleted("TutorialGacha04b"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha05");
        }
    }
}
