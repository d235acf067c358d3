/*
 * Runs the town scene through one controller that other code reaches via the static core field.
 * Start restores audio volumes, builds an all-walkable grid, recreates saved buildings from player
 * data, spawns villagers and schedules the fade-in and the daily reward check. Each frame, Update
 * routes touches to building taps and the drag-to-place editor, and LateUpdate turns the same
 * touches into camera pans and pinch zooms; both skip their work while BelviriaMenu.IsActive is
 * set. Placing, moving, rotating and selling a building all share currentDraggedBuilding,
 * currentBuildingData and currentDraggedTileCoordinate, and write footprints into both
 * isoMgr.tiles and mapGrid.gridData, which the villager re-check reads. Most later public methods
 * are button handlers that open menus loaded from resources, and most of them return early through
 * CanOpenMenu while a building is attached to the selector.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BelviriaMainController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, and each Awake overwrites it, so with more than one controller in a scene
	/// the last one to wake is the one stored here.
	/// </summary>
	public static BelviriaMainController core;

	[Header("Manager")]
	public BelviriaIsometricMgr isoMgr;
	public BelviriaIsometricSelector isoSelector;
	public BelviriaMapGrid mapGrid;
		
	[Header("Menus")]
	public BelviriaSubOptions subOptionsMenu;
	/// <summary>
	/// Its data is reinitialised in OnPlaceDraggedBuilding when a building with ID "blackmarket" is
	/// bought.
	/// </summary>
	public BelviriaButtonUnlockTooltip blackMarketToolTip;
	public GameObject placeholderBtnTF;
	public GameObject showAllPlaceholderBtn;

	[Header("Main References")]
	public Image levelBar;
	public TMPro.TextMeshProUGUI levelText;
    public TMPro.TextMeshProUGUI goldText;
    public TMPro.TextMeshProUGUI diamondText;
	public TMPro.TextMeshProUGUI energyText;
	public GameObject mainMenu;
	public GameObject editorMenu;
	public GameObject mainMenuTopBar;
	public BelviriaEditorInfoSelection editorBuildingInfoSelection;

    /// <summary>
    /// Looked up in Start from the pool named "Game". Villagers and the sell effect are spawned
    /// from it, so neither can be spawned before Start has run.
    /// </summary>
    private PathologicalGames.SpawnPool gamePool;

    /// <summary>
    /// Used only to convert touch positions for pan and pinch measurements, so those distances are
    /// unaffected by the pan and zoom this class applies to gameCamera.
    /// </summary>
    public Camera fixedCamera;
	/// <summary>
	/// The camera this class pans, zooms and raycasts through. Its screen centre is also where a
	/// new building first appears.
	/// </summary>
	public Camera gameCamera;

	/// <summary>
	/// Set non-interactive while edit mode is on and interactive again when edit mode ends.
	/// </summary>
	public CanvasGroup openIAPButtonsCG;

	public BelviriaUnitUI unitUI;
	public BelviriaObjectUIShowAndHide mainTopPanelUI;
	/// <summary>
	/// HUD panels that ShowMainMenuUI and HideMainMenuUI show and hide together.
	/// </summary>
	public BelviriaObjectUIShowAndHide[] animationUIs;

	[Header("Interactive Stuff")]
	private BelviriaBuilding currentDraggedBuilding;
	/// <summary>
	/// Data for the building being placed. UpdateDraggedBuildingSelector reads its dimension, and
	/// Update handles drag touches only while this and currentDraggedBuilding are both set.
	/// </summary>
	private SOBuildingData currentBuildingData;
	/// <summary>
	/// Column (x) and row (y) of the tile under the selector. It is recomputed on every selector
	/// move, and OnPlaceDraggedBuilding uses it as the placement origin.
	/// </summary>
	private Vector2 currentDraggedTileCoordinate;
	private BelviriaBuildingEditorInfo currentBuildingEditorInfo;

	public BelviriaDynamicCanvasScaler[] inactiveMenuCanvasScaler;

	/// <summary>
	/// Origin tile of one placed decoration. The last two entries of the history decide the
	/// direction in which the next chained decoration continues.
	/// </summary>
	private struct DecorationPlacementHistory
    {
		public int tileX;
		public int tileY;

		public DecorationPlacementHistory(int tileX, int tileY)
        {
			this.tileX = tileX;
			this.tileY = tileY;
        }
    }

	/// <summary>
	/// Appended to only when a decoration is placed, and cleared when edit mode is exited.
	/// </summary>
	private List<DecorationPlacementHistory> decorationPlacementHistory = new List<DecorationPlacementHistory>();

	/// <summary>
	/// True between OnEditBtnTriggered and OnEditExitBtnTriggered. While set, a tap picks a
	/// building up instead of opening its menu, and placement updates the existing save record
	/// instead of buying a new building.
	/// </summary>
	public bool IsEditingModeActivated;
	/// <summary>
	/// Position and flip captured when a placed building is picked up.
	/// CurrentDraggedBuildingBackToOriginalPlace restores them on cancel.
	/// </summary>
	private Vector3 lastBuildingEditPosition;
	private int lastBuildingEditScaleX;
	private Vector3 lastBuildingEditLocalScale;

	[Header("Buttons")]
	public Transform blackMarketBtn;
	public Transform editTownBtn;
	public Transform mailboxBtn;
	public Transform achievementBtn;
	/// <summary>
	/// The IsLocked flag of its unlock tooltip gates the automatic daily reward popup.
	/// </summary>
	public Transform dailyRewardsBtn;

	[Header("Game Data")]
	public List<BelviriaBuilding> activeBuildings;
	/// <summary>
	/// Spawned villagers. Its Count decides how many more villagers AddVillagers requests, and it
	/// gives each new unit its listIndex.
	/// </summary>
	public List<BelviriaUnit> activeVillagers;
	/// <summary>
	/// Guards LoadBuildingInfoFromDatabase so saved buildings are instantiated only once. Start
	/// clears it just before calling that method.
	/// </summary>
	private bool buildingInfoLoaded;

	/// <summary>
	/// Threshold, in fixedCamera world units, on the summed |dx| + |dy| of a finger's travel. Once
	/// a touch moves farther than this it becomes a camera drag; smaller movements stay taps.
	/// </summary>
	private float cameraStartDragDistance = 0.25f;
	/// <summary>
	/// Per-axis multipliers on finger travel while panning. A value of 1 moves the camera by
	/// exactly the finger's world-space travel.
	/// </summary>
	public Vector2 cameraDragThreshold = Vector2.one;
	/// <summary>
	/// Pinch zoom clamps gameCamera.orthographicSize to the range minOrtoSize to maxOrtoSize.
	/// UpdateCameraBoundary divides by their difference, so the two values must not be equal.
	/// </summary>
	public float minOrtoSize = 2;
	public float maxOrtoSize = 4;
	/// <summary>
	/// Change in orthographic size per world unit of change in the distance between the two
	/// fingers.
	/// </summary>
	public float cameraPinchThreshold = 1.0f;

	[Header("Camera Setting")]
	public Rect minCameraBoundary;
	public Rect maxCameraBoundary;
	/// <summary>
	/// Pan limits for the current zoom, blended between the two Rects above by
	/// UpdateCameraBoundary.
	/// </summary>
	private Rect curCameraBoundary;

	/// <summary>
	/// Camera position when the current pan began. Each frame's pan is an offset from this
	/// position, so movement does not accumulate frame by frame.
	/// </summary>
	private Vector3 startDragCameraPos;

	/// <summary>
	/// Set when a second finger goes down in LateUpdate. It is cleared when either finger lifts or
	/// a touch is over UI.
	/// </summary>
	public bool IsPinchingCamera;
	/// <summary>
	/// Finger distance and orthographic size at the start of the pinch. Both are re-based whenever
	/// the zoom reaches a limit.
	/// </summary>
	private float pinchStartDistance;
	private float pinchStartOrtoSize;

    [Header("Touch Data")]
    const int MAX_TOUCH = 2;
    private TouchData[] touchData;

    /// <summary>
    /// Whether the processed touch was over UI at the previous check and at the current one. Update
    /// sets them and LateUpdate only reads them, so a touch that was over UI one step earlier still
    /// blocks world input.
    /// </summary>
    private bool IsPreviousTouchTouchingUI;
    private bool IsTouchTouchingUI;

    /// <summary>
    /// Marks a pending tap. It is set on touch down and cleared when a camera drag, a pinch or a UI
    /// touch intervenes; if it is still set on touch up, the building under the finger is selected.
    /// </summary>
    private bool IsExecuteBuildingTouchSelection;

	[Header("Villager")]
	public int totalVillager = 30;
	public int expToLevel = 2;

	/// <summary>
	/// When true, the gold label runs through MoneyIncrementalTest once the fade-out finishes.
	/// </summary>
	public bool bigNumberIncrementalTest;
	public bool playBGM = true;

	/// <summary>
	/// Creates one TouchData per supported finger before any Update or LateUpdate indexes
	/// touchData.
	/// </summary>
	private void Awake()
	{
		core = this;

		touchData = new TouchData[MAX_TOUCH];
		for (int i = 0; i < MAX_TOUCH; i++)
		{
			touchData[i] = new TouchData();
			touchData[i].startTouchPos = Vector3.zero;
			touchData[i].curTouchPos = Vector3.zero;
		}
	}

	// Use this for initialization
	private void Start()
	{
		// Saved volumes replace the values set on the audio sources only when a key exists, so a
		// first run keeps the scene's volumes.
		if (PlayerPrefs.HasKey("bgmValue"))
		{
			BelviriaResource.core.bgmSource.volume = PlayerPrefs.GetFloat("bgmValue");
		}

		if (PlayerPrefs.HasKey("sfxValue"))
		{
			BelviriaResource.core.sfxSource.volume = PlayerPrefs.GetFloat("sfxValue");
		}

		if (playBGM)
		{
			// Invoke looks the method up by name, so the string must match the PlayBGM method
			// exactly.
			Invoke("PlayBGM", 0.25f);
		}

		UpdateMenuCanvasScaler();

		// isoMgr is initialised before InitMapGrid reads its row and column counts, and before
		// saved buildings write their footprints into isoMgr.tiles and mapGrid.gridData.
		isoMgr.Init();
		InitMapGrid();

		RefreshPlayerInfo();

		buildingInfoLoaded = false;
		activeBuildings = new List<BelviriaBuilding>();
		LoadBuildingInfoFromDatabase();

        // The pool must be assigned before AddVillagers, because the patrol success callback
        // VillagerPatrolSuccess spawns villagers from it.
        gamePool = PathologicalGames.PoolManager.Pools["Game"];

        // Sets the pan limits for the starting zoom. Without this call, panning would clamp
        // against curCameraBoundary as it was before the first pinch.
        UpdateCameraBoundary();

		AddVillagers();

		if (BelviriaSceneCover.core != null)
		{
			// The cover is made opaque white here and faded out one second later by FadeOutScreen.
			BelviriaSceneCover.core.coverImage.enabled = true;
			BelviriaSceneCover.core.coverImage.color = Color.white;
		}

		Invoke("FadeOutScreen", 1f);

		ShowMainMenuUI();

		// The flag is cleared here; nothing else in Start reads it.
		if (BelviriaGameData.fromMapSelection)
		{
			BelviriaGameData.fromMapSelection = false;
		}

		BelviriaServiceBilling.core.Activate();

		// Scheduled 1.5 s after Start, which is half a second after the fade-out begins.
		Invoke("CheckDailyReward", 1.5f);

		CheckAvailableEvent();

		CheckAvailableButtons();
	}

	/// <summary>
	/// Grants 5000 gold through the item pipeline, saves gold and refreshes the HUD.
	/// </summary>
	public void GetGold()
    {
		BelviriaUserData.GetSelectedPlayerData().GetNewItemData("gold", 5000);
		BelviriaUserData.GetSelectedPlayerData().SaveGold();

		RefreshPlayerInfo();
    }

	/// <summary>
	/// Resumes tutorial chains. Each completed step triggers its follow-up, Tutorial01 is requested
	/// until Tutorial02 is completed, and Tutorial32 is requested whenever the player is level 4 or
	/// higher.
	/// </summary>
	public void CheckAvailableEvent()
    {
		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial15"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial16");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial20"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial21");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial27"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial28");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("TutorialGacha01"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("TutorialGacha02");
		}

		if (!BelviriaMenuEvents.core.IsEventCompleted("Tutorial02"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial01");
		}

		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		if (selectedPlayerData.level >= 4)
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial32");
		}
	}

	public void CheckAvailableButtons()
    {
	}

	/// <summary>
	/// Adds one energy and saves the whole player record.
	/// </summary>
	public void GetEnergy()
    {
		var selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		selectedPlayerData.GetEnergy(1);
		selectedPlayerData.Save();
	}

	/// <summary>
	/// Spends one energy and saves the whole player record.
	/// </summary>
	public void UseEnergy()
	{
		var selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		selectedPlayerData.UseEnergy(1);
		selectedPlayerData.Save();
	}

	/// <summary>
	/// Shows the daily reward menu at most once per session. It only runs when the button is
	/// unlocked, Tutorial26 is completed and no tutorial event is playing; any of these failing
	/// returns before the session flag is set, so the menu can still appear later.
	/// </summary>
	private void CheckDailyReward()
	{
		if (dailyRewardsBtn.GetComponent<BelviriaButtonUnlockTooltip>().IsLocked)
		{
			return;
		}

		if (!BelviriaMenuEvents.core.IsEventCompleted("Tutorial26"))
		{
			return;
		}

		if (BelviriaMenuEvents.core.IsPlaying())
		{
			return;
		}

		if (BelviriaGameData.dailyRewardsHasBeenShowedUp)
		{
			return;
		}

		// The flag is set before deciding whether anything is due, so once the gates pass, the
		// check does not run again this session even if nothing was shown.
		BelviriaGameData.dailyRewardsHasBeenShowedUp = true;

		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();

		bool showDailyReward = false;

		// On the first run, rewards are initialised and the menu is always shown. After that, it
		// is shown on a new day or when rewards remain unclaimed.
		if (!selectedPlayerData.IsDailyRewardInitalize())
		{
			selectedPlayerData.InitializeDailyRewards();
			showDailyReward = true;
		}
		else
		{
			if (selectedPlayerData.IsNewDayDetected || selectedPlayerData.IsThereAnyUnclaimedRewards())
			{
				showDailyReward = true;
			}
		}

		if (showDailyReward)
		{
			BelviriaNotifSignDailyReward.core.CheckNotification();

			GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward);
			if (menuObj != null)
			{
				BelviriaGameDailyRewards menu = menuObj.GetComponent<BelviriaGameDailyRewards>();
				// Every menu opened through BelviriaMenuResourcesRef gets IsLoadFromResource and
				// its own MenuName before Activate. The same pattern repeats in each button
				// handler below.
				menu.IsLoadFromResource = true;
				menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward;
				menu.Activate();

				if (BelviriaServiceAnalytics.core != null)
				{
					BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
				}
			}
		}
	}

	/// <summary>
	/// Each step, 0.01 s apart, adds a random whole amount from 100 to 99999 (the int overload of
	/// Random.Range excludes the upper bound) and then multiplies by mul. mul grows by 0.001 per
	/// step and drops back to 1 once it reaches 1.5. The loop ends when money reaches
	/// double.MaxValue or overflows to infinity, because neither compares as less than
	/// double.MaxValue.
	/// </summary>
	private IEnumerator MoneyIncrementalTest()
    {
		double money = 0;
		double mul = 1;
		while(money < double.MaxValue)
		{
			money += UnityEngine.Random.Range(100, 100000);
			money *= mul;

			goldText.ShortNotation(money);

			yield return new WaitForSeconds(0.01f);
			mul += 0.001f;
			if(mul >= 1.5)
            {
				mul = 1;
            }
		}
	}

	private void UpdateMenuCanvasScaler()
    {
		int total = inactiveMenuCanvasScaler.Length;
		for (int i = 0; i < total; i++)
        {
        }
    }

    /// <summary>
    /// Fades the cover out over 0.5 s, with FadeoutFinish as the completion callback.
    /// </summary>
    private void FadeOutScreen()
	{
		if (BelviriaSceneCover.core != null)
			BelviriaSceneCover.core.FadeOut(0.5f, FadeoutFinish);
	}

	private void FadeoutFinish()
	{
		if(bigNumberIncrementalTest)
        {
			StartCoroutine(MoneyIncrementalTest());
        }
	}

    /// <summary>
    /// Sets the level back to 1 without touching exp, saves level and exp, and refreshes the HUD.
    /// </summary>
    public void ResetLevel()
    {
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.level = 1;

        player.SaveLevelAndEXP();
        RefreshPlayerInfo();

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Increments the level, clamped to the number of village upgrade entries. For example, with 10
    /// entries, level 10 stays at 10.
    /// </summary>
    public void LevelUp()
    {
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.level += 1;

        int maxLevel = SOGameDatabase.core.villageData.upgradeData.Count;
        if(player.level > maxLevel)
        {
            player.level = maxLevel;
        }

        player.SaveLevelAndEXP();
        RefreshPlayerInfo();

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Redraws the level, gold, diamond, energy and avatar HUD from the selected player. The bar
    /// fill is exp divided by the exp needed for the next level: at level 3 with 50 exp and
    /// GetEXPToLevelPlayer(4) returning 200, the bar is 0.25 full.
    /// </summary>
    public void RefreshPlayerInfo()
    {
        BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		int maxLevel = SOGameDatabase.core.villageData.upgradeData.Count;

		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL") + " " + selectedPlayerData.level;
		levelBar.fillAmount = (float)selectedPlayerData.exp / BelviriaGameData.GetEXPToLevelPlayer(selectedPlayerData.level + 1);

        goldText.text = selectedPlayerData.golds.ToString();
        goldText.ConvertToMoneyFormat();
        diamondText.text = selectedPlayerData.diamonds.ToString();
        diamondText.ConvertToMoneyFormat();

        BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

		unitUI.SetSkin(selectedPlayerData.usedCharacterID);
    }

	/// <summary>
	/// Instantiates one building per save record whose ID exists in the database; records with
	/// unknown IDs are skipped. Each building gets its save fields, flip, world position and grid
	/// footprint, then resumes its timers.
	/// </summary>
	public void LoadBuildingInfoFromDatabase()
    {
        if (!buildingInfoLoaded)
        {
            buildingInfoLoaded = true;

            BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
            int totalBuildings = selectedPlayerData.buildingSaveData.Count;
            for (int i = 0; i < totalBuildings; i++)
            {
                BelviriaSavePlayer.BuildingSaveData data = selectedPlayerData.buildingSaveData[i];

				SOBuildingData loadedData = SOGameDatabase.core.GetBuildingData(data.buildingID);
                if (loadedData != null)
                {
					// Picks the prefab from the upgrade entry for the saved level. The index is
					// level - 1, forced to 0 for buildings still under construction, raised to 0
					// if negative, and capped at the last entry. For example, saved level 5 with 3
					// upgrade entries uses index 2.
					int playerBuildingLevel = data.level - 1;
					if(data.IsNewBuilding)
                    {
						playerBuildingLevel = 0;
                    }
					else
                    {
						if(playerBuildingLevel < 0)
							playerBuildingLevel = 0;
					}

					if(playerBuildingLevel >= loadedData.upgradeData.Length)
                    {
						playerBuildingLevel = loadedData.upgradeData.Length - 1;
					}

					BelviriaBuildingUpgradeData upgradeData = loadedData.upgradeData[playerBuildingLevel];

					BelviriaBuilding building = Instantiate(upgradeData.buildingObject);
                    if (building != null)
                    {
                        building.InitializeTimeSync();

						building.IsNewbuilding = data.IsNewBuilding;
						building.saveID = data.id;
						building.buildingData = loadedData;

                        activeBuildings.Add(building);
						building.SetLevel(data.level);

						building.tileX = data.tileX;
						building.tileY = data.tileY;

						// scaleX is +1 or -1 (see OnRotateDraggedBuilding) and mirrors the
						// prefab's local x scale.
						building.scaleX = data.scaleX;

						Vector3 newLocalScale = building.transform.localScale;
						newLocalScale.x *= building.scaleX;
						building.transform.localScale = newLocalScale;

						// The tile origin becomes the Cartesian point (tileX * tileSize, tileY *
						// tileSize), which is then projected to isometric space. For example, tile
						// (3, 2) with tileSize 0.5 is (1.5, 1.0) before projection.
						Vector3 calcNewPos = Vector3.zero;
						calcNewPos.x = building.tileX * isoMgr.tileSize;
						calcNewPos.y = building.tileY * isoMgr.tileSize;

						building.transform.position = BelviriaIsometricTools.CartesianToIso(calcNewPos);

						// Marks the footprint as occupied, so selector validation and the villager
						// re-check see it.
						UpdateBuildingMapGrid(building.tileX, building.tileY, (int)loadedData.dimension.x, (int)loadedData.dimension.y);

                        // Decorations get no timers. A farm resumes only if a saved seed exists
                        // and is known to the database: an upgrade in progress restarts its
                        // upgrade timer, and otherwise the crop is replanted. Other buildings
                        // resume either the upgrade timer or the payout timer.
                        if(loadedData.subCategory != HGC.ShopSubCategory.Decor)
                        {
							if(loadedData.buildingType == HGC.BuildingType.Farm)
                            {
								string param = data.param;

								if(!string.IsNullOrEmpty(param))
                                {
									SOFarmSeedData farmSeedData = SOGameDatabase.core.GetFarmSeedData(param);
									if(farmSeedData != null)
                                    {
										BelviriaBuildingFarm farm = building as BelviriaBuildingFarm;
										if(data.upgradeElapsed > 0 || data.IsUpgrading)
                                        {
											farm.StartUpgradeTimer(data);
										}
										else
                                        {
											farm.Plant(data, param);
										}
									}
								}

							}
							else
							{
								if (data.upgradeElapsed > 0 || data.IsUpgrading)
								{
									building.StartUpgradeTimer(data);
								}
								else
								{
									building.StartPayoutTimer(data);
								}
							}
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Hands mapGrid an all-walkable array sized rows by columns. Building footprints are written
	/// into it afterwards by UpdateBuildingMapGrid.
	/// </summary>
	private void InitMapGrid()
    {
		int sizeY = isoMgr.totalRow;
		int sizeX = isoMgr.totalCol;
		int[,] originalGridSetting = new int[sizeY, sizeX];
		for (int i = 0; i < sizeY; i++)
		{
			for (int j = 0; j < sizeX; j++)
			{
				originalGridSetting[i, j] = 0;// 0 is walkable | 1 is not walkable
			}
		}

		mapGrid.OverrideGridSettings(originalGridSetting, isoMgr.tileSize);
	}

	private void PlayBGM()
    {
		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlayBGM(BelviriaResource.core.gameBGM01);
        }
    }

	/// <summary>
	/// Asks the patrol manager for a new destination for an existing villager.
	/// VillagerPatrolSuccess receives the result.
	/// </summary>
	public void VillagerRandomPatrol(BelviriaUnit unit)
	{
		BelviriaUnitPatrolRequestMgr.core.RequestUnitPatrol(unit, VillagerPatrolSuccess);
	}

	/// <summary>
	/// Brings the villager count up to STARTING_VILLAGER_COUNT plus the village population. It
	/// requests one patrol with a null unit per missing villager, and a null unit tells
	/// VillagerPatrolSuccess to spawn one. A difference of zero or less adds nothing. It runs again
	/// after each purchase, so population growth adds villagers.
	/// </summary>
	private void AddVillagers()
	{
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		totalVillager = BelviriaGameData.STARTING_VILLAGER_COUNT + selectedPlayerData.GetTotalVillagePopulation();
		Debug.Log("Total Villager : " + totalVillager);

		int count = totalVillager - activeVillagers.Count;

		Debug.Log("Adding Villager : " + count);
		for (int i = 0; i < count; i++)
        {
			BelviriaUnitPatrolRequestMgr.core.RequestUnitPatrol(null, VillagerPatrolSuccess);
		}
	}

	/// <summary>
	/// Has two roles. With a null unit, it spawns a random villager prefab at the returned tile and
	/// immediately requests that villager's first patrol. With an existing unit, it starts the unit
	/// walking toward randIndex.
	/// </summary>
	public void VillagerPatrolSuccess(BelviriaUnit unit, Vector2 randIndex)
    {
		BelviriaUnit currentUnit = null;
		if (unit == null)
        {
			currentUnit = gamePool.Spawn(BelviriaResource.core.villagers[UnityEngine.Random.Range(0, BelviriaResource.core.villagers.Length)].transform).GetComponent<BelviriaUnit>();

			// listIndex is set before the Add below, so it equals the unit's position in
			// activeVillagers.
			currentUnit.listIndex = activeVillagers.Count;

			// randIndex.y is passed first, the same row-first order that ActivateBuildingSelector
			// uses when it passes tileY before tileX.
			Vector3 vectorPos = BelviriaIsometricTools.GetPositionFromTileCoords((int)randIndex.y, (int)randIndex.x, isoMgr.tileSize);
			vectorPos = BelviriaIsometricTools.CartesianToIso(vectorPos);

			// The 0.32 downward shift puts the sprite on its tile, and IEOptimizeAllVillagerPatrol
			// adds it back before converting positions to grid nodes. z follows y for depth
			// ordering.
			vectorPos.y -= 0.32f;
			vectorPos.z = vectorPos.y;

            currentUnit.Spawn();

			Spine.Skin[] skinList = currentUnit.animator.skeletonAnimation.SkeletonDataAsset.GetSkeletonData(true).skins.ToArray();
			int rand = UnityEngine.Random.Range(1, skinList.Length);
			string skinName = skinList[rand].Name;

			// The skin actually applied is a random character the player owns.
			BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
			skinName = selectedPlayerData.GetRandomSkinOwnedCharacter();

			currentUnit.SetSkin(skinName);
			currentUnit.SetInBattleField(false);
			currentUnit.transform.position = vectorPos;

			activeVillagers.Add(currentUnit);

			if (currentUnit != null)
			{
				VillagerRandomPatrol(currentUnit);
			}
		}
        else
        {
			currentUnit = unit;
			if (currentUnit != null)
			{
				currentUnit.Patrol(randIndex, isoMgr.tileSize);
			}
		}
	}

	/// <summary>
	/// Re-checks villagers against the updated grid, one villager per frame. A villager whose
	/// remaining path crosses a blocked node stops. A villager standing on a blocked node stops if
	/// it was walking, is tweened to a nearby walkable node and shows a dialog. The count is
	/// captured at the start, so villagers added during the run wait for the next run.
	/// </summary>
	private IEnumerator IEOptimizeAllVillagerPatrol()
	{
		int ln = activeVillagers.Count;
		for (int i = 0; i < ln; i++)
		{
			BelviriaUnit curUnit = activeVillagers[i];
			if (curUnit != null)
			{
				Vector3 curMapWorldPos = curUnit.transform.position;
				// Adding 0.32 back undoes the spawn offset, and IsoToCartesian undoes the
				// isometric projection, before the grid lookup.
				curMapWorldPos.y += 0.32f;
				curMapWorldPos = BelviriaIsometricTools.IsoToCartesian(curMapWorldPos);

				BelviriaMapNode curMapNode = mapGrid.NodeFromWorldPoint(curMapWorldPos);

				Vector3[] movementPath = curUnit.GetCurrentMovementPath();
				if (movementPath != null)
				{
					int pathLength = movementPath.Length;
					if (pathLength > 0)
					{
						bool foundObstacle = false;
						for (int j = 0; j < pathLength; j++)
						{
							Vector3 pathWorldPos = movementPath[j];
							pathWorldPos.y += 0.32f;
							pathWorldPos = BelviriaIsometricTools.IsoToCartesian(pathWorldPos);

							BelviriaMapNode pathMapNode = mapGrid.NodeFromWorldPoint(pathWorldPos);
							if (!pathMapNode.walkable)
							{
								foundObstacle = true;
								break;
							}
						}

						if (foundObstacle)
						{
							curUnit.FinishRunning();
						}
					}
				}

				if (!curMapNode.walkable)
				{
					if (curUnit.curState == HGC.UnitState.walk)
					{
						curUnit.FinishRunning();
					}

					bool foundWalkableGrid = false;

					// Searches square rings of growing radius around the villager's node, looking
					// only at cells on the ring's border. The last walkable cell found in a ring
					// wins. For example, radius 1 checks the 8 neighbours; if none is walkable,
					// radius 2 checks the 16 cells two steps away.
					int horLength = 1;
					int verLength = 1;

					int newX = -1;
					int newY = -1;

					do
					{
						foundWalkableGrid = false;

						for (int h = -horLength; h <= horLength; h++)
						{
							for (int v = -verLength; v <= verLength; v++)
							{
								if (!(h == horLength || v == verLength || h == -horLength || v == -verLength))
								{
									continue;
								}

								if (h == 0 && v == 0)
								{
									continue;
								}

								int checkX = curMapNode.gridX + h;
								int checkY = curMapNode.gridY + v;
								// Only cells with both indices above 0 and inside the grid size
								// are accepted.
								if (checkX > 0 && checkY > 0 && checkX < mapGrid.gridSizeX && checkY < mapGrid.gridSizeY)
								{
									if (mapGrid.gridData[checkX, checkY].walkable)
									{
										newX = checkX;
										newY = checkY;
										foundWalkableGrid = true;
									}
								}
							}
						}

						horLength++;
						verLength++;
					} while (!foundWalkableGrid);

					Vector3 calcTileCoord = BelviriaIsometricTools.GetPositionFromTileCoords(newX, newY, isoMgr.tileSize);
					calcTileCoord = BelviriaIsometricTools.CartesianToIso(calcTileCoord);
					calcTileCoord.y -= 0.32f;
					
					// DOTween moves the villager onto the chosen tile over 0.5 s with OutQuad
					// easing.
					curUnit.transform.DOMove(calcTileCoord, 0.5f).SetEase(Ease.OutQuad);

					curUnit.ShowRandomDialog(HGC.RandomTalkMode.BuildingHit);
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Starts placing a new building from the shop. It instantiates the prefab for the ID, sizes
	/// the selector to the footprint, attaches a floating label showing level 1, hides the HUD and
	/// shows the placement tools. The optional last-tile arguments come from OnPlaceDraggedBuilding
	/// when it chains decorations; left at -1, the building appears at the screen centre.
	/// </summary>
	public void ActivateBuildingSelector(string buildingID, int lastTileX = -1, int lastTileY = -1, float lastDimensionX = -1, float lastDimensionY = -1)
	{
		currentBuildingData = SOGameDatabase.core.GetBuildingData(buildingID);
		if (currentBuildingData != null)
		{
			currentDraggedBuilding = (BelviriaBuilding)Instantiate(BelviriaResource.core.GetBuildingObject(buildingID, currentBuildingData.category, currentBuildingData.subCategory));
			if (currentDraggedBuilding != null)
			{
				isoMgr.ActivateSelector(currentBuildingData.dimension);
			}

			currentDraggedBuilding.buildingData = currentBuildingData;
			currentDraggedBuilding.StartEditorAnimation();

			currentBuildingEditorInfo = (BelviriaBuildingEditorInfo)Instantiate(BelviriaGameResource.core.buildingEditorInfo);
			if (currentBuildingEditorInfo != null)
			{
				currentBuildingEditorInfo.buildingInfo.text = HinolanguageMgr.core.GetTranslateFromID(currentBuildingData.id, "BUILDING");
				currentBuildingEditorInfo.levelInfo.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL") + " 1";

				currentBuildingEditorInfo.followTarget.SetTarget(currentDraggedBuilding.renderer.gameObject);
			}
		}

		HideMainMenuUI();
		ShowDraggedMenuUI();

		FindAndPlaceDraggedBuilding(lastTileX, lastTileY, lastDimensionX, lastDimensionY);
		StopDragDraggedBuilding();
		// Colliders of placed buildings are turned off so that raycasts during placement do not
		// hit them.
		DisableAllActiveBuildingCollider();
		ShowAllTileGrid();
	}

	/// <summary>
	/// Picks up a building that is already placed. Any building still attached is first returned to
	/// its saved spot. The building's position and flip are remembered for cancel, its footprint is
	/// cleared from both grids (reset = true), and the selector is moved onto it.
	/// </summary>
	public void ActivateBuildingSelector(BelviriaBuilding building)
	{
		if(currentDraggedBuilding != null)
        {
			CurrentDraggedBuildingBackToOriginalPlace();
		}

		SOBuildingData loadedData = building.buildingData;
		if (loadedData != null)
		{
			lastBuildingEditPosition = building.transform.position;
			lastBuildingEditScaleX = building.scaleX;
			lastBuildingEditLocalScale = building.transform.localScale;
			currentBuildingData = loadedData;

			currentDraggedBuilding = building;
			currentDraggedBuilding.buildingData = loadedData;

			isoMgr.ActivateSelector(currentBuildingData.dimension);
			currentDraggedBuilding.StartEditorAnimation();

			currentBuildingEditorInfo = (BelviriaBuildingEditorInfo)Instantiate(BelviriaGameResource.core.buildingEditorInfo);
			if (currentBuildingEditorInfo != null)
			{
				currentBuildingEditorInfo.buildingInfo.text = HinolanguageMgr.core.GetTranslateFromID(currentBuildingData.id, "BUILDING");
				currentBuildingEditorInfo.levelInfo.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL") + " " + building.level;

				currentBuildingEditorInfo.followTarget.SetTarget(currentDraggedBuilding.renderer.gameObject);
			}

			ShowDraggedMenuUI();

			StopDragDraggedBuilding();

			Vector3 pos = BelviriaIsometricTools.GetPositionFromTileCoords(currentDraggedBuilding.tileY, currentDraggedBuilding.tileX, isoMgr.tileSize);
			pos = BelviriaIsometricTools.CartesianToIso(pos);

			// Adds the footprint-centre offset that UpdateDraggedBuildingSelector subtracts, so
			// the selector lands back on the same origin tile. For example, a 3 x 2 footprint
			// shifts x by tileSize * (3 - 2) * 0.5 and y by tileSize * (2 - 1) * 0.5.
			float dimFinalPosX = loadedData.dimension.x - loadedData.dimension.y;
			if (dimFinalPosX < 0)
			{
				dimFinalPosX = 0;
			}

			pos.x += isoMgr.tileSize * dimFinalPosX * 0.5f;
			pos.y += isoMgr.tileSize * (loadedData.dimension.y - 1) * 0.5f;

			UpdateBuildingMapGrid(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY, (int)loadedData.dimension.x, (int)loadedData.dimension.y, true);
			UpdateDraggedBuildingSelector(pos);
		}
	}

	private void ShowAllTileGrid()
	{
		isoMgr.ShowMapGrids();
	}

	private void HideAllTileGrid()
	{
		isoMgr.HideMapGrids();
	}

	/// <summary>
	/// Chooses where a new building first appears. Without a previous tile it uses the world point
	/// at the screen centre. With one (a chained decoration), it continues in the direction of the
	/// last two placements by one footprint. If that tile is outside the map or not free, it tries
	/// the four neighbours one footprint away, and as a last resort it uses the previous tile
	/// itself.
	/// </summary>
	private void FindAndPlaceDraggedBuilding(int lastTileX, int lastTileY, float lastDimensionX, float lastDimensionY)
	{
        if(currentDraggedBuilding == null)
        {
			return;
        }

		Vector3 toTarget = Vector3.zero;

		if (lastTileX == -1 || lastTileY == -1 || lastDimensionX == -1 || lastDimensionY == -1)
		{
			toTarget = gameCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
		}
		else
		{
			int targetTileCoordX = -1;
			int targetTileCoordY = -1;

			int totalDecoHistory = decorationPlacementHistory.Count;
			bool foundSpots = false;
			if(totalDecoHistory > 1)
            {
				DecorationPlacementHistory lastHistory = decorationPlacementHistory[totalDecoHistory - 2];
				DecorationPlacementHistory curHistory = decorationPlacementHistory[totalDecoHistory - 1];

				Vector2 newCoords = new Vector2(lastTileX, lastTileY);
				// Only the first differing axis counts, x before y. For example, history (4, 6)
				// then (6, 6) with width 2 shows x increasing, so the next origin is lastTileX + 2
				// on the same row.
				if (curHistory.tileX < lastHistory.tileX)
                {
					newCoords.x = lastTileX + -1 * lastDimensionX;
                }
				else if(curHistory.tileX > lastHistory.tileX)
                {
					newCoords.x = lastTileX + 1 * lastDimensionX;
				}
				else if(curHistory.tileY < lastHistory.tileY)
                {
					newCoords.y = lastTileY + -1 * lastDimensionY;
				}
				else if(curHistory.tileY > lastHistory.tileY)
                {
					newCoords.y = lastTileY + 1 * lastDimensionY;
				}

				int y = (int)newCoords.y;
				int x = (int)newCoords.x;
				if(y >= 0 && y < isoMgr.totalRow && x >= 0 && x < isoMgr.totalCol)
                {
					// tileType 0 means free. Only the origin tile is checked here; the selector
					// validates the whole footprint afterwards.
					if (isoMgr.tiles[y, x].tileType == 0)
					{
						targetTileCoordX = x;
						targetTileCoordY = y;
						foundSpots = true;
					}
					else
					{
						foundSpots = false;
					}
				}
			}
			if (!foundSpots)
			{
				bool foundEmptySpot = false;
				// Tries in this order: one footprint up in rows, one footprint left, one footprint
				// right, one footprint down. Diagonals are skipped by the h == 0 || v == 0 test.
				for (int h = -1; h <= 1; h++)
				{
					for (int v = -1; v <= 1; v++)
					{
						if (h == 0 && v == 0)
						{
							continue;
						}

						if (!(h == 0 || v == 0))
						{
							continue;
						}

						int y = (int)(lastTileY + (h * lastDimensionY));
						int x = (int)(lastTileX + (v * lastDimensionX));
						if (y >= 0 && y < isoMgr.totalRow && x >= 0 && x < isoMgr.totalCol)
						{
							if (isoMgr.tiles[y, x].tileType == 0)
							{
								targetTileCoordX = x;
								targetTileCoordY = y;
								foundEmptySpot = true;
								break;
							}
						}
					}

					if (foundEmptySpot)
					{
						break;
					}
				}
			}

			if (targetTileCoordX == -1 && targetTileCoordY == -1)
			{
				targetTileCoordX = lastTileX;
				targetTileCoordY = lastTileY;
			}

			Vector3 defaultTargetFinalPosition = BelviriaIsometricTools.GetPositionFromTileCoords(targetTileCoordY, targetTileCoordX, isoMgr.tileSize);
			defaultTargetFinalPosition = BelviriaIsometricTools.CartesianToIso(defaultTargetFinalPosition);


			toTarget = defaultTargetFinalPosition;

			// Adds the same footprint-centre offset that UpdateDraggedBuildingSelector removes, so
			// the snap lands on the chosen tile.
			float dimFinalPosX = lastDimensionX - lastDimensionY;
			if (dimFinalPosX < 0)
			{
				dimFinalPosX = 0;
			}

			toTarget.x += isoMgr.tileSize * dimFinalPosX * 0.5f;
			toTarget.y += isoMgr.tileSize * (lastDimensionY - 1) * 0.5f;
		}

		UpdateDraggedBuildingSelector(toTarget);
	}

	/// <summary>
	/// Per-finger drag flags, indexed by finger ID.
	/// </summary>
	private void StartDragDraggedBuilding(int index = 0)
	{
		if (!touchData[index].IsDraggingDraggedBuilding)
		{
			touchData[index].IsDraggingDraggedBuilding = true;
		}
	}

	private void StopDragDraggedBuilding(int index = 0)
    {
		if (touchData[index].IsDraggingDraggedBuilding)
		{
			touchData[index].IsDraggingDraggedBuilding = false;
		}
	}

	/// <summary>
	/// Records the camera position when the pan starts. The pan in LateUpdate offsets from this
	/// position.
	/// </summary>
	private void StartDragCamera(int index = 0)
	{
		if (!touchData[index].IsDraggingCamera)
		{
			touchData[index].IsDraggingCamera = true;
			startDragCameraPos = gameCamera.transform.position;
		}
	}

	private void StopDragCamera(int index = 0)
	{
		touchData[index].IsDraggingCamera = false;
	}

	/// <summary>
	/// True if any finger is dragging the attached building.
	/// </summary>
	private bool IsDraggingDraggedBuilding()
    {
		int touchCount = touchData.Length;
		for (int i = 0; i < touchCount; i++)
        {
			if (touchData[i].IsDraggingDraggedBuilding)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True if any finger is panning the camera. Update uses it to ignore taps during a pan.
	/// </summary>
	private bool IsDraggingCamera()
	{
		int touchCount = touchData.Length;
		for (int i = 0; i < touchCount; i++)
		{
			if (touchData[i].IsDraggingCamera)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True if any finger is still deciding whether its movement becomes a pan.
	/// </summary>
	private bool IsCheckDraggingCamera()
	{
		int touchCount = touchData.Length;
		for (int i = 0; i < touchCount; i++)
		{
			if (touchData[i].IsCheckDraggingCamera)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Ends placement. It destroys whatever currentDraggedBuilding holds and the floating label,
	/// turns building colliders back on and hides the placement tools; the tile grid stays visible
	/// in edit mode. Callers that keep the building (placing it, or cancelling in edit mode) set
	/// currentDraggedBuilding to null first so it is not destroyed.
	/// </summary>
	public void DeactivateBuildingSelector()
	{
		if (currentBuildingData != null)
		{
			currentBuildingData = null;
		}

		if (currentDraggedBuilding != null)
		{
			Destroy(currentDraggedBuilding.gameObject);
			currentDraggedBuilding = null;
		}

		if (currentBuildingEditorInfo != null)
		{
			Destroy(currentBuildingEditorInfo.gameObject);
			currentBuildingEditorInfo = null;
		}

		isoMgr.DeactivateSelector();
		EnableAllActiveBuildingCollider();
		HideDraggedMenuUI();

		if (!IsEditingModeActivated)
		{
			HideAllTileGrid();
		}
	}

	/// <summary>
	/// Skipped entirely while BelviriaMenu.IsActive is set.
	/// </summary>
	private void Update()
    {
		if (BelviriaMenu.IsActive)
			return;

		UpdateMovement();
	}

	/// <summary>
	/// Converts the finger's last screen position into fixedCamera world space.
	/// </summary>
	private void InitializeStartTouchPos(int index = 0)
	{
		touchData[index].startTouchPos = fixedCamera.ScreenToWorldPoint(touchData[index].curTouchPos);
	}

	/// <summary>
	/// Tests whether segments p1-p2 and p3-p4 cross, using cross products. mulFst is the cross of
	/// the two directions, and a zero value (parallel or collinear segments) gives false. det and
	/// frac are the scaled positions along each segment and must lie between 0 and mulFst. For
	/// example, (0,0)-(2,2) against (0,2)-(2,0) gives mulFst = -8 and det = frac = -4, both
	/// halfway, so the segments cross.
	/// </summary>
	public static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
	{
		Vector2 fst = p2 - p1;

		Vector2 snd = p3 - p4;

		Vector2 projVect = p1 - p3;

		float det = snd.y * projVect.x - snd.x * projVect.y;

		float mulFst = fst.y * snd.x - fst.x * snd.y;

		float frac = fst.x * projVect.y - fst.y * projVect.x;

		float mulYStuff = fst.y * snd.x - fst.x * snd.y;

		bool isIntersecting = true;

		if (mulFst == 0 || mulYStuff == 0)
		{
			isIntersecting = false;
		}
		else
		{
			if (mulFst > 0)
			{
				if (det < 0 || det > mulFst)
				{
					isIntersecting = false;
				}
			}
			else
			{
				if (det > 0 || det < mulFst)
				{
					isIntersecting = false;
				}
			}

			if (mulYStuff > 0)
			{
				if (frac < 0 || frac > mulYStuff)
				{
					isIntersecting = false;
				}
			}
			else
			{
				if (frac > 0 || frac < mulYStuff)
				{
					isIntersecting = false;
				}
			}
		}

		return isIntersecting;
	}

	/// <summary>
	/// Does the same cross-product test after rejecting segments whose x and then y ranges do not
	/// overlap. On success it writes p1 + (det / otherdet) * (p2 - p1) into intersection; on
	/// failure it leaves intersection unchanged. With the same example, otherdet = -8 and det = -4,
	/// so the parameter is 0.5 and the point is (1, 1).
	/// </summary>
	public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
	{
		float px = p2.x - p1.x;
		float py = p2.y - p1.y;
		float qx = p3.x - p4.x;
		float qy = p3.y - p4.y;

		float deltax = p1.x - p3.x;
		float deltay = p1.y - p3.y;
		float det = qy * deltax - qx * deltay;
		float otherdet = py * qx - px * qy;

		float btm_minX;
		float top_maxX;

		if (px < 0)
		{
			btm_minX = p2.x;
			top_maxX = p1.x;
		}
		else
		{
			top_maxX = p2.x;
			btm_minX = p1.x;
		}

		if (qx > 0)
		{
			if (top_maxX < p4.x || p3.x < btm_minX)
			{
				return false;
			}
		}
		else
		{
			if (top_maxX < p3.x || p4.x < btm_minX)
			{
				return false;
			}
		}

		float btm_minY;
		float top_maxY;

		if (py < 0)
		{
			btm_minY = p2.y;
			top_maxY = p1.y;
		}
		else
		{
			top_maxY = p2.y;
			btm_minY = p1.y;
		}

		if (qy > 0)
		{
			if (top_maxY < p4.y || p3.y < btm_minY)
			{
				return false;
			}
		}
		else
		{
			if (top_maxY < p3.y || p4.y < btm_minY)
			{
				return false;
			}
		}

		if (otherdet > 0)
		{
			if (det < 0 || det > otherdet)
			{
				return false;
			}
		}
		else
		{
			if (det > 0 || det < otherdet)
			{
				return false;
			}
		}

		float ot_det = (px * deltay) - (py * deltax);
		if (otherdet > 0)
		{
			if (ot_det < 0 || ot_det > otherdet)
			{
				return false;
			}
		}
		else
		{
			if (ot_det > 0 || ot_det < otherdet)
			{
				return false;
			}
		}

		// With otherdet at zero the division below would be undefined, so this returns before it.
		if (otherdet == 0)
		{
			//parallel lines
			return false;
		}

		float multer = det * px;
		intersection.x = p1.x + multer / otherdet;
		multer = det * py;
		intersection.y = p1.y + multer / otherdet;

		return true;
	}

    /// <summary>
    /// These wrappers keep the touch API in one place. Touch down means Began, and touch up means
    /// Ended or Canceled, so a cancelled touch is treated like a release.
    /// </summary>
    private bool GetMouseButtonDown(Touch curTouch)
    {
        return curTouch.phase == TouchPhase.Began;
    }

    private bool GetMouseButtonUp(Touch curTouch)
    {
        return curTouch.phase == TouchPhase.Ended || curTouch.phase == TouchPhase.Canceled;
    }

    private Vector3 GetTouchPosition(Touch curTouch)
    {
        return curTouch.position;
    }

    private int GetTouchCount()
    {
        return Input.touchCount;
    }

    private int GetFingerID(Touch curTouch)
    {
        return curTouch.fingerId;
    }

    private Touch GetTouch(int index)
    {
        return Input.GetTouch(index);
    }

	/// <summary>
	/// Handles world taps and building dragging for up to two fingers, keyed by finger ID. Update
	/// runs before LateUpdate, so the tap and drag decisions made here are in place before the
	/// camera code reads the shared flags.
	/// </summary>
	private void UpdateMovement()
	{
        var touchCount = GetTouchCount();
        if (touchCount > 0)
		{
            for (int j = 0; j < touchCount; j++)
            {
                // Touches beyond the second, and fingers with ID 2 or above, are skipped because
                // touchData has only two slots.
                if (j >= MAX_TOUCH)
                {
                    continue;
                }

                var curTouch = GetTouch(j);

                int index = GetFingerID(curTouch);
                if (index >= MAX_TOUCH)
                    continue;

                int useIndex = index;

                IsPreviousTouchTouchingUI = IsTouchTouchingUI;
                if (EventSystem.current != null)
                {
                    // The finger ID is passed so the UI check applies to this touch.
                    IsTouchTouchingUI = EventSystem.current.IsPointerOverGameObject(useIndex);
                }
                else
                {
                    IsTouchTouchingUI = false;
                }

                // A touch over UI, or one that was over UI at the previous check, cancels any
                // pending tap and stops this finger's building drag.
                if (IsPreviousTouchTouchingUI || IsTouchTouchingUI)
                {
                    IsExecuteBuildingTouchSelection = false;
                    StopDragDraggedBuilding(index);
                }
                else
                {
                    var curTouchPosition = GetTouchPosition(curTouch);
                    touchData[index].curTouchPos = curTouchPosition;

                    // Placement mode: the touch controls the attached building instead of opening
                    // menus.
                    if (currentBuildingData != null && currentDraggedBuilding != null && isoMgr.IsSelectorActive)
                    {
                        // During placement only finger 0, as the first touch, is used.
                        if(index > 0 || j > 0)
                        {
                            continue;
                        }

                        if (GetMouseButtonDown(curTouch) && !touchData[index].IsDraggingDraggedBuilding)
                        {
                            // A Physics2D ray with zero direction works as a point query at the
                            // touch position. Hits are expected on a child tagged "Object" whose
                            // parent carries the BelviriaBuilding.
                            RaycastHit2D hit = Physics2D.Raycast(gameCamera.ScreenToWorldPoint(curTouchPosition), Vector2.zero);
                            if (hit.collider != null)
                            {
                                if (hit.transform.CompareTag("Object"))
                                {
                                    BelviriaBuilding selectedBuilding = hit.transform.parent.GetComponent<BelviriaBuilding>();
                                    if (selectedBuilding != null)
                                    {
                                        if (selectedBuilding == currentDraggedBuilding)
                                        {
                                            StartDragDraggedBuilding(index);
                                        }
                                        else
                                        {
                                            // In edit mode, touching another building marks a tap;
                                            // the switch happens on release.
                                            if (IsEditingModeActivated)
                                            {
                                                IsExecuteBuildingTouchSelection = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Release stops dragging. A pending edit-mode tap raycasts again at the
                        // release point and picks up the building found there, and
                        // ActivateBuildingSelector first returns the current building to its
                        // place.
                        if (GetMouseButtonUp(curTouch))
                        {
                            StopDragDraggedBuilding(index);

                            if (IsExecuteBuildingTouchSelection)
							{
								IsExecuteBuildingTouchSelection = false;

								RaycastHit2D hit = Physics2D.Raycast(gameCamera.ScreenToWorldPoint(curTouchPosition), Vector2.zero);
								if (hit.collider != null)
								{
									if (hit.transform.CompareTag("Object"))
									{
										BelviriaBuilding selectedBuilding = hit.transform.parent.GetComponent<BelviriaBuilding>();
										if (selectedBuilding != null)
										{
											ActivateBuildingSelector(selectedBuilding);

											if (BelviriaResource.core != null)
											{
												BelviriaResource.core.PlaySelectSFX();
											}
										}
									}
								}
							}
                        }

                        // While dragging, the selector and building follow the finger and snap to
                        // tiles.
                        if (touchData[index].IsDraggingDraggedBuilding)
                        {
                            Vector3 pos = gameCamera.ScreenToWorldPoint(curTouchPosition);
                            pos.z = 0;
                            UpdateDraggedBuildingSelector(pos);
                        }
                    }
                    else if (!IsDraggingCamera())
                    {
						// LateUpdate clears this flag once the finger moves past
						// cameraStartDragDistance, so a drag never finishes as a tap.
						if (GetMouseButtonDown(curTouch))
                        {
                            IsExecuteBuildingTouchSelection = true;
                        }

						if (GetMouseButtonUp(curTouch) && IsExecuteBuildingTouchSelection)
						{
							IsExecuteBuildingTouchSelection = false;

							RaycastHit2D hit = Physics2D.Raycast(gameCamera.ScreenToWorldPoint(curTouchPosition), Vector2.zero);
							if (hit.collider != null)
							{
								if (hit.transform.CompareTag("Object"))
								{
									BelviriaBuilding selectedBuilding = hit.transform.parent.GetComponent<BelviriaBuilding>();
									if (selectedBuilding != null)
									{
										bool IsCalled = false;

										// Outside edit mode the tap triggers the building's
										// action; in edit mode it picks the building up.
										if (!IsEditingModeActivated)
										{
											SOBuildingData buildingData = selectedBuilding.buildingData;
											if(buildingData != null)
                                            {
                                                if (buildingData.subCategory != HGC.ShopSubCategory.Decor)
                                                {
                                                    // A farm whose payout is not ready opens the seed
                                                    // window only when no seed is planted. A ready farm
                                                    // is harvested and advances the daily crop
                                                    // achievement.
                                                    if (buildingData.buildingType == HGC.BuildingType.Farm)
                                                    {
                                                        BelviriaBuildingFarm selectedFarmBuilding = selectedBuilding as BelviriaBuildingFarm;
                                                        IsCalled = true;
                                                        Debug.Log(selectedBuilding.IsPayoutReady + " - " + selectedFarmBuilding.seedID);
                                                        if (!selectedBuilding.IsPayoutReady)
                                                        {
                                                            if (string.IsNullOrEmpty(selectedFarmBuilding.seedID))
                                                            {
                                                                ActivateFarmSeedWindow(selectedBuilding);
                                                            }

                                                            IsCalled = true;
                                                        }
                                                        else
                                                        {
                                                            selectedBuilding.CollectPayout();

                                                            IsCalled = true;

                                                            BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
                                                            playerData.ProgressAchievement("acv_daily_crop", 1);
                                                        }
                                                    }
                                                    else if (selectedBuilding.buildingData.id == "blackmarket")
                                                    {
                                                        OnBlackMarketTriggered();
                                                    }
                                                    else
                                                    {
                                                        // A building that is upgrading or not yet ready
                                                        // opens the upgrade menu; otherwise the tap collects
                                                        // its payout.
                                                        if (!selectedBuilding.IsPayoutReady || selectedBuilding.IsUpgrading)
                                                        {
                                                            HideMainMenuUI();

                                                            GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeBuilding);
                                                            if (menuObj != null)
                                                            {
                                                                BelviriaUpgradeBuildingMenu menu = menuObj.GetComponent<BelviriaUpgradeBuildingMenu>();
                                                                menu.IsLoadFromResource = true;
                                                                menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuUpgradeBuilding;
                                                                menu.Activate(selectedBuilding);

                                                                if (BelviriaServiceAnalytics.core != null)
                                                                {
                                                                    BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
                                                                }
                                                            }

                                                            IsCalled = true;
                                                        }
                                                        else
                                                        {
                                                            selectedBuilding.CollectPayout();
                                                            IsCalled = true;
                                                        }

                                                        DeactiveFarmSeedWindow();
                                                    }
                                                }
                                            }
										}
										else
										{
											ActivateBuildingSelector(selectedBuilding);
											IsCalled = true;
										}

										// The select sound plays only when one of the branches
										// above acted on the tap.
										if(IsCalled && BelviriaResource.core != null)
                                        {
											BelviriaResource.core.PlaySelectSFX();
                                        }
									}
								}
							}
						}
                    }
                }
            }
		}
	}

	/// <summary>
	/// Opens the seed list for the given farm unless a building is attached to the selector. It
	/// hides the HUD, and the editor panel as well when edit mode is on.
	/// </summary>
	public void ActivateFarmSeedWindow(BelviriaBuilding selectedFarmBuilding)
	{
		if(!CanOpenMenu())
        {
			return;
        }

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_FarmSeed);
		if (menuObj != null)
		{
			BelviriaFarmSeedListWindow menu = menuObj.GetComponent<BelviriaFarmSeedListWindow>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_FarmSeed;

			menu.Activate(selectedFarmBuilding);
			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
		{
			BelviriaResource.core.PlaySelectSFX();
		}
	}

    public void DeactiveFarmSeedWindow()
	{
	}

	/// <summary>
	/// A ready payout is collected first, then the upgrade starts.
	/// </summary>
	public void UpgradeBuilding(BelviriaBuilding building)
    {
		if(building.IsPayoutReady)
        {
			building.CollectPayout();
        }

		building.Upgrade();
    }

	/// <summary>
	/// Replaces the first entry with the same saveID. If none matches, the list is unchanged.
	/// </summary>
	public void UpdateBuildingList(BelviriaBuilding building)
    {
		int total = activeBuildings.Count;
		for (int i = 0; i < total; i++)
		{
			if (activeBuildings[i].saveID == building.saveID)
			{
				activeBuildings[i] = building;
				break;
			}
		}
    }

	/// <summary>
	/// Linear search by saveID. Returns null when no building matches.
	/// </summary>
	public BelviriaBuilding GetBuilding(string id)
    {
		int total = activeBuildings.Count;
		for (int i = 0; i < total; i++)
		{
			if (activeBuildings[i].saveID == id)
			{
				return activeBuildings[i];
			}
		}

		return null;
    }

	/// <summary>
	/// Turns touches into camera motion after Update has classified them. The first finger pans
	/// once it has travelled far enough, and a second finger going down cancels the pan and starts
	/// a pinch. A touch over UI clears this finger's pan flags and the pinch.
	/// </summary>
	private void LateUpdate()
	{
		if (BelviriaMenu.IsActive)
			return;
			
		var touchCount = GetTouchCount();
        if (touchCount > 0)
		{
            for (int j = 0; j < touchCount; j++)
            {
                if (j >= MAX_TOUCH)
                {
                    continue;
                }

                var curTouch = GetTouch(j);

                int index = GetFingerID(curTouch);
                if (index >= MAX_TOUCH)
                    continue;

                int useIndex = index;

                if (IsPreviousTouchTouchingUI || IsTouchTouchingUI)
                {
                    touchData[index].IsDraggingCamera = false;
                    touchData[index].IsCheckDraggingCamera = false;
                    IsPinchingCamera = false;
                }
                else
                {
                    var curTouchPosition = GetTouchPosition(curTouch);
                    touchData[index].curTouchPos = curTouchPosition;

                    // Camera gestures are ignored for a finger that is dragging the building.
                    if (!touchData[index].IsDraggingDraggedBuilding)
                    {
                        // The first touch, or finger 0, handles the pan.
                        if (index == 0 || j == 0)
                        {
                            if (GetMouseButtonDown(curTouch))
                            {
                                if (!touchData[index].IsCheckDraggingCamera)
                                {
                                    touchData[index].IsCheckDraggingCamera = true;
                                    // The start point is recorded in fixedCamera space, and the
                                    // camera only starts moving once the threshold below is
                                    // crossed.
                                    touchData[index].startTouchPos = fixedCamera.ScreenToWorldPoint(curTouchPosition);
                                }
                            }
                            else if (GetMouseButtonUp(curTouch))
                            {
                                touchData[index].IsCheckDraggingCamera = false;
                                if (touchData[index].IsDraggingCamera)
                                {
                                    StopDragCamera(index);
                                }
                            }

                            Vector3 curTouchPos = fixedCamera.ScreenToWorldPoint(curTouchPosition);

                            if (touchData[index].IsCheckDraggingCamera)
                            {
                                float x = curTouchPos.x - touchData[index].startTouchPos.x;
                                float y = curTouchPos.y - touchData[index].startTouchPos.y;

                                // Uses Manhattan distance. For example, moving 0.2 right and 0.1
                                // down gives 0.3, which is above the default 0.25, so the pan
                                // starts and the pending tap is cancelled.
                                x = x > 0 ? x : -x;
                                y = y > 0 ? y : -y;

                                float diff = x + y;
                                if (diff > cameraStartDragDistance)
                                {
                                    IsExecuteBuildingTouchSelection = false;
                                    touchData[index].IsCheckDraggingCamera = false;
                                    StartDragCamera(index);

                                    DeactiveFarmSeedWindow();
                                }
                            }

                            if (touchData[index].IsDraggingCamera)
                            {
                                // The pan keeps z at -500 and moves opposite to the finger: with
                                // the default multipliers, dragging 1 unit right moves the camera
                                // 1 unit left. Each axis is then clamped, using
                                // curCameraBoundary's x and y as minima and its width and height
                                // as maxima.
                                Vector3 pos = new Vector3(0, 0, -500);
                                pos.x = startDragCameraPos.x - (curTouchPos.x - touchData[index].startTouchPos.x)
                                    * cameraDragThreshold.x;
                                pos.y = startDragCameraPos.y - (curTouchPos.y - touchData[index].startTouchPos.y)
                                    * cameraDragThreshold.y;

                                if (pos.x < curCameraBoundary.x)
                                {
                                    pos.x = curCameraBoundary.x;
                                }
                                else if (pos.x > curCameraBoundary.width)
                                {
                                    pos.x = curCameraBoundary.width;
                                }

                                if (pos.y < curCameraBoundary.y)
                                {
                                    pos.y = curCameraBoundary.y;
                                }
                                else if (pos.y > curCameraBoundary.height)
                                {
                                    pos.y = curCameraBoundary.height;
                                }

                                gameCamera.transform.position = pos;
                            }
                        }
                        else if (j == 1 || index == 1)
                        {
                            if (GetMouseButtonDown(curTouch))
                            {
                                // A second finger going down ends finger 0's pan, so pan and pinch
                                // never run together.
                                touchData[0].IsCheckDraggingCamera = false;
                                if (touchData[0].IsDraggingCamera)
                                {
                                    StopDragCamera(0);
                                }

                                // Both start positions come from the curTouchPos values stored at
                                // the top of this loop.
                                InitializeStartTouchPos(0);
                                InitializeStartTouchPos(1);

                                float x = (touchData[1].startTouchPos.x - touchData[0].startTouchPos.x);
                                float y = (touchData[1].startTouchPos.y - touchData[0].startTouchPos.y);

                                pinchStartDistance = Mathf.Sqrt(x * x + y * y);
                                pinchStartOrtoSize = gameCamera.orthographicSize;

                                IsPinchingCamera = true;

                                IsExecuteBuildingTouchSelection = false;

                                DeactiveFarmSeedWindow();
                            }
                            else if (GetMouseButtonUp(curTouch))
                            {
                                IsPinchingCamera = false;
                            }

                            if (IsPinchingCamera)
                            {
                                Vector3 pos0 = fixedCamera.ScreenToWorldPoint(touchData[0].curTouchPos);
                                Vector3 pos1 = fixedCamera.ScreenToWorldPoint(touchData[1].curTouchPos);

                                float x = (pos1.x - pos0.x);
                                float y = (pos1.y - pos0.y);

                                float distance = Mathf.Sqrt(x * x + y * y);

                                // Spreading the fingers lowers the size, which zooms in. For
                                // example, start size 3 with the distance grown by 0.5 and
                                // threshold 1 gives 2.5. At a limit, the start distance and size
                                // are re-based, so reversing the pinch responds at once instead of
                                // first working back through the overshoot.
                                float ortoSize = pinchStartOrtoSize - (distance - pinchStartDistance) * cameraPinchThreshold;
                                if (ortoSize > maxOrtoSize)
                                {
                                    ortoSize = maxOrtoSize;
                                    pinchStartDistance = distance;
                                    pinchStartOrtoSize = ortoSize;
                                }
                                else if (ortoSize < minOrtoSize)
                                {
                                    ortoSize = minOrtoSize;
                                    pinchStartDistance = distance;
                                    pinchStartOrtoSize = ortoSize;
                                }

                                gameCamera.orthographicSize = ortoSize;

                                // The pan limits depend on the zoom, so they are recomputed after
                                // every size change.
                                UpdateCameraBoundary();
                            }
                        }
                    }
                }
            }
		}
	}

	/// <summary>
	/// Blends the min and max boundaries linearly by zoom: normVal is 0 at minOrtoSize and 1 at
	/// maxOrtoSize. For example, with sizes from 2 to 4 and a current size of 3, every limit lies
	/// halfway between its two Rect values.
	/// </summary>
	private void UpdateCameraBoundary()
    {
		float normVal = (gameCamera.orthographicSize - minOrtoSize) / (maxOrtoSize - minOrtoSize);

		curCameraBoundary.x = (minCameraBoundary.x + (maxCameraBoundary.x - minCameraBoundary.x) * normVal);
		curCameraBoundary.y = (minCameraBoundary.y + (maxCameraBoundary.y - minCameraBoundary.y) * normVal);

		curCameraBoundary.width = (minCameraBoundary.width + (maxCameraBoundary.width - minCameraBoundary.width) * normVal);
		curCameraBoundary.height = (minCameraBoundary.height + (maxCameraBoundary.height - minCameraBoundary.height) * normVal);
	}

	/// <summary>
	/// Snaps a world position to the building's origin tile. It removes the footprint-centre
	/// offset, converts isometric to Cartesian, takes tile coordinates, then projects that tile
	/// back and moves both selector and building there. For example, a 2 x 3 footprint has an x
	/// offset of 0, because width minus height is negative, and a y offset of one tileSize.
	/// Requires currentBuildingData and currentDraggedBuilding to be set.
	/// </summary>
	private void UpdateDraggedBuildingSelector(Vector3 targetPos)
	{
		targetPos.z = 0;

		float dimFinalPosX = currentBuildingData.dimension.x - currentBuildingData.dimension.y;

		if (dimFinalPosX < 0)
		{
			dimFinalPosX = 0;
		}

		targetPos.x -= isoMgr.tileSize * dimFinalPosX * 0.5f;
		targetPos.y -= isoMgr.tileSize * (currentBuildingData.dimension.y - 1) * 0.5f;

		Vector3 targetTileCoord = BelviriaIsometricTools.IsoToCartesian(targetPos);

		currentDraggedTileCoordinate = BelviriaIsometricTools.GetTileCoords(new Vector2(targetTileCoord.x, targetTileCoord.y), isoMgr.tileSize);

		Vector3 targetFinalPosition = Vector3.zero;
		targetFinalPosition.x = currentDraggedTileCoordinate.x * isoMgr.tileSize;
		targetFinalPosition.y = currentDraggedTileCoordinate.y * isoMgr.tileSize;
		isoSelector.transform.position = BelviriaIsometricTools.CartesianToIso(targetFinalPosition);

		currentDraggedBuilding.transform.position = isoSelector.transform.position;

		// Validation takes the row before the column and checks the whole footprint against
		// isoMgr.tiles. Its result enables or disables the OK button.
		isoSelector.CheckSelectorValidation((int)currentDraggedTileCoordinate.y, (int)currentDraggedTileCoordinate.x, isoMgr.totalRow, isoMgr.totalCol, isoMgr.tiles);

		if (isoSelector.IsAllSelectorValid)
		{
			editorBuildingInfoSelection.ActivateOKButton();
		}
		else
		{
			editorBuildingInfoSelection.DeactivateOKButton();
		}
	}


	/// <summary>
	/// A menu may open only when no building is attached to the selector.
	/// </summary>
	private bool CanOpenMenu()
    {
		return currentDraggedBuilding == null;
	}

	public void ShowEditorUI()
	{
		editorMenu.gameObject.SetActive(true);
	}

	public void HideEditorUI()
	{
		editorMenu.gameObject.SetActive(false);
	}

	/// <summary>
	/// The HUD stays hidden while a building is attached, which keeps it hidden during chained
	/// decoration placement.
	/// </summary>
	public void ShowMainMenuUI()
	{
		if (currentDraggedBuilding == null)
		{
			int total = animationUIs.Length;
			for (int i = 0; i < total; i++)
			{
				animationUIs[i].Show();
			}
		}
	}

	/// <summary>
	/// Also closes the sub-options menu.
	/// </summary>
	public void HideMainMenuUI()
	{
		int total = animationUIs.Length;
		for (int i = 0; i < total; i++)
		{
			animationUIs[i].Hide();
		}

		subOptionsMenu.HideMenus();
	}

	public void ShowDraggedMenuUI()
	{
		if (currentDraggedBuilding != null)
		{
			editorBuildingInfoSelection.Activate(IsEditingModeActivated, currentBuildingData.subCategory);
		}
	}

	public void HideDraggedMenuUI()
	{
		editorBuildingInfoSelection.Deactivate();
	}

	/// <summary>
	/// Turns building colliders back on after placement, so taps can reach buildings again.
	/// </summary>
	public void EnableAllActiveBuildingCollider()
    {
		int totalBuilding = activeBuildings.Count;
		for (int i = 0; i < totalBuilding; i++)
		{
			activeBuildings[i].ActivateCollider();
		}
	}

	public void DisableAllActiveBuildingCollider()
	{
		int totalBuilding = activeBuildings.Count;
		for (int i = 0; i < totalBuilding; i++)
		{
			activeBuildings[i].DeactivateCollider();
		}
	}

	public void ShowAllActiveBuildingNotif()
    {
		int totalBuilding = activeBuildings.Count;
		for (int i = 0; i < totalBuilding; i++)
		{
			activeBuildings[i].ShowCurrentActiveNotif();
		}
	}

	public void HideAllActiveBuildingNotif()
	{
		int totalBuilding = activeBuildings.Count;
		for (int i = 0; i < totalBuilding; i++)
		{
			activeBuildings[i].HideCurrentActiveNotif();
		}
	}

	/// <summary>
	/// Restores the town after a full-screen menu. It resumes villager animations and building
	/// particles, shows the HUD or the editor panel depending on the mode, and re-enables
	/// gameCamera, which OnHeroesBtnTriggered turns off.
	/// </summary>
	public void InitAnimation()
	{
		ResumeAllAnimation();

		if (!IsEditingModeActivated)
		{
			ShowMainMenuUI();
		}
		else
		{
			ShowEditorUI();
		}

		if(!gameCamera.enabled)
        {
			gameCamera.enabled = true;
        }
	}

	/// <summary>
	/// Skips null entries in both lists.
	/// </summary>
	public void ResumeAllAnimation()
	{
		int totalVillager = activeVillagers.Count;

		for (int i = 0; i < totalVillager; i++)
		{
			var unit = activeVillagers[i];
			if (unit != null)
			{
				unit.animator.Resume();
			}
		}

		totalVillager = activeBuildings.Count;
		for (int i = 0; i < totalVillager; i++)
		{
			var building = activeBuildings[i];
			if (building != null)
			{
				building.PlayParticles();
			}
		}
	}

	public void PauseAllAnimation()
	{
		int totalUnit = activeVillagers.Count;
		int totalBuilding = activeBuildings.Count;

		for (int i = 0; i < totalUnit; i++)
		{
			var unit = activeVillagers[i];
			if (unit != null)
			{
				unit.animator.Pause();
			}
		}

		for (int i = 0; i < totalBuilding; i++)
		{
			var building = activeBuildings[i];
			if (building != null)
			{
				building.StopParticles();
			}
		}
	}

	#region Button Events

	/// <summary>
	/// DRAGGED TOOL BUTTON START
	/// </summary>

	public void OnPlaceDraggedBuilding()
    {
        if (currentDraggedBuilding == null)
        {
            return;
        }

		// Commits the placement only when the selector reports every footprint tile as valid.
		// Otherwise nothing changes and the building stays attached.
		SOBuildingData data = currentDraggedBuilding.buildingData;
		if (data != null)
        {
            float width = currentBuildingData.dimension.x;
            float height = currentBuildingData.dimension.y;

            if (isoSelector.IsAllSelectorValid)
            {
                int tileX = (int)currentDraggedTileCoordinate.x;
                int tileY = (int)currentDraggedTileCoordinate.y;

                currentDraggedBuilding.tileX = tileX;
                currentDraggedBuilding.tileY = tileY;

                // Writes the footprint at the new origin. In edit mode the old footprint was
                // already cleared when the building was picked up.
                UpdateBuildingMapGrid(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY, (int)width, (int)height);

                BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();

				bool IsPlaySFX = false;
                // Buying a building: the first entry's goldPrice is deducted. If the first upgrade
                // takes time, the building is saved at level 0 as under construction; with zero
                // build time it is saved as finished at level 1, using the first entry's
                // restockTime.
                if (!IsEditingModeActivated)
                {
                    currentDraggedBuilding.InitializeTimeSync();
                    currentDraggedBuilding.IsNewbuilding = true;
                    currentDraggedBuilding.SetLevel(0);
                    selectedPlayerData.golds -= data.upgradeData[0].goldPrice;

					BelviriaSavePlayer.BuildingSaveData saveData;
					float upgradeTime = data.upgradeData[0].upgradeTime;
					if (upgradeTime > 0)
                    {
						saveData = selectedPlayerData.AddNewBuilding(currentDraggedBuilding, 0, upgradeTime, true);
					}
                    else
                    {
						currentDraggedBuilding.SetLevel(1);
						currentDraggedBuilding.IsNewbuilding = false;
						saveData = selectedPlayerData.AddNewBuilding(currentDraggedBuilding, data.upgradeData[0].restockTime, 0, false);
					}

					currentDraggedBuilding.saveID = saveData.id;
					currentDraggedBuilding.buildingData = data;

                    selectedPlayerData.SaveGold();

                    // Farms start no timer here, and decorations get none at all.
                    if (data.subCategory != HGC.ShopSubCategory.Decor)
                    {
						if (data.buildingType != HGC.BuildingType.Farm)
						{
							if (upgradeTime > 0)
							{
								currentDraggedBuilding.StartUpgradeTimer(saveData);
							}
							else
							{
								currentDraggedBuilding.StartPayoutTimer(saveData);
							}
						}
					}

					activeBuildings.Add(currentDraggedBuilding);

                    RefreshPlayerInfo();

					IsPlaySFX = true;

					selectedPlayerData.PlacedNewBuilding(currentDraggedBuilding.buildingData.id);
					selectedPlayerData.SaveBuildingAuthority(currentDraggedBuilding.buildingData.id);
					selectedPlayerData.Save();

					// The new building may raise the population, so villagers are topped up.
					AddVillagers();

					if (BelviriaResource.core != null)
					{
						BelviriaResource.core.PlayGetGoldSFX();
					}

					// The first black market placement refreshes its button and, if Tutorial31 is
					// not yet done, runs that tutorial and broadcasts the unlock.
					if(currentDraggedBuilding.buildingData.id == "blackmarket")
                    {
						CheckAvailableButtons();
						blackMarketToolTip.InitializeData();
						if(!BelviriaMenuEvents.core.IsEventCompleted("Tutorial31"))
                        {
							subOptionsMenu.HideMenus();
							BelviriaMenuEvents.core.ExecuteEvent("Tutorial31");
							BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Black Market Unlocked!");
						}
                    }

					if(currentDraggedBuilding.buildingData.id == "inn" && BelviriaMenuEvents.core.IsEventCompleted("Tutorial29_3"))
                    {
						BelviriaMenuEvents.core.ExecuteEvent("Tutorial30");
					}

					selectedPlayerData.ProgressAchievement("acv_bld_deploy", 1);
				}
				else
                {
					// Moving a placed building only updates its stored record with the current
					// timers and flags.
					selectedPlayerData.UpdateBuilding(currentDraggedBuilding, currentDraggedBuilding.timeSync.timeElapsed, currentDraggedBuilding.upgradeTimeSync.timeElapsed, currentDraggedBuilding.IsUpgrading, currentDraggedBuilding.IsNewbuilding);
                }

				selectedPlayerData.SaveBuilding(currentDraggedBuilding);

				currentDraggedBuilding.StopEditorAnimation();

				// Records the decoration's origin for the direction used by the next chained
				// decoration.
				if (data.subCategory == HGC.ShopSubCategory.Decor)
				{
					decorationPlacementHistory.Add(new DecorationPlacementHistory(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY));
				}
				
				// Cleared before DeactivateBuildingSelector, so the placed building is kept rather
				// than destroyed.
				currentDraggedBuilding = null;
                DeactivateBuildingSelector();

                // The grid has changed, so villagers are re-checked against it.
                OptimizeAllVillagerPatrol();

				// In build mode, a placed decoration immediately starts another of the same kind
				// next to it while the player can still afford one. This placement's tile and
				// footprint are passed on so FindAndPlaceDraggedBuilding can continue in the same
				// direction.
				if(data.subCategory == HGC.ShopSubCategory.Decor && !IsEditingModeActivated && selectedPlayerData.golds >= data.upgradeData[0].goldPrice)
                {
					ActivateBuildingSelector(data.id, tileX, tileY, width, height);
                }

				// ShowMainMenuUI does nothing while a chained decoration is attached, so the HUD
				// only returns when no chain started.
				if(IsPlaySFX)
                {
					ShowMainMenuUI();
                }

                if (BelviriaResource.core != null)
                    BelviriaResource.core.PlaySelectSFX();
            }
        }
    }

	/// <summary>
	/// Starts the villager re-check coroutine after a grid change.
	/// </summary>
	private void OptimizeAllVillagerPatrol()
	{
		StopCoroutine(IEOptimizeAllVillagerPatrol());
		StartCoroutine(IEOptimizeAllVillagerPatrol());
	}

	/// <summary>
	/// Writes a footprint of sizeX columns by sizeY rows starting at (tileX, tileY), skipping cells
	/// outside the map. Without reset, the first row and first column get tileType 1 and stay
	/// walkable, while inner cells get 2 and become unwalkable; with reset, every cell returns to 0
	/// and walkable. For example, a 3 x 2 footprint at (5, 5) marks (5..7, 5) and (5, 6) as 1, and
	/// (6, 6) and (7, 6) as 2.
	/// </summary>
	private void UpdateBuildingMapGrid(int tileX, int tileY, int sizeX, int sizeY, bool reset = false)
	{
		for (int h = 0; h < sizeY; h++)
		{
			for (int v = 0; v < sizeX; v++)
			{
				int checkNewTileX = tileX + v;
				int checkNewTileY = tileY + h;
				if(checkNewTileX >= 0 && checkNewTileX < isoMgr.totalCol && checkNewTileY >= 0 && checkNewTileY < isoMgr.totalRow)
                {
					int updatedValue = 0;
					if (!reset)
					{
						if (v == 0 || h == 0)
						{
							updatedValue = 1;
						}
						else
						{
							updatedValue = 2;
						}
					}

					isoMgr.tiles[checkNewTileY, checkNewTileX].tileType = updatedValue;
					mapGrid.gridData[checkNewTileY, checkNewTileX].walkable = !(updatedValue == 2);
				}
			}
		}
	}

	/// <summary>
	/// Cancels an edit-mode move. It restores the saved position and flip, rewrites the footprint
	/// at the building's unchanged tileX and tileY (cleared when it was picked up), and releases
	/// the building without destroying it. It relies on the values captured in
	/// ActivateBuildingSelector(BelviriaBuilding).
	/// </summary>
	private void CurrentDraggedBuildingBackToOriginalPlace()
    {
		currentDraggedBuilding.transform.position = lastBuildingEditPosition;

		currentDraggedBuilding.scaleX = lastBuildingEditScaleX;
		currentDraggedBuilding.transform.localScale = lastBuildingEditLocalScale;

		currentDraggedBuilding.StopEditorAnimation();

		UpdateBuildingMapGrid(currentDraggedBuilding.tileX, currentDraggedBuilding.tileY, (int)currentBuildingData.dimension.x, (int)currentBuildingData.dimension.y);

		currentDraggedBuilding = null;
		DeactivateBuildingSelector();

		OptimizeAllVillagerPatrol();
	}

	/// <summary>
	/// Mirrors the building horizontally and records the direction as scaleX of +1 or -1. The
	/// footprint is not changed, so the same tiles stay occupied.
	/// </summary>
	public void OnRotateDraggedBuilding()
    {
        if (currentDraggedBuilding == null)
        {
            return;
        }

		Vector3 scale = currentDraggedBuilding.transform.localScale;
		scale.x = -scale.x;

		if(scale.x > 0)
        {
			currentDraggedBuilding.scaleX = 1;
        }
        else
        {
			currentDraggedBuilding.scaleX = -1;
		}

		currentDraggedBuilding.transform.localScale = scale;

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlayItemSelectSFX();
	}

	public void OnCancelDraggedBuilding()
    {
        if (currentDraggedBuilding == null)
        {
            return;
        }

		// Outside edit mode the new building is destroyed and the HUD returns; in edit mode the
		// picked-up building goes back where it was.
		if(!IsEditingModeActivated)
		{
			DeactivateBuildingSelector();

			ShowMainMenuUI();
		}
		else
		{
			CurrentDraggedBuildingBackToOriginalPlace();
		}

		if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }

    /// <summary>
    /// Asks for confirmation before selling. The refund is half the gold price of the building's
    /// current level, rounded. Level is 1-based here, and a level-0 building uses the first level.
    /// </summary>
    public void OnRemoveDraggedBuilding()
    {
        if (currentDraggedBuilding == null)
        {
            return;
        }

        SOBuildingData data = currentDraggedBuilding.buildingData;
        if (data != null)
        {
            // Refreshed because ConfirmRemoveBuilding reads it when the dialog is confirmed.
            currentBuildingData = data;

            BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
            // For example, a goldPrice of 301 gives 150.5, which Mathf.Round turns into 150,
            // because Unity rounds halves to the even number. ConfirmRemoveBuilding uses
            // RoundToInt, which rounds the same way, so the shown price and the paid refund agree.
            float reducedPrice = Mathf.Round(data.upgradeData[Mathf.Max(currentDraggedBuilding.level - 1, 0)].goldPrice * 0.5f);

            string price = BelviriaUI46Extension.ShortNotation(reducedPrice, false);

            BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, "", "Sell this for " + price + " Golds?", BelviriaDialog.TWO_BUTTON, ConfirmRemoveBuilding, null);
        }

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Dialog callback. It relies on currentDraggedBuilding and currentBuildingData still referring
    /// to the building from OnRemoveDraggedBuilding. It refunds the gold, spawns the effect at the
    /// renderer, removes the building from save data and from activeBuildings, and saves the
    /// remaining buildings; DeactivateBuildingSelector then destroys the object.
    /// </summary>
    private void ConfirmRemoveBuilding()
	{
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();

		string soldBuildingID = currentBuildingData.id;

		int reducedPrice = Mathf.RoundToInt(currentBuildingData.upgradeData[Mathf.Max(currentDraggedBuilding.level - 1, 0)].goldPrice * 0.5f);
		selectedPlayerData.golds += reducedPrice;

		selectedPlayerData.SaveGold();

		var effect = gamePool.Spawn(BelviriaResource.core.placeBuildingEffect);

		Vector3 result = currentDraggedBuilding.renderer.position;

		effect.transform.position = result;

		selectedPlayerData.RemoveBuilding(currentDraggedBuilding);

		RemoveBuilding(currentDraggedBuilding);
		SaveAllBuildings();

		DeactivateBuildingSelector();

		RefreshPlayerInfo();

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayGetGoldSFX();

		if (BelviriaServiceAnalytics.core != null)
		{
			BelviriaServiceAnalytics.core.Log("SellingBuilding_" + soldBuildingID, parameter: "Debug");
		}
	}

	/// <summary>
	/// Removes the first entry with the same saveID. If none matches, nothing happens.
	/// </summary>
	public void RemoveBuilding(BelviriaBuilding building)
    {
		int totalBuilding = activeBuildings.Count;
		for (int i = 0; i < totalBuilding; i++)
        {
			if (activeBuildings[i].saveID == building.saveID)
			{
				activeBuildings.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Saves each remaining building's record by saveID, then saves the player once.
	/// </summary>
	private void SaveAllBuildings()
    {
		int totalBuilding = activeBuildings.Count;
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		for (int i = 0; i < totalBuilding; i++)
        {
			selectedPlayerData.SaveBuilding(activeBuildings[i].saveID);
		}

		selectedPlayerData.Save();
	}

	/// <summary>
	/// DRAGGED TOOL BUTTON END
	/// </summary>

	public void OnMarketBtnTriggered()
	{
		if(!CanOpenMenu())
        {
			return;
        }

		HideMainMenuUI();

		// Opens the shop on the Shops sub-category.
		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuShop);
		if (menuObj != null)
		{
			BelviriaShopMenu menu = menuObj.GetComponent<BelviriaShopMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuShop;
			menu.Activate(null, HGC.ShopSubCategory.Shops);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnHeroesBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		// gameCamera stays off while the heroes menu is open, and InitAnimation turns it back on.
		gameCamera.enabled = false;

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes);
		if (menuObj != null)
		{
			BelviriaHeroesMenu menu = menuObj.GetComponent<BelviriaHeroesMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes;
			menu.Activate(null, "");

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnPlayerProfileBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile);
		if (menuObj != null)
		{
			BelviriaPlayerProfileMenu menu = menuObj.GetComponent<BelviriaPlayerProfileMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnSocialBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnEditBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		// Entering edit mode shows the tile grid, hides building notifications and makes
		// openIAPButtonsCG non-interactive. A second press while already editing only plays the
		// sound.
		if (!IsEditingModeActivated)
		{
			IsEditingModeActivated = true;
			ShowEditorUI();
			HideMainMenuUI();

			ShowAllTileGrid();
			HideAllActiveBuildingNotif();

			openIAPButtonsCG.interactable = false;
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnEditExitBtnTriggered()
	{
        // Any building still attached is cancelled first, which in edit mode puts it back in its
        // place.
        if (currentDraggedBuilding != null)
        {
            OnCancelDraggedBuilding();
        }

		if (IsEditingModeActivated)
		{
			IsEditingModeActivated = false;
			HideEditorUI();
			ShowMainMenuUI();

			HideAllTileGrid();
			ShowAllActiveBuildingNotif();

			openIAPButtonsCG.interactable = true;
		}

		// Clearing the history stops a later decoration chain from continuing in an old direction.
		decorationPlacementHistory.Clear();

		if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMenuBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		subOptionsMenu.ShowMenus();

		// Opening this menu advances whichever of these tutorial chains has reached its prompt.
		if(BelviriaMenuEvents.core.IsEventCompleted("Tutorial16"))
        {
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial16_2");
        }

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial21"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial21_2");
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial28"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial28_2");
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnCraftBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting);
		if (menuObj != null)
		{
			BelviriaCraftingMenu menu = menuObj.GetComponent<BelviriaCraftingMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuCrafting;
			menu.Activate(null, "");

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial32"))
		{
			BelviriaMenuEvents.core.ExecuteEvent("Tutorial32_2");
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMoreGoldBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		// Each "more" button opens the premium shop on its own tab.
		OnPremiumShopBtnTriggered((int)HGC.PremiumShopTabIndex.Gold);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMoreDiamondBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		OnPremiumShopBtnTriggered((int)HGC.PremiumShopTabIndex.Diamond);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMoreGoodsBtnTriggered()
    {
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		OnPremiumShopBtnTriggered((int)HGC.PremiumShopTabIndex.Goods);

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnAdventureButtonTriggered()
    {
		if (!CanOpenMenu())
		{
			return;
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();

		// Leaves the town for the "MapSelection" scene.
		BelviriaRootController.instance.LoadScene("MapSelection", 1.5f, false, true);
	}

	public void OnBagBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
		if (menuObj != null)
		{
			BelviriaInventoryMenu menu = menuObj.GetComponent<BelviriaInventoryMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_Inventory;
			menu.Activate(null, HGC.ItemCategory.All, HGC.ItemSubCategory.All);
			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (IsEditingModeActivated)
		{
			HideEditorUI();
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnMailBoxBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuMailBox);
		if (menuObj != null)
		{
			BelviriaMailBoxMenu menu = menuObj.GetComponent<BelviriaMailBoxMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuMailBox;

			menu.Activate(null);
			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnNativeAchievementBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuAchievement);
		if (menuObj != null)
		{
			BelviriaAchievementMenu menu = menuObj.GetComponent<BelviriaAchievementMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuAchievement;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnFriendBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuFriend);
		if (menuObj != null)
		{
			BelviriaFriendMenu menu = menuObj.GetComponent<BelviriaFriendMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuFriend;

			menu.Activate(null);
			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Ignored when the premium shop is already open. Otherwise it opens on tabIndex, and Activate
	/// receives the GameObject of the last entry in BelviriaMenu.activeMenus, or null when no menu
	/// is open.
	/// </summary>
	public void OnPremiumShopBtnTriggered(int tabIndex)
	{
		if (BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop))
		{
			return;
		}

		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop);
		if (menuObj != null)
		{
			BelviriaPremiumShopMenu menu = menuObj.GetComponent<BelviriaPremiumShopMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop;

			int totalMenu = BelviriaMenu.activeMenus.Count;

			if (totalMenu == 0)
			{
				menu.Activate(null, tabIndex);
			}
			else
			{
				BelviriaMenu lastMenu = BelviriaMenu.activeMenus[totalMenu - 1];
				menu.Activate(lastMenu.gameObject, tabIndex);
			}

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnBlackMarketTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuBlackMarket);
		if (menuObj != null)
		{
			BelviriaBlackMarketMenu menu = menuObj.GetComponent<BelviriaBlackMarketMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuBlackMarket;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnHeroTrainingTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews);
		if (menuObj != null)
		{
			BelviriaMenuNews menu = menuObj.GetComponent<BelviriaMenuNews>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnNewsBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews);
		if (menuObj != null)
		{
			BelviriaMenuNews menu = menuObj.GetComponent<BelviriaMenuNews>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnGameOptionsBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuOptions);
		if (menuObj != null)
		{
			BelviriaGameOptionsMenu menu = menuObj.GetComponent<BelviriaGameOptionsMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuOptions;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnRebirthTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews);
		if (menuObj != null)
		{
			BelviriaMenuNews menu = menuObj.GetComponent<BelviriaMenuNews>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuNews;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnGachaTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		HideMainMenuUI();

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuGacha);
		if (menuObj != null)
		{
			BelviriaMenuGachaShop menu = menuObj.GetComponent<BelviriaMenuGachaShop>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuGacha;
			menu.Activate(null);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnDailyRewardsBtnTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward);
		if (menuObj != null)
		{
			BelviriaGameDailyRewards menu = menuObj.GetComponent<BelviriaGameDailyRewards>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuDailyReward;
			menu.Activate();

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnGameCouponTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog);
		if (menuObj != null)
		{
			BelviriaCouponDialog menu = menuObj.GetComponent<BelviriaCouponDialog>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_CouponDialog;
			menu.Activate();

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	public void OnRateDialogTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog);
		if (menuObj != null)
		{
			BelviriaRateDialog menu = menuObj.GetComponent<BelviriaRateDialog>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_RateDialog;
			menu.Activate(true);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Acts as a toggle: it opens the exit dialog when none exists and deactivates the existing one
	/// otherwise. The sound plays only when the dialog opens.
	/// </summary>
	public void OnExitDialogTriggered()
	{
		if (!CanOpenMenu())
		{
			return;
		}

		Debug.Log("Exit Triggered");

		if(BelviriaExitDialog.core == null)
        {
			GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_ExitDialog);
			if (menuObj != null)
			{
				BelviriaExitDialog menu = menuObj.GetComponent<BelviriaExitDialog>();
				menu.IsLoadFromResource = true;
				menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_ExitDialog;
				menu.Activate();

				if (BelviriaServiceAnalytics.core != null)
				{
					BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
				}

				if (BelviriaResource.core != null)
					BelviriaResource.core.PlaySelectSFX();
			}
		}
        else
        {
			BelviriaExitDialog.core.Deactivate();
		}

	}

	/// <summary>
	/// Indexes the village upgrade list with level - 1, so level must be between 1 and the entry
	/// count or the lookup throws.
	/// </summary>
	public void LevelUp(int level)
	{
		if (!CanOpenMenu())
		{
			return;
		}

		BelviriaVillageUpgradeData getLevel = SOGameDatabase.core.villageData.upgradeData[level - 1];


		GameObject menuObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
		if (menuObj != null)
		{
			BelviriaLevelUpMenu menu = menuObj.GetComponent<BelviriaLevelUpMenu>();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog;
			menu.Activate(level);

			if (BelviriaServiceAnalytics.core != null)
			{
				BelviriaServiceAnalytics.core.Log("Debug_" + menu.resourceMenuName, parameter: "Debug");
			}
		}

		if (BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX();
	}

	/// <summary>
	/// Advances the given achievement by 5 on the selected player.
	/// </summary>
	public void ProgressAchievement(string acvID)
    {
		BelviriaSavePlayer selectedPlayerData = BelviriaUserData.GetSelectedPlayerData();
		selectedPlayerData.ProgressAchievement(acvID, 5);
	}

	/// <summary>
	/// The placeholder group and its show button are always toggled in opposite states.
	/// </summary>
	public void ShowAllPlaceholderBtn()
    {
		placeholderBtnTF.SetActive(true);
		showAllPlaceholderBtn.SetActive(false);
	}

	public void HideAllPlaceholderBtn()
	{
		placeholderBtnTF.SetActive(false);
		showAllPlaceholderBtn.SetActive(true);
	}

	#endregion

}
