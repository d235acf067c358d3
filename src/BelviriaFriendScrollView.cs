/*
 * Lists friend profiles in an EnhancedScroller in the order given and alternates two background
 * colors by index. As the scroller's delegate it reports the count and hands out pooled views. The
 * visibility callback fills each visible cell and links its row and send clicks to the friend
 * menu, then unlinks both on hide.
 */
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using static HGC;
using UnityEngine;

public class BelviriaFriendScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
    public BelviriaFriendMenu friendMenu;
    protected SmallList<BelviriaFriendCellViewData> _data;
    /// <summary>
    /// ganjilColor is used for odd indices and genapColor for even ones, starting with index 0.
    /// </summary>
    public Color ganjilColor = Color.white;
    public Color genapColor = Color.white;

    public void LoadData(List<BelviriaFBUserInfo> friends)
    {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        // The delegate hookup happens first. A null list only logs and returns, leaving the
        // previous rows and the scroller unchanged.
        if (friends == null)
        {
            Debug.Log("Friends List is Null !!");
            return;
        }
        int dataLength = friends.Count;
        if (_data == null)
            _data = new SmallList<BelviriaFriendCellViewData>();
        else
            _data.Clear();
        for (int i = 0; i < dataLength; i++)
        {
            BelviriaFriendCellViewData data = new BelviriaFriendCellViewData();
            data.userInfo = friends[i];
            // For example, index 0 gets genapColor and index 1 gets ganjilColor.
            if (i % 2 != 0)
                data.bgColor = ganjilColor;
            else
                data.bgColor = genapColor;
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
        BelviriaFriendCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaFriendCellView;
        return cellView;
    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        BelviriaFriendCellView castCellView = cellView as BelviriaFriendCellView;
        if (cellView.active)
        {
            castCellView.OnFriendItemTriggered = friendMenu.OnClickFriendItem;
            castCellView.OnSendFriendTriggered = friendMenu.OnSendFriend;
            castCellView.SetData(_data[cellView.dataIndex]);
        }
        else
        {
            // Both handlers are cleared so a recycled view cannot act for its previous friend.
            castCellView.OnFriendItemTriggered = null;
            castCellView.OnSendFriendTriggered = null;
        }
    }
}
