/*
 * Shows one hero slot of a team formation. For a character, SetData records it into the selected
 * player's formation data and shows its card, level, class, grade background and stars. For null,
 * it clears the display. Clicks pass this slot to OnItemSlotClickedDelegate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroSlotList : MonoBehaviour {

	public delegate void ItemSlotClickedDelegate ( BelviriaHeroSlotList value );
	public Button bg;
	public Image icon;
	public TextMeshProUGUI levelText;
	public Image plusIcon;
	public Image classIcon;

	public int slotIndex;

	public GameObject starsContainer;
	public Image[] stars;

    Vector2 originalIconAnchorPosition;

	public ItemSlotClickedDelegate OnItemSlotClickedDelegate;
	public BelviriaSaveCharacter savData;

    private void Awake()
    {
        // Kept as the base position, so each unit's iconDisplayOffset is added to the same
        // starting point instead of stacking over repeated calls.
        originalIconAnchorPosition = icon.rectTransform.anchoredPosition;
    }
    public void Selected ()
    {
        
    }
    public void Deselected()
    {
       
    }

    public void SetData ( BelviriaSaveCharacter savChar, int formationIndex ) {
		
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		savData = savChar;
		// A null character only clears the display; the formation's saved slot entry is left as it
		// was.
		if ( savData != null ) {
			BelviriaSavePlayer.HeroSlotSaveData heroSlot = playerData.heroSlotSaveData[ formationIndex ];
			// slotIndex picks the position inside the formation chosen by formationIndex, so it
			// must be a valid index into that formation's unit array.
			heroSlot.unit[ slotIndex ] = savData;
			icon.sprite = savData.unitData.cardSprite;
			icon.SetNativeSize ();
            icon.rectTransform.anchoredPosition = originalIconAnchorPosition + savData.unitData.iconDisplayOffset;
			icon.gameObject.SetActive ( true );
			levelText.text = HinolanguageMgr.core.GetTranslateFromID( "lvl", "GLOBAL" ) + " " + savData.level;
			classIcon.sprite = savData.unitData.job.icon;
			classIcon.SetNativeSize ();
			classIcon.gameObject.SetActive ( true );
			plusIcon.gameObject.SetActive ( false );

			starsContainer.SetActive ( true );
            // Grade backgrounds are indexed by star count minus one, so 1 star uses entry 0 and
            // star must be at least 1.
            bg.image.sprite = SOGameDatabase.core.allGradeData[savData.star - 1].icon;
			int starCount = stars.Length;
			for ( int i = 0; i < starCount; i++ ) {
				if ( i + 1 <= savData.star ) {
					stars[ i ].sprite = BelviriaMenuReferences.core.star_enable;
				} else {
					stars[ i ].sprite = BelviriaMenuReferences.core.star_disable;
				}
			}
		} else {
			levelText.text = string.Empty;
			icon.sprite = null;
			icon.gameObject.SetActive ( false );
			classIcon.sprite = null;
			classIcon.gameObject.SetActive ( false );
			bg.image.sprite = SOGameDatabase.core.GetGradeData(HGC.GradeTier.Common).icon;
			starsContainer.SetActive ( false );
		}

	}

	public void OnItemSlotClicked () {
		if ( OnItemSlotClickedDelegate != null ) {
			OnItemSlotClickedDelegate( this );
		}
	}

}
