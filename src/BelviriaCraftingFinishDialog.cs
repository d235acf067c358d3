/*
 * Shows the result of a finished craft and fires a pooled particle effect each time it opens. The
 * select sound plays on close.
 */
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCraftingFinishDialog : BelviriaCustomDialog {

    public Transform craftingParticleParent;

    public Transform craftingParticle;

    public Image craftBG;

    public Image craftItemImg;

    public TextMeshProUGUI craftItemNameText;

    public TextMeshProUGUI craftItemQuantity;

    private SpawnPool uiPool;

    public override void Activate()
    {
        base.Activate();
        if (uiPool == null)
        {
            // The "UI" pool is looked up once and reused.
            uiPool = PoolManager.Pools["UI"];
        }
        Transform transform = uiPool.Spawn(craftingParticle);
        // Parenting without keeping world position places the particle at the anchor. Unparenting
        // while keeping world position then leaves it there, independent of the dialog.
        transform.SetParent(craftingParticleParent, false);
        transform.SetParent(null, true);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }
}
