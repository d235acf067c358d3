/*
 * Shows one hero entry in the rebirth list and forwards clicks on it. SetData fills the name,
 * class, level, class colour and icon, skin and stars from the static unit data and the player's
 * save for that unit. OnItemClicked calls whichever handler was assigned to OnHeroClickTriggered,
 * passing this entry.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BelviriaRebirthItem : MonoBehaviour {
    public Transform graphic;
    public Button bg;
    public BelviriaUnitUI characterDisplay;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI charNameText;
    public TextMeshProUGUI classNameText;
    public Image[] stars;
    public Image classImgColor;
    public Image classIcon;

    #region Save Variables
    public BelviriaRebirthCellView cellView;
    public BelviriaRebirthCellViewData cellData;
    public SOUnitData itemData;
    #endregion

    public delegate void OnHeroClickTriggeredDelegate(BelviriaRebirthItem value);
    public OnHeroClickTriggeredDelegate OnHeroClickTriggered;

    public void SetData(BelviriaRebirthCellViewData _data, BelviriaRebirthCellView _view, SOUnitData itemData) {
        this.cellData = _data;
        this.cellView = _view;
        this.itemData = itemData;

        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charSave = saveData.GetCharacterData(itemData.id);


        charNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.id, "UNIT", false);
        classNameText.text = HinolanguageMgr.core.GetTranslateFromID(itemData.job.id.ToString(), "CLASSES", false);
        levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + charSave.level;

        classImgColor.color = (itemData.job.color);
        classIcon.sprite = itemData.job.icon;
        this.characterDisplay.SetSkin(itemData.id);

        // A hero that advances from another is drawn darkened until that earlier hero is
        // discovered in the save.
        if (itemData.advancementFrom != null) {
            BelviriaSaveCharacter charOldSave = saveData.GetCharacterData(itemData.advancementFrom.id);

            characterDisplay.animator.color = !charOldSave.discovered ? new Color(0.1f, 0.1f, 0.1f, 1) : Color.white;
        }

        // Star s+1 is lit when it does not exceed the saved star count, so 3 stars with five
        // images light the first three.
        for (int s = 0, j = stars.Length; s < j; s++) {
            if (s + 1 <= charSave.star) {
                stars[s].sprite = BelviriaMenuReferences.core.star_enable;
            } else {
                stars[s].sprite = BelviriaMenuReferences.core.star_disable;
            }
        }
    }

    #region Info Popup Functions
    public void OnItemClicked() {
        // Does nothing when no handler is assigned.
        if (OnHeroClickTriggered != null) {
            OnHeroClickTriggered(this);
        }
    }
    #endregion

}
