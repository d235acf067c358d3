/*
 * Fills an EnhancedScroller with one cell per gacha entry of a chosen category, in database order.
 * LoadData rebuilds the list and reloads the scroller, which then asks this class for the cell
 * count and pooled views; the visibility callback binds each shown cell to its entry and to the
 * shop menu's buy handler.
 */
using System;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BelviriaGachaScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaMenuGachaShop gachaMenu;

	public SmallList<BelviriaGachaCellViewData> _data;

	public void LoadData(HGC.GachaCategory category)
	{
		// Delegate and visibility callback are set on every load, before ReloadData, so the reload
		// calls back into this instance.
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		int gachaCount = SOGameDatabase.core.allGachaData.Length;
		if (_data == null)
		{
			_data = new SmallList<BelviriaGachaCellViewData>();
		}
		else
		{
			// The list is reused across loads; clearing it drops entries from the previous
			// category.
			_data.Clear();
		}
		for (int i = 0; i < gachaCount; i++)
		{
			SOGachaData gachaData = SOGameDatabase.core.allGachaData[i];
			if (gachaData.category == category)
			{
				BelviriaGachaCellViewData item = new BelviriaGachaCellViewData();
				item.data = gachaData;
				_data.Add(item);
			}
		}
		scroller.ReloadData();
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return _data.Count;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		BelviriaGachaCellView gachaCellView = scroller.GetCellView(cellViewPrefab) as BelviriaGachaCellView;
		return gachaCellView;
	}

	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		BelviriaGachaCellView gachaCellView = cellView as BelviriaGachaCellView;
		if (cellView.active)
		{
			gachaCellView.OnBuyItemTriggered = gachaMenu.OnBuyGachaContentItem;
			gachaCellView.SetData(_data[cellView.dataIndex]);
		}
		else
		{
			// Recycled views drop the buy handler so a hidden cell does not forward a purchase to
			// the menu.
			gachaCellView.OnBuyItemTriggered = null;
		}
	}
}
