/*
 * Fills one hero card of the hero list from a unit definition and the selected player's save.
 * Card, assign and unassign button presses are forwarded to the matching delegate with this card.
 * The data, cell view and cell data are stored for the handlers to read.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroItem : MonoBehaviour {

	public delegate void OnHeroClickTriggeredDelegate ( BelviriaHeroItem value );
	public delegate void OnHeroAssignTriggeredDelegate ( BelviriaHeroItem value );
    public delegate void OnHeroUnAssignTriggeredDelegate(BelviriaHeroItem value);

	public Transform graphic;
	public Button bg;
	public Image characterGraphics;
    public BelviriaUnitUI characterDisplay;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI charNameText;
    public TextMeshProUGUI classNameText;
    public Image[] stars;
    public Image classImgColor;
    public Image classIcon;
    public Button assignBtn;
    public Button unassignBtn;
    public BelviriaHeroesCellView cellView;
    public BelviriaHeroesCellViewData cellData;
	public SOUnitData itemData;
	public OnHeroClickTriggeredDelegate OnHeroClickTriggered;
	public OnHeroAssignTriggeredDelegate OnHeroAssignTriggered;
    public OnHeroUnAssignTriggeredDelegate OnHeroUnassignTriggered;
    Vector2 originalCGAnchorPos;

	public void SetData ( BelviriaHeroesCellViewData _data, BelviriaHeroesCellView _view, SOUnitData itemData ) {

        // A zero position is treated as not yet captured, so the image's first anchored position
        // is recorded once and then kept.
        if (originalCGAnchorPos == Vector2.zero) {
            originalCGAnchorPos = characterGraphics.rectTransform.anchoredPosition;
        }

         cellData= _data;
         cellView = _view;
        this.itemData = itemData;
		graphic.name = "heroItem_"+itemData.id;
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter savDat = playerData.GetCharacterData ( itemData.id );
        // When the save names a rebirth character, the card shows that character's save and unit
        // data. The itemData field and the object name keep the unit passed in, because both were
        // set before the parameter is replaced.
        if (savDat.rebirthCharID != "none") {
            savDat = playerData.GetCharacterData(savDat.rebirthCharID);
            itemData = savDat.unitData;
        }
        charNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.id, "UNIT");
        classNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.job.id.ToString(), "CLASSES");
        levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL") + " " + savDat.level;
        classImgColor.color = itemData.job.color;
        classIcon.sprite = itemData.job.icon;

        characterDisplay.SetSkin(itemData.id);

        // Undiscovered heroes are drawn nearly black.
        characterDisplay.animator.color = savDat.discovered == false ? new Color(0.1f, 0.1f, 0.1f, 1f) : Color.white;
		int starCount = stars.Length;
		// Star images up to the saved star count get the enabled sprite; for example, 3 stars over
		// 5 images enable the first three.
		for ( int i = 0; i < starCount; i++ ) {
			if ( i + 1 <= savDat.star ) {
				stars[ i ].sprite = BelviriaMenuReferences.core.star_enable;
			} else {
				stars[ i ].sprite = BelviriaMenuReferences.core.star_disable;
			}
		}

	}

	public void OnItemClicked () {
		if ( OnHeroClickTriggered != null ) {
			OnHeroClickTriggered.Invoke( this );
		}
	}

	public void OnHeroAssign () {
		if ( OnHeroAssignTriggered != null ) {
			OnHeroAssignTriggered.Invoke( this );
		}
	}
    
	public void OnHeroUnassign () {
        if (OnHeroUnassignTriggered != null) {
            OnHeroUnassignTriggered (this);
        }
	}

}
