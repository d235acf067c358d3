/*
 * Fills a battle portrait card from a saved character: icon, level text, grade background, star
 * row, leader mark, and HP and mana bars shown full. Awake records the icon's starting anchor, so
 * each SetData applies the unit's display offset from that base instead of stacking offsets. A
 * null character blanks the card and shows the common-grade background.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaBattleUnitInfo : MonoBehaviour
{
	public Image slotBG;
	public Image icon;
	public TextMeshProUGUI levelText;
	public BelviriaSaveCharacter savData;

	public GameObject starsContainer;
	public Image[] stars;

	private Vector2 originalIconAnchorPosition;

	public Image hpBar;
	public Image manaBar;
	public TextMeshProUGUI hpValueText;
	public TextMeshProUGUI manaBarText;
	public Image leaderIcon;
	void Awake()
	{
		this.originalIconAnchorPosition = this.icon.rectTransform.anchoredPosition;
	}
	public void SetData(BelviriaSaveCharacter savChar)
	{
		var playerData = BelviriaUserData.GetSelectedPlayerData();
		this.savData = savChar;
		if (this.savData != null)
		{
			this.icon.sprite = this.savData.unitData.cardSprite;
			this.icon.SetNativeSize();
			this.icon.rectTransform.anchoredPosition = this.originalIconAnchorPosition + this.savData.unitData.iconDisplayOffset;
			this.icon.gameObject.SetActive(true);
			this.levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + this.savData.level;
			this.starsContainer.SetActive(true);

			int up = this.stars.Length;
			// The grade list is indexed from zero while star counts start at 1, so star must be at
			// least 1 and no larger than the list length.
			this.slotBG.sprite = SOGameDatabase.core.allGradeData[this.savData.star - 1].icon;			


			for (int i = 0; i < up; i++)
			{
				// With star 3 and five star images, the first three get the enabled sprite and the
				// last two the disabled one.
				if (i + 1 <= this.savData.star)
				{
					this.stars[i].sprite = BelviriaMenuReferences.core.star_enable;
				}
				else
				{
					this.stars[i].sprite = BelviriaMenuReferences.core.star_disable;
				}
			}

			int hp = this.savData.GetAttributeValue(HGC.UnitAttributes.HP);
			int mana = this.savData.GetAttributeValue(HGC.UnitAttributes.MANA);
			// The bars start full, because the current and maximum values are both the attribute
			// value.
			this.SetHP(hp, hp);
			this.SetMana(mana, mana);


			if (savChar.IsLeader)
			{
				this.leaderIcon.gameObject.SetActive(true);
			}
			else
			{
				this.leaderIcon.gameObject.SetActive(false);
			}

		}
		else
		{
			this.levelText.text = string.Empty;
			this.icon.sprite = null;
			this.icon.gameObject.SetActive(false);
			this.slotBG.sprite = SOGameDatabase.core.GetGradeData(HGC.GradeTier.Common).icon;			
			this.starsContainer.SetActive(false);			
		}
	}	

	public void SetHP(int val, int max)
	{
		this.hpValueText.text = val + "/" + max;
		// The fill is the ratio val/max; for example, 30 of 120 gives 0.25.
		this.hpBar.fillAmount = (float)val / (float)max;
	}

	public void SetMana(int val, int max)
	{
		this.manaBarText.text = val + "/" + max;
		this.manaBar.fillAmount = (float)val / (float)max;
	}

}
