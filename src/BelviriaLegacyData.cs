using UnityEngine;

/// <summary>
/// Value types filled by the XML readers of BelviriaGameData. Enum fields are kept as their int
/// values.
/// </summary>
public struct BelviriaUnitData
{
	public string id;
	public int classID;
	public string spriteID;
	public float hirePrice;
	public string introductionSpeech;
	public int unlockAtLevel;
	public bool lockedByDefault;
	public int gender;
}

public struct BelviriaItemData
{
	public string id;
	public string spriteID;
	public string stringValue;
	public bool boolValue;
	public int intValue;
	public float percentValue;
	public BelviriaMaterialData[] requirements;
}

/// <summary>
/// upgradeData is indexed by level minus one.
/// </summary>
public struct BelviriaBuildingData
{
	public string id;
	public int source;
	public int category;
	public int subCategory;
	public int buildingType;
	public Vector2 tileDimension;
	public int maxLevel;
	public UpgradeData[] upgradeData;

	public struct UpgradeData
	{
		public int level;
		public int unlockAtLevel;
		public int upgradeEXP;
		public float goldPrice;
		public float diamondPrice;
		public float payout;
		public float restockCost;
		public int restockTime;
		public BelviriaMaterialData[] collectibleDrops;
		public BelviriaMaterialData[] upgradeMaterialData;
	}
}

public struct BelviriaFarmSeedData
{
	public string id;
	public string spriteID;
	public int unlockAtLevel;
	public float harvestTime;
	public float goldPrice;
}

public struct BelviriaEquipmentData
{
	public string id;
	public string spriteID;
	public float shopPrice;
}

/// <summary>
/// personalityID and mode are HGC.Personality and HGC.RandomTalkMode values.
/// </summary>
public struct BelviriaRandomTalkData
{
	public int personalityID;
	public int mode;
	public string[] textIDs;
}

public class BelviriaMonsterData
{
}

public class BelviriaQuestData
{
}

public class BelviriaDungeonData
{
}

public class BelviriaAchievementData
{
}
