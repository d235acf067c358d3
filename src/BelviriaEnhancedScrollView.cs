using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class BelviriaEnhancedScrollView : MonoBehaviour {

	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public ScrollRect scrollRect;


	/// <summary>
	/// The cell view size.
	/// </summary>
	public float cellSize;


	/// <summary>
	/// Normalizes the position.
	/// </summary>
	public void NormalizePosition(){
		// An x of 0 and a y of 1 put the view at the left edge and the top of the content.
		scrollRect.normalizedPosition = new Vector2(0, 1);
	}

	/// <summary>
	/// Gets the cell view size.
	/// </summary>
	/// <returns>The cell view size.</returns>
	/// <param name="scroller">Scroller.</param>
	/// <param name="dataIndex">Data index.</param>
	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex){
		// Every cell gets the same size, whatever dataIndex is.
		return cellSize;
	}

	/// <summary>
	/// Removes all data.
	/// </summary>
	public void RemoveAllData(){
		scroller.ClearAll();
	}

	/// <summary>
	/// Reloads the data.
	/// </summary>
	/// <param name="scrollPositionFactor">Scroll position factor.</param>
	public void ReloadData (float scrollPositionFactor = 0)
	{
		// The factor is a normalized position: 0 keeps the view at the start of the list.
		scroller.ReloadData (scrollPositionFactor);
	}
}
