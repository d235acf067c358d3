using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BelviriaMenuProfileOwnedHeroScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate {

	//////////////////////
	// Public Variables //
	//////////////////////

	public BelviriaPlayerProfileMenu profileMenu;

	////////////////////////
	// Hidden Variables //
	///////////////////////

	public SmallList<BelviriaMenuProfileOwnedHeroCellViewData> _data;

	/////////////////////
	// Private Methods //
	/////////////////////

	public void LoadData () {
		// The delegate and visibility callback are reassigned on every load so the scroller always
		// calls back into this view.
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		int arrayLength		=	SOGameDatabase.core.allUnitData.Length;

		// The list is reused across loads and cleared rather than replaced, so rows from a
		// previous load never linger.
		if(_data == null) {
			_data	=	new SmallList<BelviriaMenuProfileOwnedHeroCellViewData> ();
		} else {
			_data.Clear ();
		}


		BelviriaMenuProfileOwnedHeroCellViewData newData = null;
		// Rows follow database order, and only units the selected player owns get a row.
		for (int i = 0; i < arrayLength; i++) {
			SOUnitData unitData = SOGameDatabase.core.allUnitData [i];
			BelviriaSaveCharacter charData = playerData.GetCharacterData (unitData.id);

			if (charData.owned) {
				newData			= 	new BelviriaMenuProfileOwnedHeroCellViewData ();
				newData.data	=	unitData;
				_data.Add(newData);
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
		BelviriaMenuProfileOwnedHeroCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaMenuProfileOwnedHeroCellView;
		return cellView;
	}

	/// <summary>
	/// Cells are recycled, so the click handler is bound when a cell becomes visible and cleared
	/// when it leaves, keeping a hidden cell from forwarding clicks to the profile menu.
	/// </summary>
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
		BelviriaMenuProfileOwnedHeroCellView _cellView = cellView as BelviriaMenuProfileOwnedHeroCellView;
		if (cellView.active) {
			BelviriaMenuProfileOwnedHeroCellViewData data		=	_data [cellView.dataIndex];
			_cellView.OnHeroClickTriggered	=	profileMenu.OnClickHeroItem;
			_cellView.SetData (data, _cellView, data.data);
		} else {
			_cellView.OnHeroClickTriggered	=	null;
		}
	}
}
