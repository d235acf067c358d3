using EnhancedUI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// The building shop's list: every building of the chosen category and sub category, in database
/// order. Each cell shows itself as locked when the player's level or stage progress does not allow
/// it yet (BelviriaShopCellView.SetData).
/// </summary>
public class BelviriaShopScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate {

	public BelviriaShopMenu shopMenu;

	protected SmallList<BelviriaShopCellViewData> _data;

	public void LoadData(HGC.ShopCategory category, HGC.ShopSubCategory subCategory) {
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

		if (_data == null)
			_data = new SmallList<BelviriaShopCellViewData>();
		else
			_data.Clear();

		SOBuildingData[] allBuildings = SOGameDatabase.core.allBuildingData;
		for (int i = 0; i < allBuildings.Length; i++) {
			SOBuildingData building = allBuildings[i];
			if (building.category == category && building.subCategory == subCategory) {
				BelviriaShopCellViewData data = new BelviriaShopCellViewData();
				data.data = building;
				_data.Add(data);
			}
		}

		scroller.ReloadData(0f);
	}

	public int GetNumberOfCells(EnhancedScroller scroller) {
		return _data.Count;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
		return scroller.GetCellView(cellViewPrefab) as BelviriaShopCellView;
	}

	/// <summary>Cells are recycled, so the buy handler is bound only while a cell is visible.</summary>
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView) {
		BelviriaShopCellView shopCellView = cellView as BelviriaShopCellView;
		if (cellView.active) {
			shopCellView.OnBuyItemTriggered = shopMenu.OnBuyShopContentItem;
			shopCellView.SetData(_data[cellView.dataIndex]);
		} else {
			shopCellView.OnBuyItemTriggered = null;
		}
	}
}
