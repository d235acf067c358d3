/*
 * Pairs a building definition with the number of that building allowed.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaBuildingLimitData  {

	public SOBuildingData building;
	public int total;
}
