/*
 * A stage level entry that switches its active button between normalBtn and finishedBtn, and shows
 * a lock icon and a "Level" label.
 */
using UnityEngine;
using UnityEngine.UI;
public class BelviriaStageLevelList : BelviriaMonoBehaviour, BelviriaMenuList {

    public Button coreBtn, normalBtn, finishedBtn;
    public TMPro.TextMeshProUGUI levelText;
    public Image lockImage;

    BelviriaLevelData levelData;

    BelviriaMapLevelSelectionController mapSelectionController;

    /// <summary>
    /// Locking always switches to normalBtn, while unlocking only re-enables whichever button is
    /// current. SetFinished(true) after SetLocked(true) switches back to finishedBtn and makes it
    /// interactable.
    /// </summary>
    public void SetLocked (bool cond) {
        if (cond) {
            this.lockImage.gameObject.SetActive (true);
            this.coreBtn = normalBtn;
            this.coreBtn.interactable = false;
        } else {
            this.lockImage.gameObject.SetActive (false);
            this.coreBtn.interactable = true;
        }
    }

    public void SetFinished (bool cond) {
        if (cond) {
            this.coreBtn = finishedBtn;
            this.coreBtn.interactable = true;
        } else {
            this.coreBtn = normalBtn;
        }
    }

    public void SetMenuSelection (BelviriaMapLevelSelectionController _mapSelectionController) {
        mapSelectionController = _mapSelectionController;
    }

    public void SetLevelData (BelviriaLevelData levelData) {
        this.levelData = levelData;
        // e.g. levelID "3" gives "Level 3".
        this.levelText.text = "Level " + levelData.levelID;
    }
    public void Selected () {
        if (mapSelectionController != null && !string.IsNullOrEmpty (levelData.levelID)) {
        }
    }
    public void Deselected () {
    }

}
