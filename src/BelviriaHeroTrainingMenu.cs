using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Menu with no behaviour of its own beyond BelviriaMenu.
/// </summary>
public class BelviriaHeroTrainingMenu : BelviriaMenu
{
    public BelviriaHeroTrainingMenu()
    { 
    }

    public override void Activate(GameObject lastActiveGO, bool animate = true)
    {
        base.Activate(lastActiveGO, animate);
    }
}
