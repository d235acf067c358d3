/*
 * Queues plain text notifications and shows them one at a time on one shared item that slides from
 * hidePos to showPos, holds and fades out. TryProcessNextBroadcast starts the animation coroutine
 * only when nothing is playing. FinishProcessingBroadcast clears isProcessingBroadcast, hides the
 * item and starts the next queued text.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BelviriaNotificationBroadcastMgr : MonoBehaviour
{
    public static BelviriaNotificationBroadcastMgr core;
    public BelviriaNotificationBroadcastItem broadcastItem;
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
        public string text;

        public DataRequest(string text)
        {
            this.text = text;
        }
    }
    #endregion

    private void Awake()
    {
        core = this;
    }

    public void RequestBroadcast(string text)
    {
        Debug.Log("Requesting Notification Broadcast !");
        DataRequest request = new DataRequest(text);
        itemRequestQueue.Enqueue(request);

        TryProcessNextBroadcast();
    }

    private void TryProcessNextBroadcast()
    {
        // Only one broadcast plays at a time; a request arriving mid-animation waits in the queue
        // until FinishProcessingBroadcast runs.
        if (isProcessingBroadcast) return;
        if (itemRequestQueue.Count == 0) return;

        currentRequest = itemRequestQueue.Dequeue();
        isProcessingBroadcast = true;

        var rt = broadcastItem.GetComponent<RectTransform>();
        var cg = broadcastItem.GetComponent<CanvasGroup>();
        // Kills any tween left on the shared item before the new slide starts.
        rt.DOKill();
        cg.DOKill();

        StartCoroutine(AnimateCurrentBroadcast(currentRequest));

    }

    IEnumerator AnimateCurrentBroadcast(DataRequest currentRequest)
    {
        var rt = broadcastItem.GetComponent<RectTransform>();
        var cg = broadcastItem.GetComponent<CanvasGroup>();
        broadcastItem.labelText.text = currentRequest.text;

        broadcastItem.gameObject.SetActive(true);
        // Alpha is reset because the previous broadcast ended faded to 0.
        cg.alpha = 1;
        rt.anchoredPosition = hidePos;
        rt.DOAnchorPos(showPos, 0.5f);
        yield return new WaitForSeconds(2);
        cg.DOFade(0, 0.5f);
        // The 0.51 s wait lets the 0.5 s fade finish before the item is hidden, so each broadcast
        // lasts about 2.51 s.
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
