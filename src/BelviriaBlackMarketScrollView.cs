/*
 * Lists every shop entry of one SOBlackMarketData in an EnhancedScroller, one cell per entry in
 * array order, with no filtering. As the scroller's delegate it reports the row count and hands
 * out pooled views. The visibility callback fills a cell and hooks its buy click to the black
 * market menu while the cell is shown.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using static HGC;

public class BelviriaBlackMarketScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
    public BelviriaBlackMarketMenu blackMarketMenu;
    protected SmallList<BelviriaBlackMarketCellViewData> _data;

    public void LoadData(SOBlackMarketData blackMarketData)
    {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        int dataLength = blackMarketData.shopItemData.Length;
        if (_data == null)
            _data = new SmallList<BelviriaBlackMarketCellViewData>();
        else
            _data.Clear();
        for (int i = 0; i < dataLength; i++)
        {
            BelviriaMaterialShopData curData = blackMarketData.shopItemData[i];
            BelviriaBlackMarketCellViewData data = new BelviriaBlackMarketCellViewData();
            data.data = curData;
            _data.Add(data);
        }
        // Every load starts at the top of the list.
        scroller.ReloadData(0f);
    }
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        BelviriaBlackMarketCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaBlackMarketCellView;
        return cellView;
    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        BelviriaBlackMarketCellView castCellView = cellView as BelviriaBlackMarketCellView;
        if (cellView.active)
        {
            castCellView.OnBuyItemTriggered = blackMarketMenu.OnBuyBlackMarketContentItem;
            castCellView.SetData(_data[cellView.dataIndex]);
        }
        else
        {
            // Only the handler needs removing here, because this cell creates no child objects.
            castCellView.OnBuyItemTriggered = null;
        }
    }
}
