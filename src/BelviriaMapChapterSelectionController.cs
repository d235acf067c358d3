/*
 * Drives a chapter-selection screen for one world. On start it fades the scene cover, plays music
 * and fills each chapter entry from the selected player's save and the world's game data. When the
 * external-level flag is set, it first shows a waiting dialog and downloads level XML, then
 * rebuilds level and player data from it before filling the entries. SetWorldData sets
 * selectedWorldData, which UpdateChapterData, SelectChapter and SetHighlightedChapter all read.
 * Entries call back into SelectChapter, and SetHighlightedChapter takes an index into
 * allChapterList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml.Serialization;
using DG.Tweening;
using PathologicalGames;
using TMPro;

public class BelviriaMapChapterSelectionController : BelviriaMonoBehaviour {
	public BelviriaMapLevelSelectionController levelSelection;

	public Transform chapterSelectionTF;
	public Transform chapterContainer;

	/// <summary>
	/// Entries are paired with the world's chapterData by index, so chapterData needs at least as
	/// many elements as this array, or UpdateChapterData throws.
	/// </summary>
	public BelviriaChapterList[] allChapterList;
	private BelviriaWorldData selectedWorldData;
	private BelviriaChapterList selectedChapterList;

	public RectTransform midPanel;
	public TextMeshProUGUI worldName;
	public TextMeshProUGUI worldDescription;
	public CanvasGroup textCanvas;

	public TextMeshProUGUI totalCoinText;

	public AudioSource audioSource;
	public AudioClip bgm;

	private SpawnPool mapPool;

	public TextMeshProUGUI chapterName;
	public TextMeshProUGUI chapterDescription;

	public BelviriaChapterHorizontalScrollSnap scrollSnap;

	/// <summary>
	/// When true, Activate downloads level data and fills entries only after that download
	/// succeeds.
	/// </summary>
	public bool loadGameLevelExternalXML;

	private void Start()
	{
		if (BelviriaSceneCover.core != null)
			BelviriaSceneCover.core.FadeOut(0.2f, null);
		BelviriaResource.core.PlayBGM(bgm);

		Activate();
	}

	public void Activate()
	{
		// The pool lookup is cached, so repeated Activate calls fetch it only once.
		if (mapPool == null)
			mapPool = PoolManager.Pools["Map"];

		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		SetWorldData(BelviriaGameData.GetWorldData(playerData.curSelectedWorld));

		if (loadGameLevelExternalXML)
		{
			if (BelviriaResource.core != null)
				BelviriaResource.core.PlaySelectSFX();
			BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, "Please Wait", "Fetching Custom Level from Server...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
			// Entries are filled only inside the coroutine's success branch. On failure the dialog
			// is removed and entries keep their previous content.
			StartCoroutine (IELoadExternalLevelXML ("http://203.0.113.12/custom_levels/GameLevel.xml"));
        } else
			UpdateChapterData();
	}
	public void SetWorldData(BelviriaWorldData worldData)
	{
		selectedWorldData = worldData;
		worldName.text = worldData.worldName;
		worldDescription.text = worldData.worldDescription;
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		// Writes the world ID back into the player's save, so later lookups through
		// curSelectedWorld resolve to this world.
		playerData.curSelectedWorld = worldData.worldID;
	}

	IEnumerator IELoadExternalLevelXML(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		float elapsedTime = 0.0f;
		// Polls once per frame until the request is done or about 5 seconds of frame time add up.
		// A request still unfinished at that point falls through to the failure branch, because
		// isDone stays false.
		while (!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 5.0f)
				break;
			yield return null;
		}
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Load Success");
			Debug.Log(www.text);
			BelviriaDialogController.core.RemoveAllDialog();
			// The downloaded text replaces the game level data, then the player's world and
			// chapter state is rebuilt before the entries are refreshed from it.
			BelviriaGameData.InitGameLevelData(www.text);
            BelviriaUserData.GetSelectedPlayerData().InitWorldData();
			BelviriaUserData.GetSelectedPlayerData().SetFakeChapterData();
            UpdateChapterData();
		}
		else
		{
			Debug.Log("Load Failed");
			BelviriaDialogController.core.RemoveAllDialog();
		}
    }

	public void UpdateChapterData()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		for (int i = 0; i < allChapterList.Length; i++)
		{
			BelviriaWorldData worldData = selectedWorldData;
			BelviriaChapterData chapterData = worldData.chapterData[i];
			// Slots whose chapter has an empty ID are skipped and keep whatever they showed
			// before.
			if (!string.IsNullOrEmpty(chapterData.chapterID))
			{
				BelviriaSavePlayer.ChapterSaveData chapterSaveData = playerData.GetChapterSaveData(worldData.worldID, chapterData.chapterID);
				allChapterList[i].id = chapterData.chapterID;
				allChapterList[i].SetChapterController(this);
				allChapterList[i].chapterLevelText.text = "Chapter " + chapterData.chapterID;
				allChapterList[i].chapterNameText.text = chapterData.chapterName;
				// Coming-soon chapters show as locked and unfinished, with both buttons disabled,
				// whatever the save says.
				if (!chapterData.comingSoon)
				{
					string levelFinishedInfo = playerData.GetCompletedLevelInChapter(selectedWorldData.worldID, allChapterList[i].id) + "/" +
						playerData.GetChapterLevelLength(selectedWorldData.worldID, allChapterList[i].id);
					levelFinishedInfo = worldData.chapterData[i].chapterName;
					allChapterList[i].SetFinished(chapterSaveData.finished);
					allChapterList[i].SetLocked(chapterSaveData.locked);
					allChapterList[i].coreBtn.interactable = true;
					allChapterList[i].chapterButton.interactable = true;
				}
				else
				{
					allChapterList[i].SetLocked(true);
					allChapterList[i].SetFinished(false);
					allChapterList[i].coreBtn.interactable = false;
					allChapterList[i].chapterButton.interactable = false;
				}
				// Shows stars earned over level count, for example 7 stars in a 15-level chapter
				// reads "7/15".
				allChapterList[i].starLevelText.text = playerData.GetChapterLevelStars(worldData.worldID, chapterData.chapterID) + "/" +
					playerData.GetChapterLevelLength(worldData.worldID, chapterData.chapterID);
			}
		}
	}
	public void SelectUsedChapter(string usedChapter)
	{
		for (int i = 0; i < allChapterList.Length; i++)
		{
			// There is no break, so every entry with a matching ID is scrolled to, and nothing
			// happens when none matches.
			if (allChapterList[i].id == usedChapter)
				scrollSnap.ScrollContent(allChapterList[i].GetComponent<RectTransform>());
		}
	}
	private void SelectChapterButton(BelviriaChapterList chapterList)
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
		BelviriaChapterData chapterData = selectedWorldData.GetChapterData(chapterList.id);
		if (!string.IsNullOrEmpty(chapterData.chapterID))
		{
			if (chapterData.purchasable)
			{
				selectedChapterList = chapterList;
				if (chapterData.chapterToUnlock != -1) {
				}
			}
		}
	}
	public void RefreshCoinInfo()
	{
		totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().golds.ToString();
		// The raw gold count is set first so the money-format extension can reformat that text.
		totalCoinText.ConvertToMoneyFormat();
	}
	public void Deactivate()
	{
	}
	protected void DeactivateComplete()
	{
	}

	public void SelectChapter(BelviriaChapterList chapterList)
	{
		selectedChapterList = chapterList;

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
		BelviriaChapterData chapterData = selectedWorldData.GetChapterData(selectedChapterList.id);
		if (!string.IsNullOrEmpty(chapterData.chapterID))
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			BelviriaSavePlayer.ChapterSaveData chapterSaveData = playerData.GetChapterSaveData(selectedWorldData.worldID, chapterData.chapterID);
			// An empty save ID means the chapter has no save record, and the click does nothing
			// further.
			if (!string.IsNullOrEmpty(chapterSaveData.id))
			{
				// An unlocked chapter becomes the player's current chapter. A locked one goes on
				// to the purchase handling.
				if (!chapterSaveData.locked)
				{
					Deactivate();
					playerData.curSelectedChapter = selectedChapterList.id;
				}
				else
				{
					SelectChapterButton(chapterList);
				}
			}
		}
	}
	public void SetHighlightedChapter(int index)
	{
		// The index must lie within allChapterList, or this throws.
		selectedChapterList = allChapterList[index];
		// Chapter data is looked up again through the game data by world ID, rather than read from
		// the cached selectedWorldData.
		BelviriaChapterData chapterData = BelviriaGameData.GetWorldData(selectedWorldData.worldID).GetChapterData(selectedChapterList.id);
		if (!string.IsNullOrEmpty(chapterData.chapterID))
		{
			chapterName.text = "Chapter " + chapterData.chapterID;
			chapterDescription.text = chapterData.chapterDescription;
		}
		else
		{
			chapterName.text = "Chapter Unavailable";
			chapterDescription.text = "Unavailable";
		}
	}

	public void BackToVillage()
	{
		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
		Deactivate();
		// After the click sound, control passes to the root controller to load the Gameplay scene.
		BelviriaRootController.instance.LoadScene("Gameplay", 2.0f, false, true, true, true);
    }
}
