/*
 * Wraps Unity Ads. PlayVideo shows the rewarded or the default zone when that zone is ready, and
 * only a finished rewarded show calls the stored callback with 0. Awake publishes the instance
 * through the static core and keeps it across scene loads. Inited is static, so the guard in Init
 * holds for every instance.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Advertisements;

public class BelviriaServiceVideoAds : MonoBehaviour {
	public const string DEFAULT_ZONE_ID = "video";
	public const string REWARDED_ZONE_ID = "rewardedVideo";
	public static BelviriaServiceVideoAds core = null;	
	public bool debugMode = false;
	private Action<int> playVideoCallback;
	static bool Inited;

	void Awake() {
		core = this;
		DontDestroyOnLoad (gameObject);
		Init ();
	}

	public void Init() {
		if (Inited)
			return;
		Inited = true;
	}

	public void SetAutoCaching(bool value){}
	public void SetupVideoOperation(){}

	/// <summary>
	/// Coroutine that saves timeScale and sets it to 0, yields once, then loops until
	/// Advertisement.isShowing is false before restoring the saved value. For example, 1.0 becomes
	/// 0 and then 1.0 again.
	/// </summary>
	public IEnumerator WaitForAds() {
		float currentTimeScale = Time.timeScale;
	    Time.timeScale = 0f;

    	yield return null;

    	while( Advertisement.isShowing ) {
	        yield return null;
    	}

	    Time.timeScale = currentTimeScale;
	}

	/// <summary>
	/// Only Finished invokes the callback, while Skipped and Failed just log. The callback is
	/// cleared in every case, so each result fires it at most once.
	/// </summary>
	void AddCallbackHandler(ShowResult result) {
	    switch(result) {
	        case ShowResult.Finished:
	            Debug.Log("Ads Finished! Rewarding Player");
	            if (playVideoCallback != null)
	                playVideoCallback(0);
	            break;
	        case ShowResult.Skipped:
	            Debug.Log("Ads Skipped");
	            break;
	        case ShowResult.Failed:
	            Debug.Log("Ads Failed");
	            break;
	    }
	    playVideoCallback = null;
	}

	public void StartVideoCaching() {
	}

    public void PlayVideo(bool incentive = true, Action<int> callback = null, string screenName = "") {
		// Only the rewarded branch passes these options, so the default show never reaches
		// AddCallbackHandler.
		var options = new ShowOptions { resultCallback = AddCallbackHandler };
		if (incentive) {
			if(IsVideoAvailable(REWARDED_ZONE_ID))
		        Advertisement.Show(REWARDED_ZONE_ID, options);
		} else {
			if(IsVideoAvailable())
				Advertisement.Show(DEFAULT_ZONE_ID);
		}
		// The callback is stored even when no zone was ready, and it stays until a later rewarded
		// result clears it.
		playVideoCallback = callback;
	}

	public void PlayVideoWithIntent(string screenName = "") {
	}

	public bool IsVideoAvailable() {
		return Advertisement.IsReady(DEFAULT_ZONE_ID);
	}

	public bool IsVideoAvailable(string zone) {
		// An empty zone falls back to the default zone, and null is not treated as empty, so it is
		// passed on unchanged.
		if (string.Equals(zone, string.Empty))
			return Advertisement.IsReady(DEFAULT_ZONE_ID);
		return Advertisement.IsReady(zone);
	}
}
