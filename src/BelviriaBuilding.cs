/*
 * Drives one placed building: its payout and upgrade timers, the notices that follow it on screen,
 * its lift-and-drop animation in edit mode, and collecting its rewards. Two BelviriaTimeSync
 * components run the cycles. timeSync counts down to PayoutReady, while upgradeTimeSync ticks
 * UpgradeTickCallback and ends in UpgradeFinish, and each Start method stops both timers before
 * starting its own. Finishing an upgrade instantiates the next level's prefab, copies save ID,
 * tile, scale and data onto it, starts its payout timer and destroys this object. State changes
 * are written to the selected player's save with UpdateBuilding followed by SaveBuilding.
 */
using UnityEngine;

using DG.Tweening;

using PathologicalGames;

using CodeStage.AntiCheat.ObscuredTypes;

public class BelviriaBuilding : MonoBehaviour
{
	/// <summary>
	/// Carried over unchanged to the replacement object in UpgradeFinish, so the save record keeps
	/// the same key across levels.
	/// </summary>
	public string saveID;

    public SOBuildingData buildingData;

    /// <summary>
    /// Multiplies the x scale, both in the drop tween and when sizing the replacement, so its sign
    /// carries any mirroring.
    /// </summary>
    public int scaleX = 1;
    /// <summary>
    /// One-based; upgradeData is read at level - 1 for the current level and at level for the next.
    /// </summary>
    public int level = 1;
    public int tileX = 0;
    public int tileY = 0;

    public Collider2D collider;

    /// <summary>
    /// Set by PayoutReady and cleared by collecting or by starting an upgrade.
    /// </summary>
    public bool IsPayoutReady;
    public bool IsUpgrading;
    /// <summary>
    /// Makes UpgradeFinish produce level 1 instead of level + 1.
    /// </summary>
    public bool IsNewbuilding;

    /// <summary>
    /// Child that is lifted and bobbed in edit mode, is followed by both notices, and carries
    /// upgradeTimeSync.
    /// </summary>
    public Transform renderer;

    /// <summary>
    /// Extra sprites or particle objects that get the same layer and sorting order and are switched
    /// on and off as particles.
    /// </summary>
    public Transform[] additionalRenderers;

    /// <summary>
    /// Resting local position that StopEditorAnimation tweens back to.
    /// </summary>
    protected Vector3 lastRendererPosition;
    protected Vector2 lastColliderSize;

    protected Color lastRendererColor;

    /// <summary>
    /// Held only while the drop tween runs; SequenceComplete clears it.
    /// </summary>
    protected Sequence dropSequence;

    /// <summary>
    /// Looked up lazily from PoolManager's "Game" pool the first time a method needs it.
    /// </summary>
    protected SpawnPool gamePool;

    /// <summary>
    /// Spawned from gamePool, so it is despawned rather than destroyed.
    /// </summary>
    protected BelviriaBuildingPayoutInfo currentPayoutNotif;
    /// <summary>
    /// Made with Instantiate rather than the pool, so HideUpgradeInfo destroys it.
    /// </summary>
    protected BelviriaBuildingUpgradeInfo upgradeInfo;

    public BelviriaTimeSync timeSync;
    public BelviriaTimeSync upgradeTimeSync;

    public BelviriaObjectToUISpawner dropSpawner;

    /// <summary>
    /// Records the renderer's resting position before any edit animation can move it. It then makes
    /// sure both timers and a drop spawner exist, reusing components already present and adding
    /// only the missing ones.
    /// </summary>
    private void Awake()
    {
        lastRendererPosition = renderer.localPosition;

        InitializeTimeSync();

        if(dropSpawner == null)
        {
            if(GetComponent<BelviriaObjectToUISpawner>() == null)
            {
                dropSpawner = gameObject.AddComponent<BelviriaObjectToUISpawner>();
            }
            else
            {
                dropSpawner = GetComponent<BelviriaObjectToUISpawner>();
            }
        } 

        dropSpawner.spawnDelay = 0.05f;

        dropSpawner.forceZPos = 5f;
    }

    /// <summary>
    /// Reuses an assigned or existing BelviriaTimeSync and adds one only when none is found, so
    /// calling it again does not stack timers.
    /// </summary>
    public void InitializeTimeSync()
    {
        if(timeSync == null)
        {
            if(GetComponent<BelviriaTimeSync>() == null)
            {
                timeSync = gameObject.AddComponent<BelviriaTimeSync>();
            }
            else
            {
                timeSync = GetComponent<BelviriaTimeSync>();
            }
        }

        if (upgradeTimeSync == null)
        {
            // The upgrade timer sits on the renderer's object, not this one, so the two
            // GetComponent lookups find two separate BelviriaTimeSync instances. With both on one
            // object, timeSync and upgradeTimeSync would be the same timer.
            if (renderer.GetComponent<BelviriaTimeSync>() == null)
            {
                upgradeTimeSync = renderer.gameObject.AddComponent<BelviriaTimeSync>();
            }
            else
            {
                upgradeTimeSync = renderer.GetComponent<BelviriaTimeSync>();
            }
        }
    }

    public void ActivateCollider()
    {
        collider.enabled = true;
    }

    public void DeactivateCollider()
    {
        collider.enabled = false;
    }
    
    /// <summary>
    /// Only toggles visibility and leaves the notice spawned, so a notice hidden by PayoutReady in
    /// edit mode can be shown again here.
    /// </summary>
    public void ShowCurrentActiveNotif()
    {
        if (currentPayoutNotif != null)
        {
            currentPayoutNotif.gameObject.SetActive(true);
        }
    }

    public void HideCurrentActiveNotif()
    {
        if(currentPayoutNotif != null)
        {
            currentPayoutNotif.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The bar starts empty and the label here is built from timeSync. StartUpgradeTimer calls
    /// UpgradeTickCallback right afterwards, which refills both from upgradeTimeSync.
    /// </summary>
    public void ShowUpgradeInfo()
    {
        upgradeInfo = Instantiate(BelviriaGameResource.core.buildingUpgradeInfo);
        upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);
        upgradeInfo.headLabel.text = "Upgrading";
        upgradeInfo.timeBar.fillAmount = 0;
        if (upgradeInfo != null)
        {
            upgradeInfo.followTarget.SetTarget(renderer.gameObject);
        }
    }

    /// <summary>
    /// Runs on each tick of upgradeTimeSync. The bar is 1 minus timeElapsed over totalTime, so 30
    /// of 120 gives 0.75. Does nothing once HideUpgradeInfo has cleared upgradeInfo.
    /// </summary>
    private void UpgradeTickCallback()
    {
        if (upgradeInfo != null)
        {
            upgradeInfo.timeLabel.text = BelviriaMath.GetSmartElapsedWithTimeFormat(upgradeTimeSync.timeElapsed, true);

            upgradeInfo.timeBar.fillAmount = 1f - (upgradeTimeSync.timeElapsed / upgradeTimeSync.totalTime);
        }
    }

    /// <summary>
    /// The field is cleared after destroying, so a second call or a late tick finds null and does
    /// nothing.
    /// </summary>
    public void HideUpgradeInfo()
    {
        if (upgradeInfo != null)
        {
            Destroy(upgradeInfo.gameObject);
            upgradeInfo = null;
        }
    }

    /// <summary>
    /// Applies the layer to the root, the renderer and each additional renderer only; other
    /// children keep their own layers.
    /// </summary>
    public void SetLayer(int layer)
    {
        gameObject.layer = layer;
        renderer.gameObject.layer = layer;

        for (int i = 0, count = additionalRenderers.Length; i < count; i++)
        {
            additionalRenderers[i].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Each additional renderer takes the order on its SpriteRenderer, or failing that on its
    /// ParticleSystem's Renderer; entries with neither are skipped. The main renderer is read as a
    /// SpriteRenderer without a check.
    /// </summary>
    public void SetRenderingOrder(int order)
    {
        renderer.GetComponent<SpriteRenderer>().sortingOrder = order;

        for (int i = 0, count = additionalRenderers.Length; i < count; i++)
        {
            SpriteRenderer rend = additionalRenderers[i].GetComponent<SpriteRenderer>();

            if(rend != null)
            {
                rend.sortingOrder = order;
            }
            else
            {
                ParticleSystem particles = additionalRenderers[i].GetComponent<ParticleSystem>();

                if(particles != null)
                {
                    particles.GetComponent<Renderer>().sortingOrder = order;
                }
            }
        }
    }

    public void Upgrade()
    {
        // upgradeData holds one entry per level, so this guard stops at the last level. With three
        // entries, level 2 reads entry 2 as its next level, and level 3 does nothing.
        if (buildingData != null && level < buildingData.upgradeData.Length)
        {
            // The payout timer is stopped before the upgrade record is written, so no payout fires
            // during the upgrade.
            timeSync.DeInitialized();

            int nextLevel = level + 1;

            float upgradeTime = buildingData.upgradeData[nextLevel - 1].upgradeTime;

            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

            BelviriaSavePlayer.BuildingSaveData buildData = playerData.UpdateBuilding(this, 0f, upgradeTime, true);

            // Works from the record UpdateBuilding returned, which now holds the upgrade duration.
            StartUpgradeTimer(buildData);

            playerData.SaveBuilding(this);
        }
    }

    public void SetLevel(int level)
    {
        this.level = level;
    }

    /// <summary>
    /// Lifts the renderer for dragging and saves the spot to drop back to. A kinematic Rigidbody2D
    /// and a zigzag bob are added on each call, and StopEditorAnimation removes one of each. The
    /// sprite color is stored before alpha drops to 0.8 so it can be restored, and particles are
    /// switched off while the building is lifted.
    /// </summary>
    public virtual void StartEditorAnimation()
    {
        Vector3 rendPos = renderer.localPosition;

        lastRendererPosition = rendPos;

        rendPos.y += 0.2f;
        // This z shift is undone first thing in StopEditorAnimation, before the drop tween runs.
        rendPos.z -= 30f;

        renderer.localPosition = rendPos;

        Rigidbody2D rigid = renderer.gameObject.AddComponent<Rigidbody2D>();

        rigid.isKinematic = true;

        BelviriaObjectZigZag zigzag = renderer.gameObject.AddComponent<BelviriaObjectZigZag>();
        zigzag.zigzagDirection = BelviriaObjectZigZag.ZigZagDirection.Y_DIRECTION;
        zigzag.zigZagSpeed = 3f;
        zigzag.zigZagThreshold = 0.05f;
        zigzag.localPosition = true;

        SpriteRenderer rendRenderer = renderer.GetComponent<SpriteRenderer>();
        if (rendRenderer != null)
        {
            Color col = rendRenderer.color;

            lastRendererColor = col;

            col.a = 0.8f;

            rendRenderer.color = col;
        }

        StopParticles();
    }

    /// <summary>
    /// Restores z at once but tweens x and y back, so the building visibly falls into place. The
    /// steps are a 0.4 s bounce drop, PlacingEffect, a 0.2 s squash, then 0.4 s back to normal
    /// size, 1.0 s in all. SequenceComplete then releases the sequence.
    /// </summary>
    public virtual void StopEditorAnimation()
    {
        BelviriaObjectZigZag zigzag = renderer.GetComponent<BelviriaObjectZigZag>();
        if(zigzag != null)
        {
            Destroy(zigzag);
        }

        Rigidbody2D rigid = renderer.GetComponent<Rigidbody2D>();
        if(rigid != null)
        {
            Destroy(rigid);
        }

        Vector3 rendPos = renderer.localPosition;

        rendPos.z = lastRendererPosition.z;

        renderer.localPosition = rendPos;

        dropSequence = DOTween.Sequence();
        dropSequence.OnComplete(SequenceComplete);
        dropSequence.Append(renderer.DOLocalMove(lastRendererPosition, 0.4f, false).SetEase(Ease.OutBounce));
        dropSequence.AppendCallback(PlacingEffect);
        // The squash keeps the sign of scaleX: with scaleX = -1 it goes to -1.1 by 0.9 and returns
        // to -1 by 1, so the building stays mirrored.
        dropSequence.Append(transform.DOScale(new Vector3(scaleX * 1.1f, 0.9f, 1f), 0.2f));
        dropSequence.Append(transform.DOScale(new Vector3(scaleX, 1, 1), 0.4f).SetEase(Ease.InOutBack));

        SpriteRenderer rendRenderer = renderer.GetComponent<SpriteRenderer>();
        if (rendRenderer != null)
        {
            // lastRendererColor is saved only when StartEditorAnimation finds a SpriteRenderer and
            // is applied only under the same condition.
            rendRenderer.color = lastRendererColor;
        }
    }

    /// <summary>
    /// Runs mid-sequence once the bounce lands. It plays the place sound, spawns the effect from
    /// the Game pool at the renderer's world position, and switches particles back on.
    /// </summary>
    private void PlacingEffect()
    {
        BelviriaResource.core.PlaySE(BelviriaResource.core.placeBuildingSfx);

        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["Game"];
        }

        Transform effectPlace = gamePool.Spawn(BelviriaResource.core.placeBuildingEffect);

        Vector3 rendPos = renderer.position;

        effectPlace.transform.position = rendPos;

        PlayParticles();
    }

    /// <summary>
    /// Drops the reference once the tween is done, so the finished sequence is not kept.
    /// </summary>
    private void SequenceComplete()
    {
        dropSequence.Kill(false);
        dropSequence = null;
    }

    /// <summary>
    /// Particles are switched by activating or deactivating their GameObject, not by
    /// ParticleSystem.Play or Stop.
    /// </summary>
    public void PlayParticles()
    {
        for (int i = 0, count = additionalRenderers.Length; i < count; i++)
        {
            ParticleSystem particles = additionalRenderers[i].GetComponent<ParticleSystem>();
            if (particles != null)
            {
                if (!particles.gameObject.activeSelf)
                {
                    particles.gameObject.SetActive(true);
                }
            }
        }
    }

    public void StopParticles()
    {
        for (int i = 0, count = additionalRenderers.Length; i < count; i++)
        {
            ParticleSystem particles = additionalRenderers[i].GetComponent<ParticleSystem>();
            if (particles != null)
            {
                particles.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Used both to begin a new upgrade and to resume one from saved data. Any ready payout is
    /// dropped and both timers are stopped. upgradeTimeSync then restarts from the saved elapsed
    /// value and date, ticking UpgradeTickCallback and ending in UpgradeFinish.
    /// </summary>
    public virtual void StartUpgradeTimer(BelviriaSavePlayer.BuildingSaveData savData)
    {
        IsPayoutReady = false;

        // A notice only exists after PayoutReady has run, and PayoutReady sets gamePool first, so
        // gamePool is available here.
        if (currentPayoutNotif != null)
        {
            gamePool.Despawn(currentPayoutNotif.transform);
            currentPayoutNotif = null;
        }

        timeSync.DeInitialized();
        upgradeTimeSync.DeInitialized();

        upgradeTimeSync.Initialize(savData.upgradeElapsed, savData.upgradeEncryptedDate, false, null, null, UpgradeTickCallback, UpgradeFinish);

        float span = upgradeTimeSync.CalculateElapsedBasedOnLastTimeDate();

        // A span of exactly zero counts as an upgrade already done and finishes it at once,
        // without showing a notice.
        if (span == 0)
        {
            UpgradeFinish();
        }
        else
        {
            IsUpgrading = true;

            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
            if (playerData != null)
            {
                // Stores the remaining span along with the upgrading and new-building flags, so a
                // reload can resume the upgrade.
                playerData.UpdateBuilding(this, 0f, span, IsUpgrading, IsNewbuilding);

                playerData.SaveBuilding(this);
            }

            ShowUpgradeInfo();

            // Called once directly so the notice shows upgradeTimeSync's values straight away
            // instead of the placeholder set in ShowUpgradeInfo.
            UpgradeTickCallback();
        }
    }


    /// <summary>
    /// Replaces this building rather than changing it. The next level's prefab is instantiated and
    /// takes over this object's save ID, tile, scale and data. The replacement is written to save
    /// and starts its own payout cycle, and then this object is destroyed.
    /// </summary>
    public virtual void UpgradeFinish()
    {
        IsUpgrading = false;

        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["Game"];
        }
        
        if (buildingData != null)
        {
            int nextLevel = level + 1;

            // A building still under construction finishes at level 1 rather than level + 1.
            if (IsNewbuilding)
            {
                IsNewbuilding = false;
                nextLevel = 1;
            }

            BelviriaBuilding build = GameObject.Instantiate(BelviriaResource.core.GetBuildingObject(buildingData.id, buildingData.category, buildingData.subCategory, nextLevel));

            if (build != null)
            {
                IsUpgrading = false;

                upgradeTimeSync.DeInitialized();

                build.SetLevel(nextLevel);
                build.IsNewbuilding = false;
                build.saveID = saveID;
                build.buildingData = buildingData;
                build.tileX = tileX;
                build.tileY = tileY;
                build.scaleX = scaleX;

                Vector3 scale = build.transform.localScale;

                // Prefab x scale times scaleX: a prefab at (1, 1, 1) with scaleX -1 ends up at
                // (-1, 1, 1).
                scale.x *= build.scaleX;

                BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
                // The new level's restockTime from upgradeData[nextLevel - 1] sets the first
                // payout wait, and the returned record is what StartPayoutTimer reads.
                BelviriaSavePlayer.BuildingSaveData buildData = playerData.UpdateBuilding(build, buildingData.upgradeData[nextLevel - 1].restockTime, 0);

                build.transform.position = transform.position;
                build.transform.localScale = scale;

                BelviriaMainController.core.UpdateBuildingList(build);

                // Instantiate has already run the copy's Awake when its prefab is active, so its
                // timers exist by the time this runs.
                build.StartPayoutTimer(buildData);

                playerData.SaveBuilding(build);

                HideUpgradeInfo();

                // Last step, after the replacement is saved and its timer started. Unity's Destroy
                // takes effect later in the frame, so the rest of this call still completes.
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Restarts the payout cycle from a save record. Both timers are stopped, and timeSync resumes
    /// from the saved elapsed value and date with PayoutReady as its only callback. A zero span
    /// makes the payout ready at once; otherwise the remaining span is stored so a reload resumes
    /// from it.
    /// </summary>
    public virtual void StartPayoutTimer(BelviriaSavePlayer.BuildingSaveData savData)
    {
        timeSync.DeInitialized();
        upgradeTimeSync.DeInitialized();

        timeSync.Initialize(savData.payoutElapsed, savData.encryptedDate, false, null, null, null, PayoutReady);

        float span = timeSync.CalculateElapsedBasedOnLastTimeDate();

        if (span == 0)
        {
            PayoutReady();
        }
        else
        {
            IsPayoutReady = false;

            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
            if (playerData != null)
            {
                playerData.UpdateBuilding(this, span, 0f);

                playerData.SaveBuilding(this);
            }
        }
    }

    /// <summary>
    /// IsPayoutReady is set even for buildings that make no payouts; those return before any notice
    /// is spawned or anything is saved. Otherwise a pooled notice is spawned to follow the
    /// renderer, and it is hidden while edit mode is on.
    /// </summary>
    public virtual void PayoutReady()
    {
        IsPayoutReady = true;

        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["Game"];
        }

        SOBuildingData build = buildingData;
        if (build != null)
        {
            if (!build.generateResourcesAndPayout)
            {
                return;
            }

            currentPayoutNotif = gamePool.Spawn(BelviriaGameResource.core.buildingPayoutInfo.transform).GetComponent<BelviriaBuildingPayoutInfo>();
            currentPayoutNotif.followTarget.SetTarget(renderer.gameObject);

            if (BelviriaMainController.core.IsEditingModeActivated)
            {
                HideCurrentActiveNotif();
            }

            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
            if (playerData != null)
            {
                playerData.UpdateBuilding(this);

                playerData.SaveBuilding(this);
            }
        }
    }

    /// <summary>
    /// Pays out and clears the ready state. Farms pay goods plus their seed's loot, and that branch
    /// starts no new timer. Other buildings pay the drops of their current level, then restart the
    /// payout cycle with that level's restockTime.
    /// </summary>
    public virtual void CollectPayout()
    {
        SOBuildingData data = buildingData;

        if (data != null)
        {
            if (!data.generateResourcesAndPayout)
            {
                return;
            }

            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

            // A Farm buildingType must be on a BelviriaBuildingFarm. On any other class the cast
            // gives null and reading seedID throws.
            if (data.buildingType == HGC.BuildingType.Farm)
            {
                BelviriaBuildingFarm farmBuild = (this as BelviriaBuildingFarm);

                // A farm with no seed set pays nothing and stays ready.
                if (!string.IsNullOrEmpty(farmBuild.seedID))
                {
                    SOFarmSeedData farmSeed = SOGameDatabase.core.GetFarmSeedData(farmBuild.seedID);

                    if (farmSeed != null)
                    {
                        IsPayoutReady = false;

                        // goods is an anti-cheat ObscuredFloat, so it is read as a float,
                        // increased, and stored back as an ObscuredFloat.
                        playerData.goods = (ObscuredFloat)((float)playerData.goods + farmSeed.goodsPayout);

                        if (currentPayoutNotif != null)
                        {
                            gamePool.Despawn(currentPayoutNotif.transform);
                            currentPayoutNotif = null;
                        }

                        // Clears any icons still queued before this collection's icons are added.
                        dropSpawner.Clear();

                        if (farmSeed.loots != null)
                        {
                            int count = farmSeed.loots.Length;
                            if (count > 0)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    BelviriaMaterialData mat = farmSeed.loots[i];

                                    int quantity = mat.quantity;

                                    // Gold is saved at 50 per unit, but the icon loop below counts
                                    // mat.quantity, so 3 gold saves 150 and flies 3 icons.
                                    if(mat.item.subCategory == HGC.ItemSubCategory.Golds)
                                    {
                                        quantity *= 50;
                                    }

                                    string itemStr = playerData.GetNewItemData(mat.item.id, quantity);

                                    playerData.SaveItem(itemStr);

                                    // One icon per unit, each sent to the HUD target for its kind;
                                    // anything that is not gold, diamonds or energy goes to the
                                    // inventory target.
                                    for(int o = 0; o < mat.quantity; o++)
                                    {
                                        if(mat.item.subCategory == HGC.ItemSubCategory.Golds)
                                        {
                                            dropSpawner.AddItem
                                            (
                                                mat.item.icon,
                                                renderer,
                                                BelviriaGameResource.core.goldTargetTransform,
                                                null
                                            );
                                        }
                                        else if(mat.item.subCategory == HGC.ItemSubCategory.Diamonds)
                                        {
                                            dropSpawner.AddItem
                                            (
                                                mat.item.icon,
                                                renderer,
                                                BelviriaGameResource.core.gemsTargetTransform,
                                                null
                                            );
                                        }
                                        else if(mat.item.subCategory == HGC.ItemSubCategory.Energy)
                                        {
                                            dropSpawner.AddItem
                                            (
                                                mat.item.icon,
                                                renderer,
                                                BelviriaGameResource.core.energyTargetTransform,
                                                null
                                            );
                                        }
                                        else 
                                        {
                                             dropSpawner.AddItem
                                            (
                                                mat.item.icon,
                                                renderer,
                                                BelviriaGameResource.core.inventoryTargetTransform,
                                                null
                                            );
                                            
                                        }
                                    }
                                }

                                // The queued icons are released only after every loot entry has
                                // been saved.
                                dropSpawner.Spawn();
                            }
                        }

                        BelviriaMainController.core.RefreshPlayerInfo();
                        playerData.SaveGoods();

                        if (BelviriaResource.core != null)
                        {
                            BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);
                        }

                        playerData.UpdateBuilding(this);

                        playerData.SaveBuilding(this);
                    }
                }
            }
            else
            {
                // Indexed by the current level, not the next one, so a level 2 building pays from
                // upgradeData[1].
                BelviriaBuildingUpgradeData upgrade = data.upgradeData[level - 1];

                IsPayoutReady = false;

                dropSpawner.Clear();

                if (upgrade.drops != null)
                {
                    int count = upgrade.drops.Length;
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            BelviriaMaterialData mat = upgrade.drops[i];

                            int quantity = mat.quantity;

                            // Same 50-to-1 gold rule as the farm branch; icons again follow the
                            // unscaled quantity.
                            if(mat.item.subCategory == HGC.ItemSubCategory.Golds)
                            {
                                quantity *= 50;
                            }

                            string itemStr = playerData.GetNewItemData(mat.item.id, quantity);

                            playerData.SaveItem(itemStr);

                            for(int o = 0; o < mat.quantity; o++)
                            {
                                if(mat.item.subCategory == HGC.ItemSubCategory.Golds)
                                {
                                    dropSpawner.AddItem
                                    (
                                        mat.item.icon,
                                        renderer,
                                        BelviriaGameResource.core.goldTargetTransform,
                                        null
                                    );
                                }
                                else if(mat.item.subCategory == HGC.ItemSubCategory.Diamonds)
                                {
                                    dropSpawner.AddItem
                                    (
                                        mat.item.icon,
                                        renderer,
                                        BelviriaGameResource.core.gemsTargetTransform,
                                        null
                                    );
                                }
                                else if(mat.item.subCategory == HGC.ItemSubCategory.Energy)
                                {
                                    dropSpawner.AddItem
                                    (
                                        mat.item.icon,
                                        renderer,
                                        BelviriaGameResource.core.energyTargetTransform,
                                        null
                                    );
                                }
                                else 
                                {
                                        dropSpawner.AddItem
                                    (
                                        mat.item.icon,
                                        renderer,
                                        BelviriaGameResource.core.inventoryTargetTransform,
                                        null
                                    );
                                    
                                }
                            }
                        }

                        dropSpawner.Spawn();
                    }
                }

                if (currentPayoutNotif != null)
                {
                    gamePool.Despawn(currentPayoutNotif.transform);
                    currentPayoutNotif = null;
                }

                BelviriaMainController.core.RefreshPlayerInfo();
                playerData.SaveGold();
                // The current level's restockTime starts the next wait, and the returned record
                // feeds StartPayoutTimer below.
                BelviriaSavePlayer.BuildingSaveData saveDat = playerData.UpdateBuilding(this, upgrade.restockTime, 0);
                playerData.SaveBuilding(this);

                timeSync.DeInitialized();

                StartPayoutTimer(saveDat);

                playerData.Save();

                if (BelviriaResource.core != null)
                {
                    BelviriaResource.core.PlaySE(BelviriaResource.core.getGoldSfx);
                }
            }
        }
    }
}
