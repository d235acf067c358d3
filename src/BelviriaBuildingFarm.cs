/*
 * Runs a farm building's crop cycle. Plant loads the seed's harvest time and starts the payout
 * timer, which drives TickCallback on each tick and PayoutReady when time runs out. TickCallback
 * swaps the pooled seed model through three growth stages and updates the countdown panel.
 * CollectPayout clears the crop and saves the building as empty. These methods share seedID,
 * currentSeedLevelIndex, currentFarmSeed and upgradeInfo.
 */
using PathologicalGames;
using UnityEngine;

public class BelviriaBuildingFarm : BelviriaBuilding
{
    public string seedID;
    public Transform currentFarmSeed;
    /// <summary>
    /// Holds -1 when no stage is shown. No target stage equals -1, so the next tick always spawns a
    /// model.
    /// </summary>
    private int currentSeedLevelIndex = -1;

    private float seedHarvestTime;
    /// <summary>
    /// Cached half of the harvest time. It is the boundary between the first and second growth
    /// stages.
    /// </summary>
    private float halfSeedHarvestTime;

    public void Plant(BelviriaSavePlayer.BuildingSaveData savData, string seedID)
    {
        currentSeedLevelIndex = -1;
        // The pool is looked up on first use, because TickCallback spawns from it.
        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["Game"];
        }

        SOFarmSeedData fsd = SOGameDatabase.core.GetFarmSeedData(seedID);
        this.seedID = seedID;
        // If no seed data is found, seedID is still stored, but both harvest times keep their
        // previous values.
        if (fsd != null)
        {
            seedHarvestTime = fsd.harvestTime;
            halfSeedHarvestTime = seedHarvestTime * 0.5f;
        }
        StartPayoutTimer(savData);
    }

    public override void StartPayoutTimer(BelviriaSavePlayer.BuildingSaveData savData)
    {
        // The timer is torn down before it is restarted. TickCallback and PayoutReady are passed
        // in as its tick and completion callbacks.
        timeSync.DeInitialized();
        timeSync.Initialize(savData.payoutElapsed, savData.encryptedDate, false, null, null, TickCallback, PayoutReady);
        float remainingTime = timeSync.CalculateElapsedBasedOnLastTimeDate();
        // A fresh info panel is created on every call. PayoutReady destroys it again when the
        // harvest is already due.
        upgradeInfo = Object.Instantiate(BelviriaGameResource.core.buildingUpgradeInfo);
        upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(remainingTime);
        upgradeInfo.headLabel.text = "Harvest in :";
        upgradeInfo.timeBar.fillAmount = 0f;
        if (upgradeInfo != null)
        {
            upgradeInfo.followTarget.SetTarget(renderer.gameObject);
        }
        // A remaining time of zero means the crop is ready at once. Otherwise the remaining time
        // is written to the save and stored.
        if (remainingTime == 0f)
        {
            PayoutReady();
        }
        else
        {
            IsPayoutReady = false;
            BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
            if (selectedPlayerData != null)
            {
                selectedPlayerData.UpdateBuilding(this, remainingTime, 0f);
                selectedPlayerData.SaveBuilding(this);
            }
        }
    }

    public override void PayoutReady()
    {
        // Ticks once more so the seed model and panel reflect the final timer state before the
        // base payout handling runs.
        TickCallback();
        base.PayoutReady();
        if (upgradeInfo != null)
        {
            Object.Destroy(upgradeInfo.gameObject);
            upgradeInfo = null;
        }
    }

    /// <summary>
    /// Chooses the growth stage from timeSync.timeElapsed, which the panel shows as the time left.
    /// For a 60 s harvest (half = 30): 45 gives stage 0, 20 gives stage 1, 0 gives stage 2. An
    /// empty seedID makes the method do nothing.
    /// </summary>
    public void TickCallback()
    {
        if (!string.IsNullOrEmpty(seedID))
        {
            int targetIdx = -1;
            if (timeSync.timeElapsed == 0)
            {
                targetIdx = 2;
            }
            else if (timeSync.timeElapsed <= halfSeedHarvestTime)
            {
                targetIdx = 1;
            }
            else
            {
                targetIdx = 0;
            }

            // A new model is spawned only when the stage changes. farmSeedObjects must hold
            // entries for indices 0 to 2.
            if (currentSeedLevelIndex != targetIdx)
            {
                currentSeedLevelIndex = targetIdx;
                if (currentFarmSeed != null)
                {
                    if (gamePool.IsSpawned(currentFarmSeed))
                        gamePool.Despawn(currentFarmSeed);

                    currentFarmSeed = null;
                }
                currentFarmSeed = gamePool.Spawn(BelviriaResource.core.GetSOFarmSeedData(seedID).farmSeedObjects[currentSeedLevelIndex].transform);

                // The model is parented without keeping its world position. Its local position is
                // then set to the negated lastRendererPosition.
                currentFarmSeed.SetParent(renderer, false);

                Vector3 newPos = lastRendererPosition * -1;
                currentFarmSeed.localPosition = newPos;

                currentFarmSeed.localScale = Vector3.one;
            }
            if (upgradeInfo != null)
            {
                upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed);
                // The bar fills toward 1 as timeElapsed falls toward 0.
                upgradeInfo.timeBar.fillAmount = 1f - ( timeSync.timeElapsed / timeSync.totalTime );
            }
        }
    }

    public override void CollectPayout()
    {
        base.CollectPayout();
        // The stage is reset and the model despawned. An empty seedID then stops TickCallback from
        // respawning anything.
        currentSeedLevelIndex = -1;
        if (currentFarmSeed != null)
        {
            if (gamePool.IsSpawned(currentFarmSeed))
                gamePool.Despawn(currentFarmSeed);

            currentFarmSeed = null;
        }
        seedID = string.Empty;
        BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
        if (selectedPlayerData != null)
        {
            // Saves zero remaining time for the now-empty farm.
            selectedPlayerData.UpdateBuilding(this, 0f, 0f);
            selectedPlayerData.SaveBuilding(this);
        }
    }
}
