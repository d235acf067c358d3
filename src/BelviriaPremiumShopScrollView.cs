using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BelviriaPremiumShopScrollView : BelviriaEnhancedScrollView
				, IEnhancedScrollerDelegate {

	//////////////////////
	// Public Variables //
	//////////////////////

	public BelviriaPremiumShopMenu shopMenu;

	/////////////////////
	// Private Variables //
	////////////////////

	public SmallList<BelviriaPremiumShopCellViewData> _data;

	/////////////////////
	// Private Methods //
	/////////////////////

	public void LoadData (HGC.ItemSubCategory subCategory) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		int arrayLength				=	SOGameDatabase.core.allPremiumShopData.Length;


		// The list is reused and cleared so switching subcategory replaces the previous rows.
		if(_data == null) {
			_data	=	new SmallList<BelviriaPremiumShopCellViewData> ();
		} else {
			_data.Clear ();
		}

		for (int i = 0; i < arrayLength; i++) {
			SOPremiumShopData thePremiumShopData 	= 	SOGameDatabase.core.allPremiumShopData [i];

			// Only entries whose subcategory matches the requested tab are listed, in database
			// order.
			if (thePremiumShopData.itemSubCategory == subCategory) {
				BelviriaPremiumShopCellViewData thenewData		=	new BelviriaPremiumShopCellViewData ();
				thenewData.data 							=	thePremiumShopData;
				_data.Add(thenewData);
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
		BelviriaPremiumShopCellView cellView = scroller.GetCellView (cellViewPrefab) as BelviriaPremiumShopCellView;
		return cellView;
	}

	/// <summary>
	/// Cells are recycled, so the buy handler is bound only while a cell is visible.
	/// </summary>
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
		BelviriaPremiumShopCellView _cellView = cellView as BelviriaPremiumShopCellView;
		if (cellView.active) {
			_cellView.OnBuyItemTriggered	=	shopMenu.OnBuyPremiumShopContentItem;
			_cellView.SetData (_data [cellView.dataIndex]);
		} else {
			_cellView.OnBuyItemTriggered	=	null;
		}
	}
}
