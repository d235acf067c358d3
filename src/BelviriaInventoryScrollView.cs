/*
 * Shows the selected player's saved inventory in a scroller, four items per row, optionally
 * filtered for one unit by item category, subcategory and class. LoadData filters and packs the
 * rows, then reloads. Visible rows fill their item slots, hook them to the inventory menu's click
 * handler and restore the menu's current selection; hidden rows drop the handler, deselect their
 * slots and release their view.
 */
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

	public void LoadData(SOUnitData unitData, HGC.ItemCategory category, HGC.ItemSubCategory subCategory)
	{
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		// The filter values are stored on the view as well as used in the loop below.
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
		BelviriaInventoryCellViewData row = null;
		bool startNewRow = true;
		for (int i = 0; i < count; i++)
		{
			SOItemData item = selectedPlayerData.inventorySaveData[i].item;
			// Entries whose item reference is missing are skipped and take no slot.
			if (item == null)
			{
				continue;
			}
			bool isListed = true;
			// With no unit, everything is listed. With a unit, an item must match both category
			// and subcategory, suit the unit's class, and be either unused or used by this unit.
			if (unitData != null)
			{
				isListed = false;
				if (item.category == category && item.subCategory == subCategory && IsAvailableForClass(unitData, item) && (string.IsNullOrEmpty(selectedPlayerData.inventorySaveData[i].usedByUnitID) || selectedPlayerData.inventorySaveData[i].usedByUnitID == unitData.id))
				{
					isListed = true;
				}
				// When both filters are All, the item is listed regardless of class or of which
				// unit uses it.
				if (category == HGC.ItemCategory.All && subCategory == HGC.ItemSubCategory.All)
				{
					isListed = true;
				}
			}
			if (isListed)
			{
				if (startNewRow)
				{
					row = new BelviriaInventoryCellViewData();
					row.data = new List<BelviriaSavePlayer.InventorySaveData>();
					_data.Add(row);
					startNewRow = false;
				}
				// Index holds the position of the latest entry in the row. Rows hold four entries,
				// so for example 10 listed items give rows of 4, 4 and 2.
				row.index = row.data.Count;
				// Every row carries the unit it was filtered for, or null when the list is
				// unfiltered.
				row.unitData = unitData;
				row.data.Add(selectedPlayerData.inventorySaveData[i]);
				if (row.data.Count == 4)
				{
					startNewRow = true;
				}
			}
		}
		scroller.ReloadData();
	}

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
		BelviriaInventoryCellView inventoryCellView = scroller.GetCellView(cellViewPrefab) as BelviriaInventoryCellView;
		return inventoryCellView;
	}
	
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		BelviriaInventoryCellView inventoryCellView = cellView as BelviriaInventoryCellView;
		if (cellView.active)
		{
			BelviriaInventoryCellViewData row = _data[cellView.dataIndex];
			inventoryCellView.SetData(row);
			int slotCount = inventoryCellView.items.Length;
			for (int i = 0; i < slotCount; i++)
			{
				if (i < row.data.Count)
				{
					inventoryCellView.items[i].graphic.gameObject.SetActive(value: true);
					inventoryCellView.items[i].OnItemClickTriggered = inventoryMenu.OnClickInventoryItem;
					inventoryCellView.items[i].SetData(row, inventoryCellView, row.data[i]);
					// Selection is touched only when the menu holds a saved item. The slot whose
					// save id matches becomes the menu's selectedItem, and the other slots are
					// deselected.
					if (inventoryMenu.selectedSavedItem != null)
					{
						if (inventoryMenu.selectedSavedItem.id == inventoryCellView.items[i].itemSavData.id)
						{
							inventoryMenu.selectedItem = inventoryCellView.items[i];
							inventoryCellView.items[i].Selected();
						}
						else
						{
							inventoryCellView.items[i].Deselected();
						}
					}
				}
				else
				{
					inventoryCellView.items[i].graphic.gameObject.SetActive(value: false);
				}
			}
			_data[cellView.dataIndex].cellView = inventoryCellView;
		}
		else
		{
			int slotCount = inventoryCellView.items.Length;
			for (int j = 0; j < slotCount; j++)
			{
				inventoryCellView.items[j].OnItemClickTriggered = null;
				// Hidden rows are deselected so a recycled view shows no leftover highlight.
				inventoryCellView.items[j].Deselected();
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
