/*
 * Runs the premium shop screen. Tabs pick a subcategory that loads into the scroll view, and
 * buying an item either goes through the billing service or spends the player's diamonds. When
 * billing is not yet initialized, selecting a tab starts the store connection, and a 15-second
 * Invoke of ConnectionFailed races the BillingConnected callback, which cancels it. Once
 * connected, store prices are copied into the loaded cells and any products the inventory reports
 * as purchased are consumed. Real-money purchases run Purchase, PurchaseResult, Consume,
 * ConsumeResult and then PurchaseSuccess, which grants the item and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using CodeStage.AntiCheat.ObscuredTypes;

public class BelviriaPremiumShopMenu : BelviriaMenu {
    public BelviriaTabListPremiumShop[] allTabs;
    /// <summary>
    /// Tab currently highlighted. Deactivate sets it to null, so the next Activate's tab selection
    /// is not skipped as a repeat of the same tab.
    /// </summary>
    private BelviriaTabListPremiumShop currentSelectedTab;
    private BelviriaTabListPremiumShop defaultTab;
    public BelviriaPremiumShopScrollView premiumShopScrollView;
    /// <summary>
    /// Reset to false on each Activate so the first, programmatic tab selection is silent.
    /// OnPremiumShopTabSelected then sets it to true, so later tab taps play the select sound.
    /// </summary>
    private bool playTabClickSound;
    /// <summary>
    /// Cell whose purchase is in progress. ProccessPurchase sends its id as the SKU, and
    /// PurchaseSuccess reads its price, reward and bonus.
    /// </summary>
    public BelviriaPremiumShopCellViewData selectedInAppList;
    public Button watchAdsBtn;

    public override void Init() {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO, int tabIndex) {
        base.Activate(lastActiveGO, true);
        playTabClickSound = false;
        // tabIndex indexes allTabs directly, so it must be within the array's bounds.
        defaultTab = allTabs[tabIndex];
        defaultTab.Selected();
        // Besides highlighting, this loads the tab's items and either starts the store connection
        // or refreshes prices.
        OnPremiumShopTabSelected(defaultTab);
        premiumShopScrollView.NormalizePosition();

        if (BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.SendView("Scene_ShopPremium");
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
    /// Selecting the tab that is already current returns early with no reload. Otherwise the old
    /// tab is deselected and the new tab's itemSubCategory is loaded. If billing is not
    /// initialized, a wait dialog is shown and the store connection starts. If it is initialized,
    /// prices are refreshed and pending purchases are consumed.
    /// </summary>
    public void OnPremiumShopTabSelected(BelviriaTabListPremiumShop selectedTab) {
        if (currentSelectedTab != null) {
            if (currentSelectedTab == selectedTab)
                return;
            currentSelectedTab.Deselected();
        }

        currentSelectedTab = selectedTab;
        currentSelectedTab.Selected();
        premiumShopScrollView.LoadData(selectedTab.itemSubCategory);
        premiumShopScrollView.NormalizePosition();

        if (!BelviriaServiceBilling.core.IsInited) {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.WAIT, string.Empty, "Please Wait\nConnecting to the Store...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
            // The method name in this string must match ConnectionFailed exactly. BillingConnected
            // cancels the timer if the store answers within 15 seconds; otherwise the offline
            // dialog appears.
            Invoke("ConnectionFailed", 15);
            BelviriaServiceBilling.core.Activate(BillingConnected);
        } else  {
            InitializePremiumShopItems();
        }

        if (playTabClickSound) {
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlayItemSelectSFX();
            }
        }
        else {
            playTabClickSound = true;
        }
    }

    public void OnBuyPremiumShopContentItem(BelviriaPremiumShopCellViewData cellData) {
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }

        selectedInAppList = cellData;

        // Blocks the escape button while a purchase dialog flow is open. PurchaseResult on
        // failure, ConsumeResult and PurchaseSuccess set it back to false.
        freezeEscapeBtn = true;

        // Branches on the price's currency. Real-money items confirm and then enter the billing
        // flow. Affordable diamond items confirm straight into PurchaseSuccess, while unaffordable
        // ones offer the diamond tab. Any other subcategory opens no dialog here.
        if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.InAppPurchase) {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty, "Purchase " + cellData.data.name + "?", BelviriaDialog.TWO_BUTTON, ConfirmPurchase, null, "Ok", "Cancel");
        } else if (cellData.data.shopItemData.price.item.subCategory == HGC.ItemSubCategory.Diamonds) {
            BelviriaSavePlayer saveUser = BelviriaUserData.GetSelectedPlayerData();
            // Example: with 50 diamonds and a price quantity of 60 this check fails, and the
            // player is offered the diamond tab instead.
            if (saveUser.diamonds >= cellData.data.shopItemData.price.quantity) {
                BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty, "Purchase " + cellData.data.name + "?", BelviriaDialog.TWO_BUTTON, PurchaseSuccess, null, "Ok", "Cancel");
            }
            else {
                BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty, "Insufficient Diamonds!\nGo to Premium Shop?", BelviriaDialog.TWO_BUTTON, OpenDiamondTab, null, "Ok", "Cancel");
            }
        }

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Treats the first entry of allTabs as the diamond tab.
    /// </summary>
    private void OpenDiamondTab() {
        OnPremiumShopTabSelected(allTabs[0]);
    }

    private void ConfirmPurchase() {
        BelviriaDialogController.core.AddDialog(BelviriaDialog.WAIT, string.Empty, "Please Wait...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
        // The 0.65-second delay lets the wait dialog appear before the billing call. The method
        // name in the string must match ProccessPurchase.
        Invoke("ProccessPurchase", 0.65f);
    }

    /// <summary>
    /// Linear search of the cells currently loaded in the scroll view, comparing each cell's id
    /// with the store SKU. Returns null when the SKU is not in the current tab's data.
    /// </summary>
    private BelviriaPremiumShopCellViewData GetPurchaseListBySKU(string sku) {
        int itemCount = premiumShopScrollView._data.Count;
        for (int i = 0; i < itemCount; i++) {
            if (premiumShopScrollView._data[i].data.id == sku) {
                return premiumShopScrollView._data[i];
            }
        }
        return null;
    }

    private void RemoveAllDialog() {
        BelviriaDialogController.core.RemoveAllDialog();
    }

    /// <summary>
    /// Prices are refreshed first so the cells show store prices. Then every product the inventory
    /// marks as purchased is consumed, and each consume reports back through ConsumeResult. The
    /// verifying dialog appears only if at least one product was found.
    /// </summary>
    private void InitializePremiumShopItems() {
        RefreshProduct();
        bool ws = false;
        foreach (GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {
            if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(p.SKU)) {
                ws = true;
                BelviriaServiceBilling.core.Consume(p.SKU, ConsumeResult);
            }
        }
        if (ws) {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.WAIT, string.Empty, "Please Wait\nVerifying your purchase...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

    /// <summary>
    /// Callback for the billing service's Activate. It cancels the pending timeout first, so a late
    /// timer cannot show the offline dialog after this result has been handled.
    /// </summary>
    private void BillingConnected(BillingResult result) {
        Debug.Log("Billing Connected : " + result.IsSuccess);
        if (IsInvoking("ConnectionFailed")) {
            CancelInvoke("ConnectionFailed");
        }

        if (result.IsSuccess) {
            RemoveAllDialog();
            InitializePremiumShopItems();
        }
        else {
            ConnectionFailed();
        }
    }

    private void ConnectionFailed() {
        RemoveAllDialog();
        BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, string.Empty, "No Internet Connection", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
        IsInited = false;

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void ProccessPurchase() {
        BelviriaServiceBilling.core.Purchase(selectedInAppList.data.id, PurchaseResult, ConsumeResult);
    }

    /// <summary>
    /// On success the bought SKU is consumed before anything is granted, and ConsumeResult
    /// completes the grant. On failure the escape button is released and nothing is granted.
    /// </summary>
    public void PurchaseResult(BillingResult result) {
        BelviriaDialogController.core.RemoveAllDialog();

        if (result.IsSuccess) {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.WAIT, string.Empty, "Please Wait\nVerifying your purchase...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
            BelviriaServiceBilling.core.Consume(result.purchase.SKU, ConsumeResult);
        } else {
            freezeEscapeBtn = false;
            BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, string.Empty, "Purchase was cancelled.\nNo charges have been made.", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
        }

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Removes every dialog, including the verifying wait dialog. The item is granted through
    /// PurchaseSuccess only when the consume succeeded.
    /// </summary>
    public void ConsumeResult(BillingResult result) {
        BelviriaDialogController.core.RemoveAllDialog();
        if (result.IsSuccess) {
            PurchaseSuccess();
        }
        freezeEscapeBtn = false;
    }

    /// <summary>
    /// Deducts the price from the matching currency, or from inventory for item prices; real-money
    /// prices deduct nothing. It then shows the rewards dialog with quantity plus bonus, saves,
    /// marks the player as premium and logs the purchase. Example: quantity 100 with bonusQuantity
    /// 20 adds 120 of the item. With no selected cell, only the escape button is released.
    /// </summary>
    private void PurchaseSuccess() {
        if (selectedInAppList != null) {
            BelviriaSavePlayer saveUser = BelviriaUserData.GetSelectedPlayerData();
            BelviriaMaterialData reqData = selectedInAppList.data.shopItemData.price;
            if (reqData.item.subCategory == HGC.ItemSubCategory.Golds) {
                saveUser.golds -= reqData.quantity;
            } else if (reqData.item.subCategory == HGC.ItemSubCategory.Diamonds) {
                saveUser.diamonds -= reqData.quantity;
            } else if (reqData.item.subCategory == HGC.ItemSubCategory.InAppPurchase) {
                // DO nothing. It's already paid
            } else {
                saveUser.UseItemData(reqData.item.id, reqData.quantity);
            }
            // Both currencies are saved whichever one changed.
            saveUser.SaveGold();
            saveUser.SaveDiamond();
            // Activate must come before AddItem, because Activate fetches the UI spawn pool that
            // AddItem spawns from.
            BelviriaRewardsMenu.core.Activate();
            BelviriaRewardsMenu.core.AddItem(selectedInAppList.data.shopItemData.item, selectedInAppList.data.shopItemData.quantity + selectedInAppList.data.bonusQuantity);
            BelviriaRewardsMenu.core.SaveAllItem();
            saveUser.Save();
            saveUser.premiumUser = true;
            saveUser.totalBuyPremium++;
            saveUser.SaveCustomAnalytics();
            if (BelviriaMainController.core != null) {
                BelviriaMainController.core.RefreshPlayerInfo();
            }
            if (BelviriaResource.core != null) {
                BelviriaResource.core.PlaySE(BelviriaResource.core.getSingleCoinSfx);
            }
            if (BelviriaServiceAnalytics.core != null) {
                BelviriaServiceAnalytics.core.Log("BuyPremium_" + selectedInAppList.data.id, "InAppPurchase");
            }
            if (BelviriaServiceAnalytics.core != null) {
                BelviriaServiceAnalytics.core.CreateTransaction(selectedInAppList.data.id, selectedInAppList.data.usdPrice, string.Empty, 0, 0, "USD");
            }
        }
        freezeEscapeBtn = false;
    }

    /// <summary>
    /// Polls each physics step and enables the watch-ads button only while a rewarded video is
    /// available, writing interactable only when it changes. Turns this component off for good if
    /// the button or the ad service is missing.
    /// </summary>
    void FixedUpdate() {
        if (watchAdsBtn == null) {
            enabled = false;
            return;
        }
        if (BelviriaServiceVideoAds.core == null) {
            enabled = false;
            return;
        }

        if (BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo")) {
            if (!watchAdsBtn.interactable) {
                watchAdsBtn.interactable = true;
            }
        } else {
            if (watchAdsBtn.interactable) {
                watchAdsBtn.interactable = false;
            }
        }
    }

    /// <summary>
    /// Copies the currency code and price from each store product onto the loaded cell with the
    /// same SKU, skipping SKUs not in the current tab. Then reloads the scroller so the new prices
    /// are drawn.
    /// </summary>
    public void RefreshProduct() {
        foreach (GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products) {
            BelviriaPremiumShopCellViewData shopItem = GetPurchaseListBySKU(p.SKU);

            if (shopItem != null) {
                Debug.Log("SKU : " + p.SKU + " - >" + p.PriceCurrencyCode + " " + p.Price);
                shopItem.SetPrice(p.PriceCurrencyCode, p.Price);
            }
        }
        premiumShopScrollView.scroller.ReloadData();
        premiumShopScrollView.NormalizePosition();
    }
}
