/*
 * Lists every unit in the game database in a scroller, three units per row, and marks which unit
 * the heroes menu treats as current. LoadData builds the rows and reloads. When a row becomes
 * visible, its hero slots are filled and wired to the menu's click, assign and unassign handlers;
 * when it is hidden, those handlers are removed and the row forgets its view.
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

	public void LoadData(string selectedUnitID)
	{
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		int unitCount = SOGameDatabase.core.allUnitData.Length;
		if (_data == null)
		{
			_data = new SmallList<BelviriaHeroesCellViewData>();
		}
		else
		{
			_data.Clear();
		}
		// Units are packed into rows of three in database order. For example, 7 units give rows of
		// 3, 3 and 1.
		BelviriaHeroesCellViewData row = null;
		bool startNewRow = true;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		for (int i = 0; i < unitCount; i++)
		{
			SOUnitData unitData = SOGameDatabase.core.allUnitData[i];
			if (startNewRow)
			{
				row = new BelviriaHeroesCellViewData();
				row.data = new List<SOUnitData>();
				_data.Add(row);
				startNewRow = false;
			}
			// This is set before the add, so index ends as the position of the last unit added to
			// the row, for example 2 for a full row.
			row.index = row.data.Count;
			// If no unit matches, currentUnitData keeps its previous value; if several match, the
			// last one wins.
			if (unitData.id == selectedUnitID)
			{
				heroesMenu.currentUnitData = unitData;
			}
			row.data.Add(unitData);
			if (row.data.Count == 3)
			{
				startNewRow = true;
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
		BelviriaHeroesCellView heroesCellView = scroller.GetCellView(cellViewPrefab) as BelviriaHeroesCellView;
		return heroesCellView;

	}

	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		BelviriaHeroesCellView heroesCellView = cellView as BelviriaHeroesCellView;
		if (cellView.active)
		{
			BelviriaHeroesCellViewData row = _data[cellView.dataIndex];
			heroesCellView.SetData(_data[cellView.dataIndex]);
			int slotCount = heroesCellView.items.Length;
			for (int i = 0; i < slotCount; i++)
			{
				// Slots past the row's unit count are hidden, so a short last row shows only its
				// own units.
				if (i < row.data.Count)
				{
					heroesCellView.items[i].graphic.gameObject.SetActive(value: true);
					heroesCellView.items[i].OnHeroClickTriggered = heroesMenu.OnClickHeroItem;
					heroesCellView.items[i].OnHeroAssignTriggered = heroesMenu.OnAssignHero;
					heroesCellView.items[i].OnHeroUnassignTriggered = heroesMenu.OnUnassignHero;
					heroesCellView.items[i].SetData(row, heroesCellView, row.data[i]);
				}
				else
				{
					heroesCellView.items[i].graphic.gameObject.SetActive(value: false);
				}
			}
			// The row keeps a reference to its visible view. It is cleared on hide, so it is null
			// whenever the row is off screen.
			_data[cellView.dataIndex].cellView = heroesCellView;
		}
		else
		{
			int slotCount = heroesCellView.items.Length;
			for (int j = 0; j < slotCount; j++)
			{
				// All three handlers are removed so a recycled slot does not call into the menu.
				heroesCellView.items[j].OnHeroClickTriggered = null;
				heroesCellView.items[j].OnHeroAssignTriggered = null;
				heroesCellView.items[j].OnHeroUnassignTriggered = null;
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
