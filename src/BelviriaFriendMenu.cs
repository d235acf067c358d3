/*
 * Runs the friends screen around a Facebook login. Each tab selection checks the login state and
 * switches between a disconnected panel and a connected panel, which loads the profile and the
 * friend list into the scroll view. Login, logout, invite and data loads are asynchronous. Each
 * handler subscribes to a static service event just before its request and unsubscribes itself on
 * the first callback. IsFBProcessing blocks new connect, disconnect and invite actions while a
 * request is pending. It is reset by a tab change, by the disconnected state, by logout, and by
 * the end of profile loading.
 */
using System.Collections;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaFriendMenu : BelviriaMenu
{
	private BelviriaTabListFriend currentSelectedTab;

	private BelviriaTabListFriend defaultTab;

	public BelviriaTabListFriend[] allTabs;

	public BelviriaFriendScrollView friendScrollView;

	/// <summary>
	/// Stays false through the tab selection Activate makes, so opening the menu is silent while
	/// later tab clicks play a sound.
	/// </summary>
	private bool playTabClickSound;

	public RawImage profilePict;

	public TextMeshProUGUI profileName;

	public TextMeshProUGUI loadingFriendInfo;

	public Transform friendListContainer;

	public GameObject connectedPanel;

	public GameObject disconnectedPanel;

	public bool IsFBProcessing;

	public bool IsFBConnected;

	private SpawnPool uiPool;

	public override void Init()
	{
		base.Init();
	}

	public void Activate(GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO, true);
		playTabClickSound = false;
		// The first tab is always the default, so allTabs must not be empty.
		defaultTab = allTabs[0];
		defaultTab.Selected();
		OnFriendTabSelected(defaultTab);
		friendScrollView.NormalizePosition();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		// Clearing the current tab means the next Activate is not stopped by the same-tab check in
		// OnFriendTabSelected.
		if (currentSelectedTab != null)
		{
			currentSelectedTab.Deselected();
		}
		currentSelectedTab = null;
	}

	public void OnFriendTabSelected(BelviriaTabListFriend selectedTab)
	{
		if (currentSelectedTab != null)
		{
			// Clicking the tab that is already selected does nothing: no refresh and no sound.
			if (currentSelectedTab == selectedTab)
			{
				return;
			}
			currentSelectedTab.Deselected();
		}
		currentSelectedTab = selectedTab;
		currentSelectedTab.Selected();
		// A tab change drops any pending flag before the login state is rechecked.
		IsFBProcessing = false;
		if (BelviriaServiceFB.core.IsLoggedIn)
		{
			Connected();
		}
		else
		{
			Disconnected();
		}
		if (playTabClickSound)
		{
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlayItemSelectSFX();
			}
		}
		else
		{
			// The first selection after Activate only arms the flag, so sounds start with the
			// second selection.
			playTabClickSound = true;
		}
	}

	public void OnClickFriendItem(BelviriaFriendCellViewData cellData)
	{
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnSendFriend(BelviriaFriendCellViewData cellData)
	{
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void ConnectWithFBTriggered()
	{
		if (!IsFBProcessing)
		{
			IsFBProcessing = true;
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlaySelectSFX();
			}
			// OnAuth is subscribed before Login so the callback cannot arrive unheard. OnAuth
			// removes itself when it runs.
			BelviriaServiceFB.OnAuthCompleteAction += OnAuth;
			BelviriaServiceFB.core.Login();
		}
	}

	public void DisconnectFromFBTriggered()
	{
		if (!IsFBProcessing)
		{
			// DisconnectConfirm runs as the dialog's callback and starts the logout.
			BelviriaDialogController.core.AddDialog(DialogType.OkCancel, string.Empty, "Disconnect from Facebook?", BelviriaDialog.TWO_BUTTON, DisconnectConfirm);
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlaySelectSFX();
			}
		}
	}

	public void InviteFriendButtonTriggered()
	{
		if (!IsFBProcessing)
		{
			// Removing before adding keeps a single subscription however many times the button is
			// pressed.
			BelviriaServiceFB.OnInviteComplete -= HandleResultInvite;
			BelviriaServiceFB.OnInviteComplete += HandleResultInvite;
			BelviriaServiceFB.core.InviteFriends();
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlaySelectSFX();
			}
		}
	}

	private void HandleResultInvite(Facebook.Unity.IResult result)
	{
		BelviriaServiceFB.OnInviteComplete -= HandleResultInvite;
		// The handler is already unsubscribed, so an empty result simply ends the invite without a
		// reward.
		if (string.IsNullOrEmpty(result.RawResult))
		{
			return;
		}
		if (BelviriaGameData.showLogs)
		{
			Debug.Log(result.RawResult);
		}
		// Missing keys leave didComplete false and the callback id at -1. The id is only logged.
		IDictionary resultData = ANMiniJSON.Json.Deserialize(result.RawResult) as IDictionary;
		bool didComplete = false;
		int callbackId = -1;
		if (resultData.Contains("didComplete"))
		{
			didComplete = System.Convert.ToBoolean(resultData["didComplete"]);
		}
		if (resultData.Contains("callback_id"))
		{
			callbackId = int.Parse(System.Convert.ToString(resultData["callback_id"]));
		}
		if (BelviriaGameData.showLogs)
		{
			Debug.Log("Success : " + didComplete + " - Callback ID : " + callbackId);
		}
		if (didComplete)
		{
			if (BelviriaGameData.showLogs)
			{
				Debug.Log("Invite Friend Success! Rewarding Players");
			}
			BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
			// The coin bonus is added only when the result reports didComplete, then the gold is
			// saved and a thank-you dialog is shown.
			selectedPlayerData.golds += (float)BelviriaGameData.INVITE_FRIEND_COIN_BONUS;
			selectedPlayerData.SaveGold();
			if (BelviriaMainController.core != null)
			{
				BelviriaMainController.core.RefreshPlayerInfo();
			}
			BelviriaDialogController.core.AddDialog(DialogType.Ok, string.Empty, "Thank you for sharing\nYou have rewarded " + BelviriaGameData.INVITE_FRIEND_COIN_BONUS + " coins", BelviriaDialog.ONE_BUTTON);
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);
			}
			if(BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("InviteFriend_Complete", "-");
			}
		}
	}

	private void DisconnectConfirm()
	{
		IsFBProcessing = true;
		BelviriaServiceFB.OnLogOut += OnLogOut;
		BelviriaServiceFB.core.Logout();
	}

	private void OnAuth(Facebook.Unity.IResult result)
	{
		BelviriaServiceFB.OnAuthCompleteAction -= OnAuth;
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
		if (BelviriaServiceFB.core.IsLoggedIn)
		{
			Connected();
			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("FB_Login", "-");
			}
		}
		else
		{
			Disconnected();
		}
	}

	private void Connected()
	{
		disconnectedPanel.SetActive(false);
		connectedPanel.SetActive(true);
		IsFBConnected = true;
		// The profile is fetched only when the name or picture is missing; otherwise processing
		// ends at once through LoadComplete.
		if (BelviriaServiceFB.core.userInfo == null || BelviriaServiceFB.core.userTexture == null)
		{
			BelviriaServiceFB.OnPlayerInfoLoaded += OnPlayerInfoLoaded;
			BelviriaServiceFB.OnPlayerPictureLoaded += OnPlayerPictureLoaded;
			BelviriaServiceFB.core.LoadUserInfo();
		}
		else
		{
			LoadComplete();
		}
		loadingFriendInfo.gameObject.SetActive(true);
		// OnPlayerFriendInfoLoaded unsubscribes itself, so each Connected call adds exactly one
		// handler for its own request.
		BelviriaServiceFB.OnPlayerFriendInfoLoaded += OnPlayerFriendInfoLoaded;
		BelviriaServiceFB.core.LoadFriendInfo(50);
		friendScrollView.NormalizePosition();

		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
		// Runs on every Connected call, including each tab selection while logged in.
		player.ProgressAchievement("acv_basic_fb", 1);
	}

	private void LoadComplete()
	{
		// Closes every open dialog and releases the processing lock.
		BelviriaDialogController.core.RemoveAllDialog();
		IsFBProcessing = false;
	}

	private void OnLogOut()
	{
		BelviriaServiceFB.OnLogOut -= OnLogOut;
		Disconnected();
		IsFBProcessing = false;
	}

	private void Disconnected()
	{
		connectedPanel.SetActive(false);
		disconnectedPanel.SetActive(true);
		IsFBConnected = false;
		IsFBProcessing = false;
	}

	private void OnPlayerInfoLoaded(Facebook.Unity.IGraphResult result)
	{
		BelviriaServiceFB.OnPlayerInfoLoaded -= OnPlayerInfoLoaded;
		if (BelviriaServiceFB.core.userInfo != null)
		{
			Debug.Log(BelviriaServiceFB.core.userInfo.UserName + " - " + BelviriaServiceFB.core.userInfo.FirstName + " - " + BelviriaServiceFB.core.userInfo.LastName + " - " + BelviriaServiceFB.core.userInfo.Name);
			profileName.text = "Hello, " + BelviriaServiceFB.core.userInfo.FirstName;
		}
	}

	private void OnPlayerPictureLoaded(Facebook.Unity.IGraphResult result)
	{
		BelviriaServiceFB.OnPlayerPictureLoaded -= OnPlayerPictureLoaded;
		if (BelviriaServiceFB.core.userTexture != null)
		{
			profilePict.texture = BelviriaServiceFB.core.userTexture;
		}
		// This picture callback is the one that ends processing after a fresh profile load. The
		// info callback only sets the greeting.
		LoadComplete();
	}

	private void OnPlayerFriendInfoLoaded(Facebook.Unity.IGraphResult result)
	{
		BelviriaServiceFB.OnPlayerFriendInfoLoaded -= OnPlayerFriendInfoLoaded;
		System.Collections.Generic.List<BelviriaFBUserInfo> friendList = BelviriaServiceFB.core.friendList;
		friendScrollView.LoadData(friendList);
		friendScrollView.NormalizePosition();
		friendList = null;
		// The loading label stays visible from Connected until the friend list reaches the scroll
		// view.
		loadingFriendInfo.gameObject.SetActive(false);
	}
}
