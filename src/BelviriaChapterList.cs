/*
 * A chapter entry in the map's chapter list. SetLocked toggles the button and lock icon,
 * SetFinished toggles the clear badge, and Selected reports this entry to the chapter selection
 * controller given through SetChapterController.
 */
using UnityEngine;
using UnityEngine.UI;
public class BelviriaChapterList : BelviriaMonoBehaviour, BelviriaMenuList {

    public string id;
    public Button coreBtn;
    public Image bgImage;
    public Transform lockImage, clearImage;
    public Button chapterButton;
    public TMPro.TextMeshProUGUI chapterLevelText;
    public TMPro.TextMeshProUGUI chapterNameText;
    public TMPro.TextMeshProUGUI starLevelText;
    public Image star;

    /// <summary>
    /// Stays null until SetChapterController is called; until then Selected does nothing.
    /// </summary>
    BelviriaMapChapterSelectionController mapChapterController;

    public void SetLocked (bool cond) {
        if (cond) {
            this.coreBtn.interactable = false;
            this.lockImage.gameObject.SetActive (true);
        } else {
            this.coreBtn.interactable = true;
            this.lockImage.gameObject.SetActive (false);
        }
    }

    public void SetFinished (bool cond) {
        if (cond) {
            clearImage.gameObject.SetActive (true);
        } else {
            clearImage.gameObject.SetActive (false);
        }
    }

    public void SetChapterController (BelviriaMapChapterSelectionController _mapChapterController) {
        this.mapChapterController = _mapChapterController;
    }

    public void Selected () {
        // An empty id also blocks selection, so an entry without an id can't be chosen.
        if (mapChapterController != null && !string.IsNullOrEmpty (id)) {
            this.mapChapterController.SelectChapter (this);
        }
    }
    public void Deselected () {
    }

}
