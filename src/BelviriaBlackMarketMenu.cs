/*
 * Runs a black market screen whose item list is replaced by a randomly chosen market when a saved
 * countdown runs out, while a paid reroll force-finishes that countdown. Selecting a tab reads the
 * saved market id and starts timeSync from the saved remaining time and date; when that time is
 * zero or less, a different market is picked and saved with a full refresh time before the list
 * loads. timeSync reports back through DisableCallback, which saves the remaining time,
 * TickCallback, which updates the countdown text, and CompleteCallback, which forces the tab to
 * reload. Purchases confirm through a dialog, deduct the price and grant one item.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBlackMarketMenu : BelviriaMenu
{
	public BelviriaTabListBlackMarket[] allTabs;
	BelviriaTabListBlackMarket currentSelectedTab;
	BelviriaTabListBlackMarket defaultTab;
	public BelviriaBlackMarketScrollView blackMarketScrollView;

	/// <summary>
	/// While false, the next tab selection is silent and flips this to true; Activate and
	/// CompleteCallback reset it, so automatic loads play no sound.
	/// </summary>
	bool playTabClickSound = false;



	public TextMeshProUGUI rerollText;
	public Button rerollBtn;
	public TextMeshProUGUI rerollDiamondPrice;
	public BelviriaTimeSync timeSync;

	/// <summary>
	/// Cached on Activate; OnBlackMarketTabSelected and the timer callbacks read and save through
	/// it, so Activate must run before them.
	/// </summary>
	private BelviriaSavePlayer savPlayer;
	private SOBlackMarketData currentBlackMarketData;
	private BelviriaBlackMarketCellViewData selectedItemData;

	#region MENU

	public override void Init ()
	{
		base.Init ();
	}

	public void Activate (GameObject lastActiveGO)
	{
		base.Activate (lastActiveGO, true);
		savPlayer = BelviriaUserData.GetSelectedPlayerData();
		playTabClickSound = false;

		defaultTab = allTabs [0];
		defaultTab.Selected ();

		OnBlackMarketTabSelected (defaultTab);
		blackMarketScrollView.NormalizePosition ();

		BelviriaMenuEvents.core.ExecuteEvent("Tutorial31_2");
	}

	/// <summary>
	/// Clearing currentSelectedTab keeps the next Activate from hitting the early return in
	/// OnBlackMarketTabSelected when the default tab was the last one shown.
	/// </summary>
	public override void Deactivate ()
	{
		base.Deactivate ();
		if (currentSelectedTab != null)
		{
			currentSelectedTab.Deselected();
		}
		currentSelectedTab = null;
	}

	void OnEnable()
	{
		if(timeSync.Initialized)
		{
			BelviriaTabListBlackMarket selectedTab = currentSelectedTab != null ? currentSelectedTab : defaultTab;
			currentSelectedTab = null;
			timeSync.DeInitialized();
			// currentSelectedTab is cleared here, so the previously selected tab is passed to
			// OnBlackMarketTabSelected without an early return.
			if (selectedTab != null)
			{
				OnBlackMarketTabSelected (selectedTab);
			}
		}
	}

	/// <summary>
	/// Besides switching tabs, this is where the market loads. Passing the tab that is already
	/// current does nothing, so callers needing a reload clear currentSelectedTab first.
	/// </summary>
	public void OnBlackMarketTabSelected (BelviriaTabListBlackMarket selectedTab)
	{
		if (currentSelectedTab != null)
		{
			if (currentSelectedTab == selectedTab)
			{
				return;
			}

			currentSelectedTab.Deselected ();
		}

		currentSelectedTab = selectedTab;
		currentSelectedTab.Selected ();

		string blackMarketID = savPlayer.lastBlackMarketID;
		bool needToChangeBlackMarket = false;
		Debug.Log("Last Blackmarket ID : " + blackMarketID);

		timeSync.Initialize(savPlayer.blackMarketReRollElapsed,savPlayer.blackMarketEncryptedDate,false,null,DisableCallback,TickCallback,CompleteCallback);

		float elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate();
		// The value is the time left before the next reroll; zero or less means the saved market
		// has expired, so it is clamped to 0 for display and the timer stops.
		if(elapsed <= 0)
		{
			elapsed = 0;
			needToChangeBlackMarket = true;
			timeSync.DeInitialized();
		}

		rerollText.text = "Re Roll in "+ BelviriaMath.GetSmartElapsedWithTimeFormat(elapsed,true);

		currentBlackMarketData =  SOGameDatabase.core.GetBlackMarketData(blackMarketID);

		//if elapsed time is 0, get new data (randomize)
		SOBlackMarketData newRandomBlackMarketData = null;
		if(needToChangeBlackMarket)
		{
			var exit = true;

			// Draws random entries until one has an id different from the saved one, so an expired
			// market is never replaced by itself.
			do{
				exit = false;
				newRandomBlackMarketData = SOGameDatabase.core.allBlackMarketData[UnityEngine.Random.Range(0,SOGameDatabase.core.allBlackMarketData.Length)];

				if(newRandomBlackMarketData.id != blackMarketID)
				{
					exit = true;
				}
			}while(!exit);

			currentBlackMarketData = newRandomBlackMarketData;

			// The new market is set up and saved with the full BLACKMARKET_REFRESH_TIME as its
			// remaining time, then timeSync restarts from these fresh values.
			savPlayer.InitializeBlackMarketItemData(currentBlackMarketData);
			savPlayer.SaveBlackMarketData(currentBlackMarketData.id,BelviriaGameData.BLACKMARKET_REFRESH_TIME);
			savPlayer.Save();

			timeSync.Initialize(savPlayer.blackMarketReRollElapsed,savPlayer.blackMarketEncryptedDate,false,null,DisableCallback,TickCallback,CompleteCallback);
			elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate();

			blackMarketID = currentBlackMarketData.id;
			Debug.Log("NEW Blackmarket ID : " + blackMarketID);
		}
		//else get based on black market info
		blackMarketScrollView.LoadData (currentBlackMarketData);
		blackMarketScrollView.NormalizePosition ();

		if (playTabClickSound)
		{
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlayItemSelectSFX ();
			}
		}
		else {
			playTabClickSound = true;
		}
	} 

	#region CALLBACK
	/// <summary>
	/// Saves the current market id with the remaining time so the countdown resumes from saved
	/// values on the next tab selection.
	/// </summary>
	public void DisableCallback()
	{
		//pause and save, save Timeelapsed, save blackmarket ID
		savPlayer.SaveBlackMarketData(currentBlackMarketData.id,timeSync.timeElapsed);
		savPlayer.Save();

		timeSync.DeInitialized();
	}

	/// <summary>
	/// Also puts CompleteCallback back as the finish callback whenever it has been cleared.
	/// </summary>
	public void TickCallback()
	{
		rerollText.text = "Re Roll in "+ BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed,true);
		if(timeSync.finishCallback == null)
		{
			timeSync.SetFinishCallback(CompleteCallback);
		}		
	}

	/// <summary>
	/// Keeps the current tab, clears it and the sound flag, then reselects it, so
	/// OnBlackMarketTabSelected runs fully and silently, re-reading the saved time and replacing an
	/// expired market before the notice shows.
	/// </summary>
	public void CompleteCallback()
	{
		BelviriaTabListBlackMarket selectedTab = currentSelectedTab;
		playTabClickSound = false;

		if (currentSelectedTab != null)
		{			
			currentSelectedTab.Deselected ();
		}

		currentSelectedTab = null;
		OnBlackMarketTabSelected(selectedTab);
		//black market just refresh, show dialog
		if(BelviriaDialogController.core != null)
		{
			BelviriaDialogController.core.AddDialog(HGC.MsgDialogType.OK,string.Empty,"Black Market is just Refreshed",BelviriaDialog.ONE_BUTTON,null,null,"Ok","Cancel");
		}		
	}

    /// <summary>
    /// Only checks for 20 diamonds here; confirming runs ProccessReroll, while too few diamonds
    /// offers the premium shop instead.
    /// </summary>
    public void OnReRollBlackMarketBtnTriggered()
    {
        if (BelviriaResource.core != null)
        {
            BelviriaResource.core.PlaySelectSFX();
        }

        BelviriaSavePlayer myData = BelviriaUserData.GetSelectedPlayerData();

        if (myData.diamonds >= 20)
        {
            BelviriaDialogController.core.AddDialog(HGC.MsgDialogType.YesNo, string.Empty, "Reroll Black Market list now?", BelviriaDialog.TWO_BUTTON, ProccessReroll, null, "Ok", "Cancel");
        }
        else
        {
            BelviriaDialogController.core.AddDialog(HGC.MsgDialogType.YesNo, string.Empty, "Insufficient Diamonds!\nGo to Premium Shop?", BelviriaDialog.TWO_BUTTON, BelviriaMainController.core.OnMoreDiamondBtnTriggered, null, "Ok", "Cancel");
        }
    }

	/// <summary>
	/// Force-finishes the timer, whose finish callback is CompleteCallback, then takes 20 diamonds
	/// and saves them and the player record.
	/// </summary>
	private void ProccessReroll()
	{
		Debug.Log(timeSync.finishCallback);
        timeSync.ForceFinish();
        BelviriaSavePlayer myData = BelviriaUserData.GetSelectedPlayerData();
		myData.diamonds -= 20;
		myData.SaveDiamond();
		myData.Save();
		BelviriaResource.core.PlayGetGoldSFX();
		if(BelviriaMainController.core != null)
        {
			BelviriaMainController.core.RefreshPlayerInfo();
		}        
		if (BelviriaServiceAnalytics.core != null)
		{
			BelviriaServiceAnalytics.core.Log("ReRoll_BlackMarket", "Debug");
		}
	}

	#endregion 

	public void OnBuyBlackMarketContentItem(BelviriaBlackMarketCellViewData cellData)
	{
		selectedItemData = cellData;
		BelviriaDialogController.core.AddDialog(HGC.MsgDialogType.YesNo,string.Empty,"Purchase this item?",BelviriaDialog.TWO_BUTTON,ConfirmPurchase,null,"Ok","Cancel");
		BelviriaResource.core.PlaySelectSFX();
	}


	/// <summary>
	/// Deducts from whatever the price names: a price of 300 Golds lowers golds from 1000 to 700,
	/// while a non-currency price is consumed with UseItemData. One unit is then bought, shown and
	/// saved through the rewards menu.
	/// </summary>
	private void ConfirmPurchase()
	{
		BelviriaSavePlayer myData = BelviriaUserData.GetSelectedPlayerData();

		BelviriaMaterialData price = selectedItemData.data.price;
		//check item price
		if (price.item.subCategory == HGC.ItemSubCategory.Golds)
		{
			myData.golds -= price.quantity;
		}
		else if(price.item.subCategory == HGC.ItemSubCategory.Diamonds)
		{
			myData.diamonds -= price.quantity;
		}
		else
		{
            myData.UseItemData(price.item.id, price.quantity);
        }
		//Add item based on selected data
		myData.BuyBlackMarketItem(selectedItemData.data.item.id,1);
		BelviriaRewardsMenu.core.Activate();
		BelviriaRewardsMenu.core.AddItem(selectedItemData.data.item,1);
		BelviriaRewardsMenu.core.SaveAllItem();

		// Both currencies are saved whichever one paid; the market is saved with the current
		// remaining time so buying keeps the countdown where it is.
		myData.SaveGold();
		myData.SaveDiamond();

		myData.SaveBlackMarketData(currentBlackMarketData.id,timeSync.timeElapsed);
		myData.Save();

		blackMarketScrollView.ReloadData();

		if(BelviriaMainController.core != null)
		{
			BelviriaMainController.core.RefreshPlayerInfo();
		}

		if(BelviriaResource.core != null)
		{
			BelviriaResource.core.PlayGetGoldSFX();
		}
		if (BelviriaServiceAnalytics.core != null)
		{
			BelviriaServiceAnalytics.core.Log("Buying_BlackMarket", "Debug");
		}

		myData.ProgressAchievement("acv_market_buy", 1, 0);
	}

    #endregion
}
