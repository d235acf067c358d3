/*
 * Row data wrapping the news asset shown by one news cell.
 */
using UnityEngine;

public class BelviriaNewsCellViewData {
	public SONewsData data;
}
