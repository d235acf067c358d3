/*
 * Shows one friend row with a trimmed name, a background color chosen by the scroll view, and a
 * profile picture. SetData starts loading the picture through userInfo. FixedUpdate then checks
 * ProfilePicture each physics step and copies it into the RawImage once it exists, so the picture
 * appears whenever loading finishes. Two delegates forward row clicks and send clicks with
 * cellData.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using TMPro;
using static HGC;
using Facebook.Unity;
using PathologicalGames;

[System.Serializable]
public class BelviriaFriendCellViewData
{
    public BelviriaFBUserInfo userInfo;
    public Color bgColor;
}

public class BelviriaFriendCellView : EnhancedScrollerCellView
{
    public Transform graphic;
    public Image bg;
    public RawImage profPict;
    public Transform displayParent;
    public TextMeshProUGUI playerNameText;
    public Button sendButton;
    [System.NonSerializedAttribute]
    public BelviriaFriendCellViewData cellData;

    public OnFriendItemTriggeredDelegate OnFriendItemTriggered;
    public OnSendFriendTriggeredDelegate OnSendFriendTriggered;
    private SpawnPool gamePool;

    public void SetData(BelviriaFriendCellViewData _data)
    {
        if (gamePool == null)
            gamePool = PoolManager.Pools["Game"];
        cellData = _data;
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();

        playerNameText.text = cellData.userInfo.Name;
        playerNameText.FilterNameByDots(21);

        bg.color = cellData.bgColor;
        // Loading may finish later; FixedUpdate picks up the result.
        cellData.userInfo.LoadProfileImage();
    }

    public void OnFriendItemClicked()
    {
        if (OnFriendItemTriggered != null)
        {
            OnFriendItemTriggered(cellData);
        }
    }

    public void OnSendFriendClicked()
    {
        if (OnSendFriendTriggered != null)
        {
            OnSendFriendTriggered(cellData);
        }
    }

    /// <summary>
    /// Does nothing until the cell has data with user info and a loaded picture, then keeps the
    /// RawImage pointed at it.
    /// </summary>
    void FixedUpdate()
    {
        if (cellData == null)
            return;
        if (cellData.userInfo == null)
            return;
        if (cellData.userInfo.ProfilePicture != null)
            profPict.texture = cellData.userInfo.ProfilePicture;
    }

    public delegate void OnFriendItemTriggeredDelegate(BelviriaFriendCellViewData value);
    public delegate void OnSendFriendTriggeredDelegate(BelviriaFriendCellViewData value);
}
