using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BelviriaRebirthScrollView : BelviriaEnhancedScrollView
				, IEnhancedScrollerDelegate {

	//////////////////////
	// Public Variables //
	//////////////////////

	public BelviriaRebirthMenu rebirthMenu;

	/////////////////////
	// Private Variables //
	////////////////////

	public SmallList<BelviriaRebirthCellViewData> _data;

	/////////////////////
	// Private Methods //
	/////////////////////

	public void LoadData (string selectedUnitID) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int arrayLength		=	SOGameDatabase.core.allUnitData.Length;

		if(_data == null) {
			_data	=	new SmallList<BelviriaRebirthCellViewData> ();
		} else {
			_data.Clear ();
		}


		BelviriaRebirthCellViewData newData = null;
		bool insertNew = true;
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		for (int i = 0; i < arrayLength; i++) {
			SOUnitData unitData = SOGameDatabase.core.allUnitData [i];

			// Only units with an advancementFrom source are rebirth choices; they are packed into
			// rows of three, so 7 such units give rows of 3, 3 and 1.
			if (unitData.advancementFrom != null) {
				if (insertNew) {
					newData = new BelviriaRebirthCellViewData ();
					newData.data = new System.Collections.Generic.List<SOUnitData> ();
					_data.Add (newData);

					insertNew = false;
				}

				// index ends up as the position of the last unit added to the row, for example 2
				// for a full row.
				newData.index 			= newData.data.Count;

				// While grouping, the unit matching selectedUnitID is handed to the rebirth menu
				// as the current choice; if none matches it is left unchanged.
				if (unitData.id == selectedUnitID)
					rebirthMenu.currentUnitData = unitData;

				newData.data.Add (unitData);

				if (newData.data.Count == 3) {
					insertNew = true;
				}
			}
		}

		scroller.ReloadData ();
	}

	/// <summary> Get number of cells requested by the <see cref="EnhancedScroller"/>. </summary>
	/// <param name="scroller"> The enhanced scroller. </param>
	/// <returns> Number of cells in the list. </returns>
	public int GetNumberOfCells(EnhancedScroller scroller) {
		return _data.Count;
	}

	/// <summary> Get cells requested by the <see cref="EnhancedScroller"/>. </summary>
	/// <param name="scroller"> The enhanced scroller. </param>
	/// <param name="dataIndex"> The index of the list item represented by the cell. </param>
	/// <param name="cellIndex"> Cell index. </param>
	/// <returns> Cell view after initial configuration. </returns>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
		BelviriaRebirthCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaRebirthCellView;
		return cellView;
	}

	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
		BelviriaRebirthCellView _cellView = cellView as BelviriaRebirthCellView;
		if (cellView.active) {
			BelviriaRebirthCellViewData data		=	_data [cellView.dataIndex];
			_cellView.SetData (_data [cellView.dataIndex]);

			// A short last row hides its unused slots so stale heroes from a recycled cell never
			// show.
			for (int i = 0, length = _cellView.items.Length; i < length; i++) {
				if (i < data.data.Count) {
					_cellView.items [i].graphic.gameObject.SetActive (true);
					_cellView.items [i].OnHeroClickTriggered	=	rebirthMenu.OnClickHeroItem;
					_cellView.items [i].SetData (data, _cellView, data.data [i]);
				} else {
					_cellView.items [i].graphic.gameObject.SetActive (false);
				}
			}

			_data [cellView.dataIndex].cellView 	=	_cellView;
		} else {
			// On hide every slot's click handler is cleared and the row forgets its cell, since
			// the cell may be reused for another row.
			for (int i = 0, length = _cellView.items.Length; i < length; i++) {
				_cellView.items [i].OnHeroClickTriggered	=	null;
			}

			_data [cellView.dataIndex].cellView 	=	null;
		}
	}
}
