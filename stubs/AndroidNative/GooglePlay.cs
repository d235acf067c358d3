// Stand-in for Stan's Assets Android Native Google Play services (GooglePlayConnection, GooglePlayManager,
// GooglePlayUtils, GooglePlusAPI, saved games, quests): answers as a player who has not signed in (the state stays
// disconnected and every connect attempt fails); every other call only prints what it was asked ("GooglePlay: ...").
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    // Google Play ConnectionResult code for "the client tried to connect but the user is not signed in".
    const int SIGN_IN_REQUIRED = 4;

    static GooglePlayConnection()
    {
        StandInPlayer.OnReset += () =>
        {
            ActionPlayerConnected = ActionPlayerDisconnected = delegate { };
            ActionConnectionResultReceived = delegate { };
        };
    }

    public static event Action ActionPlayerConnected = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

    public static GPConnectionState State => GPConnectionState.STATE_DISCONNECTED;

    /// <summary>
    /// Only ActionConnectionResultReceived fires, with the sign-in-required code, so
    /// ActionPlayerConnected never fires here as it would after a sign-in through the plug-in.
    /// </summary>
    public void Connect() { GooglePlayStandIn.Print("Connect"); AnswerNotSignedIn(); }

    public void connect(string accountName) { GooglePlayStandIn.Print("connect", accountName); AnswerNotSignedIn(); }

    static void AnswerNotSignedIn()
    {
        StandInAnswers.NextFrame(() => ActionConnectionResultReceived(new GooglePlayConnectionResult { code = SIGN_IN_REQUIRED }));
    }

    public void Disconnect() { GooglePlayStandIn.Print("Disconnect"); }
}

public class GooglePlayConnectionResult
{
    public int code;
    public bool IsSuccess => code == 0;
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    static GooglePlayManager()
    {
        StandInPlayer.OnReset += () =>
        {
            ActionAchievementUpdated = delegate { };
            ActionScoreSubmited = ActionScoresListLoaded = ActionLeaderboardsLoaded = ActionAchievementsLoaded = delegate { };
            ActionSendGiftResultReceived = delegate { };
            ActionPendingGameRequestsDetected = ActionGameRequestsAccepted = delegate { };
            ActionOAuthTokenLoaded = delegate { };
            ActionAvailableDeviceAccountsLoaded = delegate { };
        };
    }

    public static event Action<GP_AchievementResult> ActionAchievementUpdated = delegate { };
    public static event Action<GooglePlayResult> ActionScoreSubmited = delegate { };
    public static event Action<GooglePlayResult> ActionScoresListLoaded = delegate { };
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded = delegate { };
    public static event Action<GooglePlayResult> ActionAchievementsLoaded = delegate { };
    public static event Action<GooglePlayGiftRequestResult> ActionSendGiftResultReceived = delegate { };
    public static event Action<List<GPGameRequest>> ActionPendingGameRequestsDetected = delegate { };
    public static event Action<List<GPGameRequest>> ActionGameRequestsAccepted = delegate { };
    public static event Action<string> ActionOAuthTokenLoaded = delegate { };
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded = delegate { };

    /// <summary>Null: no player has signed in.</summary>
    public GooglePlayerTemplate player => null;
    public string currentAccount => null;
    public string loadedAuthToken => null;
    /// <summary>
    /// Stays empty here: RetrieveDeviceGoogleAccounts fills nothing and raises no
    /// ActionAvailableDeviceAccountsLoaded.
    /// </summary>
    public List<string> deviceGoogleAccountList { get; } = new List<string>();

    /// <summary>
    /// Null for every id, even after LoadLeaderBoards.
    /// </summary>
    public GPLeaderBoard GetLeaderBoard(string leaderboardId) => null;

    /// <summary>
    /// None of these calls raises a result event such as ActionLeaderboardsLoaded or
    /// ActionScoreSubmited here, where the plug-in raises them once Google Play answers.
    /// </summary>
    public void ShowLeaderBoardsUI() { GooglePlayStandIn.Print("ShowLeaderBoardsUI"); }
    public void ShowLeaderBoardById(string leaderboardId) { GooglePlayStandIn.Print("ShowLeaderBoardById", leaderboardId); }
    public void LoadLeaderBoards() { GooglePlayStandIn.Print("LoadLeaderBoards"); }
    public void ResetLeaderBoard(string leaderboardId) { GooglePlayStandIn.Print("ResetLeaderBoard", leaderboardId); }
    public void SubmitScoreById(string leaderboardId, long score) { GooglePlayStandIn.Print("SubmitScoreById", leaderboardId, score); }
    public void ShowAchievementsUI() { GooglePlayStandIn.Print("ShowAchievementsUI"); }
    public void LoadAchievements() { GooglePlayStandIn.Print("LoadAchievements"); }
    public void UnlockAchievementById(string achievementId) { GooglePlayStandIn.Print("UnlockAchievementById", achievementId); }
    public void IncrementAchievementById(string achievementId, int numsteps) { GooglePlayStandIn.Print("IncrementAchievementById", achievementId, numsteps); }
    public void RevealAchievementById(string achievementId) { GooglePlayStandIn.Print("RevealAchievementById", achievementId); }
    public void ResetAchievement(string achievementId) { GooglePlayStandIn.Print("ResetAchievement", achievementId); }
    public void ResetAllAchievements() { GooglePlayStandIn.Print("ResetAllAchievements"); }
    public void RetrieveDeviceGoogleAccounts() { GooglePlayStandIn.Print("RetrieveDeviceGoogleAccounts"); }
    public void LoadToken() { GooglePlayStandIn.Print("LoadToken"); }
    public void ShowRequestsAccepDialog() { GooglePlayStandIn.Print("ShowRequestsAccepDialog"); }
}

public class GooglePlayerTemplate
{
    public string name { get; }
}

public class GooglePlayResult { }
public class GP_AchievementResult { }
public class GPLeaderBoard { }
public class GPGameRequest { }
public class GooglePlayGiftRequestResult { }

public class GooglePlayUtils : SA.Common.Pattern.Singleton<GooglePlayUtils>
{
    static GooglePlayUtils() { StandInPlayer.OnReset += () => ActionAdvertisingIdLoaded = delegate { }; }

    public static event Action<GP_AdvertisingIdLoadResult> ActionAdvertisingIdLoaded = delegate { };

    public void GetAdvertisingId()
    {
        GooglePlayStandIn.Print("GetAdvertisingId");
        // The result's id is empty, so IsSucceeded is false, where the plug-in reports the
        // device's advertising id.
        StandInAnswers.NextFrame(() => ActionAdvertisingIdLoaded(new GP_AdvertisingIdLoadResult()));
    }
}

public class GP_AdvertisingIdLoadResult
{
    public string id = string.Empty;
    public bool IsSucceeded => !string.IsNullOrEmpty(id);
}

public class GooglePlusAPI : SA.Common.Pattern.Singleton<GooglePlusAPI>
{
    public void ClearDefaultAccount() { GooglePlayStandIn.Print("ClearDefaultAccount"); }
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton = true, bool allowDelete = true)
    {
        GooglePlayStandIn.Print("ShowSavedGamesUI", title, maxNumberOfSavedGamesToShow, allowAddButton, allowDelete);
    }
}

public class GooglePlayQuests : SA.Common.Pattern.Singleton<GooglePlayQuests>
{
    public void ShowQuests() { GooglePlayStandIn.Print("ShowQuests"); }
}

static class GooglePlayStandIn
{
    internal static void Print(string call, params object[] args)
    {
        Debug.Log("GooglePlay: " + call + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
    }
}
