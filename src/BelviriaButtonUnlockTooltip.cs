/*
 * Decides whether a UI button is locked by one of three rules (player level, a finished stage, or
 * owning a building), then greys out the button and shows a lock icon with the reason. The rule is
 * checked once in Start through InitializeData, which can be called again to refresh, and the
 * result is kept in IsLocked. Pointer down shows the tooltip only while locked; pointer up, enable
 * and disable hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaButtonUnlockTooltip : MonoBehaviour {
    [Header ("Unlock Mode")]
    public bool unlockWithPlayerLevel = true;
    public int unlockAtLevel;
    [Space (20)]
    public bool unlockWithStageProgression;
    public int unlockAtStageChapter;
    public int unlockAtStageLevel;
    [Space (20)]
    public bool unlockWithPlacedBuilding;
    public string buildingID;

    [Space (20)]
    public Image lockImg;
    public TMPro.TextMeshProUGUI lockText;
    public GameObject toolTip;
    public Button coreBtn;
    public Image coreImg;
    public Button addBGBtn;
    public Color disabledImg = Color.white;
    public bool IsLocked;
    void Start () {
        InitializeData ();
    }
    public void InitializeData () {
        var player = BelviriaUserData.GetSelectedPlayerData ();
        // Player level is capped at the number of village upgrade entries, e.g. level 12 with 10
        // entries is compared as 10.
        int villageLevel = Mathf.Min (SOGameDatabase.core.villageData.upgradeData.Count, player.level);

        // Stage save data is read even when stage mode is off; only its finished flag is used, and
        // only in the stage branch.
        var levelParam = player.GetLevelSaveData ("1", unlockAtStageChapter.ToString (), unlockAtStageLevel.ToString ());
        bool finished = levelParam.finished;

        bool doLock = false;
        // The modes form an else-if chain, so only the first enabled one applies; with none
        // enabled the button stays unlocked.
        if (unlockWithPlayerLevel) {
            if (villageLevel < unlockAtLevel) {
                doLock = true;
                this.lockText.text = HinolanguageMgr.core.GetTranslateFromID ("unlockAtLevel", "INFO", false) + " " + unlockAtLevel;
            }
        } else if (unlockWithStageProgression) {
            if (!finished) {
                doLock = true;
                lockText.text = "Unlocked at\nStage " + unlockAtStageChapter + "-" + unlockAtStageLevel;
            }
        } else if (unlockWithPlacedBuilding) {
            // An empty building ID never locks the button.
            if (!string.IsNullOrEmpty (buildingID)) {
                int quantity = player.GetTotalOwnedBuilding (buildingID);
                if (quantity == 0) {
                    doLock = true;
                    var buildingData = SOGameDatabase.core.GetBuildingData (buildingID);
                    lockText.text = "Unlocked by\nPlacing " + buildingData.buildingName;
                }
            }
        }

        if (coreBtn != null) {
            coreBtn.interactable = !doLock;
        }
        if (coreImg != null) {
            coreImg.color = doLock ? disabledImg : Color.white;
        }
        if (addBGBtn != null) {
            addBGBtn.interactable = !doLock;
        }
        lockImg.gameObject.SetActive (doLock);
        IsLocked = doLock;
    }
    void OnEnable () {
        toolTip.SetActive (false);
    }
    void OnDisable () {
        toolTip.SetActive (false);
    }
    public void OnPointerDown () {
        if (IsLocked) {
            toolTip.SetActive (true);
        }
    }
    public void OnPointerUp () {
        toolTip.SetActive (false);
    }
}
