/*
 * A reward cell that shows an item with its grade background, name, optional quantity and optional
 * trail effect. SetItemData fills all of these and closes the tooltip; after that the tooltip
 * shows only while pressed and closes on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaRewardItem : MonoBehaviour {
    public Transform graphic;
    public Image bg;
    public Image item;
    public TMPro.TextMeshProUGUI itemName;
    public SOItemData itemData;
    public Transform quantityTF;
    public TMPro.TextMeshProUGUI quantityText;
    public GameObject toolTip;
    public int quantity;
    public Transform trail;
    public void SetItemData (SOItemData itemData, int quantity = 1, bool activateTrail = false) {
        this.itemData = itemData;
        this.bg.sprite = SOGameDatabase.core.GetGradeData (itemData.grade).icon;
        this.item.sprite = itemData.icon;
        this.item.SetNativeSize ();
        itemName.text = itemData.itemName;
        SetQuantity (quantity);
        trail.gameObject.SetActive (activateTrail);
        toolTip.SetActive (false);

    }

    void OnDisable () {
        toolTip.SetActive (false);
    }

    public void SetQuantity (int value) {
        quantity = value;
        // Zero or a negative value hides the quantity holder, though the text is still written;
        // e.g. 0 hides it and 3 shows "3".
        quantityTF.gameObject.SetActive (value > 0);
        quantityText.text = value.ToString ();

    }

    public void OnItemClicked () {

    }
    public void OnPointerDown () {
        toolTip.SetActive (true);
    }
    public void OnPointerUp () {
        toolTip.SetActive (false);
    }

}
