/*
 * One day's slot in the daily rewards panel. SetData fills the name, icon and quantity from a
 * reward entry. One of Obtained, Enabled, EnabledWithDelay or Disabled then sets the claimed,
 * claimable, waiting or locked look, taking background sprites from the shared
 * BelviriaGameDailyRewards instance. Each of these state methods sets the button, icon tint,
 * badge, lock and text together, then resizes the icon to its native size. A tooltip shows only
 * while the slot is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaDailyRewardsItem : MonoBehaviour {
    public Image bg;
    public Button claimBtn;
    public TMPro.TextMeshProUGUI claimText;
    public TMPro.TextMeshProUGUI nameText;
    public Image icon;
    public TMPro.TextMeshProUGUI dayInfo;
    public TMPro.TextMeshProUGUI valueInfo;
    public Image claimedIcon;
    public Transform lockTransform;
    public HGC.RewardType rewardType;
    public int rewardValue;
    public int indexInArray;
    public bool IsCompleted;
    public SODailyRewardData rewardData;
    public GameObject toolTip;
    public void SetData (SODailyRewardData rewardData) {
        this.rewardData = rewardData;
        rewardType = rewardData.rewardType;
        // The name is looked up in the translation table by the reward item's id, not taken from
        // the item's own name field.
        nameText.text = HinolanguageMgr.core.GetTranslateFromID (rewardData.itemReward.item.id, "ITEM", false);
        icon.sprite = rewardData.itemReward.item.icon;
        rewardValue = rewardData.itemReward.quantity;
        valueInfo.text = rewardValue.ToString ();
        this.icon.SetNativeSize ();
    }

    public void Obtained () {
        bg.sprite = BelviriaGameDailyRewards.core.bgClaimedSprite;
        claimBtn.image.sprite = BelviriaGameDailyRewards.core.textBoxNormalSprite;
        claimedIcon.gameObject.SetActive (true);
        claimBtn.interactable = false;
        this.icon.color = Color.white;
        claimText.text = "Claimed";
        lockTransform.gameObject.SetActive (false);
        this.icon.SetNativeSize ();
    }

    public void Enabled () {
        bg.sprite = BelviriaGameDailyRewards.core.bgEnabledSprite;
        claimedIcon.gameObject.SetActive (false);
        claimBtn.interactable = true;
        this.icon.color = Color.white;
        claimText.text = "Claim";
        lockTransform.gameObject.SetActive (false);
        this.icon.SetNativeSize ();
    }

    public void EnabledWithDelay () {
        bg.sprite = BelviriaGameDailyRewards.core.bgDisabledSprite;
        var player = BelviriaUserData.GetSelectedPlayerData ();
        claimedIcon.gameObject.SetActive (false);
        claimBtn.interactable = false;
        this.icon.color = Color.gray;
        // Time left is a day less two seconds (86,398 s) minus the seconds in the player's
        // next-reward time span; e.g. a span of 3,600 s leaves 82,798 s.
        var remainingTime = (((24f * 60f) * 60f)-2f) - (float)player.GetNextRewardTimeSpan().TotalSeconds;
        // A negative result, meaning a span over 86,398 s, falls back to the full 86,398 s.
        if (remainingTime < 0) {
            remainingTime = (((24f * 60f) * 60f)-2f);
        }

        this.claimText.text = BelviriaMath.GetSmartElapsedWithTimeFormat (remainingTime, true);
        lockTransform.gameObject.SetActive (false);
        this.icon.SetNativeSize ();
    }

    public void Disabled () {
        bg.sprite = BelviriaGameDailyRewards.core.bgDisabledSprite;
        claimedIcon.gameObject.SetActive (false);
        claimBtn.interactable = false;
        this.icon.color = Color.gray;
        lockTransform.gameObject.SetActive (true);
        // Locked slots show no claim text.
        claimText.text = string.Empty;
        this.icon.SetNativeSize ();
    }

    void OnEnable () {
        toolTip.SetActive (false);
    }
    void OnDisable () {
        toolTip.SetActive (false);
    }
    public void OnItemClicked () {
    }
    public void OnPointerDown () {
        toolTip.SetActive (true);
    }
    public void OnPointerUp () {
        toolTip.SetActive (false);
    }
}
