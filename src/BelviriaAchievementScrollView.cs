/*
 * Shows the achievements of one season in an EnhancedScroller and acts as its data delegate.
 * LoadData filters the database by season into _data and reloads. The visibility callback attaches
 * the menu's claim handler and fills a cell when it becomes active. When the cell leaves, it
 * detaches the handler and destroys the cell's reward entries, so recycled cells never hold the
 * previous row's rewards.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using static HGC;

public class BelviriaAchievementScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
    public BelviriaAchievementMenu achievementMenu;
    public SmallList<BelviriaAchievementCellViewData> _data;
    public void LoadData(AchievementSeason season)
    {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        int dataLength = SOGameDatabase.core.allAchievementData.Length;
        if (_data == null)
            _data = new SmallList<BelviriaAchievementCellViewData>();
        else
            _data.Clear();
        for (int i = 0; i < dataLength; i++)
        {
            SOAchievementData curData = SOGameDatabase.core.allAchievementData[i];
            // Only definitions whose season matches are listed, in database order.
            if (curData.season == season)
            {
                BelviriaAchievementCellViewData data = new BelviriaAchievementCellViewData();
                data.data = curData;
                _data.Add(data);
            }
        }
        // Unity's verticalNormalizedPosition is 1 at the top, and the reload factor here is
        // inverted from it, so the list keeps its current scroll position across reloads.
        scroller.ReloadData(1 - scrollRect.verticalNormalizedPosition);
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // This only fetches a pooled or new view; the row is filled in CellViewVisibilityChanged.
        BelviriaAchievementCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaAchievementCellView;
        return cellView;
    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        BelviriaAchievementCellView castCellView = cellView as BelviriaAchievementCellView;
        if (cellView.active)
        {
            castCellView.OnClaimItemTriggered = achievementMenu.OnClaimAchievementRewards;
            castCellView.SetData(_data[cellView.dataIndex]);
        }
        else
        {
            // Clearing the handler and reward objects here matters because the view is reused for
            // another row.
            castCellView.OnClaimItemTriggered = null;
            castCellView.RemoveAllItemRewardList();
        }
    }
}
