/*
 * Shows one rune slot of a hero, chosen by gradeTier. SetData reads the selected player's save for
 * the unit, shows the slotted rune's icon or a plus placeholder, then locks the slot when the hero
 * has fewer stars than the tier value. OnItemClicked passes this slot to OnItemClickedDelegate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroInfoRuneList : MonoBehaviour {

	public delegate void ItemClickedDelegate ( BelviriaHeroInfoRuneList value );
	public HGC.GradeTier gradeTier;
    public Image bg;
	public Image icon;
    public Image lockImg;
    public TextMeshProUGUI starQuantText;
    public Image plusIcon;
    public Color lockedIconColor = Color.white;

	public ItemClickedDelegate OnItemClickedDelegate;


	public void SetData( SOUnitData unitData ) {
		
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter savDat = playerData.GetCharacterData( unitData.id );
        int gradeTierInt = ( int )gradeTier;
        // Tier value 2 reads runes[0], tier 3 reads runes[1], and so on, so gradeTier must cast to
        // at least 2 and stay within the saved rune array.
        BelviriaSaveCharacter.Runes runeSavedData = savDat.runes[gradeTierInt - 2];

        if ( runeSavedData.data != null ) {
            icon.sprite = runeSavedData.data.icon;
            icon.SetNativeSize ();
            icon.gameObject.SetActive ( true );
            plusIcon.gameObject.SetActive ( false );
        } else {
            icon.sprite = null;
            icon.gameObject.SetActive ( false );
            plusIcon.gameObject.SetActive ( true );
        }
        
		starQuantText.text = ( ( int )gradeTier ).ToString ();
        // This runs after the rune branch, so a locked slot hides the plus icon even when empty;
        // for example, a 3-star hero sees the tier-4 slot locked.
        if ( savDat.star < ( int )gradeTier ) {
            bg.color = lockedIconColor;
            lockImg.gameObject.SetActive ( true );
            plusIcon.gameObject.SetActive ( false );
           
        } else {
            bg.color = Color.white;
            lockImg.gameObject.SetActive ( false );

        }
		
	}

	public void OnItemClicked () {
		if ( OnItemClickedDelegate != null ) {
			OnItemClickedDelegate( this );
		}
	}



}
