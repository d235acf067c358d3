/*
 * Fills one attribute row per base attribute of a hero with its translated name, stored score,
 * positive equipment bonus, a bar scaled to the attribute's maximum and its icon. Awake publishes
 * the instance in the static core so other code can call UpdateAttributesDisplay directly;
 * Activate calls it on entry.
 */
using UnityEngine;
using static HGC;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BelviriaHeroSubMenuStatus : BelviriaSubMenu {

	public BelviriaAttributeDisplay[] attDisplayes;

	public static BelviriaHeroSubMenuStatus core;

	void Awake()
	{
		core = this;
	}

	public override void Activate (SOUnitData data)
	{
		base.Activate (data);

		UpdateAttributesDisplay(data);
	}

	public void UpdateAttributesDisplay(SOUnitData data)
	{
		BelviriaSavePlayer userData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter savedHero = userData.GetCharacterData(data.id);
		
		// The loop count comes from data.baseAttributes, so attDisplayes needs at least that many
		// rows; index i selects both the stored score and the equipment bonus.
		int attDisplayLength = data.baseAttributes.Length;
		for (int i=0; i<attDisplayLength; i++) {
			attDisplayes[i].attribute = data.baseAttributes[i].attributes;
			int score = savedHero.GetAttributeValue(i);
			int addEqScore = savedHero.GetEquipmentsAttributeValue(i);
			
			attDisplayes[i].attLabel.text = HinolanguageMgr.core.GetTranslateFromID(data.baseAttributes[i].attributes.ToString(), "ATTRIBUTES");

			attDisplayes[i].attValue.text = score.ToString();
			
			// A zero or negative bonus clears the label instead of showing "+0".
			if(addEqScore > 0)
				attDisplayes[i].attAddValue.text = "+" +  addEqScore;
			else
				attDisplayes[i].attAddValue.text = string.Empty;
			
			SOAttributesData attributeData = SOGameDatabase.core.GetAttributeData(attDisplayes[i].attribute);
			// Without a database entry, the row's bar and icon keep whatever they showed before.
			if(attributeData != null)
			{
				// Float casts avoid integer division; e.g. score 30 with maxValue 120 gives 0.25,
				// and results outside 0..1 are clamped.
				float fillAmount = (float)score/(float)attributeData.maxValue;
				if(fillAmount > 1.0f)
					fillAmount = 1.0f;
				
				if(fillAmount < 0.0f)
					fillAmount = 0.0f;
				
				attDisplayes[i].attValBar.fillAmount = fillAmount;

				attDisplayes[i].icon.sprite = attributeData.icon;
			}
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
	}



}
