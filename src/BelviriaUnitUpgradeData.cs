/*
 * The unit an advancement leads to and the materials it requires.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaUnitUpgradeData  {
	public SOUnitData advancementTo;
	public BelviriaMaterialData[] requirements;
}
