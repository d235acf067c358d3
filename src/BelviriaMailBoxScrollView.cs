/*
 * Lists the selected player's mailbox rewards in a scroller. Each cell shows the reward's grade
 * frame, icon and count, a sentence naming its source, and a countdown driven by a
 * BelviriaTimeSync. SetData sets up the countdown; TickCallback refreshes its text, and
 * DisableCallback writes the mail's elapsed time and encoded current time back to the save before
 * stopping it. Claim and delete clicks go to the mailbox menu handlers, which the scroll view
 * assigns while the cell is visible.
 */
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BelviriaMailBoxCellView : EnhancedScrollerCellView
{
	public delegate void OnClaimItemTriggeredDelegate(BelviriaMailBoxCellView value);

	public delegate void OnDeleteItemTriggeredDelegate(BelviriaMailBoxCellView value);

	public Transform graphic;

	public Image bg;

	public Image imgSlotBG;

	public Image img;

	public TextMeshProUGUI descText;

	public TextMeshProUGUI timeLeftText;

	public TextMeshProUGUI quantityText;

	public Transform timeTransform;

	public Button claimButton;

	public BelviriaMailBoxCellViewData cellData;

	public OnClaimItemTriggeredDelegate OnClaimItemTriggered;

	public OnDeleteItemTriggeredDelegate OnDeleteItemTriggered;

	private SpawnPool gamePool;

	public BelviriaTimeSync timeSync;

	public void SetData(BelviriaMailBoxCellViewData _data)
	{
		if (gamePool == null)
		{
			gamePool = PoolManager.Pools["Game"];
		}
		cellData = _data;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		// The slot background comes from the grade data of the reward item's grade.
		SOGradeData gradeData = SOGameDatabase.core.GetGradeData(cellData.saveData.itemRewardData.grade);
		imgSlotBG.sprite = gradeData.icon;
		img.sprite = cellData.saveData.itemRewardData.icon;
		img.SetNativeSize();
		quantityText.text = cellData.saveData.itemRewardCount.ToString();
		// Underscores in the source enum name are shown as spaces. For example, 5 of an item from
		// a source named A_B reads "Received 5 <item name> from A B Reward".
		descText.text = "Received " + cellData.saveData.itemRewardCount + " " + cellData.saveData.itemRewardData.itemName + " from " + cellData.saveData.source.ToString().Replace("_", " ") + " Reward";
		// The sync is started with autoRun false, and DisableCallback and TickCallback are passed
		// in as its callbacks.
		timeSync.Initialize(_data.saveData.expireElapsed, _data.saveData.encryptedDate, autoRun: false, null, DisableCallback, TickCallback, null);
		// The returned value is treated as time left, and zero or less counts as expired.
		float timeLeft = timeSync.CalculateElapsedBasedOnLastTimeDate();
		timeLeftText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeLeft, isLimitedToMax: true);
		// Claimed is checked before expiry, so a claimed mail shows "Claimed" even if its time has
		// also run out. Both cases stop the countdown and disable claiming.
		if (cellData.saveData.rewardClaimed)
		{
			claimButton.interactable = false;
			timeLeftText.text = "Claimed";
			timeSync.DeInitialized();
		}
		else if (timeLeft <= 0f)
		{
			claimButton.interactable = false;
			timeLeftText.text = "Expired";
			timeSync.DeInitialized();
		}
		else
		{
			claimButton.interactable = true;
		}
		
	}

	public void DisableCallback()
	{
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		// The read and claimed flags are saved unchanged; only the time values come from the sync.
		selectedPlayerData.SaveMailBox(cellData.saveData.id, cellData.saveData.read, timeSync.timeElapsed, cellData.saveData.rewardClaimed, timeSync.GetEncodedCurrentTime());
		timeSync.DeInitialized();
	}

	public void TickCallback()
	{
		// Each tick redraws the countdown from the sync's current elapsed value.
		timeLeftText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, isLimitedToMax: true);
	}

	public void OnClaimButtonClicked()
	{
		if (OnClaimItemTriggered != null)
		{
			OnClaimItemTriggered(this);
		}
	}

	public void OnDeleteButtonClicked()
	{
		if (OnDeleteItemTriggered != null)
		{
			OnDeleteItemTriggered(this);
		}
	}
}
public class BelviriaMailBoxCellViewData
{
	public BelviriaSavePlayer.MailBoxSaveData saveData;
}
public class BelviriaMailBoxScrollView : BelviriaEnhancedScrollView, IEnhancedScrollerDelegate
{
	public BelviriaMailBoxMenu mailboxMenu;

	public SmallList<BelviriaMailBoxCellViewData> _data;

	public Transform emptyMailboxPanel;

	public void LoadData()
	{
		scroller.Delegate = this;
		scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		int count = selectedPlayerData.mailboxSaveData.Count;
		if (_data == null)
		{
			_data = new SmallList<BelviriaMailBoxCellViewData>();
		}
		else
		{
			_data.Clear();
		}
		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				BelviriaSavePlayer.MailBoxSaveData rewardData = selectedPlayerData.mailboxSaveData[i];
				BelviriaMailBoxCellViewData item = new BelviriaMailBoxCellViewData
				{
					saveData = rewardData
				};
				_data.Add(item);
			}
			// ScrollRect's vertical position runs from 1 at the top to 0 at the bottom, so it is
			// inverted into the scroller's top-to-bottom factor to keep the current scroll place
			// across the reload.
			scroller.ReloadData(1f - scrollRect.verticalNormalizedPosition);
			emptyMailboxPanel.gameObject.SetActive(value: false);
		}
		else
		{
			// With no mail, only the empty-mailbox panel is shown and the scroller is not
			// reloaded.
			emptyMailboxPanel.gameObject.SetActive(value: true);
		}
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return _data.Count;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		BelviriaMailBoxCellView mailCellView = scroller.GetCellView(cellViewPrefab) as BelviriaMailBoxCellView;
		return mailCellView;
	}
	
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
		BelviriaMailBoxCellView mailCellView = cellView as BelviriaMailBoxCellView;
		if (cellView.active)
		{
			mailCellView.OnClaimItemTriggered = mailboxMenu.OnClaimMailItem;
			mailCellView.OnDeleteItemTriggered = mailboxMenu.OnDeleteMailItem;
			mailCellView.SetData(_data[cellView.dataIndex]);
		}
		else
		{
			// Hidden cells lose both handlers, so their buttons do nothing while the view is
			// recycled.
			mailCellView.OnClaimItemTriggered = null;
			mailCellView.OnDeleteItemTriggered = null;
		}
	}
}
