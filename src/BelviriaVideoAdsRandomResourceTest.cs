/*
 * Test component that registers a completion callback with the video ads service each time it is
 * enabled, and logs the ad id when the callback runs.
 */
using UnityEngine;

public class BelviriaVideoAdsRandomResourceTest : MonoBehaviour
{
	public BelviriaServiceVideoAdsAdvanced advanceVideoAds;
	// Use this for initialization
	void OnEnable ()
	{
		advanceVideoAds.Initialize (VideoRewardFinish);	
	}
	
	private void VideoRewardFinish ()
	{
		Debug.Log ("Very Nice : " + advanceVideoAds.id);
	}
}
