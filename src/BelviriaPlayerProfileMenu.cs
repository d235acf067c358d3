/*
 * Fills the player profile screen from the selected player's save: level and experience bar,
 * character skin, progress counts for world "1", player name and the owned heroes list.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class BelviriaPlayerProfileMenu : BelviriaMenu {

    #region Hero Scrollview
    public BelviriaMenuProfileOwnedHeroScrollView ownedHeroScrollView;
    #endregion

    public Image levelBar;

    public TextMeshProUGUI levelText;
    public TextMeshProUGUI expText;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI totalCompletedLevelText;
    public TextMeshProUGUI furthestLevelText;
    public TextMeshProUGUI totalScoreText;
    public TextMeshProUGUI totalStarsText;

    public BelviriaUnitUI unitUI;

    #region VIP Declarations
    public GameObject vipCont;
    public Image vipBG;
    public TextMeshProUGUI vipText;
    #endregion

    public override void Init() {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO = null) {
        base.Activate(lastActiveGO);

        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();
        int finalCount = SOGameDatabase.core.villageData.upgradeData.Count;

        levelText.text = saveData.level.ToString();
        // The bar fills by current experience over the experience needed for the next level, for
        // example 150 of 300 gives 0.5; the int cast drops any fraction first.
        levelBar.fillAmount = (float)(int)saveData.exp / BelviriaGameData.GetEXPToLevelPlayer(saveData.level + 1);
        expText.text = "Exp : " + saveData.exp + "/" + BelviriaGameData.GetEXPToLevelPlayer(saveData.level + 1);

        unitUI.SetSkin(saveData.usedCharacterID);

        totalCompletedLevelText.text = saveData.GetTotalCompletedLevel().ToString();
        furthestLevelText.text = saveData.GetFurthesChapterLevelProgress();

        totalScoreText.text = saveData.GetTotalScoresInWorld("1").ToString();
        // Reformats the score text already set on the label.
        totalScoreText.ConvertToMoneyFormat();

        totalStarsText.text = saveData.GetTotalStarInWorld("1").ToString();

        // The name falls back from the saved name to the Google Play player's name, then to "No
        // Name" when neither exists.
        if (!string.IsNullOrEmpty(saveData.playerName)) {
            nameText.text = saveData.playerName;
        } else if (SA.Common.Pattern.Singleton<GooglePlayManager>.Instance != null) {
            if (SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player != null) {
                nameText.text = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.name;
            }

            else {
                nameText.text = "No Name";
            }
        } else {
            nameText.text = "No Name";
        }

        ownedHeroScrollView.LoadData();

        ownedHeroScrollView.NormalizePosition();
    }

    public override void Deactivate() {
        base.Deactivate();
    }

    /// <summary>
    /// Only plays the select sound; the clicked cell is not used.
    /// </summary>
    public void OnClickHeroItem(BelviriaMenuProfileOwnedHeroCellView cellView) {
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }
}
