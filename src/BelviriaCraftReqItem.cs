/*
 * One required ingredient row in a crafting view, holding the item and its diamond price for the
 * code that fills it. A diamond button click is forwarded through OnDiamondClickTriggered with
 * this row, and a tooltip shows only while the row is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCraftReqItem : MonoBehaviour {

    public Transform graphic;
    public Image item;
    public TMPro.TextMeshProUGUI itemName;
    public TMPro.TextMeshProUGUI itemReqStatus;
    public Button buyBtn;
    public TMPro.TextMeshProUGUI buyBtnText;
    public float diamondPrice;
    public Image buyImg, checkImg, quantBar;
    public SOItemData itemData;
    public delegate void OnDiamondClickTriggeredDelegate (BelviriaCraftReqItem value);
    public OnDiamondClickTriggeredDelegate OnDiamondClickTriggered;
    public GameObject toolTip;

    public void OnDiamondClicked () {
        if (OnDiamondClickTriggered != null) {
            this.OnDiamondClickTriggered.Invoke (this);
        }
    }

    public void OnItemClicked () {

    }
    /// <summary>
    /// Hiding on both enable and disable keeps the tooltip from staying open if the row is hidden
    /// mid-press.
    /// </summary>
    void OnEnable () {
        toolTip.SetActive (false);
    }
    void OnDisable () {
        toolTip.SetActive (false);
    }
    public void OnPointerDown () {
        toolTip.SetActive (true);
    }
    public void OnPointerUp () {
        toolTip.SetActive (false);
    }

}
