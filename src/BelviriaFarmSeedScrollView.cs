/*
 * Lists every farm seed in the database in an EnhancedScroller, one cell per seed in array order.
 * As the scroller's delegate it reports the count and hands out pooled views. The visibility
 * callback fills each cell and links its buy click to the seed window's OnItemTriggered while the
 * cell is shown, then unlinks it on hide.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using static HGC;

public class BelviriaFarmSeedScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
    public BelviriaFarmSeedListWindow farmWindow;
    protected SmallList<BelviriaFarmSeedCellViewData> _data;

    public void LoadData()
    {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        int dataLength = SOGameDatabase.core.allFarmSeedData.Length;

        if (_data == null)
            _data = new SmallList<BelviriaFarmSeedCellViewData>();
        else
            _data.Clear();

        for (int i = 0; i < dataLength; i++)
        {
            SOFarmSeedData curData = SOGameDatabase.core.allFarmSeedData[i];
            BelviriaFarmSeedCellViewData data = new BelviriaFarmSeedCellViewData();
            data.data = SOGameDatabase.core.allFarmSeedData[i];
            _data.Add(data);
        }
        // The list always reloads at the top.
        scroller.ReloadData(0f);
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        BelviriaFarmSeedCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaFarmSeedCellView;
        return cellView;
    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        BelviriaFarmSeedCellView castCellView = cellView as BelviriaFarmSeedCellView;
        if (cellView.active)
        {
            castCellView.OnBuyItemTriggered = farmWindow.OnItemTriggered;
            castCellView.SetData(_data[cellView.dataIndex]);
        }
        else
        {
            // Removing the handler stops a recycled view from reporting clicks for a row it no
            // longer shows.
            castCellView.OnBuyItemTriggered = null;
        }
    }
}
