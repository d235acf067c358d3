/// <summary>
/// World definition grouping its chapters with unlock data.
/// </summary>
public struct BelviriaWorldData
{
	public string worldID;
	public string worldName;
	public string worldDescription;
    public BelviriaChapterData[] chapterData;
    public int worldToUnlock;
    public bool comingSoon;

	/// <summary>
	/// Searches chapterData in order by chapterID. When nothing matches, it returns a default
	/// struct whose chapterID is null.
	/// </summary>
	public BelviriaChapterData GetChapterData(string id)
	{
		int n = this.chapterData.Length;
		for (int i = 0; i < n; i++)
		{
			if (this.chapterData[i].chapterID == id)
			{
				return this.chapterData[i];
			}
		}
		return new BelviriaChapterData();
	}
}
