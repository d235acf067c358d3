/*
 * Sends game events, screen views and transactions to the backend chosen by analyticType, and only
 * the Google Analytics setting leads to calls. The instance survives scene loads and is reached
 * through core. Start runs Init once, so SetMode must come before Start to affect tracker
 * start-up, while the sending methods recheck the mode on each call.
 */
using UnityEngine;
using SA.Analytics.Google;

public class BelviriaServiceAnalytics : MonoBehaviour
{
	public static BelviriaServiceAnalytics core;

	public const int FLURRY = 0;
	public const int GAME_ANALYTIC = 1;
	public const int GOOGLE_ANALYTIC = 2;
	public const int PLAYTOMIC = 3;
	public int analyticType = GOOGLE_ANALYTIC;
	string GOOGLE_ANALYTICS_API = "YOUR_GOOGLE_ANALYTICS_TRACKING_ID";
	string FLURRY_API = "YOUR_FLURRY_API_KEY";

	void Awake()
	{
		core = this;
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start()
	{
		Init();
		// Disabling the component after Init stops Unity's per-frame callbacks for it; the public
		// methods still work when called.
		enabled = false;
	}

	public void SetMode(int aMode)
	{
		analyticType = aMode;
	}

	public void Init()
	{
		if (analyticType == FLURRY)
		{
		}
		else if (analyticType == GOOGLE_ANALYTIC)
		{
			if(BelviriaGameData.showLogs)Debug.Log("Start Android Google Analytics Tracking!");
			Manager.StartTracking();
		}
	}

    public void Log(string log, string parameter = "-")
    {
        if (BelviriaGameData.showLogs)
        {
            Debug.Log("--Sending Log : " + log);
        }
           
        if (analyticType == GOOGLE_ANALYTIC)
        {
            // Sent as a Game-category event with the log text as action, the parameter as label
            // and a fixed value of 1. The same name is also logged as a Firebase event.
            Manager.Client.SendEventHit("Game", log, parameter, 1);
            SA.AndroidNative.Firebase.Analytics.LogEvent(log);
        }
    }

    public void CreateTransaction(string transactionID, float revenue, string affiliation = "",  float tax = 0, float shipping = 0, string currencyCode = "USD")
    {
        if (BelviriaGameData.showLogs)
        {
            Debug.Log("--Sending Transaction : " + transactionID);
        }

        if (analyticType == GOOGLE_ANALYTIC)
        {
            // The affiliation and shipping arguments are not forwarded; the call gets the id, an
            // empty string, the currency, revenue, 0 and tax.
            Manager.Client.SendTransactionHit(transactionID, string.Empty, currencyCode, revenue, 0f, tax);
        }
    }

    public void SendView(string gameScreen)
    {
        if (BelviriaGameData.showLogs)
        {
            Debug.Log("--Sending View : " + gameScreen);
        }

        if (analyticType == GOOGLE_ANALYTIC)
        {
            Manager.Client.SendScreenHit(gameScreen);
        }
    }

	void OnDestroy()
	{
	}

	void OnApplicationQuit()
	{
	}
}
