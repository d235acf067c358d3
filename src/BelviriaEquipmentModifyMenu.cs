/*
 * Shows one inventory item's details in an equipment panel. Activate takes the item's static data
 * and its saved copy, then fills the grade background, a grade-coloured name tag, the icon, an
 * upgrade suffix and a rich-text list of bonus attributes. Each bonus line is wrapped in a
 * TextMeshPro colour tag and worded by its addition type through the language manager. The
 * StringBuilder and the UI spawn pool are created on the first call and kept for later ones.
 */
using System.Text;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaEquipmentModifyMenu : BelviriaMenu
{
	public BelviriaInventoryItemInfoMenu inventoryInfoMenu;

	/// <summary>
	/// Per-copy state read by Activate: the upgrade level and the bonus list.
	/// </summary>
	public BelviriaSavePlayer.InventorySaveData selectedSavedItem;

	/// <summary>
	/// Shared definition read by Activate: grade, icon and display name.
	/// </summary>
	public SOItemData selectedItemData;

	public Image 		itemBG;
	public Image 		icon;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemAttributeDisplayText;
	public TextMeshProUGUI upgradeText;

	private SpawnPool uiPool;

	private StringBuilder attributeBuilder;

	public void Activate(GameObject lastActiveGO, SOItemData itemData, BelviriaSavePlayer.InventorySaveData itemSavData)
	{
		base.Activate(lastActiveGO, true);
		selectedItemData = itemData;
		selectedSavedItem = itemSavData;
		if (uiPool == null)
		{
			uiPool = PoolManager.Pools["UI"];
		}
		icon.gameObject.SetActive(true);
		// One grade lookup supplies both the background sprite and the colour of the name tag.
		SOGradeData data = SOGameDatabase.core.GetGradeData(itemData.grade);
		itemBG.sprite = data.icon;
		// Builds "<color=#hex>[grade]</color> name", with the grade label translated from the
		// GRADES table using the grade id.
		itemNameText.text = "<color=" + BelviriaMath.ColorToRGBHex(data.color) + ">[" + HinolanguageMgr.core.GetTranslateFromID(data.id.ToString(), "GRADES") + "]</color> " + itemData.itemName;
		icon.sprite = itemData.icon;
		icon.SetNativeSize();
		string empty = string.Empty;
		// A level of 0 or less leaves the label empty, and a level of 3 shows "+3".
		if (itemSavData.upgradeLevel > 0)
		{
			upgradeText.text = "+" + itemSavData.upgradeLevel;
		}
		else
		{
			upgradeText.text = empty;
		}
		if (attributeBuilder == null)
		{
			attributeBuilder = new StringBuilder();
		}
		attributeBuilder.Append("Default Value : XXX");
		attributeBuilder.Append("\nDefault Value 2 : XXX");
		int count = itemSavData.bonusData.Count;
		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				BelviriaAttributesBonusData bonus = itemSavData.bonusData[i];
				// The colour comes from the grade table by position, not from the bonus itself:
				// the first bonus uses allGradeData[1] and the second uses allGradeData[2], so the
				// table needs at least count + 1 entries.
				SOGradeData bonusGradeData = SOGameDatabase.core.allGradeData[i + 1];
				attributeBuilder.Append("\n");
				attributeBuilder.Append("<color=");
				attributeBuilder.Append(BelviriaMath.ColorToRGBHex(bonusGradeData.color));
				attributeBuilder.Append(">");
				// For a Flat bonus of 5 on an attribute, the line reads "+5 <attribute>".
				if (bonus.addType == HGC.AdditionalType.Flat)
				{
					attributeBuilder.Append("+");
					attributeBuilder.Append(bonus.value);
					attributeBuilder.Append(" ");
					attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID(bonus.attributes.ToString(), "ATTRIBUTES"));
				}
				else if (bonus.addType == HGC.AdditionalType.Percentage)
				{
					attributeBuilder.Append("+");
					attributeBuilder.Append(bonus.value).Append("%");
					attributeBuilder.Append(" ");
					attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID(bonus.attributes.ToString(), "ATTRIBUTES"));
				}
				else if (bonus.addType == HGC.AdditionalType.PercentageFrom)
				{
					attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID("increase", "INFO"));
					attributeBuilder.Append(" ");
					attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID(bonus.attributes.ToString(), "ATTRIBUTES"));
					attributeBuilder.Append(" ");
					attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID("by", "INFO"));
					attributeBuilder.Append(" ");
					attributeBuilder.Append(bonus.value).Append("%");
					attributeBuilder.Append(" ");
					attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID("of", "INFO"));
					attributeBuilder.Append(" ");
					attributeBuilder.Append(HinolanguageMgr.core.GetTranslateFromID(bonus.fromAttribute.ToString(), "ATTRIBUTES"));
				}
				// The closing tag is added for every bonus, even when no branch matched, so the
				// colour tags stay balanced.
				attributeBuilder.Append("</color>");
			}
		}
		itemAttributeDisplayText.text = attributeBuilder.ToString();
		// The builder is a field shared across calls, so it is cleared once its text is on the
		// label, before the next Activate appends to it.
		attributeBuilder.Clear(false);
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}
}
