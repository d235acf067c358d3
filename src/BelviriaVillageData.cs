/// <summary>
/// Village definition with upgrade costs and building limits for each level.
/// </summary>
public struct BelviriaVillageData
{
	public string id;
	public UpgradeData[] upgradeData;
	public int maxLevel;

	public struct UpgradeData
	{
		public int level;
		public int expToLevel;
		public float goldPrice;
		public float diamondPrice;
		public int upgradeEXP;
		public BelviriaMaterialData[] upgradeMaterialData;
		public BelviriaBuildingLimitData[] buildingLimitData;
	}

	public int GetTotalAvailableBuilding(int villageLevel, string buildingId)
	{
		// villageLevel is 1-based, so level 1 reads upgradeData[0]. Returns the total of the first
		// matching limit, or -1 when the building has no entry at that level.
		BelviriaBuildingLimitData[] limits = this.upgradeData[villageLevel - 1].buildingLimitData;
		int n = limits.Length;
		for (int i = 0; i < n; i++)
		{
			if (limits[i].building.id == buildingId)
			{
				return limits[i].total;
			}
		}
		return -1;
	}
}
