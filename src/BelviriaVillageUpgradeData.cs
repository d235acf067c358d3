/*
 * Serializable settings for one village level: experience, prices, materials, rewards and building
 * limits, with _name hidden from the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BelviriaVillageUpgradeData  {
    [HideInInspector]
    public string _name;

	public int level;
	public int expToLevel;
	public float goldPrice;
	public float diamondPrice;
	public int upgradeEXP;
	public BelviriaMaterialData[] upgradeMaterialData;
	public BelviriaMaterialData[] upgradeRewards;
	public List<BelviriaBuildingLimitData> buildingLimitData;
}
