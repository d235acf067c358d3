/// <summary>
/// Google Play saved games: shows the native saved-games list.
/// </summary>
public class BelviriaServiceSavedGames : BelviriaMonoBehaviour
{
	public static BelviriaServiceSavedGames core;

	void Awake()
	{
		core = this;
	}

	public void Init()
	{
	}

	public void ShowSavedGamesUI(int maxNumberOfSavedGamesToShow, bool allowDelete)
	{
		GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("Saved Games", maxNumberOfSavedGamesToShow, false, allowDelete);
	}
}
