/*
 * Mailbox screen that lists the player's mail in a scroll view. The player can claim one mail,
 * claim all, or delete one after confirming. Each action updates the player's mailbox, reloads the
 * list from player data, saves the mailbox and the player, and refreshes the mailbox notification
 * badge. selectedCellView and selectedCellViewData hold the clicked mail so that
 * ExecuteDeleteMailbox, run later as a dialog callback, knows what to remove.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;

public class BelviriaMailBoxMenu : BelviriaMenu
{
    public BelviriaMailBoxScrollView mailBoxScrollView;

    public BelviriaMailBoxCellView selectedCellView;

    /// <summary>
    /// Set by OnClaimMailItem and OnDeleteMailItem, and read by ExecuteDeleteMailbox after the
    /// confirm dialog closes.
    /// </summary>
    public BelviriaMailBoxCellViewData selectedCellViewData;

    public static BelviriaMailBoxMenu core;

    private SpawnPool uiPool;

    private bool playTabClickSound;

    public BelviriaMailBoxMenu()
    { 
    }

    public override void Init()
    {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO)
    {
        base.Activate(lastActiveGO, true);
        if(uiPool == null)
            uiPool = PoolManager.Pools["UI"];

        // Set to true here, so the click handlers below play the select sound.
        playTabClickSound = true;
        mailBoxScrollView.LoadData();
        mailBoxScrollView.NormalizePosition();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        this.selectedCellView = null;
        mailBoxScrollView.RemoveAllData();
        var player = BelviriaUserData.GetSelectedPlayerData();
        player.Save();
    }

    public void OnClaimMailItem(BelviriaMailBoxCellView cellView)
    {
        selectedCellView = cellView;
        selectedCellViewData = selectedCellView.cellData;

        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlaySelectSFX();
        }
        else
            playTabClickSound = true;

        // A mail with no time left (expireElapsed zero or below) gets the "already claimed"
        // message, and nothing is granted.
        if (selectedCellViewData.saveData.expireElapsed <= 0)
        {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, string.Empty, "You've already claimed the Rewards.", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
            return;
        }

        // The rewards menu is opened and given the item, and SaveAllItem commits it, before the
        // mail is marked claimed on the player.
        BelviriaRewardsMenu.core.Activate();
        BelviriaRewardsMenu.core.AddItem(selectedCellViewData.saveData.itemRewardData, selectedCellViewData.saveData.itemRewardCount);
        BelviriaRewardsMenu.core.SaveAllItem();
        var player = BelviriaUserData.GetSelectedPlayerData();
        player.ClaimMailBoxReward(selectedCellViewData.saveData.id);
        mailBoxScrollView.LoadData();
        player.SaveAllMailBox();
        player.Save();
        if (BelviriaNotifSignMailbox.core != null)
        {
            BelviriaNotifSignMailbox.core.CheckNotification();
        }

        // Counts one toward the mailbox achievement per single claim.
        player.ProgressAchievement("acv_basic_mailbox", 1);
    }

    public void OnClaimAllMailItem()
    {
        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlaySelectSFX();
        }
        else
            playTabClickSound = true;
        var player = BelviriaUserData.GetSelectedPlayerData();
        if (player.IsAnyMailThatHasUnclaimedReward())
        {

            BelviriaRewardsMenu.core.Activate();
            // Walks the scroll view's cached entries. A mail is claimed only if it is unclaimed,
            // holds an item and has time left. The reload comes after the loop, so the list is not
            // replaced while it is being read.
            for (int i = mailBoxScrollView._data.Count, j = 0; j < i; j++)
            {
                var saveData = mailBoxScrollView._data[j].saveData;
                if (!saveData.rewardClaimed && saveData.itemRewardData != null && saveData.expireElapsed > 0)
                {
                    BelviriaRewardsMenu.core.AddItem(saveData.itemRewardData, saveData.itemRewardCount);
                    player.ClaimMailBoxReward(saveData.id);
                }
            }
            BelviriaRewardsMenu.core.SaveAllItem();
            mailBoxScrollView.LoadData();
            player.SaveAllMailBox();
            player.Save();
            // Progressed once per claim-all, however many mails were collected.
            player.ProgressAchievement("acv_basic_mailbox", 1);
        }
        else
        {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, string.Empty, "You've already claimed all Mail's Rewards.", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
        }

        if (BelviriaNotifSignMailbox.core != null)
        {
            BelviriaNotifSignMailbox.core.CheckNotification();
        }
    }

    public void OnDeleteMailItem(BelviriaMailBoxCellView cellView)
    {
        selectedCellView = cellView;
        selectedCellViewData = selectedCellView.cellData;

        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlaySelectSFX();
        }
        else
            playTabClickSound = true;
        var player = BelviriaUserData.GetSelectedPlayerData();
        // The warning text differs when the mail still holds an unclaimed reward. Either way, the
        // mail is deleted only if the player confirms and ExecuteDeleteMailbox runs.
        if (player.IsMailboxHasUnclaimedReward(selectedCellViewData.saveData.id))
        {
            BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty,
                "You haven't claim the reward,\nAre you sure you want to delete this mail?", BelviriaDialog.TWO_BUTTON, ExecuteDeleteMailbox, null, "Ok", "Cancel");
        }
        else
            BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty,
                "Delete this mail?", BelviriaDialog.TWO_BUTTON, ExecuteDeleteMailbox, null, "Ok", "Cancel");
    }

    public void ExecuteDeleteMailbox()
    {
        var player = BelviriaUserData.GetSelectedPlayerData();
        // Uses the mail remembered by OnDeleteMailItem.
        player.RemoveMailBox(selectedCellViewData.saveData.id);
        mailBoxScrollView.LoadData();
        player.SaveAllMailBox();
        player.Save();
        if (BelviriaNotifSignMailbox.core != null)
            BelviriaNotifSignMailbox.core.CheckNotification();
    }

    public void UpdateItemView(string id)
    {
        for (int i = mailBoxScrollView._data.Count, j = 0; j < i; j++)
        {
            BelviriaMailBoxCellViewData viewData = mailBoxScrollView._data[j];
        }
    }

    protected override void DeactivateComplete()
    {
        base.DeactivateComplete();
    }

    protected override void DeactivateLastGO()
    {
        base.DeactivateLastGO();
    }
}
