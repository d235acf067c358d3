using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BelviriaNewsScrollView : BelviriaEnhancedScrollView
				, IEnhancedScrollerDelegate {

	//////////////////////
	// Public Variables //
	//////////////////////

	public BelviriaMenuNews newsMenu;

	//////////////////////
	// Private Variables //
	//////////////////////

	protected SmallList<BelviriaNewsCellViewData> _data;

	/////////////////////
	// Private Methods //
	/////////////////////

	public void LoadData () {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		// Every news entry in the database becomes a row, in database order, with no filtering.
		int arrayLength		=	SOGameDatabase.core.allNewsData.Length;

		if(_data == null) {
			_data	=	new SmallList<BelviriaNewsCellViewData> ();
		} else {
			_data.Clear ();
		}

		for (int i = 0; i < arrayLength; i++) {
			SONewsData thenewsData 		= 	SOGameDatabase.core.allNewsData [i];
			BelviriaNewsCellViewData thenewData		=	new BelviriaNewsCellViewData ();

			thenewData.data 			=	thenewsData;
			_data.Add(thenewData);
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
		BelviriaNewsCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaNewsCellView;
		return cellView;
	}

	/// <summary>
	/// Cells are recycled, so the click handler is bound while a cell is visible and cleared when
	/// it leaves.
	/// </summary>
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
		BelviriaNewsCellView _cellView = cellView as BelviriaNewsCellView;
		if (cellView.active) {
			_cellView.OnClickItemTriggered	=	newsMenu.OnItemClick;
			_cellView.SetData (_data [cellView.dataIndex]);
		} else {
			_cellView.OnClickItemTriggered	=	null;
		}
	}
}
