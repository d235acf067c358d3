/*
 * Attaches an equipment sprite to a bone of a Spine skeleton. SetBoneData picks the bone from the
 * item name, and Update mirrors the skeleton's flip and derives the sprite's sorting order from
 * depth.
 */
using Spine;
using Spine.Unity;

using UnityEngine;
public class BelviriaSpineBoneFollower : MonoBehaviour
{
    public BoneFollower boneFollower;
    public SpriteRenderer spriteRenderer;
    public Spine.Unity.SkeletonRenderer skeletonRenderer;
    public BelviriaEquipmentData eqData;

    protected int depthOffset = -1;

    void Awake()
    {
        boneFollower = GetComponent<BoneFollower>();
    }

    public virtual void SetBoneData(Spine.Unity.SkeletonRenderer skeletonRenderer, string itemName, BelviriaEquipmentData eqData)
    {
        this.skeletonRenderer = skeletonRenderer;

        boneFollower.SkeletonRenderer = skeletonRenderer;

        // Needs at least four '_'-separated parts and uses the second as the bone; e.g.
        // "sword_weaponLeft_g1_s2" maps to "weaponRight", while "helm_head_g1_s2" uses "head".
        // Shorter names leave the bone unchanged.
        var data = itemName.Split(new char[] { '_' });
        if (data.Length > 3)
        {
            var itemId = data[0];
            var itemType = data[1];
            var itemGroup = data[2];
            var skinId = data[3];

            if (itemType.Contains("weapon"))
            {
                itemType = "weaponRight";
            }

            boneFollower.boneName = itemType;
        }
        this.eqData = eqData;
        if (spriteRenderer != null)
        {
            spriteRenderer.transform.localScale = skeletonRenderer.transform.localScale;
        }
    }

    protected virtual void Update()
    {
        if (skeletonRenderer != null)
        {
            if (skeletonRenderer.skeleton.FlipX == true)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        if (spriteRenderer != null)
        {
            // Nearer objects sort higher: z = -4.3 gives CeilToInt(4.3) = 5, plus depthOffset -1,
            // so order 4.
            spriteRenderer.sortingOrder = Mathf.CeilToInt(-transform.position.z) + depthOffset;
        }
    }

}
