/// <summary>
/// Belviria achievement menu.
/// </summary>

using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using PathologicalGames;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Shows achievements for the selected season tab and turns a claim into mailbox entries and a
/// saved claim. core is set to this instance on each Activate, and the selected cell fields are set
/// by OnClaimAchievementRewards and read within it.
/// </summary>
public class BelviriaAchievementMenu : BelviriaMenu {
	public static BelviriaAchievementMenu core;
	public BelviriaTabListAchievement[] allTabs;
	BelviriaTabListAchievement currentSelectedTab = null;
	BelviriaTabListAchievement defaultTab;
	public BelviriaAchievementScrollView achievementScrollView;

	/// <summary>
	/// While false, the next tab change or claim plays no select sound and flips this to true;
	/// Activate resets it, so the tab chosen automatically on open is silent and later clicks are
	/// heard.
	/// </summary>
	bool playTabClickSound = false;

	public BelviriaAchievementCellView selectedCellView;
	public BelviriaAchievementCellViewData selectedCellViewData;
	public BelviriaItemRewardList itemRewardListRoot;

	//Objectpooling

	SpawnPool uiPool;

	#region MENU

	public override void Init() {
		base.Init ();
	}

	public void Activate(GameObject lastActiveGO) {
		base.Activate (lastActiveGO, true);
		core = this;

		if (uiPool == null) {
			uiPool = PoolManager.Pools["UI"];
		}

		playTabClickSound = false;
		//load achievement 
		defaultTab = allTabs [0];
		// allTabs[0] is the default tab, so allTabs needs at least one entry; it is marked
		// selected before OnAchievementTabSelected runs.
		defaultTab.Selected ();

		// Deactivate cleared the list data, so the default tab must load again on open.
		if (currentSelectedTab == defaultTab) {
			currentSelectedTab = null;
		}
		OnAchievementTabSelected (defaultTab);
	}

	void JumpToIndex(string id)
	{
		int size = achievementScrollView._data.Count;
		for (int i = 0; i < size; i++)
		{
			if(achievementScrollView._data[i].data.id == id)
			{
				achievementScrollView.scroller.JumpToDataIndex(i, 0.4f, 0, true, EnhancedScroller.TweenType.immediate, 0, null);
				return;
			}
		}
	}

	/// <summary>
	/// Returns at once when the tab is already current; otherwise deselects the old tab, marks the
	/// new one, refills the list with its achievementSeason and resets the scroll position.
	/// </summary>
	public void OnAchievementTabSelected(BelviriaTabListAchievement selectedTab) {
		if (currentSelectedTab != null) {
			if(currentSelectedTab == selectedTab) {
				return;
			}

			currentSelectedTab.Deselected();
		}

		currentSelectedTab = selectedTab;
		currentSelectedTab.Selected ();

		//fill scroll view data based on tab

		achievementScrollView.LoadData(currentSelectedTab.achievementSeason);
		achievementScrollView.NormalizePosition();
		if (playTabClickSound) {
			if(BelviriaResource.core != null) {
				BelviriaResource.core.PlayItemSelectSFX();
			}
		}
		else {
			playTabClickSound = true;
		}
	} 

	public override void Deactivate (){
		base.Deactivate ();
		selectedCellView = null;
		achievementScrollView.RemoveAllData ();
	}

	public void Notify() {
		if (BelviriaNotifSignAchievement.core != null) {
			BelviriaNotifSignAchievement.core.CheckNotification();
		}

		if (BelviriaNotifSignMailbox.core != null) {
			BelviriaNotifSignMailbox.core.CheckNotification ();
		}
	}

	public void OnClaimAchievementRewards(BelviriaAchievementCellView cellView) {
		selectedCellView = cellView;
		selectedCellViewData = selectedCellView.cellData;

		if (playTabClickSound) {
			if(BelviriaResource.core != null) {
				BelviriaResource.core.PlayItemSelectSFX();
			}
		}
		else {
			playTabClickSound = true;
		}

		SOAchievementData theData = selectedCellViewData.data;
		BelviriaSavePlayer myPlayerData = BelviriaUserData.GetSelectedPlayerData();

		// Create MailBox
		AchievementLevelData achievementData = theData.incrementalData[myPlayerData.GetAchievementSaveData(theData.id).incLevel];
		if (achievementData.itemRewards.Length > 0)
		{
			for (int i = 0; i < achievementData.itemRewards.Length; i++)
			{
				// One mailbox entry is added per reward, each named with a random prefix and
				// stamped with the encoded current time; the single notice dialog follows the
				// loop.
				myPlayerData.AddNewMailbox("mailbox" + BelviriaMath.GetUniqueRandomPrefix(), achievementData.itemRewards[i].item, achievementData.itemRewards[i].quantity, HGC.RewardSource.Achievement, BelviriaMath.GetEncodedCurrentTime(), string.Empty );
			}
			BelviriaDialogController.core.AddDialog(HGC.MsgDialogType.OK, string.Empty, "Your reward is already sent to your Mailbox!", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
		}

		// Mailboxes are saved even when there were no item rewards; the claim, the achievement and
		// the player record are then saved in that order.
		myPlayerData.SaveAllMailBox();

		myPlayerData.ClaimAchievementReward(selectedCellViewData.data.id);
		myPlayerData.SaveAchievement(selectedCellViewData.data.id);
		myPlayerData.Save();

		// Refills the current tab's list after the claim has been saved.
		achievementScrollView.LoadData(currentSelectedTab.achievementSeason);

		if (BelviriaResource.core != null) {
			BelviriaResource.core.PlaySelectSFX();
		}

		// Both the achievement and mailbox badges are rechecked, since a claim touches both.
		Notify();
	}

	public void UpdateItemView(string id) {
		var count = achievementScrollView._data.Count;
		for (int i = 0; i < count; ++i) {
			BelviriaAchievementCellViewData data = achievementScrollView._data[i];
		}
	}
	#endregion

	protected override void DeactivateComplete ()
	{
		base.DeactivateComplete ();
	}

	protected override void DeactivateLastGO (){
		base.DeactivateLastGO ();
	}
}
