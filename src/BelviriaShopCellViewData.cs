/*
 * Row data wrapping the building asset shown by one shop cell.
 */
using UnityEngine;

public class BelviriaShopCellViewData {
	public SOBuildingData data;
}
