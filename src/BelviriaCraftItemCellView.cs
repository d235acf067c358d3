/*
 * Holds the data and slot components for one crafting row of up to four items; SetData only stores
 * the row data, and the craft scroll view fills the slots.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using TMPro;
using static HGC;

[System.Serializable]
public class BelviriaCraftItemCellViewData
{
    /// <summary>
    /// Set while the row is built to the position of the most recently added item within the row.
    /// </summary>
    public int index;
    public List<SOItemData> data;
    /// <summary>
    /// Back reference filled by the scroll view while the row is visible and set to null when it
    /// hides.
    /// </summary>
    public BelviriaCraftItemCellView cellView;
}

public class BelviriaCraftItemCellView : EnhancedScrollerCellView
{
    public BelviriaCraftItem[] items;
    // Cell Data
    [System.NonSerialized]
    public BelviriaCraftItemCellViewData cellData;

    public void SetData(BelviriaCraftItemCellViewData _data)
    {
        cellData = _data;
    }
}
