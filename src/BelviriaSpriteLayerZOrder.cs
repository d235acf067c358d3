using UnityEngine;

/// <summary>
/// This script makes it easier to give objects Z ordering approaching orthographic cameras.
/// </summary>
public class BelviriaSpriteLayerZOrder : BelviriaMonoBehaviour
{
    /// <summary>
    /// Selects which renderer component on this GameObject receives the sorting order.
    /// </summary>
    public enum SpriteType
    {
        Default,
        EllipsolidParticle,
        Object3D,
        Trail,
        ShurickenParticle
    }
    /// <summary>
    /// Changing this at runtime has no effect until the computed order itself changes, because of
    /// the cache check below.
    /// </summary>
    public BelviriaSpriteLayerZOrder.SpriteType spriteType = BelviriaSpriteLayerZOrder.SpriteType.Default;

    /// <summary>
    /// If two objects are at the same z, this is used to force one above the other.
    /// </summary>
    public int orderOffset = 0;

    /// <summary>
    /// Cache of the last applied order, so renderers are only written when the value changes.
    /// </summary>
    private int lastSortingOrder = -1;

    /// <summary>
    /// LateUpdate runs after every Update, so the position already includes this frame's movement.
    /// </summary>
    private void LateUpdate()
    {
        // Smaller z gives a higher order and draws on top. The cast truncates toward zero, e.g. z
        // -5.7 with offset 2 gives 7. Any z between -1 and 1 gives the same order.
        Vector3 pos = transform.position;

        // Calculate a sorting order as an orthographic-origin with offset
        int sortingOrder = (int)-pos.z + orderOffset;

        if (sortingOrder == lastSortingOrder)
        {
            // Save time instead of modifying sorting order to same value
            return;
        }
        lastSortingOrder = sortingOrder;

        switch (spriteType)
        {
            case BelviriaSpriteLayerZOrder.SpriteType.Default:
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.sortingOrder = sortingOrder;
                }
                break;
            case BelviriaSpriteLayerZOrder.SpriteType.EllipsolidParticle:
                ParticleRenderer pr = GetComponent<ParticleRenderer>();
                if (pr != null)
                {
                    pr.sortingOrder = sortingOrder;
                }
                break;
            case BelviriaSpriteLayerZOrder.SpriteType.Object3D:
                MeshRenderer mr = GetComponent<MeshRenderer>();
                if (mr != null)
                {
                    mr.sortingOrder = sortingOrder;
                }
                break;
            case BelviriaSpriteLayerZOrder.SpriteType.Trail:
                break;
            case BelviriaSpriteLayerZOrder.SpriteType.ShurickenParticle:
                ParticleSystem ps = GetComponent<ParticleSystem>();
                ps.GetComponent<Renderer>().sortingOrder = sortingOrder;
                break;
            default:
                break;
        }     
    }
}
