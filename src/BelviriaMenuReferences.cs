/*
 * Scene-wide holder of shared tab, craft-item and star sprites, reachable through the static core
 * set in Awake.
 */
using UnityEngine;

public class BelviriaMenuReferences : MonoBehaviour
{
    public static BelviriaMenuReferences core;

    public Sprite tab_disableSprite;
    public Sprite tab_enableSprite;
    public Sprite innertab_disableSprite;
    public Sprite innertab_enableSprite;
    public Sprite craftItem_disableSprite;
    public Sprite craftItem_enableSprite;
    public Sprite star_enable;
    public Sprite star_disable;

    private void Awake()
    {
        core = this;
    }
}
