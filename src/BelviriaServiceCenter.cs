using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using SA.Common.Pattern;

public class BelviriaServiceCenter : MonoBehaviour
{

    public static BelviriaServiceCenter core;


    //--------------------------------------
    // Leader Boards
    //--------------------------------------

    // Top 25 Ranking
    private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    // Reference ID to leaderboard in code
    public ILeaderboard m_Leaderboard = null;

    public static bool ServiceCenterActivated;
    public static bool UserRated;

    //--------------------------------------
    // Events
    //--------------------------------------

    public event System.Action OnServiceConnected = delegate { };
    public event System.Action OnServiceDisconnected = delegate { };

    public event System.Action<GooglePlayResult> OnSubmitScoreFinish = delegate { };

    private bool IsServiceConnecting;
    bool Inited = false;


    void Awake()
    {
        core = this;
    }


    //--------------------------------------
    // INITIALIZE
    //--------------------------------------
    public void Activate()
    {
        // Guards against subscribing every listener twice. A second Activate would double every
        // callback, such as OnSubmitScoreFinish and the gift dialog.
        if (Inited)
        {
            return;
        }

        Inited = true;

        //--------------------------------------
        //  Init Listeners
        //--------------------------------------
        GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;

        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

        GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
        GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
        GooglePlayManager.ActionScoresListLoaded += OnScoreUpdated;

        GooglePlayManager.ActionSendGiftResultReceived += OnGiftResult;
        GooglePlayManager.ActionPendingGameRequestsDetected += OnPendingGiftsDetected;
        GooglePlayManager.ActionGameRequestsAccepted += OnGameRequestAccepted;

        GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;

        GooglePlayManager.ActionAchievementsLoaded += OnAchievmnetsLoadedInfoListner;

        //--------------------------------------
        //  Connect to Google Play Service. First check if already connected
        //--------------------------------------
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            // Already connected, so no ActionPlayerConnected will arrive. Calling the handler
            // directly still raises OnServiceConnected, saves the status and runs the reward
            // check.
            OnPlayerConnected();
        }
        else
        {
            if (BelviriaGameData.showLogs) { Debug.Log("Connecting to the Play Service!"); }

            Connect();
        }

        UserRated = false;

        // Set after the connect call. If OnPlayerConnected ran synchronously above (already
        // connected), this line sets the flag back to true, so a later RemoveAllConnectingDialog
        // timeout will still remove dialogs.
        IsServiceConnecting = true;
    }

    //---------------------------------------
    // Ensure disconnection
    //---------------------------------------

    /// <summary>
    /// Remove all connecting dialog : force remove
    /// </summary>
    /// <param name="time"></param>
    public void ForceRemoveAllConnectingDialog(float time = 10f)
    {
        Invoke("RemoveAllConnectingDialog", time);
    }

    // remove dialog after time
    void RemoveAllConnectingDialog()
    {
        // IsServiceConnecting is set at the end of Activate and cleared by OnPlayerConnected or
        // here, so this timeout fires its cleanup and sound at most once per attempt.
        if (IsServiceConnecting)
        {
            BelviriaDialogController.core.RemoveAllDialog();
            IsServiceConnecting = false;

            // BelviriaResource.core may not exist yet, so the sound is skipped rather than risking
            // a null reference; BelviriaDialogController.core has no such guard.
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlaySelectSFX();
        }
    }

    private void OnDestroy()
    {
        // The plugin singletons can be destroyed before this object during scene teardown or quit.
        // Touching their static events then is skipped instead of recreating or faulting them.
        if (!Singleton<GooglePlayConnection>.IsDestroyed)
        {
            GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;

            GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        }


        if (!Singleton<GooglePlayManager>.IsDestroyed)
        {
            GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
            GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
            GooglePlayManager.ActionScoresListLoaded -= OnScoreUpdated;




            GooglePlayManager.ActionSendGiftResultReceived -= OnGiftResult;
            GooglePlayManager.ActionPendingGameRequestsDetected -= OnPendingGiftsDetected;
            GooglePlayManager.ActionGameRequestsAccepted -= OnGameRequestAccepted;


            GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;
            GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;

            GooglePlayManager.ActionAchievementsLoaded -= OnAchievmnetsLoadedInfoListner;
        }


        Deactivate();
    }

    //--------------------------------------
    //	Deactivation procedure. Called when object is destroyed
    //--------------------------------------
    public void Deactivate()
    {
    }

    //--------------------------------------
    //  Connection
    //--------------------------------------

    //Connect to play services
    public void Connect()
    {
        // Calling Connect before Activate routes through Activate, which subscribes the listeners
        // and then connects itself; returning avoids a second Connect call.
        if (!Inited)
        {
            Activate();
            return;
        }


        // check if we are connect then no need to reconnect, just wait for result and ad listner
        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
        {
            if (BelviriaGameData.showLogs) { Debug.Log("Connecting to Play Service..."); }

            GooglePlayConnection.Instance.Connect();
        }
    }

    //Disconnect from play services.
    public void Disconnect()
    {

        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            if (BelviriaGameData.showLogs) { Debug.Log("Disconnecting to Play Service..."); }

            GooglePlayConnection.Instance.Disconnect();
        }
    }


    //--------------------------------------
    //  Leaderboards
    //--------------------------------------
    //Show a native listview representing the leaderboards.
    public void ShowLeaderBoard()
    {

        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.ShowLeaderBoardsUI();
        }
        else
        {
            Connect(); //Connecting...
        }
    }

    //Show a native listview representing the leaderboard with the given ID.
    public void ShowLeaderBoardByID(string leaderboardID = "")
    {
        // Only the exact empty string selects the default; a null ID is passed through unchanged.
        if (leaderboardID == string.Empty)
        {
            leaderboardID = LEADERBOARD_ID;
        }

        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.ShowLeaderBoardById(leaderboardID);
        }
        else
        {
            Connect(); //Connecting...
        }
    }

    //Loads leaderboard information.
    public void LoadLeaderBoard()
    {
        //checks if a connection with the service is established:
        //if not tries to connect
        //if yes calls the loadBoards method
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            // Subscribed on every call and never removed, including inside OnLeaderBoardsLoaded,
            // so repeated loads stack handlers and each later result calls it once per earlier
            // load.
            GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
            GooglePlayManager.Instance.LoadLeaderBoards();
        }
        else
        {
            Connect(); //Connecting...
        }
    }

    //Resets the leaderboard with the given ID.      
    public void ResetLeaderBoard(string leaderboardID = "")
    {
        if (leaderboardID == string.Empty)
        {
            leaderboardID = LEADERBOARD_ID;
        }

        // Unlike the show methods, the reset and submit calls below make no connection attempt
        // when offline; the request is silently dropped.
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.ResetLeaderBoard(leaderboardID);
        }
    }

    //Submits the amount given to the leaderboard with the given ID.
    public void SubmitScore(long score, string leaderboardID = "")
    {
        if (leaderboardID == string.Empty)
        {
            leaderboardID = LEADERBOARD_ID;
        }

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);
            Debug.Log("State : " + GooglePlayConnection.State + ", Instance : " + GooglePlayManager.Instance);
        }

        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.SubmitScoreById(leaderboardID, score);
        }


    }

    //--------------------------------------
    //  Achievements
    //--------------------------------------
    //Show a native listview representing the achievements.
    public void ShowAchievement()
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.ShowAchievementsUI();

        }
        else
        {
            Connect(); //Connecting...
        }
    }

    //Loads the achievements from the service.
    public void LoadAchievements()
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            // OnAchievementsLoaded unsubscribes itself, so this handler runs once per load. It
            // runs alongside OnAchievmnetsLoadedInfoListner, which Activate subscribed
            // permanently.
            GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;

            GooglePlayManager.Instance.LoadAchievements();
        }
        else
        {
            Connect(); //Connecting...
        }
    }

    //Unlocks the achievement with the given ID.
    public void ReportAchievement(string id)
    {
        // Achievement changes are dropped, not queued, while disconnected, so progress made
        // offline is not sent later.
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.UnlockAchievementById(id);
        }
    }

    //Increments the progress of the achievement with the given ID by the number of steps given.
    public void IncrementAchievement(string id, int numsteps = 1)
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.IncrementAchievementById(id, numsteps);
        }
    }

    //Reveals the achievement with the given ID.
    public void RevealAchievement(string id)
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.RevealAchievementById(id);
        }
    }

    //Sets the progress of the achievement with the given ID to zero.      
    public void ResetAchievement(string id)
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.ResetAchievement(id);
        }
    }

    //Sets the progress of all achievements to zero.
    public void ResetAllAchievements()
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.Instance.ResetAllAchievements();
        }

    }

    public void RegisterAchievement(string id)
    {
    }

    //--------------------------------------
    //  GIFTS
    //--------------------------------------

    void SendGiftRequest()
    {
    }

    //--------------------------------------
    // Accounts Manager
    //--------------------------------------
    public void GetAccs()
    {
        GooglePlayManager.Instance.RetrieveDeviceGoogleAccounts();
    }

    //--------------------------------------
    // Acess Tokens
    //--------------------------------------
    public void RetrieveToken()
    {
        GooglePlayManager.Instance.LoadToken();
    }

    //--------------------------------------
    // Better Requests
    //--------------------------------------
    public void OpenInbox()
    {
        GooglePlayManager.Instance.ShowRequestsAccepDialog();
    }


    //--------------------------------------
    // Account Manager
    //--------------------------------------
    public void ClearDefaultAccount()
    {
        SA.Common.Pattern.Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount();
    }

    //--------------------------------------
    // Advertisment ID
    //--------------------------------------
    public void RequestAdvertisingId()
    {
        // Subscribed per request and removed in the handler, so each request gets one result
        // callback. Two requests made before a reply both receive that first reply.
        GooglePlayUtils.ActionAdvertisingIdLoaded += ActionAdvertisingIdLoaded;
        Singleton<GooglePlayUtils>.Instance.GetAdvertisingId();
    }

    private void ActionAdvertisingIdLoaded(GP_AdvertisingIdLoadResult res)
    {
        // Unsubscribes first so the handler fires once per RequestAdvertisingId, whichever way the
        // result turns out.
        GooglePlayUtils.ActionAdvertisingIdLoaded -= ActionAdvertisingIdLoaded;
        if (res.IsSucceeded)
        {
            AndroidMessage.Create("Succeeded", "Advertising Id: " + res.id);
        }
        else
        {
            AndroidMessage.Create("Failed", "Advertising Id failed to loaed");
        }
    }


    /******* LISTENER FUNCTIONS ******/
    void OnAchievmnetsLoadedInfoListner(GooglePlayResult res)
    {

    }

    //--------------------------------------
    //  Leader Board Listners
    //--------------------------------------

    //Listener called for loaded Achievements
    void OnAchievementsLoaded(GooglePlayResult result)
    {
        GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;
    }

    //Listener called for updated Achievements
    void OnAchievementUpdated(GP_AchievementResult result)
    {
    }

    //Listener called for loaded leaderboards
    void OnLeaderBoardsLoaded(GooglePlayResult result)
    {
    }

    //Updated leaderboard info
    void UpdateBoardInfo()
    {

        GPLeaderBoard selectedLeaderBoard = GooglePlayManager.Instance.GetLeaderBoard(LEADERBOARD_ID);
    }



    //Listener called for submitted scores
    void OnScoreSubmited(GooglePlayResult result)
    {
        OnSubmitScoreFinish(result);
    }

    //Listener called for updated scores
    void OnScoreUpdated(GooglePlayResult result)
    {
        UpdateBoardInfo();
    }

    //--------------------------------------
    //  GooglePlayConnection Listners
    //--------------------------------------
    void OnPlayerDisconnected()
    {
        OnServiceDisconnected();
    }

    void OnPlayerConnected()
    {
        // Cleared before raising events so the pending dialog timeout does not remove dialogs that
        // listeners open in response.
        IsServiceConnecting = false;

        OnServiceConnected();

        // save status
        BelviriaSavePref.Save("serviceConnected", 1);

        // check if any exclusive reward exist
        CheckForExclusiveReward();
    }

    [ContextMenu("Exclusive Reward Test")]
    public void CheckForExclusiveReward()
    {
        Debug.Log("Checking for Exclusive Reward!");

        string URL = string.Empty;
        // Reads the connected player object, so this must only run after connection. Invoked from
        // the context menu while offline, player may be null.
        URL = GooglePlayManager.Instance.player.name;
    }



    //--------------------------------------
    //  GooglePlayConnection
    //--------------------------------------
    //Listener called when connection is attempted
    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            if (BelviriaGameData.showLogs) { Debug.Log("Connected!"); }
        }
        else
        {
            if (BelviriaGameData.showLogs) { Debug.Log("Connection failed with code: " + result.code.ToString()); }
        }
    }

    //Listener called when gift is sent
    void OnGiftResult(GooglePlayGiftRequestResult result)
    {

    }


    //we've detected, that there are pending game requests
    void OnPendingGiftsDetected(List<GPGameRequest> gifts)
    {
        // A dialog is shown every time pending requests are detected; the gift list itself is not
        // used here.
        AndroidDialog dialog = AndroidDialog.Create("Pending Gifts Detected", "You got few gifts from your friends, do you whant to take a look?");
        dialog.ActionComplete += OnPromtGiftDialogClose;

    }
    //event will be fired when "Show request" dialog will be closed, or if player doesn't select any gift to accept
    //if player accepts gifts from the native "Game Request" windows, OnGameRequestAccepted event will be fired
    //if player press "Clear" button - dialog will be closed. 
    void OnPromtGiftDialogClose(AndroidDialogResult res)
    {
        // Only YES opens the native request window; any other answer just closes the prompt.
        if (res == AndroidDialogResult.YES)
        {
            //here we'll display standard OS windows, where user can clear his gifts. 
            //in case he's clear it, we'll fire OnGameRequestAccepted
            GooglePlayManager.Instance.ShowRequestsAccepDialog();
        }
    }

    void OnGameRequestAccepted(List<GPGameRequest> gifts)
    {
        foreach (var gift in gifts)
        {
        }
    }

    void ActionAvailableDeviceAccountsLoaded(List<string> accounts)
    {
        string res = "Device contains following google accounts:\n";
        // Reads the manager's stored list rather than the accounts argument, so both are assumed
        // to hold the same accounts.
        foreach (string account in GooglePlayManager.Instance.deviceGoogleAccountList)
        {
            res += account + "\n";
        }
    }

    void SighDialogComplete(AndroidDialogResult res)
    {
        if (res == AndroidDialogResult.YES)
        {
            // Reconnects with the account the manager currently holds; a NO answer leaves the
            // connection state unchanged.
            GooglePlayConnection.Instance.connect(GooglePlayManager.Instance.currentAccount);
        }
    }

    void ActionOAuthTokenLoaded(string token)
    {
        // Shows the manager's stored token, not the token argument, in a native popup.
        AN_PoupsProxy.showMessage("Token Loaded", GooglePlayManager.Instance.loadedAuthToken);
    }
}
