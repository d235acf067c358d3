/*
 * Level-up dialog. On Activate it looks up the upgrade data for the reached level, spawns pooled
 * reward icons and grants those rewards to the player at once; at levels 3 to 5 it also broadcasts
 * feature unlocks. On Deactivate it returns the icons to the pool, then starts follow-up tutorials
 * or shows the map's current level info. playerLevel and rewardItems carry state from Activate to
 * Deactivate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

public class BelviriaLevelUpMenu : BelviriaCustomDialog
{
    public Transform rewardItemRoot;

    public Transform dropsTF;

    public TMPro.TextMeshProUGUI levelText;

    private SOVillageData currentVillageData;

    private BelviriaVillageUpgradeData currentVillageUpgradeData;

    private SpawnPool gamePool;

    /// <summary>
    /// Icons spawned by DisplayLoots and released by RemoveAllLoots.
    /// </summary>
    private List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();

    public AudioClip levelUpSfx;

    private int playerLevel;

    public BelviriaLevelUpMenu()
    {
        
    }

    public void Activate(int level)
    {
        base.Activate();
        this.playerLevel = level;
        // The pool must be fetched before DisplayLoots, which spawns from it.
        gamePool = PoolManager.Pools["Game"];
        currentVillageData = SOGameDatabase.core.villageData;
        currentVillageUpgradeData = currentVillageData.GetVillageUpgradeData(level);
        levelText.text = level.ToString();
        this.DisplayLoots();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySE(levelUpSfx);

        var player = BelviriaUserData.GetSelectedPlayerData();
        // The level itself is passed as the progress amount.
        player.ProgressAchievement("acv_ply_level", playerLevel);

        // Levels 3, 4 and 5 each announce the features unlocked there; other levels announce
        // nothing.
        if (level == 3)
        {
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Daily Rewards Unlocked!");
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Mailbox Unlocked!");
        }
        else if (level == 4)
        {
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Craft Menu Unlocked!");
        }
        else if (level == 5)
        {
            BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Gacha Menu Unlocked!");
        }
    }

    public override void Deactivate()
    {
        this.RemoveAllLoots();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        // Tutorial follow-ups keyed to the level recorded in Activate.
        if (playerLevel == 4)
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial20");
        else if (playerLevel == 5)
            BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha01");

        if (BelviriaMapLevelSelectionController.core != null && BelviriaMapLevelSelectionController.core.IsTriggeringNextLevelMenu)
        {
            // After a half-second delay the map shows the current level info, but only when the
            // map controller reports it is triggering the next-level menu.
            BelviriaMapLevelSelectionController.core.ShowCurrentLevelInfo(.5F);
        }
        base.Deactivate();
    }

    private void DisplayLoots()
    {
        if (currentVillageUpgradeData.upgradeRewards != null)
        {
            int length = currentVillageUpgradeData.upgradeRewards.Length;
            if (length > 0)
            {
                var activePlayer = BelviriaUserData.GetSelectedPlayerData();

                rewardItems.Clear();
                for (int i = 0; i < length; i++)
                {
                    BelviriaMaterialData materialLoot = currentVillageUpgradeData.upgradeRewards[i];
                    int amount = materialLoot.quantity;
                    // Spawned at rewardItemRoot, then moved under dropsTF without keeping world
                    // position. Its z is flattened to 0 and its scale reset so pooled icons lay
                    // out evenly.
                    BelviriaRewardItem rewardItem = gamePool.Spawn(rewardItemRoot).GetComponent<BelviriaRewardItem>();
                    rewardItem.SetItemData(materialLoot.item, amount);
                    rewardItem.transform.SetParent(dropsTF, false);
                    Vector3 localPosition = rewardItem.transform.localPosition;
                    localPosition.z = 0f;
                    rewardItem.transform.localPosition = localPosition;
                    rewardItem.transform.localScale = Vector3.one;
                    rewardItems.Add(rewardItem);
                    // Each reward is added and saved here, when the dialog opens, not when it is
                    // dismissed.
                    string newDataSTR = activePlayer.GetNewItemData(materialLoot.item.id, amount);
                    activePlayer.SaveItem(newDataSTR);
                    activePlayer.Save();
                }

                // Refreshes every player-info display that currently exists so the new totals
                // appear.
                if (BelviriaMainController.core != null)
                    BelviriaMainController.core.RefreshPlayerInfo();

                if (BelviriaMapLevelSelectionController.core != null)
                    BelviriaMapLevelSelectionController.core.RefreshPlayerInfo();

                if (BelviriaMenuGameOver.core != null)
                    BelviriaMenuGameOver.core.RefreshPlayerInfo();
            }
        }
    }

    public void RemoveAllLoots()
    {
        while (rewardItems.Count > 0)
        {
            // Despawns an icon only if the pool still counts it as spawned, then detaches it and
            // removes it from the front of the list, repeating until the list is empty.
            if (gamePool.IsSpawned(rewardItems[0].transform))
            {
                gamePool.Despawn(rewardItems[0].transform);
                rewardItems[0].transform.SetParent(null, false);
            }
            rewardItems.RemoveAt(0);
        }
        rewardItems.Clear();
    }
}
