/*
 * Hero detail panel. Activate reads the selected player's save for the unit and fills in level,
 * experience, stars, class and personality. It then builds requirement rows for leveling an owned
 * hero or summoning an unowned one, and enables the action buttons only when every row is met. The
 * buttons open confirmation dialogs whose callbacks spend materials, change the saved character,
 * save, and call Activate again to redraw. curUnitData holds the unit between Activate and those
 * callbacks, and tutorial events advance along the way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaHeroSubMenuInfo : BelviriaSubMenu {
	public BelviriaHeroInfoMenu infoMenu;
	public TextMeshProUGUI levelText;
	public Image expBar;
	public TextMeshProUGUI charNameText;
	public Image[] stars;
	public TextMeshProUGUI expText;
	public TextMeshProUGUI classText;
	public Image classIcon;

	public TextMeshProUGUI personalityText;
	public TextMeshProUGUI combatPowerText;

	public Button levelUpBtn;
	public Button promoteBtn;

	SOUnitData curUnitData;
	public Transform regularInfoTF;
	public Transform craftInfoTF;
	public BelviriaCraftReqItem craftItemRoot;
	public Transform lootsTF;
	public Transform levelUpReqsTF;
	public Button craftBtn;

	/// <summary>
	/// Holds the rows created by the last Activate; they are destroyed and refilled on each call.
	/// </summary>
	List<BelviriaCraftReqItem> craftReqItems = new List<BelviriaCraftReqItem> ();

	public override void Activate ( SOUnitData data ) {
		base.Activate ( data );
        curUnitData = data;
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter savDat = playerData.GetCharacterData( data.id );

		// The level cap is 20 per star; for example, 3 stars allow level 60.
		int maxLevel = savDat.star * 20;
		int currentXP = savDat.exp;
		// The bar shows progress toward the experience requirement for the next level.
		int maxXP = BelviriaGameData.GetEXPToLevel ( savDat.level + 1 );
		expBar.fillAmount = ( float )currentXP / ( float )maxXP;
		// At level 100 the bar is forced full and the displayed requirement becomes 0.
		if ( savDat.level == 100 ) {
			currentXP = 0;
			maxXP = 0;
			expBar.fillAmount = 1f;
		}
		charNameText.text = HinolanguageMgr.core.GetTranslateFromID(data.id, "UNIT");
		int starCount = stars.Length;
		for ( int i = 0; i < starCount; i++ ) {
			if ( i + 1 <= savDat.star ) {
				stars[ i ].sprite = BelviriaMenuReferences.core.star_enable;
			} else {
				stars[ i ].sprite = BelviriaMenuReferences.core.star_disable;
			}
		}

		string levelString = HinolanguageMgr.core.GetTranslateFromID( "level", "GLOBAL" ) + " " + savDat.level + "/" + maxLevel;
		levelText.text = levelString;
		string expString = HinolanguageMgr.core.GetTranslateFromID( "exp", "GLOBAL" ) + " " + savDat.exp + "/" + maxXP;
		expText.text = expString;
		classText.text = HinolanguageMgr.core.GetTranslateFromID( data.job.id.ToString(), "CLASSES" );
		classIcon.sprite = data.job.icon;
		personalityText.text = data.unitStory;

		
		int attCount = data.baseAttributes.Length;
		int totalPower = 0;
		for ( int i = 0; i < attCount; i++ ) {
            totalPower += (savDat.GetAttributeValue(i) + savDat.GetEquipmentsAttributeValue(i));
		}
		// combatPowerText is filled with the personality label and the unit's translated
		// personality.
		combatPowerText.text = HinolanguageMgr.core.GetTranslateFromID( "personality", "GLOBAL" ) + " : " + HinolanguageMgr.core.GetTranslateFromID( data.personality.ToString(), "PERSONALITY" );
		//process level up
		if ( savDat.level < maxLevel ) {
			// Below the cap the level-up button shows. At the cap the promote button replaces it,
			// usable only under 5 stars, until the requirement check below sets its state again.
			levelUpBtn.gameObject.SetActive ( true );
			promoteBtn.gameObject.SetActive ( false );
		} else {
			levelUpBtn.gameObject.SetActive ( false );
			promoteBtn.gameObject.SetActive ( true );
			promoteBtn.interactable = ( savDat.star < 5 );
		}

		// Destroying the old rows first keeps repeated activations from stacking duplicate rows.
		while ( craftReqItems.Count > 0 ) {
			Destroy ( craftReqItems[ 0 ].gameObject );
			craftReqItems.RemoveAt ( 0 );
		}

		// Owned heroes list level-up requirements under levelUpReqsTF; unowned heroes list craft
		// fragments under lootsTF instead.
		if ( savDat.owned ) {
			regularInfoTF.gameObject.SetActive ( true );
			craftInfoTF.gameObject.SetActive ( false );
			if ( curUnitData.levelUpRequirementData != null ) {
				int levelUpReqsCount = curUnitData.levelUpRequirementData.Length;
				bool imFilled = true;
				BelviriaSavePlayer playerDataz = BelviriaUserData.GetSelectedPlayerData ();
				for ( int i = 0; i < levelUpReqsCount; i++ ) {
					SOItemData item = curUnitData.levelUpRequirementData[ i ].item;
					// Empty requirement entries get no row and do not block the button.
					if ( item != null ) {
						BelviriaCraftReqItem itemReq = Instantiate ( craftItemRoot ) as BelviriaCraftReqItem;
						itemReq.transform.SetParent ( levelUpReqsTF, false );

						itemReq.item.sprite = item.icon;
						itemReq.item.SetNativeSize ();
						itemReq.name = "req_" + item.id;
						itemReq.itemName.text = item.itemName;
						int itemQuant = playerDataz.GetSavedItemQuantity ( item.id );
						int itemReqQuant = curUnitData.levelUpRequirementData[ i ].quantity;
						itemReq.diamondPrice = item.diamondPrice;
						if ( itemQuant < itemReqQuant ) {
							itemReq.itemReqStatus.text = "<color=#FF0000FF>" + itemQuant + "</color>/" + itemReqQuant;
						} else {
							itemReq.itemReqStatus.text = "<color=#00FF00FF>" + itemQuant + "</color>/" + itemReqQuant;
						}
						itemReq.buyBtnText.text = itemReq.diamondPrice.ToString ();
						// The fill is owned over needed, capped at 1; for example, 8 owned of 5
						// needed gives 1.6, which is drawn as full.
						float qBarValue = ( float )itemQuant / ( float )itemReqQuant;
						if ( qBarValue > 1f ) {
							qBarValue = 1f;
						}
						itemReq.quantBar.fillAmount = qBarValue;
						itemReq.itemData = item;
						craftReqItems.Add ( itemReq );
						// Any unmet row clears imFilled and offers a diamond purchase instead of
						// the check mark.
						if ( itemQuant < itemReqQuant ) {
							imFilled = false;
							itemReq.checkImg.gameObject.SetActive ( false );
							itemReq.buyBtn.gameObject.SetActive ( true );
						} else {
							itemReq.checkImg.gameObject.SetActive ( true );
							itemReq.buyBtn.gameObject.SetActive ( false );
						}
					}
				}
				// This runs after the cap check above, so both buttons end up usable exactly when
				// every listed requirement is met. Without requirement data, both are disabled.
				promoteBtn.interactable = levelUpBtn.interactable = imFilled;
			} else {
				promoteBtn.interactable = levelUpBtn.interactable = false;
			}
		} else {
			regularInfoTF.gameObject.SetActive ( false );
			craftInfoTF.gameObject.SetActive ( true );
			if ( curUnitData.craftFragmentData != null ) {
				int craftReqsCount = curUnitData.craftFragmentData.Length;
				bool imFilled = true;
				BelviriaSavePlayer playerDataz = BelviriaUserData.GetSelectedPlayerData ();
				for ( int i = 0; i < craftReqsCount; i++ ) {
					SOItemData item = curUnitData.craftFragmentData[ i ].item;
					if ( item != null ) {
						BelviriaCraftReqItem itemReq = Instantiate ( craftItemRoot ) as BelviriaCraftReqItem;
						itemReq.transform.SetParent ( lootsTF, false );

						itemReq.item.sprite = item.icon;
						itemReq.item.SetNativeSize ();
						itemReq.itemName.text = item.itemName;
						int itemQuant = playerDataz.GetSavedItemQuantity ( item.id );
						int itemReqQuant = curUnitData.craftFragmentData[ i ].quantity;
						itemReq.diamondPrice = item.diamondPrice;
						if ( itemQuant < itemReqQuant ) {
							itemReq.itemReqStatus.text = "<color=#FF0000FF>" + itemQuant + "</color>/" + itemReqQuant;
						} else {
							itemReq.itemReqStatus.text = "<color=#00FF00FF>" + itemQuant + "</color>/" + itemReqQuant;
						}
						itemReq.buyBtnText.text = itemReq.diamondPrice.ToString ();
						float qBarValue = ( float )itemQuant / ( float )itemReqQuant;
						if ( qBarValue > 1f ) {
							qBarValue = 1f;
						}
						itemReq.quantBar.fillAmount = qBarValue;
						itemReq.itemData = item;
						craftReqItems.Add ( itemReq );

						if ( itemQuant < itemReqQuant ) {
							imFilled = false;
							itemReq.checkImg.gameObject.SetActive ( false );
							itemReq.buyBtn.gameObject.SetActive ( true );
						} else {
							itemReq.checkImg.gameObject.SetActive ( true );
							itemReq.buyBtn.gameObject.SetActive ( false );
						}
					}
				}
				// Summoning is allowed only when every fragment row is met, and never when there
				// is no fragment data.
				craftBtn.interactable = imFilled;
			} else {
				craftBtn.interactable = false;
			}
		}
		//this is part of the tutorial
		if( BelviriaMenuEvents.core.IsEventCompleted( "Tutorial17" ) ) {
			// Each check advances the tutorial to its next step once the previous step is
			// completed.
			BelviriaMenuEvents.core.ExecuteEvent ( "Tutorial18" );
		}

		if( BelviriaMenuEvents.core.IsEventCompleted( "Tutorial22" ) ) {
			BelviriaMenuEvents.core.ExecuteEvent ( "Tutorial23" );
		}
	}

	public void OnCraftUnitTriggered () {
		// ExecuteSummoningUnit is handed to the dialog as a callback, so nothing is spent until
		// the dialog runs it.
		BelviriaDialogController.core.AddDialog ( 2, string.Empty, "Summon this Hero?",
			2, ExecuteSummoningUnit, null,
			"Ok", "Cancel" );
		// The sound plays only when the resource singleton exists.
		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	void ExecuteSummoningUnit () {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		// The character is created and saved before the fragments are consumed, and the item store
		// is saved once after the loop.
		playerData.GetNewCharacter ( curUnitData.id );
		playerData.SaveCharacter ( curUnitData.id );
        
		int materialCount = curUnitData.craftFragmentData.Length;
		for ( int i = 0; i < materialCount; i++ ) {
			BelviriaMaterialData materialData = curUnitData.craftFragmentData[ i ];
			playerData.UseItemData ( materialData.item.id, materialData.quantity );	
		}
		playerData.SaveAllItems ();
		// Lets the owning info menu react to the new hero; each of the three summon achievements
		// then gains 1.
		infoMenu.SummoningUnit ();

		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlaySelectSFX ();
		}

        BelviriaServiceCenter.core.IncrementAchievement ( "ACHIEVEMENT_ID_SUMMON_1", 1 );
        BelviriaServiceCenter.core.IncrementAchievement( "ACHIEVEMENT_ID_SUMMON_2", 1 );
        BelviriaServiceCenter.core.IncrementAchievement( "ACHIEVEMENT_ID_SUMMON_3", 1 );
	}

	public void OnLevelUpBtnTriggered () {
		BelviriaDialogController.core.AddDialog ( 2, string.Empty, "Level Up this Character?", 
			2, ProcessLevelUp, null,
			"Ok", "Cancel" );

		////this is part of the tut
		if( BelviriaMenuEvents.core.IsEventCompleted( "Tutorial18" ) ) {
			// Clicking level up advances the tutorial to step 19 once step 18 is completed.
			BelviriaMenuEvents.core.ExecuteEvent ( "Tutorial19" );
		}
		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}


	void ProcessLevelUp () {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter savDat = playerData.GetCharacterData( curUnitData.id );

		int reqLength = curUnitData.levelUpRequirementData.Length;
		// Every listed material is spent first; the level then rises by one only while it is below
		// the star cap.
		for ( int i = 0; i < reqLength; i++ ) {
			BelviriaMaterialData matData = curUnitData.levelUpRequirementData[ i ];
			playerData.UseItemData ( matData.item.id, matData.quantity );	
		}
		playerData.SaveAllItems ();

		int maxLevel = savDat.star * 20;
		if ( savDat.level < maxLevel ) {
			savDat.level++;
		}
		// Saves the character record and the player, then Activate rebuilds the panel and its rows
		// from the new state.
		playerData.SaveCharacter ( savDat.charID );
		playerData.Save ();
		Activate ( curUnitData );

		infoMenu.ShowLevelUpEffect ();

		if( BelviriaMenuEvents.core.IsEventCompleted( "Tutorial19" ) ) {
			BelviriaMenuEvents.core.ExecuteEvent ( "Tutorial19_2" );
		}
        // Analytics logging is skipped when that service is absent.
        if (BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.Log("LevelUpUnit_" + curUnitData.id, "Debug");
        }
        playerData.ProgressAchievement("acv_daily_upgrade", 1, 0);
        playerData.ProgressAchievement("acv_hero_level", 1, 0);
        // Reaching the cap counts toward the max achievement; for example, a 3-star hero going
        // from level 59 to 60.
        if (savDat.level == maxLevel) {
            playerData.ProgressAchievement("acv_hero_max", 1, 0);
        }
        // Only the exact levels 10 through 60, in steps of 10, reveal a milestone achievement.
        if (savDat.level == 10) {
            BelviriaServiceCenter.core.RevealAchievement("ACHIEVEMENT_ID_LEVEL_10");
        }
        else if (savDat.level == 20){
            BelviriaServiceCenter.core.RevealAchievement("ACHIEVEMENT_ID_LEVEL_20");
        }
        else if (savDat.level == 30)
        {
            BelviriaServiceCenter.core.RevealAchievement("ACHIEVEMENT_ID_LEVEL_30");
        }
        else if (savDat.level == 40)
        {
            BelviriaServiceCenter.core.RevealAchievement("ACHIEVEMENT_ID_LEVEL_40");
        }
        else if (savDat.level == 50)
        {
            BelviriaServiceCenter.core.RevealAchievement("ACHIEVEMENT_ID_LEVEL_50");
        }
        else if (savDat.level == 60) {
            BelviriaServiceCenter.core.RevealAchievement("ACHIEVEMENT_ID_LEVEL_60");
        }
	}

	public void OnPromoteBtnTriggered () {
		BelviriaDialogController.core.AddDialog ( 2, string.Empty, "Promote this Character?", 
			2, ProcessPromote, null,
			"Ok", "Cancel" );
		if ( BelviriaResource.core != null ) {
			BelviriaResource.core.PlaySelectSFX ();
		}
	}

	void ProcessPromote () {
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter savDat = playerData.GetCharacterData( curUnitData.id );
		int maxLevel = savDat.star * 20;
		// Promotion raises the star count by one and resets the level to 1; for example, 2 stars
		// at level 40 become 3 stars at level 1 with a cap of 60. At 5 stars nothing changes, but
		// the save, refresh and achievement progress still run.
		if ( savDat.star < 5 ) {
			savDat.level = 1;
			savDat.star++;
		}
		playerData.SaveCharacter ( savDat.charID );
		playerData.Save ();
		Activate ( curUnitData );
        playerData.ProgressAchievement("acv_hero_promote", 1, 0);
	}

	public override void Deactivate () {
		base.Deactivate ();
	}

}
