/*
 * Queues achievement announcements and shows them one at a time on a single shared item. The item
 * slides from hidePos to showPos, holds, then fades out. RequestBroadcast enqueues a request and
 * tries to start it. TryProcessNextBroadcast starts the animation coroutine only while
 * isProcessingBroadcast is false. FinishProcessingBroadcast clears that flag, hides the item and
 * pulls the next request, so requests play first in, first out.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BelviriaAchievementBroadcastMgr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances wake, the last one overwrites it.
    /// </summary>
    public static BelviriaAchievementBroadcastMgr core;
    public BelviriaAchievementBroadcastItem broadcastItem;
    private PathologicalGames.SpawnPool uiPool;
    public Vector2 hidePos;
    public Vector2 showPos;
    private DataRequest currentRequest;

    public bool isProcessingBroadcast;

    #region Pool Request
    [Header("Pool Request")]
    private Queue<DataRequest> itemRequestQueue = new Queue<DataRequest>();
    private struct DataRequest
    {
        public SOAchievementData acvData;
        /// <summary>
        /// Zero-based index into the achievement's incrementalData; the level number shown is one
        /// higher.
        /// </summary>
        public int incLevel;

        public DataRequest(SOAchievementData acvData, int incLevel = 1)
        {
            this.acvData = acvData;
            this.incLevel = incLevel;
        }
    }
    #endregion

    private void Awake()
    {
        core = this;
    }

    public void RequestBroadcast(SOAchievementData acvData, int incLevel = 1)
    {
        Debug.Log("Requesting Achievement Broadcast !");
        DataRequest request = new DataRequest(acvData, incLevel);
        itemRequestQueue.Enqueue(request);

        TryProcessNextBroadcast();
    }

    private void TryProcessNextBroadcast()
    {
        if (isProcessingBroadcast) return;
        if (itemRequestQueue.Count == 0) return;

        currentRequest = itemRequestQueue.Dequeue();
        isProcessingBroadcast = true;

        var rt = broadcastItem.GetComponent<RectTransform>();
        var cg = broadcastItem.GetComponent<CanvasGroup>();
        // Stops tweens still running on the shared item so an earlier slide or fade cannot fight
        // the new one.
        rt.DOKill();
        cg.DOKill();

        StartCoroutine(AnimateCurrentAchievement(currentRequest));

    }

    IEnumerator AnimateCurrentAchievement(DataRequest currentRequest)
    {
        SOAchievementData acvData = currentRequest.acvData;
        AchievementLevelData acvLevelData = acvData.incrementalData[currentRequest.incLevel];
        // For incLevel 1 the number passed is 2. The suffix is only appended when incLevel is
        // above 0, so index 0 shows the bare name.
        string acvRomanNumber = BelviriaMath.GetRomanFromNumber(currentRequest.incLevel + 1);

        var rt = broadcastItem.GetComponent<RectTransform>();
        var cg = broadcastItem.GetComponent<CanvasGroup>();
        broadcastItem.nameText.text = acvData.name;
        if (currentRequest.incLevel > 0 && acvData.useAutomatedRomanNumber)
            broadcastItem.nameText.text += " " + acvRomanNumber;

        broadcastItem.gameObject.SetActive(true);
        cg.alpha = 1;
        rt.anchoredPosition = hidePos;
        rt.DOAnchorPos(showPos, 0.5f);
        // The 0.5 s slide runs inside this 2 s hold, and the 0.5 s fade then gets 0.51 s. One
        // broadcast takes about 2.51 s before the next starts.
        yield return new WaitForSeconds(2);
        cg.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.51f);

        FinishProcessingBroadcast();
    }

    public void FinishProcessingBroadcast()
    {
        isProcessingBroadcast = false;
        broadcastItem.gameObject.SetActive(false);
        TryProcessNextBroadcast();
    }

}
