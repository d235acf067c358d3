using System;

using UnityEngine;

#region Game Database
/// <summary>
/// Central asset database, loaded from Resources ("ScriptableObjects/GameDatabase"). The loaded
/// asset makes itself the static core when it is enabled, so SOGameDatabase.core and
/// BelviriaResource.core.database are the same object.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Game Database")]
public class SOGameDatabase : ScriptableObject
{
  public static SOGameDatabase core;

  public SOUnitData[] allUnitData;
  public SOItemData[] allItemData;
  public SOBuildingData[] allBuildingData;
  public SOFarmSeedData[] allFarmSeedData;
  public SOAchievementData[] allAchievementData;
  public SOBlackMarketData[] allBlackMarketData;
  public SOPremiumShopData[] allPremiumShopData;
  public SONewsData[] allNewsData;
  public SOGachaData[] allGachaData;

  /// <summary>
  /// Ordered by tier: element i is tier i + 1 (Common first), since some menus index it by star.
  /// </summary>
  public SOGradeData[] allGradeData;
  public SODailyRewardData[] allDailyRewardData;
  public SOEquipmentPotentialAttributesData[] allEquipmentPotentialAttributesData;
  public SOAttributesData[] allAttributesData;

  public SOVillageData villageData;

  void OnEnable()
  {
    core = this;
  }

  #region Lookups (null when nothing matches)

  public SOUnitData GetUnitData(string id)
  {
    return Array.Find(allUnitData, d => d.id == id);
  }

  public SOItemData GetItemData(string id)
  {
    return Array.Find(allItemData, d => d.id == id);
  }

  public SOBuildingData GetBuildingData(string id)
  {
    return Array.Find(allBuildingData, d => d.id == id);
  }

  public SOFarmSeedData GetFarmSeedData(string id)
  {
    return Array.Find(allFarmSeedData, d => d.id == id);
  }

  public SOAchievementData GetAchievementData(string id)
  {
    return Array.Find(allAchievementData, d => d.id == id);
  }

  public SOBlackMarketData GetBlackMarketData(string id)
  {
    return Array.Find(allBlackMarketData, d => d.id == id);
  }

  public SOGradeData GetGradeData(HGC.GradeTier grade)
  {
    return Array.Find(allGradeData, d => d.id == grade);
  }

  /// <summary>
  /// day counts from 1 (day 1 to day 7).
  /// </summary>
  public SODailyRewardData GetDailyRewardData(int day)
  {
    return Array.Find(allDailyRewardData, d => d.day == day);
  }

  public SOEquipmentPotentialAttributesData GetEquipmentPotentialAttributesData(HGC.ItemSubCategory subCategory)
  {
    return Array.Find(allEquipmentPotentialAttributesData, d => d.subCategory == subCategory);
  }

  public SOAttributesData GetAttributeData(HGC.UnitAttributes attribute)
  {
    return Array.Find(allAttributesData, d => d.id == attribute);
  }

  #endregion
}
#endregion

#region Data Classes
/// <summary>
/// Building definition; upgradeData[level - 1] holds the values of each level.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Building Asset")]
public class SOBuildingData : ScriptableObject
{
  public string id;
  public string buildingName;
  public string buildingDesc;

  public Sprite shopSprite;
  public float shopImgScale = 1f;

  public HGC.ShopSource shopSource;
  public HGC.ShopCategory category;
  public HGC.ShopSubCategory subCategory;
  public HGC.BuildingType buildingType;

  /// <summary>
  /// Size in tiles (x by y).
  /// </summary>
  public Vector2 dimension = Vector2.one;
  public Vector3 buildingDisplayOffset;

  public bool generateResourcesAndPayout;

  public SOSkill2048Data[] skill2048s;
  public BelviriaBuildingUpgradeData[] upgradeData;

  /// <summary>
  /// Population a building of this level gives: the addPopulation of every level up to it.
  /// </summary>
  public int GetTotalPopulation(int level)
  {
    int total = 0;
    for (int i = 0; i < level && i < upgradeData.Length; i++)
      total += upgradeData[i].addPopulation;

    return total;
  }
}

[CreateAssetMenu(menuName = "Custom Assets/Farm Seed Asset")]
public class SOFarmSeedData : ScriptableObject
{
  public string id;
  public string seedName;
  public string seedDesc;
  public Sprite icon;

  public float goldPrice;
  public int unlockAtLevel;

  /// <summary>
  /// Seconds from planting to harvest.
  /// </summary>
  public float harvestTime;
  public float goodsPayout;
  public BelviriaMaterialData[] loots;

  /// <summary>
  /// Crop objects shown while growing, one per growth stage.
  /// </summary>
  public GameObject[] farmSeedObjects;
}

[CreateAssetMenu(menuName = "Custom Assets/Black Market Asset")]
public class SOBlackMarketData : ScriptableObject
{
  public string id;
  public BelviriaMaterialShopData[] shopItemData;
}

/// <summary>
/// One level of an incremental achievement.
/// </summary>
[Serializable]
public class AchievementLevelData
{
  public int count;
  public int target;
  public BelviriaMaterialData[] itemRewards;

  public string stringValue;
  public int intValue;
  public bool boolValue;
  public float floatValue;
}

/// <summary>
/// Achievement definition; the displayed name is the asset name.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Achievement Asset")]
public class SOAchievementData : ScriptableObject
{
  public string id;
  public string description;
  public Sprite icon;
  public Sprite progressIcon;

  public HGC.AchievementType type;
  public HGC.AchievementSeason season;
  public HGC.AchievementProgressMode progressMode;
  public HGC.AchievementCompletionMode completionMode;
  public HGC.AchievementTargetDisplayMode targetDisplayMode;

  public bool autoVisible;
  public bool useAutomatedRomanNumber;

  public AchievementLevelData[] incrementalData;
}

[CreateAssetMenu(menuName = "Custom Assets/Daily Reward Asset")]
public class SODailyRewardData : ScriptableObject
{
  /// <summary>
  /// Day of the 7-day cycle, from 1.
  /// </summary>
  public int day;
  public HGC.RewardType rewardType;
  public BelviriaMaterialData itemReward;
}

[CreateAssetMenu(menuName = "Custom Assets/Gacha Asset")]
public class SOGachaData : ScriptableObject
{
  public string id;
  public HGC.GachaCategory category;
  public string gachaName;
  public string description;

  public Sprite icon;
  public Sprite icon2;
  public Color bgColor = Color.white;
  public Sprite gachaSpriteClosed;
  public Sprite gachaSpriteOpened;

  public BelviriaMaterialData priceData;
  public BelviriaMaterialData optionalPriceData;

  public int totalItem;
  public bool randomizeTotalItem;
  public BelviriaMaterialLootsData[] gachaItems;
}

/// <summary>
/// Hero class (SOUnitData.job).
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Class Asset")]
public class SOClassesData : ScriptableObject
{
  public HGC.UnitClass id;
  public HGC.UnitClass baseClass;
  public Sprite icon;
  public Color color = Color.white;
  public int formationIndex;
}

[CreateAssetMenu(menuName = "Custom Assets/Grade Asset")]
public class SOGradeData : ScriptableObject
{
  public HGC.GradeTier id = HGC.GradeTier.Common;
  public Sprite icon;
  public Color color = Color.white;

  public BelviriaMaterialData[] weaponUpgradeMaterials;
  public BelviriaMaterialData[] armorUpgradeMaterials;
}

/// <summary>
/// Random bonus attributes an equipment of one sub category can roll, per grade (grades[i] is
/// used for bonus i of a higher-tier item).
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Equipment Potential Attributes Asset")]
public class SOEquipmentPotentialAttributesData : ScriptableObject
{
  [Serializable]
  public class Grade
  {
    public BelviriaAttributesBonusData[] randAttributeData;
  }

  public HGC.ItemSubCategory subCategory;
  public Grade[] grades;
}

[CreateAssetMenu(menuName = "Custom Assets/Attribute Asset")]
public class SOAttributesData : ScriptableObject
{
  public HGC.UnitAttributes id;
  public Sprite icon;

  /// <summary>
  /// The value that fills the status bar.
  /// </summary>
  public float maxValue;
}

[CreateAssetMenu(menuName = "Custom Assets/Loading Tips Asset")]
public class SOGameLoadingTips : ScriptableObject
{
  public string[] tips;
}
#endregion
