/*
 * Shows the coupon result text with an icon for its mode, sized to the sprite. CLAIMED and EXPIRED
 * have their own icons, and any other mode uses notFoundIcon. The coupon dialog is hidden while
 * this is open and shown again by Deactivate.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCouponNotifDialog : BelviriaCustomDialog
{
    public enum CouponMode
    {
        CLAIMED,
        EXPIRED,
        NOT_FOUND
    }

    public BelviriaCouponDialog couponDialog;
    public Sprite claimedIcon;
    public Sprite expiredIcon;
    public Sprite notFoundIcon;
    public Image icon;
    public Text couponText;

    private string currentEnteredCoupon;

    public void Activate(string text, CouponMode mode)
    {
        base.Activate();
        couponText.text = text;
        if (mode == CouponMode.CLAIMED)
        {
            icon.sprite = claimedIcon;
        }
        else if (mode == CouponMode.EXPIRED)
        {
            icon.sprite = expiredIcon;
        }
        else
        {
            icon.sprite = notFoundIcon;
        }
        // The icon is resized to the chosen sprite's native size, because the three sprites may
        // differ in size.
        icon.SetNativeSize();
        couponDialog.gameObject.SetActive(false);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        couponDialog.gameObject.SetActive(true);
    }
}
