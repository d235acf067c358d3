/*
 * Fills one achievement row from a shared achievement definition plus the selected player's saved
 * progress for it. SetData reads the save entry by the definition's id and uses its increment
 * level to pick the grade icon, the level's targets, the text placeholder values and the reward
 * list. It then shows either a progress bar or a claim button. Each SetData call creates reward
 * entries under rewardTransform and keeps them in itemRewardList, and RemoveAllItemRewardList
 * destroys them, so a recycled row needs that call before it is filled again. Claim clicks go out
 * through OnClaimItemTriggered with the cell itself.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using EnhancedUI.EnhancedScroller;
using TMPro;
using static HGC;

[System.Serializable]
public class BelviriaAchievementCellViewData
{
    public SOAchievementData data;
}

public class BelviriaAchievementCellView : EnhancedScrollerCellView
{
    public Transform graphic;
    public Image bg;
    public Image imgSlotBG;
    public Image img;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI progressText;
    public Transform rewardTransform;
    public Transform progressTransform;
    public Image progressImg;
    public Image progressBar;
    public Button claimButton;
    /// <summary>
    /// NonSerialized keeps Unity from saving this runtime reference with the prefab; it is set on
    /// every SetData.
    /// </summary>
    [System.NonSerializedAttribute]
    public BelviriaAchievementCellViewData cellData;
    /// <summary>
    /// Assigned by the scroll view while the row is visible and cleared when it hides.
    /// </summary>
    public OnClaimItemTriggeredDelegate OnClaimItemTriggered;
    BelviriaItemRewardList[] itemRewardList;
    private SpawnPool gamePool;
    public void SetData(BelviriaAchievementCellViewData _data)
    {
        if (gamePool == null)
            gamePool = PoolManager.Pools["Game"];

        cellData = _data;
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSavePlayer.AchievementSaveData savedAchievementData = player.GetAchievementSaveData(_data.data.id);
        // The tier is the save's incLevel plus one, capped at the number of grade entries; for
        // example incLevel 4 with 3 grades gives tier 3.
        int gradeTier = savedAchievementData.incLevel + 1;
        if (gradeTier > SOGameDatabase.core.allGradeData.Length)
            gradeTier = SOGameDatabase.core.allGradeData.Length;
        imgSlotBG.sprite = SOGameDatabase.core.GetGradeData((GradeTier)gradeTier).icon;
        img.sprite = _data.data.icon;
        nameText.text = _data.data.name;
        descText.text = _data.data.description;
        progressImg.sprite = _data.data.progressIcon;

        int currentCount = savedAchievementData.progress;
        int currentTarget = savedAchievementData.targetProgress;
        // All level-specific values come from incrementalData[incLevel], so incLevel must be a
        // valid index into that array.
        int targetCount = _data.data.incrementalData[savedAchievementData.incLevel].count;
        int targetTarget = _data.data.incrementalData[savedAchievementData.incLevel].target;

        // The Roman suffix starts from the second level; incLevel 1 appends " " plus the numeral
        // for 2.
        if(savedAchievementData.incLevel > 0 && _data.data.useAutomatedRomanNumber)
        {
            nameText.text += " " + BelviriaMath.GetRomanFromNumber(savedAchievementData.incLevel + 1);
        }

        // ByCount and ByCountAndTarget both show the count pair. The fill is a plain ratio, e.g. 3
        // of 10 gives 0.3. A mode outside these branches leaves the text and bar as they were.
        if(_data.data.targetDisplayMode == AchievementTargetDisplayMode.ByCount || _data.data.targetDisplayMode == AchievementTargetDisplayMode.ByCountAndTarget)
        {
            progressText.text = currentCount + "/" + targetCount;
            progressBar.fillAmount = (float)currentCount / (float)targetCount;
        }
        else if(_data.data.targetDisplayMode == AchievementTargetDisplayMode.ByTarget)
        {
            progressText.text = currentTarget + "/" + targetTarget;
            progressBar.fillAmount = (float)currentTarget / (float)targetTarget;
        }

        // Each token is replaced everywhere in the description with the matching value from the
        // current level, so the text can use any mix of them.
        if(descText.text.Contains("%count%"))
            descText.text = descText.text.Replace("%count%", _data.data.incrementalData[savedAchievementData.incLevel].count.ToString());
        if (descText.text.Contains("%target%"))
            descText.text = descText.text.Replace("%target%", _data.data.incrementalData[savedAchievementData.incLevel].target.ToString());
        if (descText.text.Contains("%int%"))
            descText.text = descText.text.Replace("%int%", _data.data.incrementalData[savedAchievementData.incLevel].intValue.ToString());
        if (descText.text.Contains("%string%"))
            descText.text = descText.text.Replace("%string%", _data.data.incrementalData[savedAchievementData.incLevel].stringValue + "");
        if (descText.text.Contains("%bool%"))
            descText.text = descText.text.Replace("%bool%", _data.data.incrementalData[savedAchievementData.incLevel].boolValue.ToString());
        if (descText.text.Contains("%float%"))
            descText.text = descText.text.Replace("%float%", _data.data.incrementalData[savedAchievementData.incLevel].floatValue.ToString());

        // && binds tighter than ||, so the row counts as complete when both count and target are
        // reached or when the save is flagged completed. For example, count 10/10 with target 2/5
        // and completed false stays in progress.
        if (currentTarget >= targetTarget && currentCount >= targetCount || savedAchievementData.completed)
        {

            progressTransform.gameObject.SetActive(false);
            claimButton.gameObject.SetActive(true);
            // An already claimed reward keeps the button visible but not clickable.
            if (savedAchievementData.rewardClaimed == true)
                claimButton.interactable = false;
            else
                claimButton.interactable = true;
        }
        else
        {
            progressTransform.gameObject.SetActive(true);
            claimButton.gameObject.SetActive(false);
        }
        // One reward entry is created for each itemRewards element of the current level.
        int itemRewardCount = _data.data.incrementalData[savedAchievementData.incLevel].itemRewards.Length;

        // The previous entries are removed only by RemoveAllItemRewardList, which the scroll view
        // calls when the cell hides.
        itemRewardList = new BelviriaItemRewardList[itemRewardCount];

        for (int i = 0; i < itemRewardCount; i++)
        {
            BelviriaItemRewardList itemReward = GameObject.Instantiate(BelviriaAchievementMenu.core.itemRewardListRoot);
            // Passing false keeps the prefab's local layout values instead of its world position.
            itemReward.transform.SetParent(rewardTransform, false);
            itemReward.SetData(_data.data.incrementalData[savedAchievementData.incLevel].itemRewards[i].item,
                _data.data.incrementalData[savedAchievementData.incLevel].itemRewards[i].quantity);
            itemRewardList[i] = itemReward;
        }
    }

    /// <summary>
    /// Destroys every spawned reward object and drops the array. A second call before the next
    /// SetData does nothing because the array is then null.
    /// </summary>
    public void RemoveAllItemRewardList()
    {
        if (itemRewardList != null)
        {
            for (int i = 0, max = itemRewardList.Length; i < max; i++)
            {
                Destroy(itemRewardList[i].gameObject);
                itemRewardList[i] = null;
            }
            itemRewardList = null;
        }
    }

    /// <summary>
    /// Sends the cell itself rather than its data, so the handler can reach both.
    /// </summary>
    public void OnClaimButtonClicked()
    {
        if (OnClaimItemTriggered != null)
        {
            OnClaimItemTriggered(this);
        }
    }

    public delegate void OnClaimItemTriggeredDelegate(BelviriaAchievementCellView value);
}
