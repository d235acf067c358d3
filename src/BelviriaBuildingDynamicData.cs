/*
 * Runtime state of a placed building: its grid tile, horizontal scale, level and the building data
 * looked up by id.
 */
using UnityEngine;


public class BelviriaBuildingDynamicData {
	public int listIndex;
	public int tileX;
	public int tileY;
	public SOBuildingData  buildingData;
	public int scaleX = 1;
	public int level = 1;

	public BelviriaBuilding building;
	
	/// <summary>
	/// Copies the placement fields from the save data and resolves buildingID through the game
	/// database.
	/// </summary>
	public void SetData(BelviriaSavePlayer.BuildingSaveData savData)
	{
		buildingData = SOGameDatabase.core.GetBuildingData(savData.buildingID);
		scaleX = savData.scaleX;
		level = savData.level;
		tileX = savData.tileX;
		tileY = savData.tileY;
	}

	public void SpawnBuilding()
	{
	}

	public void DespawnBuilding()
	{
	}
}
