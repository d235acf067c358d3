/*
 * Shows one owned hero in a scroller cell. SetData stores the row data, view and unit, then looks
 * up the selected player's save for that unit. If that save names a rebirth character, the display
 * uses that character's save and unit data instead. It then fills the translated name, class and
 * level text, the class color and icon, and the skin, and marks each star image enabled or
 * disabled by the saved star count. OnItemClicked passes the cell itself to whatever handler is
 * assigned to OnHeroClickTriggered.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using TMPro;

public class BelviriaMenuProfileOwnedHeroCellView : EnhancedScrollerCellView {
	public delegate void OnHeroClickTriggeredDelegate (BelviriaMenuProfileOwnedHeroCellView value);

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

	public BelviriaMenuProfileOwnedHeroCellView cellView;
	public BelviriaMenuProfileOwnedHeroCellViewData cellData;
	public SOUnitData itemData;
	public OnHeroClickTriggeredDelegate OnHeroClickTriggered;

	Vector2 originalCGAnchorPos;

	public void SetData (BelviriaMenuProfileOwnedHeroCellViewData _data, BelviriaMenuProfileOwnedHeroCellView _view, SOUnitData itemData) {
		// The character graphic's anchored position is captured only while the field is still
		// zero, so later calls keep the first value read.
		if (originalCGAnchorPos == Vector2.zero) {
			originalCGAnchorPos = characterGraphics.rectTransform.anchoredPosition;
		}

		this.cellData = _data;
		this.cellView = _view;
		this.itemData = itemData;

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaSaveCharacter charData = playerData.GetCharacterData (itemData.id);

		// "none" means no rebirth. Otherwise the rebirth character's save and unit replace the
		// ones passed in for display, while the itemData field keeps the unit that was passed in,
		// since it was assigned before this swap.
		if (charData.rebirthCharID != "none") {
			charData = playerData.GetCharacterData (charData.rebirthCharID);
			itemData = charData.unitData;
		}

		charNameText.text = HinolanguageMgr.core.GetTranslateFromID (itemData.id, "UNIT");
		classNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.job.id.ToString (),"CLASSES");
		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl","GLOBAL") + " " + charData.level;
		classImgColor.color = itemData.job.color;

		classIcon.sprite = itemData.job.icon;
		characterDisplay.SetSkin (itemData.id);	

		// Stars fill in order. With star = 3 and five images, indices 0 to 2 get star_enable and 3
		// to 4 get star_disable. A star count at or above the array length enables them all.
		for (int i = 0, length = stars.Length; i < length; i++) {
			if (i + 1 <= charData.star) {
				stars [i].sprite = BelviriaMenuReferences.core.star_enable;
			} else {
				stars [i].sprite = BelviriaMenuReferences.core.star_disable;
			}
		}
	}

	public void OnItemClicked () {
		if (OnHeroClickTriggered != null)
			OnHeroClickTriggered (this);
	}
}

/// <summary>
/// Row data holding the unit asset for one owned hero.
/// </summary>
public class BelviriaMenuProfileOwnedHeroCellViewData {
	public SOUnitData data;
}
