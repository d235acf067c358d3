/*
 * Badge that shows the count of completed achievements with unclaimed rewards and is hidden at
 * zero; Awake stores the latest instance in core so other code can refresh it.
 */
using UnityEngine;

public class BelviriaNotifSignAchievement : BelviriaNotifSign {
    public TMPro.TextMeshProUGUI quantityText;
    public static BelviriaNotifSignAchievement core;
    private void Awake () {
        core = this;
    }
    public override void CheckNotification () {
        base.CheckNotification ();
        var player = BelviriaUserData.GetSelectedPlayerData ();
        int quantity = player.TotalAchievementThatHasCompletedWithUnclaimedReward ();
        target.gameObject.SetActive (quantity > 0);
        quantityText.text = quantity.ToString ();
    }
}
