/// <summary>
/// Google Play quests and events: shows the native quest list.
/// </summary>
public class BelviriaServiceQuestsAndEvents : BelviriaMonoBehaviour
{
	public static BelviriaServiceQuestsAndEvents core;

	void Awake()
	{
		core = this;
	}

	public void Init()
	{
	}

	public void ShowAllQuests()
	{
		GooglePlayQuests.Instance.ShowQuests();
	}
}
