using System;
using System.Linq;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BelviriaInventoryCellView : EnhancedScrollerCellView
{
	public BelviriaItem[] items;

	public BelviriaInventoryCellViewData cellData;

	public void SetData(BelviriaInventoryCellViewData _data)
	{
		cellData = _data;
	}
}

public class BelviriaInventoryScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaInventoryMenu inventoryMenu;

	public HGC.ItemCategory category;

	public HGC.ItemSubCategory subCategory;

	public SmallList<BelviriaInventoryCellViewData> _data;

	/// <summary>
	/// With no unit, every inventory entry that has an item is listed. With a unit, an entry must
	/// match the category, the subcategory and the unit's class, and must be unused or used by this
	/// unit. All/All lists everything for that unit.
	/// </summary>
	public void LoadData(SOUnitData unitData, HGC.ItemCategory category, HGC.ItemSubCategory subCategory)
	{
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		this.category = category;
		this.subCategory = subCategory;
		if (_data == null)
		{
			_data = new SmallList<BelviriaInventoryCellViewData>();
		}
		else
		{
			_data.Clear();
		}
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		int count = selectedPlayerData.inventorySaveData.Count;
		BelviriaInventoryCellViewData belviriaInventoryCellViewData = null;
		bool flag = true;
		for (int i = 0; i < count; i++)
		{
			SOItemData item = selectedPlayerData.inventorySaveData[i].item;
			if (item == null)
			{
				continue;
			}
			bool flag2 = true;
			if (unitData != null)
			{
				flag2 = false;
				if (item.category == category && item.subCategory == subCategory && IsAvailableForClass(unitData, item) && (string.IsNullOrEmpty(selectedPlayerData.inventorySaveData[i].usedByUnitID) || selectedPlayerData.inventorySaveData[i].usedByUnitID == unitData.id))
				{
					flag2 = true;
				}
				if (category == HGC.ItemCategory.All && subCategory == HGC.ItemSubCategory.All)
				{
					flag2 = true;
				}
			}
			if (flag2)
			{
				// Entries are packed four per row. For example, 10 matches give rows of 4, 4 and
				// 2.
				if (flag)
				{
					belviriaInventoryCellViewData = new BelviriaInventoryCellViewData();
					belviriaInventoryCellViewData.data = new List<BelviriaSavePlayer.InventorySaveData>();
					_data.Add(belviriaInventoryCellViewData);
					flag = false;
				}
				belviriaInventoryCellViewData.index = belviriaInventoryCellViewData.data.Count;
				// Every row stores the unit it was filtered for.
				belviriaInventoryCellViewData.unitData = unitData;
				belviriaInventoryCellViewData.data.Add(selectedPlayerData.inventorySaveData[i]);
				if (belviriaInventoryCellViewData.data.Count == 4)
				{
					flag = true;
				}
			}
		}
		scroller.ReloadData();
	}

	/// <summary>
	/// An item whose class is All fits any unit.
	/// </summary>
	private bool IsAvailableForClass(SOUnitData unitData, SOItemData itemData)
	{
		return itemData.availableClass == unitData.job.baseClass || itemData.availableClass == HGC.UnitClass.All;
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return _data.Count;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		BelviriaInventoryCellView belviriaInventoryCellView = scroller.GetCellView(cellViewPrefab) as BelviriaInventoryCellView;
		return belviriaInventoryCellView;
	}
	
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		BelviriaInventoryCellView belviriaInventoryCellView = cellView as BelviriaInventoryCellView;
		if (cellView.active)
		{
			BelviriaInventoryCellViewData belviriaInventoryCellViewData = _data[cellView.dataIndex];
			belviriaInventoryCellView.SetData(belviriaInventoryCellViewData);
			int num = belviriaInventoryCellView.items.Length;
			for (int i = 0; i < num; i++)
			{
				if (i < belviriaInventoryCellViewData.data.Count)
				{
					belviriaInventoryCellView.items[i].graphic.gameObject.SetActive(value: true);
					belviriaInventoryCellView.items[i].OnItemClickTriggered = inventoryMenu.OnClickInventoryItem;
					belviriaInventoryCellView.items[i].SetData(belviriaInventoryCellViewData, belviriaInventoryCellView, belviriaInventoryCellViewData.data[i]);
					// Selection follows the saved item id, not the view, because slots are
					// recycled. The matching slot becomes selectedItem again, and the other slots
					// are deselected.
					if (inventoryMenu.selectedSavedItem != null)
					{
						if (inventoryMenu.selectedSavedItem.id == belviriaInventoryCellView.items[i].itemSavData.id)
						{
							inventoryMenu.selectedItem = belviriaInventoryCellView.items[i];
							belviriaInventoryCellView.items[i].Selected();
						}
						else
						{
							belviriaInventoryCellView.items[i].Deselected();
						}
					}
				}
				else
				{
					belviriaInventoryCellView.items[i].graphic.gameObject.SetActive(value: false);
				}
			}
			_data[cellView.dataIndex].cellView = belviriaInventoryCellView;
		}
		else
		{
			// On hide, callbacks are cleared and slots deselected, so a reused view does not carry
			// a stale highlight.
			int num2 = belviriaInventoryCellView.items.Length;
			for (int j = 0; j < num2; j++)
			{
				belviriaInventoryCellView.items[j].OnItemClickTriggered = null;
				belviriaInventoryCellView.items[j].Deselected();
			}
			_data[cellView.dataIndex].cellView = null;
		}
	}
}

public class BelviriaInventoryCellViewData
{
	public int index;

	public List<BelviriaSavePlayer.InventorySaveData> data;

	public SOUnitData unitData;

	public BelviriaInventoryCellView cellView;
}
