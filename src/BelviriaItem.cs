/*
 * Shows one inventory slot from a save entry and passes clicks to whoever subscribes to
 * OnItemClickTriggered. SetData stores the cell data, view and save entry. It then fills the icon
 * and the upgrade, quantity and "used" texts, and takes the background sprite from the item's
 * grade in SOGameDatabase. When the cell data carries a unit, the slot is tinted with disableColor
 * unless the item suits that unit's base class and matches the inventory menu's current category
 * and subcategory. An entry with no item hides the icon and clears the texts.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static HGC;

public class BelviriaItem : MonoBehaviour
{
    public Transform graphic;
    public Button bg;

    /// <summary>
    /// With the default white, disabled slots look the same as enabled ones unless the inspector
    /// assigns another colour.
    /// </summary>
    public Color disableColor = Color.white;

    public delegate void OnItemClickTriggeredDelegate(BelviriaItem value);
    public OnItemClickTriggeredDelegate OnItemClickTriggered;

    public ItemCategory category;
    public ItemSubCategory subCategory;

    //UI Elements///////////////
    public Image icon;
    public TextMeshProUGUI upgradeText;
    public TextMeshProUGUI quantityText;
    public TextMeshProUGUI infoText;
    public Image selectedImg;

    [HideInInspector]public BelviriaInventoryCellView cellView;

    [HideInInspector]
    public BelviriaInventoryCellViewData cellData;

    [HideInInspector]
    public BelviriaSavePlayer.InventorySaveData itemSavData;



    public void Selected()
    {
    }

    public void Deselected()
    {
    }

    public void SetData(BelviriaInventoryCellViewData _data, BelviriaInventoryCellView _view, BelviriaSavePlayer.InventorySaveData itemSavData)
    {
        cellData = _data;
        cellView = _view;
        this.itemSavData = itemSavData;

        // The graphic object is renamed after the item's class, for example item_All for an item
        // available to every class.
        if (itemSavData.item != null)
            graphic.name = "item_" + itemSavData.item.availableClass.ToString();

        var targetUnitData = cellData.unitData;

        if (itemSavData.item != null)
        {
            var item = itemSavData.item;
            if (item != null)
            {
                var selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();

                icon.gameObject.SetActive(true);

                icon.sprite = item.icon;
                icon.SetNativeSize();

                category = item.category;
                subCategory = item.subCategory;

                // An upgrade level of 3 shows "+3"; level 0 or below leaves the text blank.
                if (itemSavData.upgradeLevel > 0)
                    upgradeText.text = "+" + itemSavData.upgradeLevel;
                else
                    upgradeText.text = string.Empty;

                // Only stackable items show a count; a quantity of 5 shows "x5".
                if (item.stackable)
                    quantityText.text = "x" + itemSavData.quantity;
                else
                    quantityText.text = string.Empty;

                // A non-empty usedByUnitID marks the item as used by a unit, shown with the
                // translated "used" label.
                if (string.IsNullOrEmpty(itemSavData.usedByUnitID))
                {
                    infoText.gameObject.SetActive(false);
                }
                else
                {
                    infoText.text = HinolanguageMgr.core.GetTranslateFromID("used", HGLocalization.TranslateTable.INFO.ToString(),false);
                    infoText.gameObject.SetActive(true);
                }

                SOGradeData gradeData = null;
                gradeData = SOGameDatabase.core.GetGradeData(item.grade);


                Debug.Log("===========");
                Debug.Log(item.id);
                Debug.Log(itemSavData.item.id);
                Debug.Log(bg);
                Debug.Log(gradeData);
                Debug.Log(bg.image);
                
                // The slot background sprite is the icon of the item's grade, so items of the same
                // grade share a background.
                bg.image.sprite = gradeData.icon;




                // Full colour needs both a class fit (same base class, or an item for all classes)
                // and a category and subcategory match with the open inventory menu. For example,
                // a weapon for another class stays tinted even on the right tab.
                if (targetUnitData != null)
                {
                    if (targetUnitData.job.baseClass == item.availableClass || item.availableClass == UnitClass.All)
                    {
                        if (category == BelviriaInventoryMenu.core.category && subCategory == BelviriaInventoryMenu.core.subCategory)
                        {
                            bg.image.color = Color.white;
                            icon.color = Color.white;
                        }
                        else
                        {
                            bg.image.color = disableColor;
                            icon.color = disableColor;
                        }                        
                    }
                    else
                    {
                        bg.image.color = disableColor;
                        icon.color = disableColor;
                    }
                }
                else
                {
                    // Without a target unit, every item is shown at full colour whatever the
                    // menu's category.
                    bg.image.color = Color.white;
                    icon.color = Color.white;
                }


            }
        }
        else
        {
            // Empty slot: clear the texts and icon so the previous item's details do not remain.
            upgradeText.text = string.Empty;
            quantityText.text = string.Empty;
            infoText.gameObject.SetActive(false);
            icon.sprite = null;
            icon.gameObject.SetActive(false);
        }
    }


    public void OnItemClicked()
    {
        // Passes this slot to the subscribers; nothing happens when none is registered.
        OnItemClickTriggered?.Invoke(this);
    }
}
