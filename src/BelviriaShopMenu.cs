/*
 * Runs the building shop. Tabs map to shop subcategories loaded from the Market category, and
 * buying a building checks gold before handing off to the main controller's building selector.
 * Requirement items can be bought with diamonds or opened in the crafting menu, and the list
 * reloads in OnEnable after returning from crafting. Several steps advance a tutorial event only
 * when the previous event is completed. Activate sets the static core.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class BelviriaShopMenu : BelviriaMenu {
    public static BelviriaShopMenu core;
    public BelviriaTabListShop[] allTabs;
    private BelviriaTabListShop currentSelectedTab;
    private BelviriaTabListShop defaultTab;
    public BelviriaShopScrollView shopScrollView;
    private bool playTabClickSound;
    private BelviriaShopCellViewData selectedCellViewData;
    /// <summary>
    /// Set before opening the crafting menu so that OnEnable reloads the list once when this menu
    /// comes back.
    /// </summary>
    private bool IsFromCraftingMenu;
    public override void Init() {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO, HGC.ShopSubCategory category = HGC.ShopSubCategory.Shops ) {
        base.Activate(lastActiveGO, true);
        core = this;
        IsFromCraftingMenu = false;
        playTabClickSound = false;
        // The category's enum value indexes allTabs, so the tab order must follow
        // HGC.ShopSubCategory.
        defaultTab = allTabs[(int)category];
        defaultTab.Selected();
        OnShopTabSelected(defaultTab);
        shopScrollView.NormalizePosition();

        // Advances the tutorial chain only if its previous step is done; Tutorial29_2 and
        // Tutorial29_3 follow later in the buy flow.
        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial28_2")) {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial29");
        }
    }

    /// <summary>
    /// Runs each time the menu is re-enabled, but reloads only when returning from crafting, so
    /// prices and owned items reflect what was crafted.
    /// </summary>
    void OnEnable() {
        if (IsFromCraftingMenu) {
            IsFromCraftingMenu = false;
            shopScrollView.ReloadData();
        }
    }

    public override void Deactivate() {
        base.Deactivate();
        if (currentSelectedTab != null) {
            currentSelectedTab.Deselected();
        }
        currentSelectedTab = null;
    }

    /// <summary>
    /// Selecting the current tab again returns early without reloading. The first selection after
    /// Activate is silent.
    /// </summary>
    public void OnShopTabSelected(BelviriaTabListShop selectedTab) {
        if (currentSelectedTab != null) {
            if (currentSelectedTab == selectedTab)
                return;
            currentSelectedTab.Deselected();
        }

        currentSelectedTab = selectedTab;
        currentSelectedTab.Selected();
        shopScrollView.LoadData(HGC.ShopCategory.Market, currentSelectedTab.shopSubCategory);
        shopScrollView.NormalizePosition();
        if (playTabClickSound) {
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlayItemSelectSFX();
            }
        }
        else {
            playTabClickSound = true;
        }
    }

    public void OnBuyShopContentItem(BelviriaShopCellViewData cellData) {
        selectedCellViewData = cellData;
        BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty, "Buy this Building?", BelviriaDialog.TWO_BUTTON, ProcessBuyBuilding, null, "Ok", "Cancel");
        if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial29")) {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial29_2");
        }
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void ProcessBuyBuilding() {
        // Only the first upgrade level's gold price is checked. This method deducts no gold, and
        // when gold is short it simply returns.
        float gReq = selectedCellViewData.data.upgradeData[0].goldPrice;
        BelviriaSavePlayer saveUser = BelviriaUserData.GetSelectedPlayerData();
        if (saveUser.golds >= gReq) {
            // The building selector is activated before the menus are closed.
            BelviriaMainController.core.ActivateBuildingSelector(selectedCellViewData.data.id);
            BelviriaMenu.RemoveAllActiveMenu(1);
            Deactivate();
            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial29_2")) {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial29_3");
            }
            if (BelviriaServiceAnalytics.core != null) {
                BelviriaServiceAnalytics.core.Log("BuyBuilding_" + selectedCellViewData.data.id, "Debug");
            }
        }
    }

    /// <summary>
    /// Buys one of the required item for its diamond price. Example: 30 diamonds with a price of 25
    /// leaves 5 diamonds and saves one item. When diamonds are short nothing changes, but the
    /// select sound still plays.
    /// </summary>
    public void OnDiamondReqItemTriggered(BelviriaBuildingPlansReqItem reqItem) {
        if (reqItem.itemData != null) {
            BelviriaSavePlayer saveUser = BelviriaUserData.GetSelectedPlayerData();
            if (saveUser.diamonds >= reqItem.diamondPrice) {
                string nID = saveUser.GetNewItemData(reqItem.itemData.id, 1);
                saveUser.diamonds -= reqItem.diamondPrice;
                saveUser.SaveItem(nID);
                saveUser.SaveDiamond();
                BelviriaMainController.core.RefreshPlayerInfo();
                saveUser.Save();
            }
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    /// <summary>
    /// Opens the crafting menu from resources, aimed at the required item, with this menu's
    /// GameObject as the one to return to.
    /// </summary>
    public void OnCraftReqItemTriggered(BelviriaBuildingPlansReqItem reqItem) {
        if (reqItem.itemData != null) {
            BelviriaCraftingMenu craftMenu;
            IsFromCraftingMenu = true;
            GameObject mainmenuGO = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting);
            if (mainmenuGO != null) {
                craftMenu = mainmenuGO.GetComponent<BelviriaCraftingMenu>();
                craftMenu.IsLoadFromResource = true;
                craftMenu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting;
                craftMenu.Activate(gameObject, reqItem.itemData.id);
            }
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }
}
