/*
 * Handles coupon entry. EnterCoupon reads the code, shows a waiting dialog and schedules
 * CouponFailed after a random delay of 1 to 3 seconds. GetCouponFromServerComplete turns an XML
 * reply into rewards or an error message. Every outcome clears the dialog stack and reports
 * through notifDialog. The entered code is kept in currentEnteredCoupon so that the reply handler
 * can record the claim.
 */
using TMPro;
using UnityEngine;

public class BelviriaCouponDialog : BelviriaCustomDialog
{
    public TMP_InputField inputField;

    /// <summary>
    /// Set in EnterCoupon and used as the suffix of the "CouponClaimed_" PlayerPrefs key.
    /// </summary>
    private string currentEnteredCoupon;

    public BelviriaCouponNotifDialog notifDialog;

    public override void Activate()
    {
        base.Activate();

    }

    public void EnterCoupon()
    {
        string userCouponCode = inputField.text;
        currentEnteredCoupon = userCouponCode;
        Debug.Log("Entering Coupon Code : " + userCouponCode);

        BelviriaDialogController.core.AddDialog(BelviriaDialog.WAIT, string.Empty, "Claiming Coupon...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
        // Invoke looks up the method by its name string, so renaming CouponFailed breaks this
        // call.
        Invoke("CouponFailed", Random.Range(1f, 3f));

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    private void CouponFailed()
    {
        // Removes the waiting dialog from EnterCoupon before the result is shown.
        BelviriaDialogController.core.RemoveAllDialog();
        BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, string.Empty, "Coupon Code Not Found!\nPlease try another one.", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    private void GetCouponFromServerComplete(BelviriaXML xmlDoc)
    {
        // Every path below starts with the waiting dialog cleared. A null document is reported as
        // a connection failure.
        BelviriaDialogController.core.RemoveAllDialog();
        if (xmlDoc != null)
        {
            // Only the first "Data" node is read. Its "error" attribute picks the outcome, and
            // "data" carries the rewards.
            BelviriaXMLNode dataNode = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
            if (dataNode != null)
            {
                string errorCode = dataNode.GetAttributes("error");
                if (errorCode == "0")
                {
                    string rewardData = dataNode.GetAttributes("data");
                    // The claim is recorded before the reward string is parsed, so a parse error
                    // still leaves the code marked as claimed.
                    PlayerPrefs.SetInt("CouponClaimed_" + currentEnteredCoupon, 1);
                    // Entries are comma-separated, in the fixed order gold, diamonds, item. Only
                    // the text after each colon is used. For example, "a:100,b:5,c:none" gives 100
                    // gold, 5 diamonds and no item.
                    string[] rewardEntries = rewardData.Split(',');
                    if (rewardEntries.Length > 0)
                    {
                        int gold = int.Parse(rewardEntries[0].Split(':')[1]);
                        int diamonds = int.Parse(rewardEntries[1].Split(':')[1]);
                        string itemGot = rewardEntries[2].Split(':')[1];
                        // The literal "none" counts the same as an empty item.
                        bool hasItem = !string.IsNullOrEmpty(itemGot) && itemGot != "none";

                        if (gold > 0 || diamonds > 0 || hasItem)
                        {
                            BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
                            // The gold and diamonds go to the balance, and a named item to the bag.
                            selectedPlayerData.golds = (float)selectedPlayerData.golds + gold;
                            selectedPlayerData.diamonds = (float)selectedPlayerData.diamonds + diamonds;
                            if (hasItem)
                            {
                                selectedPlayerData.SaveItem(selectedPlayerData.GetNewItemData(itemGot));
                            }
                            selectedPlayerData.SaveGold();
                            selectedPlayerData.SaveDiamond();
                            selectedPlayerData.SaveEnergy();
                            if (BelviriaResource.core != null)
                            {
                                BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);
                            }
                            // For 100 gold and 5 diamonds the message reads "100 Coins and 5
                            // Hints". An item name is added after " and " only if something comes
                            // before it; otherwise the name stands alone.
                            string changedData = string.Empty;
                            if (gold > 0 && diamonds > 0)
                            {
                                changedData = gold + " Coins and " + diamonds + " Hints";
                            }
                            else if (gold > 0 && diamonds == 0)
                            {
                                changedData = gold + " Coins";
                            }
                            else if (gold == 0 && diamonds > 0)
                            {
                                changedData = diamonds + " Hints";
                            }
                            if (hasItem)
                            {
                                changedData += (changedData.Length > 0 ? " and " : string.Empty) + SOGameDatabase.core.GetItemData(itemGot).itemName;
                            }
                            notifDialog.Activate("You got " + changedData + ".\nHave a nice day!", BelviriaCouponNotifDialog.CouponMode.CLAIMED);
                            selectedPlayerData.Save();
                        }
                        else
                        {
                            // A coupon that gives nothing is still claimed, and says so.
                            notifDialog.Activate("You have claimed the coupon code.", BelviriaCouponNotifDialog.CouponMode.CLAIMED);
                        }
                    }
                }
                else if (errorCode == "-2")
                {
                    // "-2" means expired. Any other nonzero code is shown as invalid.
                    notifDialog.Activate("Coupon code has expired.", BelviriaCouponNotifDialog.CouponMode.EXPIRED);
                }
                else
                {
                    notifDialog.Activate("Invalid coupon code!\nPlease check the coupon number again.", BelviriaCouponNotifDialog.CouponMode.NOT_FOUND);
                }
            }
        }
        else
        {
            notifDialog.Activate("Coupon code failed!\nPlease check your Internet Connection!", BelviriaCouponNotifDialog.CouponMode.NOT_FOUND);
        }

        // The select sound plays for every outcome, including failures.
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Clears any open dialogs and shows the claimed message without contacting anything.
    /// </summary>
    public void CouponAlreadyClaimed()
    {
        BelviriaDialogController.core.RemoveAllDialog();
        notifDialog.Activate("You have claimed the coupon code.", BelviriaCouponNotifDialog.CouponMode.CLAIMED);
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Closing plays the cancel sound rather than the select sound.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }
}
