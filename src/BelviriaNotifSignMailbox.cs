/*
 * Badge for mail with unclaimed rewards; its visibility and count come from two separate player
 * queries, and Awake stores the latest instance in core for refreshes.
 */
using UnityEngine;

public class BelviriaNotifSignMailbox : BelviriaNotifSign {
    public TMPro.TextMeshProUGUI quantityText;
    public static BelviriaNotifSignMailbox core;
    private void Awake () {
        core = this;
    }
    public override void CheckNotification () {
        base.CheckNotification ();
        var player = BelviriaUserData.GetSelectedPlayerData ();
        target.gameObject.SetActive (player.IsAnyMailThatHasUnclaimedReward ());
        quantityText.text = player.TotalMailThatHasUnclaimedReward ().ToString ();
    }
}
