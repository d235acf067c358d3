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
public class BelviriaHeroesCellView : EnhancedScrollerCellView
{
	public BelviriaHeroItem[] items;

	public BelviriaHeroesCellViewData cellData;

	public void SetData(BelviriaHeroesCellViewData _data)
	{
		cellData = _data;
	}
}
public class BelviriaHeroesScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaHeroesMenu heroesMenu;

	public SmallList<BelviriaHeroesCellViewData> _data;

	/// <summary>
	/// Groups all units into rows of three. For example, 7 units give rows of 3, 3 and 1.
	/// </summary>
	public void LoadData(string selectedUnitID)
	{
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		int num = SOGameDatabase.core.allUnitData.Length;
		if (_data == null)
		{
			_data = new SmallList<BelviriaHeroesCellViewData>();
		}
		else
		{
			_data.Clear();
		}
		BelviriaHeroesCellViewData belviriaHeroesCellViewData = null;
		bool flag = true;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		for (int i = 0; i < num; i++)
		{
			SOUnitData sOUnitData = SOGameDatabase.core.allUnitData[i];
			// A row is created only when the next unit arrives, so a count divisible by three
			// leaves no empty trailing row.
			if (flag)
			{
				belviriaHeroesCellViewData = new BelviriaHeroesCellViewData();
				belviriaHeroesCellViewData.data = new List<SOUnitData>();
				_data.Add(belviriaHeroesCellViewData);
				flag = false;
			}
			// Ends as the slot position of the last unit added to the row, counted from 0.
			belviriaHeroesCellViewData.index = belviriaHeroesCellViewData.data.Count;
			// If no unit matches the id, currentUnitData keeps its previous value.
			if (sOUnitData.id == selectedUnitID)
			{
				heroesMenu.currentUnitData = sOUnitData;
			}
			belviriaHeroesCellViewData.data.Add(sOUnitData);
			if (belviriaHeroesCellViewData.data.Count == 3)
			{
				flag = true;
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
		BelviriaHeroesCellView belviriaHeroesCellView = scroller.GetCellView(cellViewPrefab) as BelviriaHeroesCellView;
		return belviriaHeroesCellView;

	}

	/// <summary>
	/// Slots past the row's unit count are hidden. The row keeps a link to its visible view, and
	/// that link is cleared when the view hides.
	/// </summary>
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		BelviriaHeroesCellView belviriaHeroesCellView = cellView as BelviriaHeroesCellView;
		if (cellView.active)
		{
			BelviriaHeroesCellViewData belviriaHeroesCellViewData = _data[cellView.dataIndex];
			belviriaHeroesCellView.SetData(_data[cellView.dataIndex]);
			int num = belviriaHeroesCellView.items.Length;
			for (int i = 0; i < num; i++)
			{
				if (i < belviriaHeroesCellViewData.data.Count)
				{
					belviriaHeroesCellView.items[i].graphic.gameObject.SetActive(value: true);
					belviriaHeroesCellView.items[i].OnHeroClickTriggered = heroesMenu.OnClickHeroItem;
					belviriaHeroesCellView.items[i].OnHeroAssignTriggered = heroesMenu.OnAssignHero;
					belviriaHeroesCellView.items[i].OnHeroUnassignTriggered = heroesMenu.OnUnassignHero;
					belviriaHeroesCellView.items[i].SetData(belviriaHeroesCellViewData, belviriaHeroesCellView, belviriaHeroesCellViewData.data[i]);
				}
				else
				{
					belviriaHeroesCellView.items[i].graphic.gameObject.SetActive(value: false);
				}
			}
			_data[cellView.dataIndex].cellView = belviriaHeroesCellView;
		}
		else
		{
			// Callbacks are cleared on hide so a recycled row cannot fire for its old heroes.
			int num2 = belviriaHeroesCellView.items.Length;
			for (int j = 0; j < num2; j++)
			{
				belviriaHeroesCellView.items[j].OnHeroClickTriggered = null;
				belviriaHeroesCellView.items[j].OnHeroAssignTriggered = null;
				belviriaHeroesCellView.items[j].OnHeroUnassignTriggered = null;
			}
			_data[cellView.dataIndex].cellView = null;
		}
	}
}
public class BelviriaHeroesCellViewData
{
	public int index;

	public List<SOUnitData> data;

	public BelviriaHeroesCellView cellView;
}
