/*
 * Runs a seven-slot daily login reward dialog. When it opens, it advances the selected player's
 * attendance counter if a new day has come, then draws each slot as claimed, claimable, next-up or
 * locked. A claim goes through GetReward, or through DoubleRewardAccepted and a rewarded video,
 * and both paths end in ExecuteGetReward. That method mails the reward, marks the day claimed,
 * redraws and saves. selectedItem and bonusMultiplier carry the chosen slot and the 1× or 2×
 * factor between those calls.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class BelviriaGameDailyRewards : BelviriaCustomDialog
{
    public const int MAX_DAYS = 7;

    public BelviriaDailyRewardsItem[] rewardsItem;

    public Sprite bgClaimedSprite;

    public Sprite bgEnabledSprite;

    public Sprite bgDisabledSprite;

    public Sprite textBoxNormalSprite;

    public Sprite textBoxHighlightSprite;

    public TextMeshProUGUI dayDetailedInfoText;

    /// <summary>
    /// Slot being claimed. GetReward sets it, and DoubleRewardAccepted and ExecuteGetReward read
    /// it; ExecuteGetReward does no null check of its own.
    /// </summary>
    private BelviriaDailyRewardsItem selectedItem;

    /// <summary>
    /// Factor applied to the reward quantity. It is 2 only between DoubleRewardAccepted and the end
    /// of ExecuteGetReward, and 1 otherwise.
    /// </summary>
    private int bonusMultiplier = 1;

    public static BelviriaGameDailyRewards core;

    public BelviriaGameDailyRewards()
    {
        
    }

    private void Awake()
    {
        // Static handle other code uses to reach the dialog; the last instance to wake replaces
        // it.
        BelviriaGameDailyRewards.core = this;
    }

    [ContextMenu("Activate")]
    public override void Activate()
    {
        base.Activate();
        this.UpdateDisplay();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    private void UpdateDisplay()
    {
        var player = BelviriaUserData.GetSelectedPlayerData();
        if (player.IsNewDayDetected)
        {
            // Attendance advances unless a full week is reached with rewards still unclaimed,
            // which holds the player at day 7 until they collect. Example: daysAttended 7 with
            // every reward claimed wraps to 0, clears the week's rewards and becomes 1, while
            // daysAttended 3 simply becomes 4.
            if (player.daysAttended != MAX_DAYS || !player.IsThereAnyUnclaimedRewards())
            {
                if (player.daysAttended == MAX_DAYS)
                {
                    player.daysAttended = 0;
                    player.ResetAllDailyRewards();
                }

                player.daysAttended += 1;
                player.ReInitializeDailyRewardDates();
                player.SaveDailyRewards();
                player.Save();
            }
        }
        // Same advance rule, applied when the time until the next reward is at least one whole
        // day.
        if (player.GetNextRewardTimeSpan().Days >= 1)
        {
            if (player.daysAttended != MAX_DAYS || !player.IsThereAnyUnclaimedRewards())
            {
                if (player.daysAttended == MAX_DAYS)
                {
                    player.daysAttended = 0;
                    player.ResetAllDailyRewards();
                }

                player.daysAttended += 1;
                player.ReInitializeDailyRewardDates();
                player.SaveDailyRewards();
                player.Save();
            }
        }

        dayDetailedInfoText.text = "Days Attended : " + player.daysAttended + " Day(s)";

        // Slots before the current day and the current day itself show as claimed or still
        // claimable. The following day is armed with a delayed enable, and later days are locked.
        for (int i = 0; i < MAX_DAYS; i++)
        {
            int realDayAtIndex = i + 1;
            var rewardBtn = rewardsItem[i];
            var dailyRewardData = SOGameDatabase.core.GetDailyRewardData(realDayAtIndex);
            rewardBtn.indexInArray = i;
            rewardBtn.dayInfo.text = "Day " + realDayAtIndex;
            rewardBtn.SetData(dailyRewardData);

            if (i == player.daysAttended - 1)
            {
                if (player.dailyRewardData[i].claimed)
                    rewardBtn.Obtained();
                else
                    rewardBtn.Enabled();

                // Index of the day after the current one, wrapping 7 to slot 0. Example:
                // daysAttended 3 arms slot 3 as Day 4, and the i += 1 below skips that slot, so
                // slots 4 to 6 are disabled. At daysAttended 7, slot 0 is re-armed as Day 1 and
                // its earlier state is overwritten, unless unclaimed rewards remain.
                int indexDisabled = player.daysAttended;
                if (indexDisabled == MAX_DAYS)
                    indexDisabled = 0;

                if (indexDisabled == 0 && player.IsThereAnyUnclaimedRewards())
                    continue;

                rewardBtn = rewardsItem[indexDisabled];
                var dailyRewardDataNext = SOGameDatabase.core.GetDailyRewardData(indexDisabled + 1);
                rewardBtn.indexInArray = indexDisabled;
                rewardBtn.dayInfo.text = "Day " + (indexDisabled + 1);
                rewardBtn.SetData(dailyRewardDataNext);
                rewardBtn.EnabledWithDelay();
                i += 1;
            }
            else if (i < player.daysAttended - 1)
            {
                if (player.dailyRewardData[i].claimed)
                    rewardBtn.Obtained();
                else
                    rewardBtn.Enabled();
            }
            else
            {
                rewardBtn.Disabled();
            }
        }

        BelviriaNotifSignDailyReward.core.CheckNotification();
    }

    public void GetReward(BelviriaDailyRewardsItem item)
    {
        var player = BelviriaUserData.GetSelectedPlayerData();
        if (player == null)
            return;

        bonusMultiplier = 1;
        selectedItem = item;
        ExecuteGetReward(0);
    }

    public void DoubleRewardAccepted()
    {
        var player = BelviriaUserData.GetSelectedPlayerData();
        // Refuses when nothing is selected or the slot is already claimed, so one day cannot be
        // paid twice through the video path.
        if (player == null || selectedItem == null || player.dailyRewardData[selectedItem.indexInArray].claimed)
            return;

        bonusMultiplier = 2;

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("DailyReward_DoubleReward", "Reward");

        // ExecuteGetReward is passed as the video callback, so the doubled reward is granted only
        // when the ad service invokes it.
        BelviriaServiceVideoAds.core.PlayVideo(true, ExecuteGetReward, string.Empty);
    }

    public void ExecuteGetReward(int val)
    {
        var player = BelviriaUserData.GetSelectedPlayerData();
        selectedItem.Obtained();
        // The reward goes to the mailbox, not straight into the inventory, with its quantity
        // scaled by bonusMultiplier. Example: a quantity of 50 claimed through the video arrives
        // as 100.
        player.AddNewMailbox("mailbox" + BelviriaMath.GetUniqueRandomPrefix(), selectedItem.rewardData.itemReward.item,
            selectedItem.rewardData.itemReward.quantity * bonusMultiplier, HGC.RewardSource.Daily_Login, BelviriaMath.GetEncodedCurrentTime(), string.Empty);
        BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, string.Empty, "Your reward is already sent to your Mailbox!", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
        player.SaveAllMailBox();
        // The day is marked claimed before UpdateDisplay so the slot redraws as obtained; the
        // reward flags and the player are saved after that.
        player.dailyRewardData[selectedItem.indexInArray].claimed = true;
        this.UpdateDisplay();
        player.SaveDailyRewards();
        player.Save();
        bonusMultiplier = 1;
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("DailyReward_Claim", "Reward");
        BelviriaNotifSignDailyReward.core.CheckNotification();

        if (BelviriaNotifSignMailbox.core != null && BelviriaNotifSignMailbox.core != null)
        {
            BelviriaNotifSignMailbox.core.CheckNotification();
        }
    }

    public override void Deactivate()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
        base.Deactivate();
    }
}
