using UnityEngine;

/// <summary>
/// Google Play quests and events: shows the native quest list.
/// </summary>
public class BelviriaServiceQuestsAndEvents : BelviriaMonoBehaviour
{
	public static BelviriaServiceQuestsAndEvents core;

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
			Debug.Log("Quests And Events Inited");
		}
	}

	public void ShowAllQuests()
	{
		GooglePlayQuests.Instance.ShowQuests();
	}
}
