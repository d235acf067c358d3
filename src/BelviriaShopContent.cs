/*
 * Tab content panel that is shown when selected and hidden when deselected, by toggling its
 * GameObject.
 */
using UnityEngine;

public class BelviriaShopContent : MonoBehaviour, BelviriaMenuList {
    public BelviriaShopContentItem[] items;

    public void Selected() {
        gameObject.SetActive(true);
    }

    public void Deselected() {
        gameObject.SetActive(false);
    }
}
