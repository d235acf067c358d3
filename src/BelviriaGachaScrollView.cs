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

	/// <summary>
	/// Rebuilds the list from the database, keeping database order and dropping entries of other
	/// categories. The existing list is reused when one exists.
	/// </summary>
	public void LoadData(HGC.GachaCategory category)
	{
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		int num = SOGameDatabase.core.allGachaData.Length;
		if (_data == null)
		{
			_data = new SmallList<BelviriaGachaCellViewData>();
		}
		else
		{
			_data.Clear();
		}
		for (int i = 0; i < num; i++)
		{
			SOGachaData sOGachaData = SOGameDatabase.core.allGachaData[i];
			if (sOGachaData.category == category)
			{
				BelviriaGachaCellViewData item = new BelviriaGachaCellViewData();
				item.data = sOGachaData;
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
		BelviriaGachaCellView belviriaGachaCellView = scroller.GetCellView(cellViewPrefab) as BelviriaGachaCellView;
		return belviriaGachaCellView;
	}

	/// <summary>
	/// The buy callback is attached when a view becomes visible and removed when it hides. This
	/// stops a recycled view from reporting a purchase for data it no longer shows.
	/// </summary>
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		BelviriaGachaCellView belviriaGachaCellView = cellView as BelviriaGachaCellView;
		if (cellView.active)
		{
			belviriaGachaCellView.OnBuyItemTriggered = gachaMenu.OnBuyGachaContentItem;
			belviriaGachaCellView.SetData(_data[cellView.dataIndex]);
		}
		else
		{
			belviriaGachaCellView.OnBuyItemTriggered = null;
		}
	}
}
