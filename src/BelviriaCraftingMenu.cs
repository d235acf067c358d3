/*
 * Drives a crafting screen: a list of craftable items, a detail panel for the selected item with
 * one row per non-currency requirement, and a timed crafting run. OnClickCraftItem rebuilds the
 * panel and decides whether crafting is allowed; confirming copies the item and its rows into the
 * craftProgress fields, and IECrafting counts down before CraftingComplete consumes the
 * requirements, grants one item and reselects it to refresh the panel. Diamonds can skip the
 * remaining time through a flag the coroutine reads, or buy a missing requirement unit.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class BelviriaCraftingMenu : BelviriaMenu
{
	public BelviriaCraftScrollView craftScrollView;

	/// <summary>
	/// CraftingComplete and OnDiamondReqItemTriggered clear this before reselecting, so their panel
	/// rebuild plays no select sound.
	/// </summary>
	public bool playTabClickSound = false;
	public BelviriaCraftItem selectedCraftItem;

    public BelviriaTimeSync timeSnyc;

	public Button backBtn;

	[Header("Crafting Stuff")]
	public SOItemData craftItemData;
	public TextMeshProUGUI craftNameText;
	public Image craftImg;
	public TextMeshProUGUI craftQuantityText;
	public TextMeshProUGUI craftPriceText;
	public Image craftPriceIcon;
	public Button craftBtn;
    public Button speedUpCraftBtn;

	public BelviriaCraftReqItem reqItemGO;
	public List<BelviriaCraftReqItem> craftReqItems = new List<BelviriaCraftReqItem>();

    [Header("Requirement Stuff")]
    public Transform requirementItemTransform;
	[Header("Crafting Progress")]
	public SOItemData craftProgressItemData;
	public Transform craftProgressTF;
	public Image craftProgressBar;
	public TextMeshProUGUI craftProgressTimeText;
	public Image craftProgressItemBG;
	public Image craftProgressItemImg;
	public TextMeshProUGUI craftProgressItemText;
    public List<BelviriaCraftReqItem> craftProgressReqItems = new List<BelviriaCraftReqItem>();
    /// <summary>
    /// Set by a paid speed-up and cleared by IECrafting on its next frame, which then jumps elapsed
    /// to the end.
    /// </summary>
    private bool IsSpeedUpCraftProgress;

    SpawnPool uiPool;
    #region MENU
    public override void Init ()
	{
		base.Init ();
	}

	/// <summary>
	/// Loads the shop's craft list, then scrolls to selectedItemID, or to the item already in the
	/// detail panel when no id is given.
	/// </summary>
	public void Activate (GameObject lastActiveGO, string selectedItemID = "")
	{
		base.Activate (lastActiveGO, true);
		Debug.Log("Activate with SelectedItemID : " + selectedItemID);
        if (uiPool == null)
        {
            uiPool = PoolManager.Pools["UI"];
        }

		playTabClickSound = false;
		craftScrollView.LoadData(HGC.ItemSource.Shop, selectedItemID);
		craftScrollView.NormalizePosition();
        timeSnyc.SetFinishCallback(TimeSyncFinish);

        if (craftItemData != null && selectedItemID == string.Empty)
        {
			JumpToIndex(this.craftItemData.id);
		}
        else
        {
			JumpToIndex(selectedItemID);
		}
    }

	/// <summary>
	/// Searches each row's item list and jumps to the first row holding the id; an id found as the
	/// second item of row 2 jumps to row 2, and no match moves nothing.
	/// </summary>
	private void JumpToIndex(string id)
    {
		int size = craftScrollView._data.Count;
		for (int i = 0; i < size; i++)
        {
			int size2 = craftScrollView._data[i].data.Count;
			for (int j = 0; j < size2; j++)
            {
				if (craftScrollView._data[i].data[j].id == id)
                {
					craftScrollView.scroller.JumpToDataIndex(i, 0.0f, 0, true, EnhancedScroller.TweenType.immediate, 0, null);
					return;
				}
			}
		}
    }

	/// <summary>
	/// Also kills tweens on craftImg's transform so none keep running after closing.
	/// </summary>
	public override void Deactivate ()
	{
		base.Deactivate ();
        if (selectedCraftItem != null)
        {
            selectedCraftItem.Deselected();
        }
        selectedCraftItem = null;

		craftItemData = null;
        DOTween.Kill(craftImg.rectTransform);

		craftScrollView.RemoveAllData();
	}

	/// <summary>
	/// Reselecting the item already selected returns early, so callers wanting a refresh null
	/// selectedCraftItem first.
	/// </summary>
	public void OnClickCraftItem(BelviriaCraftItem item)
	{
		SOItemData itemData = item.itemData;

		if (selectedCraftItem != null)
		{
			if (selectedCraftItem.itemData.id == itemData.id) {
				return;
			}

			selectedCraftItem.Deselected();
		}

		selectedCraftItem = item;
		selectedCraftItem.Selected ();

		if (playTabClickSound)
		{
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlayItemSelectSFX ();
			}
		} else
		{
			playTabClickSound = true;
		}

		craftItemData = itemData;

		craftImg.sprite = itemData.icon;
		craftImg.SetNativeSize ();

		craftNameText.text = itemData.itemName;
		craftQuantityText.text = selectedCraftItem.quantityText.text;
		// Removes index 0 once per original entry, so every old row goes; its click handler is
		// dropped before the object is destroyed.
		int size = craftReqItems.Count;
		for (int i = 0; i < size; i++)
		{
            craftReqItems[0].OnDiamondClickTriggered = null;
			Destroy(craftReqItems[0].gameObject);
			craftReqItems.RemoveAt(0);
		}

		// Starts as Free with no icon; only a gold or diamond requirement replaces it.
		craftPriceText.text = "Free";
		craftPriceIcon.gameObject.SetActive(false);

        if (itemData.craftingRequirement != null)
		{
			int size2 = itemData.craftingRequirement.Length;
			bool canCraft = true;
			BelviriaSavePlayer myPlayerData = BelviriaUserData.GetSelectedPlayerData();
			for (int i = 0; i < size2; i++)
			{
				SOItemData reqItemData = itemData.craftingRequirement[i].item;
                if (reqItemData != null)
                {
                    // A gold or diamond requirement sets the price text and icon and checks the
                    // balance without adding a row; if a recipe holds both, the later one's price
                    // is shown.
                    if (reqItemData.subCategory == HGC.ItemSubCategory.Golds ||
                        reqItemData.subCategory == HGC.ItemSubCategory.Diamonds)
                    {
                        int price = itemData.craftingRequirement[i].quantity;
                        craftPriceText.text = price.ToString();
                        craftPriceText.ConvertToMoneyFormat();

                        craftPriceIcon.gameObject.SetActive(true);
                        craftPriceIcon.sprite = itemData.craftingRequirement[i].item.icon;
                        craftPriceIcon.SetNativeSize();

                        //check gold quantity
                        if (reqItemData.subCategory == HGC.ItemSubCategory.Golds)
                        {
                            //if gold not enough craft button interactable is false
                            if (myPlayerData.golds < price)
                            {
                                canCraft = false;
                            }
                        }
                        else if (reqItemData.subCategory == HGC.ItemSubCategory.Diamonds)
                        {
                            //if diamond not enough craft button interactable is false
                            if (myPlayerData.diamonds < price)
                            {
                                canCraft = false;
                            }
                        }

                        continue;
                    }
                    BelviriaCraftReqItem newCraftReqItem = Instantiate(reqItemGO);
                    newCraftReqItem.transform.SetParent(requirementItemTransform, false);

                    newCraftReqItem.item.sprite = reqItemData.icon;
                    newCraftReqItem.item.SetNativeSize();
                    newCraftReqItem.itemName.text = reqItemData.itemName;

                    //check item quantity id you have >= quantity needed
                    int itemQty = myPlayerData.GetSavedItemQuantity(reqItemData.id);
                    int reqItemQty = itemData.craftingRequirement[i].quantity;

                    newCraftReqItem.diamondPrice = reqItemData.diamondPrice;

                    // The owned count is red when short and green otherwise, e.g. 2/5 red, 5/5
                    // green.
                    if (itemQty < reqItemQty)
                    {
                        newCraftReqItem.itemReqStatus.text = "<color=#FF0000FF>" + itemQty + "</color>" + "/" + reqItemQty;
                    }
                    else
                    {
                        newCraftReqItem.itemReqStatus.text = "<color=#00FF00FF>" + itemQty + "</color>" + "/" + reqItemQty;
                    }

                    newCraftReqItem.buyBtnText.text = newCraftReqItem.diamondPrice.ToString();

                    // Owned over needed, capped at 1: 3 of 5 gives 0.6, and 7 of 5 gives 1.4,
                    // clamped to 1.
                    var calculatedFill = (float)itemQty / (float)reqItemQty;
                    if (calculatedFill > 1)
                    {
                        calculatedFill = 1;
                    }

                    newCraftReqItem.quantBar.fillAmount = calculatedFill;

                    newCraftReqItem.itemData = reqItemData;
                    newCraftReqItem.OnDiamondClickTriggered = OnDiamondReqItemTriggered;

                    craftReqItems.Add(newCraftReqItem);

                    // A short requirement blocks crafting and shows the diamond buy button instead
                    // of the check mark.
                    if (itemQty < reqItemQty)
                    {
                        //if item not enough craft button interactable is false
                        canCraft = false;

                        newCraftReqItem.checkImg.gameObject.SetActive(false);
                        newCraftReqItem.buyBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        newCraftReqItem.checkImg.gameObject.SetActive(true);
                        newCraftReqItem.buyBtn.gameObject.SetActive(false);
                    }
                }
			}
			// Usable only when every gold, diamond and item requirement is met; an item with no
			// requirement array cannot be crafted.
			craftBtn.interactable = canCraft;
		} else
		{
			craftBtn.interactable = false;
		}

		
	}

	public void OnCraftingItem() {
        BelviriaDialogController.core.AddDialog(HGC.MsgDialogType.YesNo,string.Empty,"Craft this item?",BelviriaDialog.TWO_BUTTON,OnProcessCrafting,null,"Ok","Cancel");

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    /// <summary>
    /// Runs only with an item selected and at least one requirement row. It locks the back button,
    /// swaps the craft button for speed-up and copies the item and current rows into the
    /// craftProgress fields that CraftingComplete reads, then starts the timed run.
    /// </summary>
    private void OnProcessCrafting()
    {
        int size = craftReqItems.Count;

        if (craftItemData != null && size > 0)
        {
            backBtn.interactable = false;
            craftBtn.gameObject.SetActive(false);
            speedUpCraftBtn.gameObject.SetActive(true);

            craftProgressItemData = craftItemData;
            craftProgressReqItems.Clear();
            for (int i = 0; i < size; i++)
            {
                craftProgressReqItems.Add(craftReqItems[i]);
            }
            var calculatedTime = BelviriaGameData.CRAFTING_TIME;
            StartCoroutine(IECrafting(calculatedTime));
            if (BelviriaServiceAnalytics.core != null)
            {
                BelviriaServiceAnalytics.core.Log("CraftingItem", "Debug");
            }
       }
    }

    public void TimeSyncFinish()
    {
       
    }

    /// <summary>
    /// Each frame adds deltaTime, clamped at craftTime, and a speed-up jumps straight to craftTime.
    /// With craftTime 10 and elapsed 3.2 the text shows ceil(6.8) = 7 and the bar 0.32. The loop
    /// runs at least one frame; afterwards the panel clears, CraftingComplete runs and the craft
    /// button returns.
    /// </summary>
    IEnumerator IECrafting(float craftTime)
    {
        float elapsed = 0.0f;

        //progress bar
        craftProgressBar.fillAmount = 0;

        craftProgressItemImg.gameObject.SetActive(true);
        craftProgressTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(craftTime, true);
        craftProgressItemImg.sprite = craftProgressItemData.icon;
        craftProgressItemImg.SetNativeSize();
        craftProgressItemText.text = craftProgressItemData.itemName;

        var gradeData = SOGameDatabase.core.GetGradeData(craftProgressItemData.grade);
        craftProgressItemBG.sprite = gradeData.icon;

        do
        {
            elapsed += Time.deltaTime;
            if (elapsed > craftTime)
            {
                elapsed = craftTime;
            }

            if (IsSpeedUpCraftProgress)
            {
                IsSpeedUpCraftProgress = false;
                elapsed = craftTime;
            }

            craftProgressTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(Mathf.CeilToInt(craftTime - elapsed), true);
            craftProgressBar.fillAmount = elapsed / craftTime;

            yield return null;
        } while (elapsed < craftTime);

        craftProgressItemImg.gameObject.SetActive(false);
        craftProgressItemText.text = string.Empty;

        craftProgressBar.fillAmount = 0;
        craftProgressTimeText.text = string.Empty;

        CraftingComplete();

        craftBtn.gameObject.SetActive(true);
        speedUpCraftBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// With 5 or more diamonds it takes 5, saves them and raises the flag IECrafting reads; with
    /// fewer only the sound plays.
    /// </summary>
    public void OnSpeedUpCraftingProccess()
    {
        BelviriaSavePlayer myData = BelviriaUserData.GetSelectedPlayerData();
        if(myData.diamonds >= 5)
        {
            myData.diamonds -= 5;
            myData.SaveDiamond();
            BelviriaMainController.core.RefreshPlayerInfo();
            IsSpeedUpCraftProgress = true;
        }
        
        if(BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void CraftingComplete()
    {
		if (craftProgressItemData == null) {
			Debug.LogError("Craft Progress Item Data is Missing !!");
		}

        BelviriaSavePlayer myPlayerData = BelviriaUserData.GetSelectedPlayerData();

        int reqIndex = 0;
        // Currency costs are consumed directly. Item costs are matched in order against the rows,
        // built in the same order without currencies, so reqIndex counts item requirements only:
        // for [Golds 100, Wood 3, Iron 2] the rows are [Wood, Iron], and i = 1 matches row 0, i =
        // 2 row 1.
        for (int i = 0, size = craftProgressItemData.craftingRequirement.Length; i < size; i++)
        {
            var data = craftProgressItemData.craftingRequirement[i];

            if (data.item.subCategory == HGC.ItemSubCategory.Golds
                || data.item.subCategory == HGC.ItemSubCategory.Diamonds)
            {
                myPlayerData.UseItemData(data.item.id, data.quantity);
            }
            else
            {
                if (reqIndex < craftProgressReqItems.Count && data.item.id == craftProgressReqItems[reqIndex].itemData.id)
                {
                    myPlayerData.UseItemData(data.item.id, data.quantity);
                    UpdateItemView(data.item.id);
                }
                reqIndex++;
            }
        }

        //update crafting quantity
        selectedCraftItem.UpdateQuantity(myPlayerData.GetSavedItemQuantity(craftProgressItemData.id));

        // The crafted unit is shown and saved through the rewards menu, then its list slot is
        // refreshed.
        BelviriaRewardsMenu.core.Activate ();
		BelviriaRewardsMenu.core.AddItem (craftProgressItemData, 1);
		BelviriaRewardsMenu.core.SaveAllItem ();

		UpdateItemView (craftProgressItemData.id);

		playTabClickSound = false;
		// Clearing selectedCraftItem and the sound flag lets OnClickCraftItem rebuild the panel
		// silently with the new counts instead of returning early.
		BelviriaCraftItem reselect = selectedCraftItem;
		selectedCraftItem = null;

        //recheck, whether the item is available to be re-crafted
        OnClickCraftItem (reselect);

		// Items, both currencies and energy are saved after the rebuild; the craftProgress state
		// is then cleared and the back button unlocked.
		myPlayerData.SaveAllItems ();
		myPlayerData.SaveGold ();
        myPlayerData.SaveDiamond();
        myPlayerData.SaveEnergy();

		if(BelviriaMainController.core != null) {
			BelviriaMainController.core.RefreshPlayerInfo();
		}
        craftProgressItemData = null;
        craftProgressReqItems.Clear();

        backBtn.interactable = true;

        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySE(BelviriaResource.core.craftItemSfx);
        }
    }

    private void CraftImageBackToNormal()
    {
        craftImg.rectTransform.DOScale(0.6f, 0.5f).SetEase(Ease.OutBounce);
    }

    #endregion

    /// <summary>
    /// With at least the row's diamondPrice, one unit of the item is created, the panel rebuilt,
    /// the price taken and the item, diamonds and player record saved.
    /// </summary>
    public void OnDiamondReqItemTriggered(BelviriaCraftReqItem reqItem)
    {
        if (reqItem.itemData != null)
        {
            BelviriaSavePlayer myPlayerData = BelviriaUserData.GetSelectedPlayerData();

            if (myPlayerData.diamonds >= reqItem.diamondPrice)
            {
                var newItemData = myPlayerData.GetNewItemData(reqItem.itemData.id, 1);

                playTabClickSound = false;
                BelviriaCraftItem reselect = selectedCraftItem;
                selectedCraftItem = null;
                OnClickCraftItem(reselect);

                myPlayerData.diamonds -= reqItem.diamondPrice;
                myPlayerData.SaveItem(newItemData);
                myPlayerData.SaveDiamond();

                BelviriaMainController.core.RefreshPlayerInfo();

                UpdateItemView(reqItem.itemData.id);

                myPlayerData.Save();
            }

            if (BelviriaResource.core != null)
            {
                BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

	/// <summary>
	/// Walks rows that have a live cell view and refreshes the first slot holding the id from saved
	/// quantity; if it is the item in the detail panel, its quantity text is copied too.
	/// </summary>
	public void UpdateItemView(string id) {
		var count = craftScrollView._data.Count;
		for (int i = 0; i < count; ++i) {
			BelviriaCraftItemCellViewData data = craftScrollView._data [i];

			if (data.cellView != null)
			{
				var count2 = data.data.Count;

				for (int j = 0; j < count2; ++j)
				{
					if (data.data[j].id == id)
					{
						data.cellView.items[j].UpdateQuantity(BelviriaUserData.GetSelectedPlayerData().GetSavedItemQuantity(data.data[j].id));
						if (craftItemData.id == id) {
							craftQuantityText.text = data.cellView.items[j].quantityText.text;
						}

						return;
					}
				}
			}
		}
	}
	protected override void DeactivateComplete ()
	{
		base.DeactivateComplete ();
	}

	protected override void DeactivateLastGO (){
		base.DeactivateLastGO ();
	}
}
