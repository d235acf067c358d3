/*
 * A tab button that carries an achievement season value. Selected shows the shared enabled tab
 * sprite and sets the button height to 98.1; Deselected shows the disabled sprite and sets it to
 * 89. Only the height changes; the width is kept.
 */
using UnityEngine;
using UnityEngine.UI;
public class BelviriaTabListAchievement : MonoBehaviour, BelviriaMenuList {
    public Button button;
    public HGC.AchievementSeason achievementSeason;
    public virtual void Selected () {
        button.image.sprite = BelviriaMenuReferences.core.tab_enableSprite;
        Vector2 v = button.GetComponent<RectTransform> ().sizeDelta;
        v.y = 98.1f;
        button.GetComponent<RectTransform> ().sizeDelta = v;
    }
    public virtual void Deselected () {
        button.image.sprite = BelviriaMenuReferences.core.tab_disableSprite;
        Vector2 v2 = button.GetComponent<RectTransform> ().sizeDelta;
        v2.y = 89;
        button.GetComponent<RectTransform> ().sizeDelta = v2;
    }

}
