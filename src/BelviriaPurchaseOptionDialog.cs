/*
 * Offers two ways to pay with items. SetItem shows each option's icon and cost and enables a
 * button only when the player holds enough of that item. A button press passes its option to the
 * stored callback and closes the dialog.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaPurchaseOptionDialog : BelviriaCustomDialog {

    public BelviriaMaterialData item1;

    public BelviriaMaterialData item2;

    public Button buyBtn1;

    public Button buyBtn2;

    public Image buyBtnIcon1;

    public Image buyBtnIcon2;

    public TextMeshProUGUI buyBtnText1;

    public TextMeshProUGUI buyBtnText2;

    private Action<BelviriaMaterialData> buttonCallback;

    public void SetItem(BelviriaMaterialData item1, BelviriaMaterialData item2, Action<BelviriaMaterialData> callback)
    {
        BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
        this.item1 = item1;
        this.item2 = item2;
        buyBtnIcon1.sprite = item1.item.icon;
        buyBtnIcon1.SetNativeSize();
        buyBtnText1.text = item1.quantity.ToString();
        // The saved quantity is cast to int before comparing. A held amount of 4.9 against a cost
        // of 5 becomes 4 and disables the button.
        buyBtn1.interactable = ((int)selectedPlayerData.GetSavedItemQuantity(item1.item.id) >= item1.quantity);
        buyBtnIcon2.sprite = item2.item.icon;
        buyBtnIcon2.SetNativeSize();
        buyBtnText2.text = item2.quantity.ToString();
        buyBtn2.interactable = ((int)selectedPlayerData.GetSavedItemQuantity(item2.item.id) >= item2.quantity);
        // The callback must be set through SetItem before either button is pressed.
        buttonCallback = callback;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }

    public void OnBuyUsingItem1Triggered()
    {
        buttonCallback(item1);

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        // Calls the base Deactivate directly, so this class's override and its cancel sound are
        // skipped after a purchase.
        base.Deactivate();
    }

    public void OnBuyUsingItem2Triggered()
    {
        buttonCallback(item2);
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        base.Deactivate();
    }
}
