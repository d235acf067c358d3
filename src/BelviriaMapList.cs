using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chapter's page on the adventure map: its level buttons and the two background slots whose
/// images BelviriaMapLevelSelectionController loads and unloads as the page scrolls by.
/// </summary>
public class BelviriaMapList : BelviriaMonoBehaviour {

	public BelviriaWorldData worldData;
	public BelviriaChapterData chapterData;

	public BelviriaMapLevelList[] levelList;

	public Transform backgroundBottom;
	public Transform backgroundUpper;

	public GameObject currentImgAGO;
	public Image currentImgA;
	public GameObject currentImgBGO;
	public Image currentImgB;

	/// <summary>Each level button reads its chapter through mapList, so it is linked here.</summary>
	private void Awake() {
		if (levelList == null) return;
		for (int i = 0; i < levelList.Length; i++) {
			levelList[i].mapList = this;
		}
	}
}
