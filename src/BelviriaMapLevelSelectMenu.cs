/*
 * Shows the level panel, fills it from the level's data and the player's save for that level, and
 * lists its loot as rows spawned from the "Map" pool. Spawned rows are tracked and returned to the
 * pool on each refill and on close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;

/// <summary>
/// The level-start panel of the map scene: stage name, goal, earned stars and possible loot. Its
/// start button calls BelviriaMapLevelSelectionController.CheckEnergy, which raises coverOverlay so
/// the panel takes no more input while the battle loads.
/// </summary>
public class BelviriaMapLevelSelectMenu : BelviriaMonoBehaviour {

	public GameObject coverOverlay;
	public TextMeshProUGUI stageText;
	public TextMeshProUGUI goalText;
	public Image[] stars;
	public Transform dropsParent;

	/// <summary>
	/// Every loot row spawned by SetData, kept so RemoveDrops can despawn them.
	/// </summary>
	private readonly List<Transform> dropItems = new List<Transform>();

	public void Activate() {
		gameObject.SetActive(true);
		// Lowers the overlay a previous start raised, so a reopened panel takes input again.
		coverOverlay.SetActive(false);
	}

	public void SetData(BelviriaWorldData world, BelviriaChapterData chapter, BelviriaLevelData level) {
		BelviriaSavePlayer.LevelSaveData levelSave = BelviriaUserData.GetSelectedPlayerData().GetLevelSaveData(world.worldID, chapter.chapterID, level.levelID);

		stageText.text = "Stage " + chapter.chapterID + "-" + level.levelID;
		goalText.text = level.goalData != null ? level.goalData.goalType + " x" + level.goalData.count : string.Empty;

		for (int i = 0; i < stars.Length; i++) {
			// Star i lights once the saved star count reaches i+1; a save of 2 stars over three
			// images gives lit, lit, unlit.
			stars[i].sprite = i + 1 <= levelSave.star ? BelviriaMenuReferences.core.star_enable : BelviriaMenuReferences.core.star_disable;
		}

		// Clears rows from a previously shown level before spawning this one's.
		RemoveDrops();
		if (level.loots != null) {
			SpawnPool mapPool = PoolManager.Pools["Map"];
			for (int i = 0; i < level.loots.Length; i++) {
				Transform drop = mapPool.Spawn(BelviriaMapLevelSelectionController.core.rewardItemRoot);
				drop.GetComponent<BelviriaRewardItem>().SetItemData(level.loots[i].item, level.loots[i].quantity);
				drop.SetParent(dropsParent, false);
				dropItems.Add(drop);
			}
		}
	}

	public void Deactivate() {
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlayCancelSFX();
		RemoveDrops();
		gameObject.SetActive(false);
	}

	private void RemoveDrops() {
		SpawnPool mapPool = dropItems.Count > 0 ? PoolManager.Pools["Map"] : null;
		for (int i = 0; i < dropItems.Count; i++) {
			// Rows the pool no longer counts as spawned are skipped.
			if (mapPool.IsSpawned(dropItems[i]))
				mapPool.Despawn(dropItems[i]);
		}
		dropItems.Clear();
	}
}
