/*
 * Serializable settings for one building level: unlock conditions based on player level or stage
 * progress, prices, payout, restock and upgrade timings, drops, required materials and population
 * added.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaBuildingUpgradeData  {
    [HideInInspector]
    public string _name;

	public int level;
    public int unlockAtLevel;
    [Header("Unlock Mode")]
    public bool unlockWithPlayerLevel = true;
    [Space(20)]
    public bool unlockWithStageProgression;
    public int unlockAtStageChapter;
    public int unlockAtStageLevel;
    [Space(20)]
    public int upgradeEXP;

	public float goldPrice;
	public float diamondPrice;
	public float payout;
	public float restockCost;
	public float restockTime;
	public float upgradeTime;
	public BelviriaBuilding buildingObject;
	public BelviriaMaterialData[] drops;
	public BelviriaMaterialData[] upgradeMaterials;
	public int addPopulation;
}
