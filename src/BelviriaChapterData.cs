/*
 * Chapter definition holding its XP rewards, unlock and purchase terms, and its levels.
 */
using UnityEngine;

public struct BelviriaChapterData
{
	public string chapterID;
	public string chapterName;
	public string chapterDescription;
	public int 	xpFirst;
	public int xpRepeat;
    public int xpLose;
	public BelviriaLevelData[] levelData;
    public bool comingSoon;
    public bool purchasable;
    public int price;
    public int chapterToUnlock;

    /// <summary>
    /// Searches levelData in order by levelID. When nothing matches, it returns a default struct
    /// whose levelID is null, so callers can test that field. levelData itself must not be null.
    /// </summary>
    public BelviriaLevelData GetLevelData(string id)
	{
		int n = this.levelData.Length;
		for (int i = 0; i < n; i++)
		{
			if (this.levelData[i].levelID == id)
			{
				return this.levelData[i];
			}
		}
		return new BelviriaLevelData();
	}
}
