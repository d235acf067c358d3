/*
 * An inventory tab that marks selection only by tinting the button image with enableColor or
 * disableColor, both white by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaTabListInventory : MonoBehaviour {

    public Button button;
    public Text tabText;
    public HGC.InventoryTab category;
    public Color enableColor = Color.white, disableColor = Color.white;

    public void Selected () {
        this.button.image.color = enableColor;
    }
    public void Deselected () {
        this.button.image.color = disableColor;
    }

}
