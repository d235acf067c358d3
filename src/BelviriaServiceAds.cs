/*
 * Keeps the last awakened instance in the static core field so other code can reach it. Of its
 * public methods, only CacheIntersitial and CacheUnitAd do anything, and each writes one line to
 * the Unity log.
 */
using UnityEngine;

public class BelviriaServiceAds : MonoBehaviour
{
	public static BelviriaServiceAds core;

	bool enabled = false;
	bool receiveInterstitialCache = false;

    const string ADD_UNIT_ID = "YOUR_AD_UNIT_ID";
    const string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    bool adShowing = false;
    bool isIntersitialCaching;
    bool isUnitAdCaching;

    /// <summary>
    /// Assigning core in Awake makes it available before any Start runs; a second instance replaces
    /// the first.
    /// </summary>
    void Awake()
	{
		core = this;
	}

	void OnInterstisialsLoaded()
	{
        if (!isIntersitialCaching)
        {
        }
    }

	void OnInterstisialsOpen()
	{
	}

	void OnInterstisialsClosed()
	{
	}

    void OnInAppRequest(string productId)
    {
    }
		
	public void ShowBannerAds(bool request = false)
	{
    }

    public void HideBannerAds()
    {
    }
	
	public void ShowInterstitialAds(bool request = false)
	{
    }

	void OnEnable()
	{
    }

    public void CacheIntersitial()
    {
        Debug.Log("Caching Interstitial Ads");
    }

    public void CacheUnitAd()
    {
        Debug.Log("Caching Unit Ads");
    }

    public void ShowIntersitial()
    {
    }

	void OnDisable()
	{
	}
}
