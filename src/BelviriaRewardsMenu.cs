/*
 * Dialog that shows granted rewards. AddItem spawns one pooled UI entry per reward under
 * rewardsTF. SaveAllItem writes those rewards into the selected player's save and refreshes
 * whichever player-info displays exist, and Deactivate returns the entries to the pool. Activate
 * must run before AddItem because it fetches the "UI" pool. While the dialog is open the follow
 * camera is disabled and the orthographic size is overridden.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaRewardsMenu : BelviriaCustomDialog {
    public static BelviriaRewardsMenu core;
    public Transform rewardItemRoot;
    public Transform rewardsTF;
    private List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();
    private PathologicalGames.SpawnPool uiPool;
    public Camera cameraToManipulate;
    public BelviriaObjectFollowCamera followCamera;
    public float cameraOverrideOrtho = 5.0f;

    public void AddItem(SOItemData itemData, int quantity = 1) {
        Debug.Log("Adding Item : " + itemData.id);
        // Spawned at rewardItemRoot, then reparented without keeping world position. Resetting z
        // and scale makes the entry sit flat in the layout whatever state the pool left it in.
        BelviriaRewardItem item = uiPool.Spawn(rewardItemRoot).GetComponent<BelviriaRewardItem>();
        item.SetItemData(itemData, quantity);
        item.transform.SetParent(rewardsTF, false);
        Vector3 tempPos = item.transform.localPosition;
        tempPos.z = 0;
        item.transform.localPosition = tempPos;
        item.transform.localScale = Vector3.one;
        rewardItems.Add(item);
    }

    public override void Activate() {
        base.Activate();
        if (uiPool == null) {
            uiPool = PathologicalGames.PoolManager.Pools["UI"];
        }
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);
        }
        if (followCamera != null) {
            followCamera.enabled = false;
        }
        if (cameraToManipulate != null) {
            cameraToManipulate.orthographicSize = cameraOverrideOrtho;
        }
    }

    /// <summary>
    /// Each displayed reward becomes a new item record through GetNewItemData and is saved by the
    /// returned id. The player save and the display refreshes still run when there are no rewards.
    /// </summary>
    public void SaveAllItem() {
        BelviriaSavePlayer saveUser = BelviriaUserData.GetSelectedPlayerData();
        int itemDataCount = rewardItems.Count;
        if (itemDataCount > 0) {
            for (int i = 0; i < itemDataCount; i++) {
                string nID = saveUser.GetNewItemData(rewardItems[i].itemData.id, rewardItems[i].quantity);
                saveUser.SaveItem(nID);
            }
        }
        saveUser.Save();
        if (BelviriaMainController.core != null) {
            BelviriaMainController.core.RefreshPlayerInfo();
        }
        if (BelviriaMapLevelSelectionController.core != null) {
            BelviriaMapLevelSelectionController.core.RefreshPlayerInfo();
        }
        if (BelviriaBattleFieldMgr.core != null) {
            BelviriaBattleFieldMgr.core.gameOverMenu.RefreshPlayerInfo();
        }
    }

    /// <summary>
    /// Despawns entries from the front until the list is empty, detaching each one so the next
    /// grant starts with an empty layout.
    /// </summary>
    private void RemoveAllDisplayedItems() {
        while (rewardItems.Count > 0) {
            uiPool.Despawn(rewardItems[0].transform);
            rewardItems[0].transform.SetParent(null);
            rewardItems.RemoveAt(0);
        }
        rewardItems.Clear();
    }

    public void OKBtnTriggered() {
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
        Deactivate();
    }

    public override void Deactivate() {
		if (followCamera != null) {
			// Hands the camera back to the follow script. The orthographic size set in Activate is
			// not restored here.
			followCamera.enabled = true;
		}
        RemoveAllDisplayedItems();
        base.Deactivate();
    }

}
