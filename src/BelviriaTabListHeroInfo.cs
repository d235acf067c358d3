/*
 * A hero info tab that, unlike the other tab lists, also drives a sub-menu. Selected swaps in the
 * enabled sprite, activates the sub-menu with the given unit data and sets the height to 60.64;
 * Deselected swaps the sprite back, deactivates the sub-menu and sets the height to 53.2.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaTabListHeroInfo : MonoBehaviour {

    public Button button;
    public TMPro.TextMeshProUGUI tabText;
    public HGC.HeroMenuInfo category;
    public BelviriaSubMenu subMenu;
    public void Selected (SOUnitData data) {
        button.image.sprite = BelviriaMenuReferences.core.tab_enableSprite;
        subMenu.Activate (data);
        Vector2 v = button.GetComponent<RectTransform> ().sizeDelta;
        v.y = 60.64f;
        button.GetComponent<RectTransform> ().sizeDelta = v;
    }
    public void Deselected () {
        button.image.sprite = BelviriaMenuReferences.core.tab_disableSprite;
        subMenu.Deactivate ();
        Vector2 v = button.GetComponent<RectTransform> ().sizeDelta;
        v.y = 53.2f;
        button.GetComponent<RectTransform> ().sizeDelta = v;
    }

}
