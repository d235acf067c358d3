/*
 * Equipment follower for a torch. After the base update, it copies the sprite's sorting layer and
 * order to the fire particle renderer each frame, so the flame draws at the same depth.
 */
using Spine;
using Spine.Unity;

using UnityEngine;
public class BelviriaSpineBoneFollower_Torch : BelviriaSpineBoneFollower
{
    public ParticleSystem fire;

    public override void SetBoneData(Spine.Unity.SkeletonRenderer skeletonRenderer, string itemName, BelviriaEquipmentData eqData)
    {
        base.SetBoneData(skeletonRenderer, itemName, eqData);
    }

    protected override void Update()
    {
        base.Update();
        if (fire != null)
        {
            fire.GetComponent<Renderer>().sortingLayerName = spriteRenderer.sortingLayerName;
            fire.GetComponent<Renderer>().sortingOrder = spriteRenderer.sortingOrder;
        }
    }

}
