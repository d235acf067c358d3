/*
 * Lets the player choose a seed for a farm building. Activate remembers the building and loads the
 * seed list. OnItemTriggered plants the chosen seed, deducts its gold price, saves the player,
 * refreshes the header and closes the window. A cell triggered before Activate has set a building
 * does nothing.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class BelviriaFarmSeedListWindow : BelviriaCustomDialog
{
	private BelviriaBuilding currentSelectedFarmBuilding;

	public BelviriaFarmSeedScrollView scrollView;

	public void Activate(BelviriaBuilding farmBuilding)
	{
		base.Activate();
		currentSelectedFarmBuilding = farmBuilding;
		scrollView.LoadData();
	}

	public override void Deactivate()
	{
		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
		if (BelviriaMainController.core != null)
		{
			BelviriaMainController.core.InitAnimation();
		}
		base.Deactivate();
	}

	public void OnItemTriggered(BelviriaFarmSeedCellViewData data)
	{
		// Nothing happens when the cell has no seed data or no building has been set.
		if (!(data.data != null) || !(currentSelectedFarmBuilding != null))
		{
			return;
		}
		// A building that is not a farm passes the first check but is ignored after this cast.
		BelviriaBuildingFarm farmBuilding = currentSelectedFarmBuilding as BelviriaBuildingFarm;
		if (farmBuilding != null)
		{
			BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
			// Both timers are stopped before the save record is rewritten with the seed's harvest
			// time and the seed is planted.
			currentSelectedFarmBuilding.timeSync.DeInitialized();
			currentSelectedFarmBuilding.upgradeTimeSync.DeInitialized();
			BelviriaSavePlayer.BuildingSaveData buildingSaveData = selectedPlayerData.UpdateBuilding(currentSelectedFarmBuilding, data.data.harvestTime);
			selectedPlayerData.SaveBuilding(currentSelectedFarmBuilding);
			farmBuilding.Plant(buildingSaveData, data.data.id);
			// The seed's gold price is deducted after planting and saved with the rest of the
			// player record.
			selectedPlayerData.golds -= data.data.goldPrice;
			selectedPlayerData.SaveGold();
			selectedPlayerData.Save();
			BelviriaMainController.core.RefreshPlayerInfo();
			if (BelviriaResource.core != null)
			{
				BelviriaResource.core.PlayGetGoldSFX();
			}
			// Closing plays the select sound and restarts the main controller's animation. The
			// analytics event is logged afterwards.
			Deactivate();

            if(BelviriaServiceAnalytics.core != null)
            {
                BelviriaServiceAnalytics.core.Log("PlantSeed_" + data.data.id, "Debug");
            }
        }
	}
}
