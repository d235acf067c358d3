/*
 * Shows one hero's skills in a fixed pool of rows. Each row's enhance button is enabled only when
 * the player holds enough of that skill's upgrade material, and confirming an enhancement spends
 * the material and raises the skill level. Activate stores the unit data and calls UpdateView. Row
 * callbacks record the row in curSelectedSkill, and OnEnhanceSkill opens a confirm dialog whose OK
 * runs ConfirmUpgrade, which reads that row and curUnitData. ConfirmUpgrade then saves, plays
 * feedback and calls UpdateView again so the buttons reflect the new balances.
 */
using UnityEngine;
using static HGC;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BelviriaHeroSubMenuSkill : BelviriaSubMenu {

	/// <summary>
	/// Fixed pool of rows: row i shows skill i, and rows past the hero's skill count stay hidden.
	/// </summary>
	public BelviriaHeroInfoSkillList[] skillList;

	/// <summary>
	/// Set by either row callback; ConfirmUpgrade reads it when the dialog's OK fires.
	/// </summary>
	private BelviriaHeroInfoSkillList curSelectedSkill;
	private SOUnitData curUnitData;

	public Transform upgradeParticle;
	public AudioClip upgradeSfx;

	public override void Activate (SOUnitData data)
	{
		base.Activate (data);

		// Hidden on entry so a particle left over from an earlier upgrade does not show on reopen.
		upgradeParticle.gameObject.SetActive(false);

		curUnitData = data;

		UpdateView ();
	}

	void UpdateView()
	{
		BelviriaSavePlayer userData = BelviriaUserData.GetSelectedPlayerData();

		int skillListLength = skillList.Length;
		for(int i =0; i < skillListLength; i++)
		{
			// Every row is hidden first, so rows used by a hero with more skills do not stay
			// visible for this one.
			skillList[i].gameObject.SetActive(false);
		}

		int skill2048Length = curUnitData.skill2048s.Length;
		if( skill2048Length > 0)
		{
			for( int i = 0; i < skill2048Length; i++)
			{
				// Needs skillList to have at least as many rows as curUnitData.skill2048s has
				// entries.
				skillList[i].SetData(curUnitData, curUnitData.skill2048s[i]);
				skillList[i].OnSkillEnhanceDelegate = OnEnhanceSkill;
				skillList[i].OnItemClickedDelegate = OnClickSkill;
				
				BelviriaMaterialData upgradeMaterial = skillList[i].skillData.upgradeMaterial;
				// Can only narrow the state SetData left: a disabled button stays disabled, and an
				// enabled one is turned off when the player can't pay, e.g. cost 500 golds with
				// 400 held gives false.
				if( skillList[i].enhanceBtn.interactable )
				{
					if( upgradeMaterial.item.subCategory == ItemSubCategory.Golds )
					{
						skillList[i].enhanceBtn.interactable = userData.golds >= upgradeMaterial.quantity;
					}
					else if( upgradeMaterial.item.subCategory == ItemSubCategory.Diamonds )
					{
						skillList[i].enhanceBtn.interactable = userData.diamonds >= upgradeMaterial.quantity;
					}
					else
					{
						// Any material other than golds or diamonds is counted from the saved item
						// stock by item id.
						skillList[i].enhanceBtn.interactable = userData.GetSavedItemQuantity(upgradeMaterial.item.id) >= upgradeMaterial.quantity;
					}
				}
			}
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
	}

	void OnEnhanceSkill( BelviriaHeroInfoSkillList skillList )
	{
		// Remembered before the dialog opens, because the dialog's OK callback takes no arguments.
		curSelectedSkill = skillList;

		BelviriaResource.core.PlaySelectSFX();

		string sDesc = "Enhance this skill?";

		// Add Message
		BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, "", sDesc, BelviriaDialog.TWO_BUTTON, ConfirmUpgrade, null, "Ok", "Cancel");

	}

	void OnClickSkill( BelviriaHeroInfoSkillList skillList )
	{
		curSelectedSkill = skillList;

		BelviriaResource.core.PlaySelectSFX();
	}

	void ConfirmUpgrade()
	{
		BelviriaSavePlayer userData = BelviriaUserData.GetSelectedPlayerData();

		
		BelviriaSaveCharacter savedHero = userData.GetCharacterData(curUnitData.id);
		
		BelviriaSaveCharacter.Skills2048 userSkill = savedHero.GetCharacterSkill2048Data(curSelectedSkill.skillData.id);
			

		BelviriaMaterialData upgradeMaterial = curSelectedSkill.skillData.upgradeMaterial;
		// Same three-way split on the material's subcategory as in UpdateView, so the currency
		// checked there is the one spent here.
		if( upgradeMaterial.item.subCategory == ItemSubCategory.Golds )
		{
			userData.golds -= upgradeMaterial.quantity;
		}
		else if( upgradeMaterial.item.subCategory == ItemSubCategory.Diamonds )
		{
			userData.diamonds -= upgradeMaterial.quantity;
		}
		else
		{
			userData.UseItemData(upgradeMaterial.item.id, upgradeMaterial.quantity);
			userData.SaveAllItems();
		}
		
		// Both balances are saved whichever one was spent.
		userData.SaveGold();
        userData.SaveDiamond();

		// Turned off and back on so the particle restarts at the new icon position.
		upgradeParticle.gameObject.SetActive(false);
		upgradeParticle.position = curSelectedSkill.icon.transform.position;
		upgradeParticle.gameObject.SetActive(true);

		// Raised before SaveCharacter and Save below, so the saved character carries the new
		// level.
		userSkill.level++;
		
		userData.SaveCharacter(savedHero.charID);
		userData.Save();
		
		BelviriaResource.core.PlaySE(upgradeSfx);
		
		// Re-checks every enhance button against the reduced balances.
		UpdateView();

		if(BelviriaMainController.core!=null)
			BelviriaMainController.core.RefreshPlayerInfo();

        userData.ProgressAchievement("acv_hero_skill", 1);

        // Equality checks, so each achievement is revealed on the upgrade that reaches exactly
        // level 5 or 10.
        if (userSkill.level == 5)
            BelviriaServiceCenter.core.RevealAchievement("YOUR_ACHIEVEMENT_ID_SKILL_LEVEL_5");
        else if (userSkill.level == 10)
            BelviriaServiceCenter.core.RevealAchievement("YOUR_ACHIEVEMENT_ID_SKILL_LEVEL_10");
	}

}
