/*
 * Holds scene-wide references to unit sprites, building info assets, UI target transforms and
 * shared UI helpers. Other scripts reach them through a static instance that is set in Awake, so
 * reads must happen after this component has awoken. Sprite lookups scan the arrays by sprite
 * name.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class BelviriaGameResource : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awoken instance and stays null before any Awake runs.
    /// </summary>
    public static BelviriaGameResource core;

    public Sprite[] unitIconSprites;
    public Sprite[] unitIllustSprites;
    public BelviriaBuildingEditorInfo buildingEditorInfo;
    public BelviriaBuildingUpgradeInfo buildingUpgradeInfo;

    public SOItemData xpItem;

    public Transform goldTargetTransform;
    public Transform gemsTargetTransform;
    public Transform energyTargetTransform;
    public Transform inventoryTargetTransform;
    public Transform expTargetLeftTransform;
    public Transform expTargetRightTransform;
    public Transform objectToUIFinishParticle;

    public BelviriaBubbleDialog bubbleDialog;

    public BelviriaBuildingPayoutInfo buildingPayoutInfo;

    public BelviriaObjectToUISpawnerItem spawnerItemRoot;

    void Awake()
    {
        core = this;
    }

    public Sprite GetUnitIconSprite(string spriteID)
    {
        // Returns the first sprite whose name matches exactly, or null when none does.
        for (int i = 0, l = unitIconSprites.Length; i < l; i++)
            if (unitIconSprites[i].name == spriteID)
                return unitIconSprites[i];
        return null;
    }

    public Sprite GetUnitIllustSprite(string spriteID)
    {
        for (int i = 0, l = unitIllustSprites.Length; i < l; i++)
            if (unitIllustSprites[i].name == spriteID)
                return unitIllustSprites[i];
        return null;
    }


}
