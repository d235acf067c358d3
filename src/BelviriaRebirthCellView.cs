/*
 * A scroller row holding an array of rebirth item slots. SetData only stores the row data, which
 * holds a list of units and the cell currently showing it.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using TMPro;

public class BelviriaRebirthCellView : EnhancedScrollerCellView {
	public BelviriaRebirthItem[] items;

	public BelviriaRebirthCellViewData cellData;

	public void SetData (BelviriaRebirthCellViewData _data) {
		cellData = _data;
	}
}

public class BelviriaRebirthCellViewData {
	public int index;
	public System.Collections.Generic.List<SOUnitData> data;
	public BelviriaRebirthCellView cellView;
}
