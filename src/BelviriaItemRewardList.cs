/*
 * A reward list cell that shows an item's icon at native size and a quantity, which defaults to 1;
 * SetData also keeps both values for later reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaItemRewardList : MonoBehaviour {
    public Transform graphic;
    public Image item;
    public TMPro.TextMeshProUGUI quantityText;
    public SOItemData itemData;
    public int quantity;
    public void SetData (SOItemData itemData, int quantity = 1) {
        this.itemData = itemData;
        this.quantity = quantity;
        item.sprite = itemData.icon;
        this.item.SetNativeSize ();
        quantityText.text = quantity.ToString ();
    }

}
