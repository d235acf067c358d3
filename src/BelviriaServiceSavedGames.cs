using UnityEngine;

/// <summary>
/// Google Play saved games: shows the native saved-games list.
/// </summary>
public class BelviriaServiceSavedGames : BelviriaMonoBehaviour
{
	public static BelviriaServiceSavedGames core;

	bool Inited;

	void Awake()
	{
		core = this;
	}

	public void Init()
	{
		if (Inited)
		{
			return;
		}
		Inited = true;
		if (BelviriaGameData.showLogs)
		{
			Debug.Log("Saved Games Inited");
		}
	}

	public void ShowSavedGamesUI(int maxNumberOfSavedGamesToShow, bool allowDelete)
	{
		GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("Saved Games", maxNumberOfSavedGamesToShow, false, allowDelete);
	}
}
