/*
 * Payout marker that follows a target. SetItemData stores the item and shows its icon sprite.
 */
using UnityEngine;

public class BelviriaBuildingPayoutInfo : MonoBehaviour
{
    public SOItemData itemData;

    public SpriteRenderer bgImage;

    public SpriteRenderer itemImage;

    public BelviriaObjectFollowTargetSimple followTarget;

    public void SetItemData(SOItemData itemData)
    {
        this.itemData = itemData;
        itemImage.sprite = itemData.icon;
    }
}
