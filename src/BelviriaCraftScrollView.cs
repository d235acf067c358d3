/*
 * Lays out the craftable items of one source in rows of four and keeps the crafting menu's
 * selection in step as rows scroll in. LoadData groups matching items into row data and stores the
 * item matching selectedItemID in the menu's craftItemData. The visibility callback then fills
 * each slot, highlights the selected item and passes it to the menu's click handler. When nothing
 * is selected, it passes the first row's items instead. Hidden rows lose their handlers,
 * highlights and back reference.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using static HGC;
using System.Collections.Generic;
using UnityEngine;

public class BelviriaCraftScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
    public BelviriaCraftingMenu craftMenu;
    public SmallList<BelviriaCraftItemCellViewData> _data;

    public void LoadData(ItemSource source, string selectedItemID)
    {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        int dataLength = SOGameDatabase.core.allItemData.Length;
        if (_data == null)
            _data = new SmallList<BelviriaCraftItemCellViewData>();
        else
            _data.Clear();
        BelviriaCraftItemCellViewData curData = null;
        bool addNewRow = true;
        for (int i = 0; i < dataLength; i++)
        {
            SOItemData itemData = SOGameDatabase.core.allItemData[i];

            // Only items from this source with at least one crafting requirement are listed.
            if (itemData.source == source && itemData.craftingRequirement != null && itemData.craftingRequirement.Length > 0)
            {
                // A row is created only when its first item arrives, so no empty trailing row
                // appears; 9 matching items give rows of 4, 4 and 1.
                if (addNewRow)
                {
                    curData = new BelviriaCraftItemCellViewData();
                    curData.data = new List<SOItemData>();
                    _data.Add(curData);
                    addNewRow = false;
                }
                // This is read before the Add, so it holds the new item's position within the row,
                // 0 to 3.
                curData.index = curData.data.Count;

                // craftItemData is only assigned on a match; with no match it keeps whatever value
                // it already had.
                if (itemData.id == selectedItemID)
                    craftMenu.craftItemData = itemData;

                curData.data.Add(itemData);

                if (curData.data.Count == 4)
                {
                    addNewRow = true;
                }
            }
        }
        // The list always reloads at the top.
        scroller.ReloadData(0);
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        BelviriaCraftItemCellView cellView = scroller.GetCellView(cellViewPrefab) as BelviriaCraftItemCellView;
        return cellView;
    }

    private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
    {
        BelviriaCraftItemCellView castCellView = cellView as BelviriaCraftItemCellView;

        if (cellView.active)
        {
            BelviriaCraftItemCellViewData curData = _data[cellView.dataIndex];
            castCellView.SetData(_data[cellView.dataIndex]);
            // Slots beyond the row's item count are hidden; a last row holding 1 item shows slot 0
            // and hides the rest.
            for (int i = 0, max = castCellView.items.Length; i < max; i++)
            {
                if (i < curData.data.Count)
                {
                    castCellView.items[i].graphic.gameObject.SetActive(true);
                    castCellView.items[i].OnItemClickTriggered = craftMenu.OnClickCraftItem;
                    castCellView.items[i].SetData(curData, castCellView, curData.data[i]);
                    // For the selected item, the tab sound is turned off and selectedCraftItem is
                    // cleared before OnClickCraftItem is called on this slot.
                    if (craftMenu.craftItemData != null)
                    {
                        if (craftMenu.craftItemData.id == castCellView.cellData.data[i].id)
                        {
                            castCellView.items[i].Selected();
                            craftMenu.playTabClickSound = false;
                            craftMenu.selectedCraftItem = null;
                            craftMenu.OnClickCraftItem(castCellView.items[i]);
                        }
                        else
                            castCellView.items[i].Deselected();
                    }
                    else
                    {
                        // With no stored selection, each item shown in the first row is passed to
                        // OnClickCraftItem with the sound off.
                        if (cellView.dataIndex == 0)
                        {
                            craftMenu.playTabClickSound = false;
                            craftMenu.selectedCraftItem = null;
                            craftMenu.OnClickCraftItem(castCellView.items[i]);
                        }
                    }
                }
                else
                {
                    castCellView.items[i].graphic.gameObject.SetActive(false);
                }
            }
            _data[cellView.dataIndex].cellView = castCellView;
        }
        else
        {
            // On hide, every slot loses its click handler and highlight, so the recycled view
            // starts unselected.
            for (int i = 0, max = castCellView.items.Length; i < max; i++)
            {
                castCellView.items[i].OnItemClickTriggered = null;
                castCellView.items[i].Deselected();
            }
            _data[cellView.dataIndex].cellView = null;
        }
    }
}
