/*
 * Shows one of a hero's skills with its unlock state, level, description and upgrade cost, built
 * by SetData from the unit and skill definitions plus the selected player's save. Clicks and the
 * enhance button call the matching delegate with this row. A tooltip appears while the row is
 * pressed, but only when the hero's level is too low for the next upgrade.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroInfoSkillList : MonoBehaviour {

	public delegate void ItemClickedDelegate ( BelviriaHeroInfoSkillList value );
	public delegate void SkillEnhanceDelegate ( BelviriaHeroInfoSkillList value );

	public Button bg;
	public Image icon;
    public Image addIcon;
    public Image lockImg;
    public Transform starsTF;
	public TextMeshProUGUI starQuantText;
	public TextMeshProUGUI skillName;
	public TextMeshProUGUI skillDesc;

	public GameObject toolTip;

	public TextMeshProUGUI unlockedLevelText;
	public Button enhanceBtn;
	public TextMeshProUGUI enhanceBtnText;
	public Image enhanceReqImg;
	public TextMeshProUGUI enhanceReqQuantText;

	public SOUnitData unitData;
	public SOSkill2048Data skillData;
    public Color lockedIconColor = Color.white;
	public ItemClickedDelegate OnItemClickedDelegate;
	public SkillEnhanceDelegate OnSkillEnhanceDelegate;
	/// <summary>
	/// Set by SetData; it decides whether OnPointerDown may show the tooltip.
	/// </summary>
	bool IsShowingTooltip = false;

	public void SetData ( SOUnitData unitData, SOSkill2048Data skillData ) {
		this.gameObject.SetActive ( true );
        
		this.unitData = unitData;
		this.skillData = skillData;

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter savDat = playerData.GetCharacterData ( unitData.id );
		BelviriaSaveCharacter.Skills2048 skillSavedData = savDat.GetCharacterSkill2048Data ( skillData.id );

		icon.sprite = skillData.icon;
        if(skillData.additionalIcon != null)
        {
            addIcon.gameObject.SetActive(true);
            addIcon.sprite = skillData.additionalIcon;
            addIcon.SetNativeSize();
        }
        else
        {
            addIcon.gameObject.SetActive(false);
        }
		// The first unlock entry is compared with the hero's star count. With fewer stars, the
		// skill is tinted as locked and the needed stars are shown, and skillLevelText stays empty
		// so the name carries no level.
		int starsReq = skillData.levelToUnlock [0];
		string skillLevelText = string.Empty;
        if ( savDat.star < starsReq ) {
            icon.color = lockedIconColor;
            addIcon.color = lockedIconColor;
            lockImg.gameObject.SetActive(true);
            starsTF.gameObject.SetActive(true) ;
			starQuantText.text = starsReq.ToString ();
		} else {
            
			icon.color = Color.white;
            addIcon.color = Color.white;
            lockImg.gameObject.SetActive(false);
            starsTF.gameObject.SetActive(false);
			skillLevelText = "(" + HinolanguageMgr.core.GetTranslateFromID( "lvl", "GLOBAL" ) + " " + skillSavedData.level + ")";
		}
		enhanceReqQuantText.text = starsReq.ToString ();

		if (skillSavedData.level < skillData.maxLevel) {
            enhanceBtn.gameObject.SetActive(true);
		} else {
            enhanceBtn.gameObject.SetActive(false);
		}
		// The unlock entry at the current skill level is compared with the hero's level; for
		// example, skill level 2 reads levelToUnlock[2], and a hero below that level gets a
		// disabled enhance button and the tooltip.
		unlockedLevelText.text = "Unlocked at\nLevel " + skillData.levelToUnlock[skillSavedData.level];
		if (savDat.level < skillData.levelToUnlock [skillSavedData.level]) {
			enhanceBtn.interactable = false;
			IsShowingTooltip = true;
		} else {
			enhanceBtn.interactable = true;
			IsShowingTooltip = false;
		}

		enhanceReqImg.sprite = skillData.upgradeMaterial.item.icon;
		enhanceReqImg.SetNativeSize ();
		int itemQuant = playerData.GetSavedItemQuantity ( skillData.upgradeMaterial.item.id );
		int itemReq = skillData.upgradeMaterial.quantity;
		// The owned count is colored red below the requirement and green otherwise, through
		// TextMeshPro rich text; 3 owned of 5 needed shows a red 3 followed by /5.
		if ( itemQuant < itemReq ) {
			enhanceReqQuantText.text = "<color=#FF0000FF>" + itemQuant + "</color>/" + itemReq;
		} else {
			enhanceReqQuantText.text = "<color=#00FF00FF>" + itemQuant + "</color>/" + itemReq;
		}


		skillName.text = skillData.skillName + " " + skillLevelText;
		skillDesc.text = skillData.GetAutomatedDescription ( skillSavedData.level );

	}

	public void OnItemClicked () {
		if ( OnItemClickedDelegate != null ) {
			OnItemClickedDelegate( this );
		}
	}

	public void OnEhanceSkill () {
		if ( OnSkillEnhanceDelegate != null ) {
			OnSkillEnhanceDelegate( this );
		}
	}

	/// <summary>
	/// Hiding the tooltip on both enable and disable keeps it from staying open across
	/// reactivation.
	/// </summary>
	void OnEnable () {
		toolTip.SetActive ( false );
	}

	void OnDisable () {
		toolTip.SetActive ( false );
	}

	public void OnPointerDown () {
		if ( IsShowingTooltip ) {
			toolTip.SetActive ( true );
		}
	}

	/// <summary>
	/// Always hides the tooltip, whether or not the press showed it.
	/// </summary>
	public void OnPointerUp () {
		toolTip.SetActive ( false );
	}


}
