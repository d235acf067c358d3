// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy API): no ad is shown; every placement is ready and every
// Show reports the ad watched to the end (ShowResult.Finished) on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isShowing => false;

        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId) => Show(placementId, null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ads: show " + placementId);
            var callback = showOptions?.resultCallback;
            if (callback != null) StandInAnswers.NextFrame(() => callback(ShowResult.Finished));
        }
    }
}
