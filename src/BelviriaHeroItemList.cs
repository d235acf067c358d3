/*
 * Shows one equipment slot of a hero. SetData shows the inventory entry's icon, upgrade level and
 * grade background, or an empty Common slot with a plus icon. Selected and Deselected toggle the
 * slot's highlight, and a click passes this slot to OnItemClickedDelegate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroItemList : MonoBehaviour {

	public delegate void ItemClickedDelegate ( BelviriaHeroItemList value );

	public Button bg;
	public HGC.ItemCategory category;
	public HGC.ItemSubCategory subCategory;
    public HGC.EquipmentCategory equipmentCategory;
	public Image icon;
	public TextMeshProUGUI upgradeText;
	public Image plusIcon;

    /// <summary>
    /// Set only when the entry has item data, unlike the public savData, which takes any argument.
    /// </summary>
    private BelviriaSavePlayer.InventorySaveData item;
	public ItemClickedDelegate OnItemClickedDelegate;
	public BelviriaSavePlayer.InventorySaveData savData;
    public Image selectedImg;

    public void Selected ()
    {
        selectedImg.gameObject.SetActive(true);
    }
    public void Deselected()
    {
        selectedImg.gameObject.SetActive(false);
    }
    public void SetData ( SOUnitData unitData, BelviriaSavePlayer.InventorySaveData itemSavData ) {
		
		savData = itemSavData;
		if ( itemSavData != null ) {
			SOItemData itemData = itemSavData.item;
			// An entry without item data changes no visuals, so the slot keeps whatever it showed
			// before.
			if ( itemData != null ) {
				
				this.item = itemSavData;
				int gradeInt = ( int )itemData.grade;
				icon.sprite = itemData.icon;
				icon.SetNativeSize ();
				icon.gameObject.SetActive ( true );
				// An upgrade level of 3 shows "+3"; a level of 0 or below shows nothing.
				if ( itemSavData.upgradeLevel > 0 ) {
					upgradeText.text = "+" + itemSavData.upgradeLevel;
				} else {
					upgradeText.text = string.Empty;
				}
				plusIcon.gameObject.SetActive ( false );
				bg.image.sprite = SOGameDatabase.core.GetGradeData(itemData.grade).icon;
			}
		} else {
			upgradeText.text = string.Empty;
			bg.image.sprite = SOGameDatabase.core.GetGradeData(HGC.GradeTier.Common).icon;
			icon.sprite = null;
			icon.gameObject.SetActive ( false );
			plusIcon.gameObject.SetActive ( true );
		}

	}

	public void OnItemClicked () {
		if ( OnItemClickedDelegate != null ) {
			OnItemClickedDelegate( this );
		}
	}



}
