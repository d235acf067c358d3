/*
 * A news scroller cell: SetData caches the "Game" spawn pool the first time it runs and stores the
 * row data, and OnItemClicked passes that stored row to the assigned OnClickItemTriggered handler,
 * if one is set.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using System.Text;
using TMPro;

public class BelviriaNewsCellView : EnhancedScrollerCellView {
	public delegate void OnClickItemTriggeredDelegate (BelviriaNewsCellViewData value);

	public Transform graphic;
	public Image bg;

	public Image img;

	public BelviriaNewsCellViewData cellData;
	public OnClickItemTriggeredDelegate OnClickItemTriggered;

	System.Text.StringBuilder shopDesc;

	PathologicalGames.SpawnPool gamePool;

	public void SetData (BelviriaNewsCellViewData _data) {
		if (gamePool == null) {
			gamePool = PathologicalGames.PoolManager.Pools ["Game"];
		}
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		cellData = _data;
	}

	public void OnItemClicked () {
		if (OnClickItemTriggered != null)
			OnClickItemTriggered (cellData);
	}
}
