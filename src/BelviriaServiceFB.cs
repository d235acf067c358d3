using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook service: login, logout, profile and friends through the Graph API, and friend invites.
/// Every result is passed on through the static actions, which the friend menu subscribes to.
/// </summary>
public class BelviriaServiceFB : BelviriaMonoBehaviour
{
	public static BelviriaServiceFB core;

	public static Action<IResult> OnAuthCompleteAction;

	public static Action<IResult> OnInviteComplete;

	public static Action<IGraphResult> OnPlayerInfoLoaded;

	public static Action<IGraphResult> OnPlayerPictureLoaded;

	public static Action<IGraphResult> OnPlayerFriendInfoLoaded;

	public static Action OnLogOut;

	public BelviriaFBUserInfo userInfo;

	public Texture2D userTexture;

	public List<BelviriaFBUserInfo> friendList = new List<BelviriaFBUserInfo>();

	public bool IsLoggedIn
	{
		get
		{
			return FB.IsInitialized && FB.IsLoggedIn;
		}
	}

	void Awake()
	{
		core = this;
		if (!FB.IsInitialized)
		{
			FB.Init();
		}
	}

	public void Login()
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, OnLogin);
	}

	void OnLogin(ILoginResult result)
	{
		if (BelviriaGameData.showLogs)
		{
			Debug.Log("FB Login : " + IsLoggedIn + (result.Cancelled ? " (cancelled)" : string.Empty) + " " + result.Error);
		}
		if (OnAuthCompleteAction != null)
		{
			OnAuthCompleteAction(result);
		}
	}

	/// <summary>
	/// Forgets the loaded profile, picture and friends, so the next login loads them again.
	/// </summary>
	public void Logout()
	{
		FB.LogOut();
		userInfo = null;
		userTexture = null;
		friendList.Clear();
		if (OnLogOut != null)
		{
			OnLogOut();
		}
	}

	public void InviteFriends()
	{
		FB.AppRequest("Come and play with me!", null, null, null, null, string.Empty, "Invite Friends", OnInvite);
	}

	void OnInvite(IAppRequestResult result)
	{
		if (OnInviteComplete != null)
		{
			OnInviteComplete(result);
		}
	}

	/// <summary>
	/// Loads the profile, then its picture; OnPlayerPictureLoaded fires even when the profile or
	/// picture fails, with userTexture left null.
	/// </summary>
	public void LoadUserInfo()
	{
		FB.API("/me?fields=id,name,first_name,last_name,email,link,locale,location,gender,birthday", HttpMethod.GET, OnUserInfo);
	}

	void OnUserInfo(IGraphResult result)
	{
		if (string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.RawResult))
		{
			userInfo = new BelviriaFBUserInfo(result.RawResult);
		}
		if (OnPlayerInfoLoaded != null)
		{
			OnPlayerInfoLoaded(result);
		}
		if (userInfo == null)
		{
			OnPicture(result, null);
			return;
		}
		BelviriaFBPictureLoader loader = BelviriaFBPictureLoader.Create();
		loader.OnLoad += tex => OnPicture(result, tex);
		loader.LoadTexture("https://graph.facebook.com/" + userInfo.Id + "/picture?type=large");
	}

	void OnPicture(IGraphResult result, Texture2D tex)
	{
		userTexture = tex;
		if (OnPlayerPictureLoaded != null)
		{
			OnPlayerPictureLoaded(result);
		}
	}

	/// <summary>
	/// Replaces friendList with the first page of friends, at most limit of them.
	/// </summary>
	public void LoadFriendInfo(int limit)
	{
		FB.API("/me/friends?fields=id,name,first_name,last_name,link&limit=" + limit, HttpMethod.GET, OnFriendInfo);
	}

	void OnFriendInfo(IGraphResult result)
	{
		friendList = new List<BelviriaFBUserInfo>();
		if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null && result.ResultDictionary.ContainsKey("data"))
		{
			IList friends = result.ResultDictionary["data"] as IList;
			if (friends != null)
			{
				foreach (object friend in friends)
				{
					if (friend is IDictionary)
					{
						friendList.Add(new BelviriaFBUserInfo((IDictionary)friend));
					}
				}
			}
		}
		if (OnPlayerFriendInfoLoaded != null)
		{
			OnPlayerFriendInfoLoaded(result);
		}
	}
}
