/*
 * Lists the levels of one chapter in a scroller. Each cell shows the stage name, lock, clear mark,
 * earned stars and loot previews. Loot previews are spawned from the "Map" pool when a cell
 * becomes visible and despawned when it is hidden, so the scroll view calls SetMenuSelection
 * before SetData to supply the reward prefab root, and calls RemoveAllLoots on hide. Save state
 * for each level is read by the world, chapter and level ids.
 */
using System;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
public class BelviriaLevelCellView : EnhancedScrollerCellView
{
	public delegate void OnClickItemTriggeredDelegate(BelviriaLevelCellView value);

	public Transform graphic;

	public Image bg;

	public TextMeshProUGUI nameText;

	public Image[] stars;

	public Transform rewardTF;

	public Transform lockTF;

	public Transform starTF;

	public Transform clearTF;

	public Transform dropsParent;

	public Button enterButton;

	public BelviriaLevelCellViewData cellData;

	public OnClickItemTriggeredDelegate OnClickItemTriggered;

	public BelviriaMapLevelSelectionController mapSelectionController;

	/// <summary>
	/// Tracks the loot previews this cell spawned so RemoveAllLoots can return them to the pool.
	/// </summary>
	private List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();

	/// <summary>
	/// Cached on the first SetData; both spawning and despawning use this pool.
	/// </summary>
	private SpawnPool mapPool;


	public void SetData(BelviriaLevelCellViewData _data)
	{
		if (mapPool == null)
		{
			mapPool = PoolManager.Pools["Map"];
		}
		cellData = _data;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		// Lock, finish and star state come from the player's save rather than from the level
		// definition.
		BelviriaSavePlayer.LevelSaveData levelSaveData = selectedPlayerData.GetLevelSaveData(_data.worldData.worldID, _data.chapterData.chapterID, _data.levelData.levelID);
		nameText.text = "Stage " + _data.levelData.levelID;
		SetLocked(levelSaveData.locked);
		SetFinished(levelSaveData.finished);
		int starCount = stars.Length;
		// Star images fill from the left up to the saved count. For example, 2 stars on 3 images
		// enables the first two and disables the third.
		for (int starIndex = 0; starIndex < starCount; starIndex++)
		{
			if (starIndex + 1 <= levelSaveData.star)
			{
				stars[starIndex].sprite = BelviriaMenuReferences.core.star_enable;
			}
			else
			{
				stars[starIndex].sprite = BelviriaMenuReferences.core.star_disable;
			}
		}
		BelviriaLevelData levelData = cellData.levelData;
		// Levels with a null or empty loot array stop here, after lock, finish and star state are
		// already set.
		if (levelData.loots == null)
		{
			return;
		}
		int lootCount = levelData.loots.Length;
		if (lootCount <= 0)
		{
			return;
		}
		for (int lootIndex = 0; lootIndex < lootCount; lootIndex++)
		{
			// Each loot spawns a reward item from the controller's root object, which is then
			// reparented under dropsParent keeping its local values, flattened to z 0 and shrunk
			// to 0.7. For example, 3 loots add 3 items to rewardItems.
			BelviriaRewardItem rewardItem = mapPool.Spawn(mapSelectionController.rewardItemRoot).GetComponent<BelviriaRewardItem>();
			rewardItem.SetItemData(levelData.loots[lootIndex].item, levelData.loots[lootIndex].quantity, activateTrail: false);
			rewardItem.transform.SetParent(dropsParent, worldPositionStays: false);
			Vector3 localPosition = rewardItem.transform.localPosition;
			localPosition.z = 0f;
			rewardItem.transform.localPosition = localPosition;
			rewardItem.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
			rewardItems.Add(rewardItem);
		}
	}

	public void RemoveAllLoots()
	{
		while (rewardItems.Count > 0)
		{
			// Scale is restored to one before despawning so the pooled item is back at full size
			// when it is next spawned. Items the pool no longer counts as spawned are only dropped
			// from the list.
			rewardItems[0].transform.localScale = Vector3.one;
			if (mapPool.IsSpawned(rewardItems[0].transform))
			{
				mapPool.Despawn(rewardItems[0].transform);
			}
			rewardItems.RemoveAt(0);
		}
		rewardItems.Clear();
	}

	public void OnEnterButtonClicked()
	{
		if (OnClickItemTriggered != null)
		{
			OnClickItemTriggered(this);
		}
	}

	/// <summary>
	/// A locked level hides its stars and disables entry; an unlocked level shows its stars and
	/// enables entry.
	/// </summary>
	public void SetLocked(bool cond)
	{
		if (cond)
		{
			lockTF.gameObject.SetActive(value: true);
			starTF.gameObject.SetActive(value: false);
			enterButton.interactable = false;
		}
		else
		{
			lockTF.gameObject.SetActive(value: false);
			starTF.gameObject.SetActive(value: true);
			enterButton.interactable = true;
		}
	}

	public void SetFinished(bool cond)
	{
		if (cond)
		{
			clearTF.gameObject.SetActive(value: true);
		}
		else
		{
			clearTF.gameObject.SetActive(value: false);
		}
	}

	public void SetMenuSelection(BelviriaMapLevelSelectionController _mapSelectionController)
	{
		mapSelectionController = _mapSelectionController;
	}
}
public class BelviriaLevelCellViewData
{
	public BelviriaWorldData worldData;

	public BelviriaChapterData chapterData;

	public BelviriaLevelData levelData;
}
public class BelviriaLevelScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaMapLevelSelectionController levelSelectionController;

	public SmallList<BelviriaLevelCellViewData> _data;

	/// <summary>
	/// When the chapter has no levels, the list is cleared and the scroller is reloaded empty.
	/// </summary>
	public void LoadData(BelviriaWorldData worldData, BelviriaChapterData chapterData)
	{
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		int levelCount = chapterData.levelData.Length;
		if (_data == null)
		{
			_data = new SmallList<BelviriaLevelCellViewData>();
		}
		else
		{
			_data.Clear();
		}
		if (levelCount <= 0)
		{
			scroller.ReloadData();
			return;
		}
		for (int i = 0; i < levelCount; i++)
		{
			BelviriaLevelData levelData = chapterData.levelData[i];
			BelviriaLevelCellViewData item = new BelviriaLevelCellViewData
			{
				worldData = worldData,
				chapterData = chapterData,
				levelData = levelData
			};
			_data.Add(item);
		}
		scroller.ReloadData();
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return _data.Count;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		BelviriaLevelCellView levelCellView = scroller.GetCellView(cellViewPrefab) as BelviriaLevelCellView;
		return levelCellView;
	}

	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		// Visible cells get the controller before SetData, because SetData spawns loot from it.
		// Hidden cells drop the click handler and return their loot to the pool.
		BelviriaLevelCellView levelCellView = cellView as BelviriaLevelCellView;
		if (cellView.active)
		{
			levelCellView.SetMenuSelection(levelSelectionController);
			levelCellView.SetData(_data[cellView.dataIndex]);
		}
		else
		{
			levelCellView.OnClickItemTriggered = null;
			levelCellView.RemoveAllLoots();
		}
	}
}
