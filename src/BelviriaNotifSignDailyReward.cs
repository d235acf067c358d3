/*
 * Badge for unclaimed daily rewards; its visibility and shown count come from two separate player
 * queries, and Awake stores the latest instance in core for refreshes.
 */
using UnityEngine;

public class BelviriaNotifSignDailyReward : BelviriaNotifSign {
    public static BelviriaNotifSignDailyReward core;
    public TMPro.TextMeshProUGUI quantityText;
    private void Awake () {
        core = this;
    }
    public override void CheckNotification () {
        base.CheckNotification ();
        var player = BelviriaUserData.GetSelectedPlayerData ();
        target.gameObject.SetActive (player.IsThereAnyUnclaimedRewards ());
        quantityText.text = player.TotalThereAnyUnclaimedRewards ().ToString ();
    }
}
