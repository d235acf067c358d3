/*
 * A clickable item cell in the crafting grid that shows an item's icon, name, owned quantity and
 * grade background, and remembers the cell view and data it belongs to. SetData fills it from item
 * data and the selected player's save. Selected and Deselected toggle a highlight, and clicks are
 * passed on through OnItemClickTriggered with the cell itself as the argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCraftItem : MonoBehaviour {

    public Transform graphic;
    public Button bg;
    public Color disableColor = Color.white;
    public HGC.ItemCategory category;
    public HGC.ItemSubCategory subCategory;
    public Image icon;
    public TMPro.TextMeshProUGUI quantityText;
    public TMPro.TextMeshProUGUI itemNameText;
    public Image selectedImg;
    public delegate void OnItemClickTriggeredDelegate (BelviriaCraftItem value);

    /// <summary>
    /// Stays null until a listener is assigned; until then a click does nothing.
    /// </summary>
    public OnItemClickTriggeredDelegate OnItemClickTriggered;
    public BelviriaCraftItemCellView cellView;
    public BelviriaCraftItemCellViewData cellData;
    public SOItemData itemData;

    public void Selected () {
        this.selectedImg.gameObject.SetActive (true);
    }
    public void Deselected () {
        this.selectedImg.gameObject.SetActive (false);
    }

    public void SetData (BelviriaCraftItemCellViewData _data, BelviriaCraftItemCellView _view, SOItemData itemData) {
        this.cellData = _data;
        this.cellView = _view;
        this.itemData = itemData;
        // With null item data only the icon is cleared and hidden; name, quantity and background
        // keep their previous values.
        if (itemData != null) {
            BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData ();
            this.icon.gameObject.SetActive (true);
            itemNameText.text = itemData.itemName;
            this.icon.sprite = itemData.icon;
            this.icon.SetNativeSize ();
            this.category = itemData.category;
            this.subCategory = itemData.subCategory;
            // The quantity comes from the player's saved count for this item's id, not from the
            // cell data.
            UpdateQuantity (player.GetSavedItemQuantity (itemData.id));
            var gradeData = SOGameDatabase.core.GetGradeData (itemData.grade);
            this.bg.image.sprite = gradeData.icon;
        } else {
            this.icon.sprite = null;
            this.icon.gameObject.SetActive (false);
        }
    }

    public void UpdateQuantity (int quantity) {
        this.quantityText.text = quantity.ToString ();
    }

    public void OnItemClicked () {
        if (OnItemClickTriggered != null) {
            this.OnItemClickTriggered.Invoke (this);
        }
    }

}
