/*
 * Drives one rewarded-video task that is watched targetCompletion times, with a cooldown between
 * views and an optional daily reset. Initialize loads the player's saved record for id and
 * restores progress and flags. It then enables the watch button, shows the completed state, or
 * hands the remaining cooldown to watchDelayTimeSync, whose tick and finish callbacks update the
 * countdown text and reopen the button. ExecuteWatchVideo plays an ad; its completion callback
 * counts the view, saves, and calls Initialize again. Each state change is written back through
 * SaveAdvancedRewardedVideoAdsData followed by Save.
 */
using System;
public class BelviriaServiceVideoAdsAdvanced : UnityEngine.MonoBehaviour
{
	public string id;

	[UnityEngine.SerializeField]
	private int currentProgressCount;

	public float watchDelay;

	public bool loopDaily = false;

	public BelviriaTimeSync watchDelayTimeSync;

	public bool IsCompleted = false;
	public bool IsReadyToWatch = false;

	public int targetCompletion = 1;

	public UnityEngine.Color enableColor = UnityEngine.Color.white;
	public UnityEngine.Color disableColor = UnityEngine.Color.grey;

	[UnityEngine.Header("UI")]
	public UnityEngine.UI.Button watchButton;
	public UnityEngine.UI.Image iconImage;
	public TMPro.TextMeshProUGUI timeText;
	public TMPro.TextMeshProUGUI progressCountText;
	public UnityEngine.UI.Image progressBar;

	/// <summary>
	/// Set by Initialize and passed back into it after each view, so the reward callback survives
	/// the re-initialisation.
	/// </summary>
	private Action RewardVideoFinishCallback;

	public void Initialize(Action rewardVideoFinishCallback)
	{
		RewardVideoFinishCallback = rewardVideoFinishCallback;

		var playerData = BelviriaUserData.GetSelectedPlayerData();

		var data = playerData.GetAdvancedRewardedVideoData (id);

		if (data != null) {
			watchDelayTimeSync.DeInitialized ();
			
			currentProgressCount = data.progressCount;
			
			IsCompleted = data.IsCompleted;
			IsReadyToWatch = data.IsReadyToWatch;
			
			UpdateBarVisual ();

			if (loopDaily) {
				// The daily reset runs only when loopDaily is set and a stored date exists; 86400
				// seconds is one day, so a record dated 25 hours ago starts over at 0 progress and
				// ready to watch.
				if (!string.IsNullOrEmpty (data.dailyEncryptedDate)) {
					var time = BelviriaMath.GetTotalSecondsFromEncryptedDate (data.dailyEncryptedDate);
					if (time >= 86400f) {
						data.dailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime ();

						currentProgressCount = 0;
						IsCompleted = false;
						IsReadyToWatch = true;

						UpdateBarVisual ();
						EnableVideo ();

						playerData.SaveAdvancedRewardedVideoAdsData(id, watchDelay, currentProgressCount, IsCompleted, IsReadyToWatch);
						playerData.Save ();
					}
				}
			}
			
			// A completed task stays disabled with no countdown; with loopDaily, only the reset
			// above can reopen it.
			if (IsCompleted) {
				DisableVideo ();
				timeText.gameObject.SetActive (false);
				return;
			}
			
			if (IsReadyToWatch == false) {
				watchDelayTimeSync.Initialize (data.watchDelayElapsed, data.watchDelayEncryptedDate, false, null, DisableCallback, TickCallback, FinishCallback);
		
				// This is the remaining cooldown. At or below zero it has already run out, so the
				// state is settled here rather than by FinishCallback.
				var elapsed = watchDelayTimeSync.CalculateElapsedBasedOnLastTimeDate ();

				if (elapsed <= 0) {
					elapsed = 0;

					if (currentProgressCount >= targetCompletion) {
						IsCompleted = true;
						DisableVideo();
						timeText.gameObject.SetActive (false);
					} else {
						IsCompleted = false;
						IsReadyToWatch = true;
						EnableVideo();
					}

					watchDelayTimeSync.DeInitialized ();
				} else {
					DisableVideo();
				}
				
				timeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat (elapsed, true);

				// Saving
				playerData.SaveAdvancedRewardedVideoAdsData(id, elapsed, currentProgressCount, IsCompleted, IsReadyToWatch);
				playerData.Save ();
			} else {
				EnableVideo ();
			}
		} else {
			watchDelayTimeSync.DeInitialized ();

			currentProgressCount = 0;

			IsCompleted = false;
			IsReadyToWatch = true;

			UpdateBarVisual ();
			EnableVideo ();

			playerData.SaveAdvancedRewardedVideoAdsData(id, watchDelay, currentProgressCount, IsCompleted, IsReadyToWatch);
			playerData.Save ();
		}
	}

	public void DisableCallback()
	{
		var playerData = BelviriaUserData.GetSelectedPlayerData ();
		playerData.SaveAdvancedRewardedVideoAdsData(id, watchDelayTimeSync.timeElapsed, currentProgressCount, IsCompleted, IsReadyToWatch);
		playerData.Save ();

		watchDelayTimeSync.DeInitialized ();
	}

	public void TickCallback()
	{
		timeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(watchDelayTimeSync.timeElapsed, true);

		// Prevent this is empty
		if (watchDelayTimeSync.finishCallback == null)
			watchDelayTimeSync.finishCallback = FinishCallback;
	}

	public void FinishCallback()
	{
		// Cooldown over: reaching targetCompletion means done, otherwise the next view is
		// unlocked; the saved elapsed value is 0 so no cooldown remains.
		if (currentProgressCount >= targetCompletion) {
			IsCompleted = true;
			DisableVideo ();
			timeText.gameObject.SetActive (false);
		} else {
			IsCompleted = false;
			IsReadyToWatch = true;	
			EnableVideo ();
		}

		watchDelayTimeSync.DeInitialized ();
		
		// Saving
		var playerData = BelviriaUserData.GetSelectedPlayerData();
		timeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat (0, true);
		playerData.SaveAdvancedRewardedVideoAdsData(id, 0, currentProgressCount, IsCompleted, IsReadyToWatch);
		playerData.Save ();
	}

	public void ExecuteWatchVideo()
	{
		if (BelviriaServiceVideoAds.core != null) {
			if (BelviriaServiceVideoAds.core.IsVideoAvailable ("rewardedVideo"))
				BelviriaServiceVideoAds.core.PlayVideo (true, ExecuteWatchVideoFinished, String.Empty);
			else
				BelviriaDialogController.core.AddDialog (BelviriaDialogController.DialogType.OkCancel, String.Empty, "Rewarded Video is not Ready,\nPlease check your internet connection.", 
					BelviriaCommonValue.Dialog_System, null, null, "Ok","Cancel");
		}
	}

	public void ExecuteWatchVideoFinished(int val)
	{
		if (RewardVideoFinishCallback != null) {
			RewardVideoFinishCallback();
		}

		currentProgressCount ++;

		DisableVideo ();

		IsReadyToWatch = false;

		// Progress is clamped to targetCompletion; e.g. with a target of 3, the third view sets
		// 3/3 and IsCompleted, while the second leaves 2/3 with the button disabled.
		if (currentProgressCount >= targetCompletion) {
			currentProgressCount = targetCompletion;
			IsCompleted = true;
			timeText.gameObject.SetActive (false);
		} else {
			IsCompleted = false;
		}

		UpdateBarVisual ();
		
		// Saving
		var playerData = BelviriaUserData.GetSelectedPlayerData();
		// Saves the full watchDelay as the cooldown before Initialize reloads the record.
		playerData.SaveAdvancedRewardedVideoAdsData(id, watchDelay, currentProgressCount, IsCompleted, IsReadyToWatch);
		playerData.Save ();

		Initialize (RewardVideoFinishCallback);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();

		if (BelviriaServiceAnalytics.core != null) 
		{
			BelviriaServiceAnalytics.core.Log ("AdvanceRewardedVideo_Claim_" + id, "Reward");
		}
	}

	private void UpdateBarVisual()
	{
		progressCountText.text = currentProgressCount + "/" + targetCompletion;
		// Fill is the fraction of views done, e.g. 1 of 4 gives 0.25.
		progressBar.fillAmount = ((float)currentProgressCount / (float)targetCompletion);
	}

	private void EnableVideo()
	{
		// Enabled and disabled states also toggle the countdown text: hidden when watchable, shown
		// while cooling down.
		watchButton.interactable = true;
		iconImage.color = enableColor;
		timeText.gameObject.SetActive (false);
	}

	private void DisableVideo()
	{
		watchButton.interactable = false;
		iconImage.color = disableColor;
		timeText.gameObject.SetActive (true);
	}
}
