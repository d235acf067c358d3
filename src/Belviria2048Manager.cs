/*
 * Runs one level of a 2048-style puzzle board. It parses the level strings into a grid of pooled
 * tiles and obstacles, turns swipes into slides and merges, and runs special-tile effects that
 * double tiles and damage obstacles. Move works out the whole new board first and then starts the
 * animations. Their callbacks, MoveComplete and MoveAndCombineComplete, queue special effects,
 * check the goal, spawn the next tile and call TurnFinished, which checks for running out of moves
 * or a stuck board. Effects go through effectRequestQueue one at a time. Each effect path ends in
 * FinishProcessingEffect, and when the queue drains, TryProcessNextEffect spawns the owed tile and
 * settles a win. Init must run before StartGame, because it fetches the "Battle" pool and builds
 * the arrays that every spawn and move uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.EventSystems;
using TMPro;

public class Belviria2048Manager : MonoBehaviour
{
    [Header("Game Settings")]
    public static Belviria2048Manager core;
    public BelviriaBattleFieldMgr gameMgr;
    public BelviriaSmartGridWithEdge gridBase;
    public BelviriaSkill2048Manager skill2048Mgr;
    /// <summary>
    /// Cell mask taken from gridBase. Cells holding 0 are skipped everywhere, and only cells
    /// holding 1 accept a tile that slides in or spawns.
    /// </summary>
    public int[][] grids;
    /// <summary>
    /// Board indexed [row][col], with row 0 drawn at the top by GridToWorld. A null entry is an
    /// empty cell. Each tile's own row and col fields must match its slot, because DestroyTile, the
    /// effects and the skills find the slot through them.
    /// </summary>
    public Belviria2048Tile[][] tiles;
    /// <summary>
    /// Only cells with a nonzero grid value get an ObstacleData, so the others stay null. Code that
    /// reads an entry either tests for null or checks the grid or an occupying tile first.
    /// </summary>
    public ObstacleData[][] obstacles;
    public float tile_size;
    public Vector2 tile_offset;
    public int totalRow;
    public int totalColumn;

    private SpawnPool battlePool;
    /// <summary>
    /// Iteration orders for Move. They are reset to 0..n-1 and reversed for Down or Right, so the
    /// tiles nearest the edge being swiped toward are processed first and free space for the tiles
    /// behind them.
    /// </summary>
    private int[] rowNumbers;
    private int[] colNumbers;

    /// <summary>
    /// Only one finger is tracked. UpdateMovement ignores touch indices and finger IDs at or above
    /// this count.
    /// </summary>
    private const int MAX_TOUCH = 1;
    private const int TOUCH_NONE = -1;
    private const int TOUCH_CHARACTER = 0;
    private const int TOUCH_ANY = 1;
    private TouchData[] touchData;
    private Vector3 zeroVector = Vector3.zero;
    private Vector3 rotation90 = new Vector3(0, 0, 90);
    /// <summary>
    /// Cached yield instruction reused by the effect coroutines as the pause between steps of a
    /// sweep.
    /// </summary>
    private WaitForSeconds tileComboDelay = new WaitForSeconds(0.1f);
    /// <summary>
    /// Half-size start scale for the pop-in tweens that grow new tiles and spread obstacles to full
    /// size.
    /// </summary>
    private Vector3 animStartVector = new Vector3(0.5f, 0.5f, 0.5f);
    private float swipeThreshold = 7;
    /// <summary>
    /// World-space distance a drag must cover before it counts as a swipe, measured as |dx| + |dy|.
    /// A drag of 0.8 right and 0.4 up gives 1.2, which is at least 1.1, so it fires.
    /// </summary>
    private float swipeDistance = 1.1f;
    /// <summary>
    /// Per-step offset for the current swipe, with x added to the column and y added to the row. Up
    /// is y = -1 because row numbers grow downward.
    /// </summary>
    private Vector2 movementFactor = Vector2.zero;
    public BelviriaObjectShakeAdvance shakingParent;
    public Transform missionObjectUITarget;
    public string overridedChapter = "1";
    public string overridedLevel = "1";

    [Header("Pool Request")]
    private Queue<EffectRequest> effectRequestQueue = new Queue<EffectRequest>();
    /// <summary>
    /// Reused by each Move to hold every slide or merge, so the animations start only after the
    /// whole board has been worked out.
    /// </summary>
    private List<Belviria2048TileMovementList> movementList = new List<Belviria2048TileMovementList>();
    /// <summary>
    /// Obstacles damaged by the latest merge, handed to CheckGoal so that obstacle goals can count
    /// them.
    /// </summary>
    private List<Belviria2048Obstacle> combineAffectedObstacle = new List<Belviria2048Obstacle>();
    public BelviriaChapterData currentChapterData;
    public BelviriaLevelData currentLevelData;
    /// <summary>
    /// The effect now running. HammerAnimDone reads its cell after the hammer animation ends, which
    /// works because the queue does not advance until FinishProcessingEffect.
    /// </summary>
    private EffectRequest currentPathRequest;
    public bool isProcessingEffect;

    [Header("Game Constants and Cache")]
    private List<Belviria2048Tile> availableTiles = new List<Belviria2048Tile>();
    private List<Belviria2048Obstacle> availabeObstacle = new List<Belviria2048Obstacle>();
    private List<SkillTileSwapMovement> availableTileSwapMovement = new List<SkillTileSwapMovement>();

    [Header("Game Sounds")]
    public AudioSource audioSource;
    /// <summary>
    /// Indexed by the current combo in PlayMatchSound, clamped to the last clip.
    /// </summary>
    public AudioClip[] matchSfx;
    public AudioClip swipeSfx;
    public AudioClip swipeFailedSfx;
    public AudioClip crossSfx;
    public AudioClip verticalHorizontalSfx;
    public AudioClip hammerLaunchSfx;
    public AudioClip hammerSfx;
    public AudioClip trailLaunchSfx;
    public AudioClip trailLaunchDoneSfx;
    public AudioClip missionTileLaunchSfx;
    public AudioClip missionTileLaunchFinishSfx;

    [Header("Game UI")]
    public BelviriaGamePlayUI gameplayUI;
    public TextMeshProUGUI comboText;

    [Header("Game Effects")]
    public BelviriaEffectAnimation hammerEffect;
    public Transform hammerSmashEffect;
    public Transform tileCombineEffect;
    public Transform starTileEffect;
    public Transform verticalHorizontalVfx;
    public Transform trailEffect;
    public Transform trailEffectSmall;
    public Transform guardFloatingTextEffect;

    [Header("Runtime Parameters")]
    public bool IsGamePlaying;
    public bool IsMoving;
    public bool IsEffectPlaying;
    /// <summary>
    /// True while a reward trail upgrades a freshly spawned tile. IsEnableMove blocks swipes until
    /// IEUpgradeToSpecialTile clears it.
    /// </summary>
    public bool IsSpecialTileSpawning;
    public bool IsWinTileBonusCompleted;
    public int currentCombo;
    public int currentScore;
    private bool IsTileCombinationFound;
    private bool IsSpecialTileCombinationFound;
    /// <summary>
    /// Set by a move that changed the board and consumed once, by MoveComplete or
    /// SpawnTileAfterCombination. Several animation callbacks from one move therefore still spawn a
    /// single new tile.
    /// </summary>
    private bool IsSpawnNewTileAfterMove;
    /// <summary>
    /// Each of these two rewards is granted at most once per combo chain. ResetTileCombo clears
    /// both when the chain breaks.
    /// </summary>
    private bool IsAlreadySpawnHorizontalOrVerticalTile;
    private bool IsAlreadySpawnCrossTile;
    /// <summary>
    /// Requests raised by combos and turned into IsGeneratedSpecialTiles by the next
    /// SpawnTileAfterCombination.
    /// </summary>
    private bool IsSpawningHammerTile;
    private bool IsSpawningStarTile;
    private HGC.LevelMovementDirection lastMovementDirection;
    /// <summary>
    /// A cross runs the row sweep and the column sweep at once. Both coroutines increment
    /// crossActionCount, and the one that brings it to 2 calls FinishProcessingEffect.
    /// </summary>
    private bool IsCrossCombinationDetected;
    private int crossActionCount;
    public int GoalObjectivePointRemaining;
    private int CurrentMoveRemaining;
    /// <summary>
    /// Value of the next-tile preview. -1 means nothing is cached, and SpawnCacheTile then logs an
    /// error and places nothing.
    /// </summary>
    private int CacheNextTileValue;
    private HGC.LevelTileTypeCombo CacheNextTileTypeCombo;
    /// <summary>
    /// Upgrade to apply to the next tile SpawnCacheTile places. Normal means no upgrade is pending.
    /// </summary>
    private HGC.LevelTileTypeCombo IsGeneratedSpecialTiles;
    /// <summary>
    /// Start point of the reward trail in IEUpgradeToSpecialTile. If it is null, the upgrade
    /// happens with no trail.
    /// </summary>
    private Belviria2048Tile lastCombinedTile;
    /// <summary>
    /// Last value placed by the Sequence spawn modes. -1 restarts the sequence at its minimum.
    /// </summary>
    public int lastSpawnedTileValue;
    /// <summary>
    /// True while a collected goal tile flies to the UI. TurnFinished skips its end-of-game checks,
    /// and AnimToUIFinish runs them once the flight ends.
    /// </summary>
    private bool isTileAnimatingToUI;
    public bool overrideLevelData;
    public bool IsFreezingMovementReduction;
    public bool IsFreezingGoalCollection;
    public bool IsFreezingTileSpawning;
    public float bonusGoldPercent;
    /// <summary>
    /// GameStuck passive skills are offered at most once per game. Later stuck states go straight
    /// to the final check.
    /// </summary>
    private bool passiveSkillAtStuckTriggered;
    /// <summary>
    /// Set when GameFinish is called while effects are still queued. The drained-queue branch of
    /// TryProcessNextEffect then reports the win.
    /// </summary>
    private bool isGameFinishPending;
    private BelviriaSavePlayer savPlayer;

    /// <summary>
    /// Creates the touch slots before any Update runs and caches the selected player's save data
    /// for achievement progress.
    /// </summary>
    private void Awake()
    {
        core = this;
        touchData = new TouchData[MAX_TOUCH];
        for (int i = 0; i < MAX_TOUCH; i++)
        {
            touchData[i] = new TouchData();
            touchData[i].touchID = TOUCH_NONE;
            touchData[i].startTouchPos = zeroVector;
            touchData[i].curTouchPos = zeroVector;
            touchData[i].swipeVelocity = Vector2.zero;
            touchData[i].lastPosition = touchData[i].lastPosition;
            touchData[i].IsSwiping = false;
        }
        savPlayer = BelviriaUserData.GetSelectedPlayerData();
    }

    /// <summary>
    /// Resets all per-game flags and counters and then builds the level. The order matters:
    /// InitializeLevelData sets totalRow and totalColumn, the row and column order arrays are sized
    /// from them, and InitGameSettings reads the level data loaded just before.
    /// </summary>
    public void Init()
    {
        IsSpawnNewTileAfterMove = false;
        IsTileCombinationFound = false;
        IsSpecialTileCombinationFound = false;
        IsGamePlaying = false;
        IsMoving = false;
        IsEffectPlaying = false;
        IsSpecialTileSpawning = false;
        IsWinTileBonusCompleted = false;
        IsFreezingMovementReduction = false;
        IsFreezingGoalCollection = false;
        IsFreezingTileSpawning = false;
        passiveSkillAtStuckTriggered = false;
        isGameFinishPending = false;
        // Every tile, obstacle and effect in this class is spawned from and despawned to this
        // pool.
        battlePool = PoolManager.Pools["Battle"];
        currentCombo = 0;
        currentScore = 0;
        bonusGoldPercent = 0f;
        lastSpawnedTileValue = -1;
        GoalObjectivePointRemaining = 0;
        // Cell size and offset come from the grid builder, so GridToWorld places tiles on the same
        // layout the grid draws.
        tile_size = gridBase.tile_size;
        tile_offset = gridBase.tile_offset;

        InitializeLevelData();
        InitGameSettings();
        rowNumbers = new int[totalRow];
        colNumbers = new int[totalColumn];
        gameMgr.AnimateGameStartInfo();
    }

    private void AnimateGameStartInfo()
    {
        gameMgr.AnimateGameStartInfo();
    }

    /// <summary>
    /// Loads the selected level and parses its three map strings. Grid rows are split on '~'. Tile
    /// and obstacle rows are split on '^', and their cells on ','. A tile cell is "value~type", for
    /// example "4~0". An obstacle cell is a '~'-separated list of "type" or "type:health", for
    /// example "3:2~5".
    /// </summary>
    private void InitializeLevelData()
    {
        // Override path for testing from the inspector. It always reads world "1" with the chapter
        // and level strings set on this component, and replaces the globally selected chapter and
        // level.
        if (overrideLevelData)
        {
            BelviriaWorldData worldData = BelviriaGameData.GetWorldData("1");
            BelviriaGameData.currentSelectedChapterData = worldData.GetChapterData(overridedChapter);
            worldData = BelviriaGameData.GetWorldData("1");
            BelviriaChapterData chapterData = worldData.GetChapterData(overridedChapter);
            BelviriaGameData.currentSelectedLevelData = chapterData.GetLevelData(overridedLevel);
        }

        // The IDs are read back from the global selection and looked up again, so the override
        // path and the normal path both end in the same lookup.
        string worldID = BelviriaGameData.currentSelectedWorldData.worldID;
        string chapterID = BelviriaGameData.currentSelectedChapterData.chapterID;
        string levelID = BelviriaGameData.currentSelectedLevelData.levelID;
        currentChapterData = BelviriaGameData.GetWorldData(worldID).GetChapterData(chapterID);
        currentLevelData = currentChapterData.GetLevelData(levelID);

        string mapGridData = currentLevelData.mapGridData;
        string mapTileData = currentLevelData.mapTileData;
        string mapObstacleData = currentLevelData.mapObstacleData;
        // If any of the three strings is empty, the method returns before the board arrays exist,
        // leaving tiles, obstacles and the row and column counts as they were.
        if (mapGridData == string.Empty || mapTileData == string.Empty || mapObstacleData == string.Empty)
        {
            return;
        }
        string[] mapGridList;
        // Without a separator the whole string becomes a single row. That is the same result Split
        // would give, so a one-row map parses the same way.
        if (mapGridData.Contains("~"))
        {
            mapGridList = mapGridData.Split(new char[] { '~' });
        }
        else
        {
            mapGridList = new string[] { mapGridData };
        }
        // The grid builder parses its own rows and generates the mask, and grids is taken from it
        // so both share the same layout.
        gridBase.InitializeData(mapGridList);
        gridBase.Generate();
        grids = gridBase.GetMapGrid();
        string[] mapTileList;
        if (mapTileData.Contains("^"))
        {
            mapTileList = mapTileData.Split(new char[] { '^' });
        }
        else
        {
            mapTileList = new string[] { mapTileData };
        }
        string[] mapObstacleList;
        if (mapObstacleData.Contains("^"))
        {
            mapObstacleList = mapObstacleData.Split(new char[] { '^' });
        }
        else
        {
            mapObstacleList = new string[] { mapObstacleData };
        }

        // The row count comes from the grid string. The tile and obstacle strings are indexed by
        // the same r, so they need at least as many '^'-separated rows.
        totalRow = mapGridList.Length;
        if (totalRow > 0)
        {
            tiles = new Belviria2048Tile[totalRow][];
            obstacles = new ObstacleData[totalRow][];
            for (int r = 0; r < totalRow; r++)
            {
                string[] mapTiles;
                if (mapTileList[r].Contains(","))
                {
                    mapTiles = mapTileList[r].Split(new char[] { ',' });
                }
                else
                {
                    mapTiles = new string[] { mapTileList[r] };
                }

                string[] mapObstacles;
                if (mapObstacleList[r].Contains(","))
                {
                    mapObstacles = mapObstacleList[r].Split(new char[] { ',' });
                }
                else
                {
                    mapObstacles = new string[] { mapObstacleList[r] };
                }

                // Set anew for each row, so the last row's cell count is the one that stays. The
                // map is expected to have rows of equal width.
                totalColumn = mapTiles.Length;
                if (totalColumn > 0)
                {
                    tiles[r] = new Belviria2048Tile[totalColumn];
                    obstacles[r] = new ObstacleData[totalColumn];
                    for (int c = 0; c < totalColumn; c++)
                    {
                        // Inactive cells get neither a tile nor an ObstacleData, which is why
                        // obstacles entries can be null.
                        if (grids[r][c] == 0)
                        {
                            continue;
                        }

                        string[] tile;
                        if (mapTiles[c].Contains("~"))
                        {
                            tile = mapTiles[c].Split(new char[] { '~' });
                        }
                        else
                        {
                            tile = new string[] { mapTiles[c] };
                        }
                        // A tile is placed only when the cell has exactly two parts and a nonzero
                        // value. "0~0" or a single part leaves the cell empty.
                        if (tile.Length == 2)
                        {
                            int tileValue = int.Parse(tile[0]);
                            int tileType = int.Parse(tile[1]);
                            if (tileValue != 0)
                            {
                                Belviria2048Tile newTile = GetTile(tileValue, tileType);
                                if (newTile != null)
                                {
                                    newTile.row = r;
                                    newTile.col = c;
                                    newTile.transform.position = GridToWorld(r, c);
                                    tiles[r][c] = newTile;
                                    tiles[r][c].TileValue = tileValue;
                                    // Tiles loaded from the map start with no merge-combo history.
                                    newTile.ResetCombineComboCount();
                                }
                            }
                        }

                        // Every active cell gets an ObstacleData with a list, even when it holds
                        // no obstacles, so later queries can call list methods on it.
                        obstacles[r][c] = new ObstacleData();
                        // Split without a separator check is fine here. A plain "0" yields one
                        // entry of type 0, which adds nothing.
                        string[] obsData = mapObstacles[c].Split(new char[] { '~' });
                        obstacles[r][c].obstacle = new List<Belviria2048Obstacle>();

                        for (int o = 0, obsDataLength = obsData.Length; o < obsDataLength; o++)
                        {
                            // -1 means no health was given, and the obstacle then starts at its
                            // maximum.
                            int customHealth = -1;
                            string curObsData = obsData[o];
                            string[] obstacleHealthInfo;
                            if (curObsData.Contains(":"))
                            {
                                obstacleHealthInfo = curObsData.Split(new char[] { ':' });
                                curObsData = obstacleHealthInfo[0];
                                customHealth = int.Parse(obstacleHealthInfo[1]);
                            }
                            int obstacleType = int.Parse(curObsData);
                            if (obstacleType != 0)
                            {
                                // GetObstacle registers the obstacle either in this cell's list or
                                // inside the tile already placed in this cell. The tile is placed
                                // first in the same iteration, so obstacles embedded in a tile
                                // find it.
                                Belviria2048Obstacle obstacle = GetObstacle(obstacleType, r, c);
                                // Health is clamped to the prefab maximum. With maxHealth 3, ":5"
                                // gives 3 and ":2" gives 2.
                                if (customHealth == -1 || customHealth > obstacle.maxHealth)
                                {
                                    obstacle.SetHealth(obstacle.maxHealth);
                                }
                                else
                                {
                                    obstacle.SetHealth(customHealth);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies the move budget and goal count from the level, then builds the mission icon. Obstacle
    /// goals show a pooled obstacle prefab, and the two collect goals show a pooled tile carrying
    /// the goal value.
    /// </summary>
    private void InitGameSettings()
    {
        CurrentMoveRemaining = currentLevelData.totalMove;
        GoalObjectivePointRemaining = currentLevelData.goalData.count;
        UpdateMoveVisual();
        if (currentLevelData.goalData.goalType == HGC.GoalType.Obstacles)
        {
            Transform go = battlePool.Spawn(BelviriaTileResource.core.obstacleGO[((int)currentLevelData.goalData.obstacleType)].transform);
            gameplayUI.SetMissionObject(go, GoalObjectivePointRemaining);
        }
        else if (currentLevelData.goalData.goalType == HGC.GoalType.CollectTiles || currentLevelData.goalData.goalType == HGC.GoalType.CollectDiamonds)
        {
            Belviria2048Tile curTile = GetTile(currentLevelData.goalData.tileValue, (int)currentLevelData.goalData.goalType);
            curTile.TileValue = currentLevelData.goalData.tileValue;
            gameplayUI.SetMissionObject(curTile.transform, GoalObjectivePointRemaining);
        }
    }

    /// <summary>
    /// The three freeze flags are read in different places. Move and the win bonus read the
    /// movement flag before spending a move, both CheckGoal overloads read the goal flag, and
    /// SpawnRandomTile and SpawnCacheTile read the spawning flag.
    /// </summary>
    public void FreezeAll()
    {
        FreezeMovementReduction();
        FreezeGoalCollection();
        FreezeTileSpawning();
    }

    public void FreezeMovementReduction()
    {
        IsFreezingMovementReduction = true;
    }

    public void FreezeGoalCollection()
    {
        IsFreezingGoalCollection = true;
    }

    public void FreezeTileSpawning()
    {
        IsFreezingTileSpawning = true;
    }

    public void UnFreezeMovementReduction()
    {
        IsFreezingMovementReduction = false;
    }

    public void UnFreezeGoalCollection()
    {
        IsFreezingGoalCollection = false;
    }

    public void UnFreezeTileSpawning()
    {
        IsFreezingTileSpawning = false;
    }

    public void UnFreezeAll()
    {
        UnFreezeMovementReduction();
        UnFreezeGoalCollection();
        UnFreezeTileSpawning();
    }

    /// <summary>
    /// Places totalSpawnRandomTile tiles at once, then caches one more as the next-tile preview
    /// without placing it. With a setting of 2, the board starts with two tiles and a preview.
    /// </summary>
    private void SpawnFirstTile()
    {
        for (int i = 0; i < currentLevelData.totalSpawnRandomTile; i++)
        {
            SpawnRandomTile(false, HGC.LevelTileTypeCombo.Normal, -1);
        }
        SpawnRandomTile(true, HGC.LevelTileTypeCombo.Normal, -1);
    }

    private void UpdateMoveVisual()
    {
        gameplayUI.UpdateMoveText(CurrentMoveRemaining);
    }

    /// <summary>
    /// Tiles are spawned before the PreGame passive skills run, so those skills can act on them.
    /// Setting IsGamePlaying last is what lets IsEnableMove accept swipes.
    /// </summary>
    public void StartGame()
    {
        SpawnFirstTile();
        skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.PreGame, null);
        gameMgr.uiCamera.depth = -2;
        IsGamePlaying = true;
        CheckAvailableEvent();
    }

    /// <summary>
    /// Starts the tutorial event tied to the current chapter and level ids. Any other combination
    /// starts nothing.
    /// </summary>
    private void CheckAvailableEvent()
    {
        // Chapter 1
        if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial05");
        }
        else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "2")
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial10");
        }
        else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "4")
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial11");
        }
        else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "5")
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial13");
        }
        else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "6")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialStarTile");
        }
        else if (currentChapterData.chapterID == "1" && currentLevelData.levelID == "12")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialBombTile");
        }
        // Chapter 3
        else if (currentChapterData.chapterID == "3" && currentLevelData.levelID == "1")
        {
        }
        // Chapter 2
        else if (currentChapterData.chapterID == "2" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialStone");
        }
        // Chapter 4
        else if (currentChapterData.chapterID == "4" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialTape");
        }
        // Chapter 5
        else if (currentChapterData.chapterID == "5" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialVines");
        }
        // Chapter 6
        else if (currentChapterData.chapterID == "6" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialCells");
        }
        // Chapter 7
        else if (currentChapterData.chapterID == "7" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialStoneWalls");
        }
        // Chapter 8
        else if (currentChapterData.chapterID == "8" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialBushes");
        }
        // Chapter 9
        else if (currentChapterData.chapterID == "9" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialIce");
        }
        // Chapter 10
        else if (currentChapterData.chapterID == "10" && currentLevelData.levelID == "1")
        {
            BelviriaMenuEvents.core.ExecuteEvent("TutorialJam");
        }
    }

    /// <summary>
    /// Raises the pitch of the feedback by picking a clip by combo count, clamped to the last clip.
    /// With 4 clips, combo 6 plays index 3, and combo 0 plays index 0.
    /// </summary>
    private void PlayMatchSound()
    {
        int curComboSfx = currentCombo;
        int totalMatchSfx = matchSfx.Length;
        if (curComboSfx >= totalMatchSfx - 1)
        {
            curComboSfx = totalMatchSfx - 1;
        }
        audioSource.PlayOneShot(matchSfx[curComboSfx]);
    }

    /// <summary>
    /// Restores the identity order before Move may reverse it for the next direction.
    /// </summary>
    private void ResetRowNumberValues()
    {
        for (int i = 0; i < totalRow; i++)
        {
            rowNumbers[i] = i;
        }
    }

    private void ResetColNumberValues()
    {
        for (int i = 0; i < totalColumn; i++)
        {
            colNumbers[i] = i;
        }
    }

    /// <summary>
    /// Queues the effect and starts it at once if nothing is running. Otherwise it waits until the
    /// running effect calls FinishProcessingEffect.
    /// </summary>
    public void RequestEffect(int row, int col, HGC.LevelTileTypeCombo effectType)
    {
        EffectRequest request = new EffectRequest(row, col, effectType);
        effectRequestQueue.Enqueue(request);
        TryProcessNextEffect();
    }

    /// <summary>
    /// Gate for swipes, checked every frame. A running slide, effect chain, special-tile upgrade or
    /// active skill, or a finished game, blocks input.
    /// </summary>
    public bool IsEnableMove()
    {
        return !IsMoving &&
        !IsSpecialTileSpawning &&
        !IsEffectPlaying &&
        IsGamePlaying &&
        !skill2048Mgr.IsActive &&
        !skill2048Mgr.IsPassiveSkillInitializing;
    }

    /// <summary>
    /// Starts the next queued effect, or, when the queue is empty, settles the end of the chain.
    /// </summary>
    private void TryProcessNextEffect()
    {
        if (!isProcessingEffect && effectRequestQueue.Count > 0)
        {
            IsEffectPlaying = true;
            currentPathRequest = effectRequestQueue.Dequeue();
            isProcessingEffect = true;
            // The source tile is turned back into a plain tile, losing star and rainbow
            // decorations, so a later sweep that doubles it cannot queue the same effect again.
            Belviria2048Tile curTile = tiles[currentPathRequest.row][currentPathRequest.col];
            if (curTile != null)
            {
                curTile.tileType = HGC.LevelTileTypeCombo.Normal;
                curTile.sprite.sprite = BelviriaTileResource.core.GetTileSprite(curTile.TileValue, (int)curTile.tileType);
                curTile.RemoveAnyStarObject();
                curTile.RemoveAnyRainbowObject();
            }

            // Horizontal sweeps along the source tile's row, since IEDoubleAllTilesInCol steps
            // through columns. Vertical sweeps its column.
            if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Horizontal)
            {
                shakingParent.Shake(false, true);
                audioSource.PlayOneShot(verticalHorizontalSfx);
                StartCoroutine(IEDoubleAllTilesInCol(currentPathRequest.row, currentPathRequest.col));
            }
            else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Vertical)
            {
                shakingParent.Shake(true, false);
                audioSource.PlayOneShot(verticalHorizontalSfx);
                StartCoroutine(IEDoubleAllTilesInARow(currentPathRequest.row, currentPathRequest.col));
            }
            else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Cross)
            {
                shakingParent.Shake(false, false);
                audioSource.PlayOneShot(crossSfx);
                DoubleAllTilesInCross(currentPathRequest.row, currentPathRequest.col);
            }
            else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Hammer)
            {
                audioSource.PlayOneShot(hammerLaunchSfx);
                // The hammer waits for its launch animation. HammerAnimDone continues the effect
                // from the animation callback.
                Transform curPrefab = battlePool.Spawn(hammerEffect.transform);
                BelviriaEffectAnimation curHammerEffect = curPrefab.GetComponent<BelviriaEffectAnimation>();
                curHammerEffect.AddCallback(HammerAnimDone);
                Vector3 effectPos = GridToWorld(currentPathRequest.row, currentPathRequest.col);
                effectPos.x += 1.01f;
                effectPos.y += 1f;
                curPrefab.transform.position = effectPos;
            }
            else if (currentPathRequest.effectType == HGC.LevelTileTypeCombo.Star)
            {
                shakingParent.Shake(false, false);
                audioSource.PlayOneShot(trailLaunchSfx);
                StartCoroutine(IEStarTileEffect(currentPathRequest.row, currentPathRequest.col));
            }
        }
        else if (effectRequestQueue.Count == 0)
        {
            IsEffectPlaying = false;
            if (IsGamePlaying)
            {
                // Spawns the tile owed for the move whose merge started the chain. It does nothing
                // if that tile was already spawned. Obstacle goals can finish here, while collect
                // goals finish through AnimToUIFinish.
                SpawnTileAfterCombination();
                if (currentLevelData.goalData.goalType != HGC.GoalType.CollectDiamonds && currentLevelData.goalData.goalType != HGC.GoalType.CollectTiles && GoalObjectivePointRemaining <= 0)
                {
                    GameFinish();
                }
            }
            else if (isGameFinishPending)
            {
                isGameFinishPending = false;
                // The battle field reports a game over only while the game is playing, and clears
                // the flag again itself.
                IsGamePlaying = true;
                gameMgr.GameOver(HGC.GameEndType.SOLVED);
            }
            else if (IsWinTileBonusCompleted)
            {
                StopCoroutine(_IEEffectFinishShowingGameOverDelay());
                StartCoroutine(_IEEffectFinishShowingGameOverDelay());
            }
        }
    }

    /// <summary>
    /// Waits briefly so the last effect can settle. It then queues the first remaining special
    /// tile, whose chain leads back here, or runs the PostGame passive skills and shows the menu
    /// when none is left.
    /// </summary>
    private IEnumerator _IEEffectFinishShowingGameOverDelay()
    {
        yield return new WaitForSeconds(0.6f);
        if (!FindAndExecuteAnySpecialTile())
        {
            skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.PostGame, ShowSolvedGameOverMenu);
        }
    }

    public void ShowSolvedGameOverMenu()
    {
        gameMgr.ShowGameOverMenu(HGC.GameEndType.SOLVED);
    }

    /// <summary>
    /// Second half of the hammer. currentPathRequest still holds the hammer's cell, because the
    /// queue is not advanced until IEDoubleAllTilesNeighbours finishes.
    /// </summary>
    private void HammerAnimDone()
    {
        shakingParent.Shake(false, false);
        audioSource.PlayOneShot(hammerSfx);
        Transform fx = battlePool.Spawn(hammerSmashEffect);
        fx.position = GridToWorld(currentPathRequest.row, currentPathRequest.col);
        StartCoroutine(IEDoubleAllTilesNeighbours(currentPathRequest.row, currentPathRequest.col));
    }

    /// <summary>
    /// Every effect path ends here. If it were skipped, isProcessingEffect would stay true and no
    /// later effect or tile spawn would happen.
    /// </summary>
    public void FinishProcessingEffect()
    {
        isProcessingEffect = false;
        TryProcessNextEffect();
    }

    private void Update()
    {
        if (IsEnableMove())
        {
            UpdateMovement();
        }
    }

    /// <summary>
    /// Despawns the tile and clears the slot given by the tile's own row and col, so those fields
    /// must still be correct.
    /// </summary>
    public void DestroyTile(Belviria2048Tile tile)
    {
        if (battlePool.IsSpawned(tile.transform))
        {
            battlePool.Despawn(tile.transform);
        }
        tiles[tile.row][tile.col] = null;
    }

    /// <summary>
    /// Obstacles live either in their cell's list or, when embedded, in the list of the tile at
    /// their row and col. The matching list is updated, and an embedded obstacle is also unparented
    /// from the tile.
    /// </summary>
    public void DestroyObstacle(Belviria2048Obstacle obstacle)
    {
        Debug.Log("Destroying Obstacle : " + obstacle.obstacleType);
        if (battlePool.IsSpawned(obstacle.transform))
        {
            battlePool.Despawn(obstacle.transform);
        }
        if (!obstacle.IsEmbededWithTile)
        {
            if (obstacles[obstacle.row][obstacle.col].obstacle.Contains(obstacle))
            {
                obstacles[obstacle.row][obstacle.col].obstacle.Remove(obstacle);
            }
        }
        else
        {
            Belviria2048Tile tile = tiles[obstacle.row][obstacle.col];
            if (tile != null)
            {
                obstacle.transform.SetParent(null, false);
                if (tile.obstacle.Contains(obstacle))
                {
                    tile.obstacle.Remove(obstacle);
                }
            }
            else
            {
                Debug.LogError("Failed to remove embeded tile obstacle !!");
            }
        }

        savPlayer.ProgressAchievement("acv_daily_obstacle", 1, 0);
    }

    /// <summary>
    /// The start point is stored in world space, while curTouchPos stays in screen space. The
    /// distance test in UpdateMovement compares world positions.
    /// </summary>
    private void InitializeMovement(int index = 0)
    {
        touchData[index].startTouchPos = Camera.main.ScreenToWorldPoint(touchData[index].curTouchPos);
        touchData[index].stanbyOnBegin = true;
        touchData[index].lastPosition = touchData[index].curTouchPos;
        touchData[index].swipeVelocity = Vector2.zero;
        touchData[index].IsSwiping = true;
    }

    /// <summary>
    /// Maps the swipe angle to a direction, once per touch, since IsSwiping is cleared first. The
    /// bounds 0.785 and 2.355 radians are about 45 and 135 degrees, so each 90-degree sector around
    /// an axis picks one direction. Atan2 of dy 0.5 and dx 1 is about 0.46, which gives Right.
    /// </summary>
    private void StopMovement(int index, float radians)
    {
        if (!touchData[index].IsSwiping)
        {
            return;
        }
        touchData[index].stanbyOnBegin = false;
        touchData[index].IsSwiping = false;
        if (radians >= 0.785f && radians < 2.355f)
        {
            Move(HGC.LevelMovementDirection.Up);
        }
        else if (radians < 0.785f && radians >= -0.785f)
        {
            Move(HGC.LevelMovementDirection.Right);
            // The tutorial steps chain: a right swipe after Tutorial05 starts Tutorial06, and a
            // left swipe after Tutorial06 starts Tutorial07.
            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial05"))
            {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial06");

            }
        }
        else if (radians < -0.785f && radians >= -2.355f)
        {
            Move(HGC.LevelMovementDirection.Down);
        }
        else if (radians >= 2.355f || radians < -2.355f)
        {
            Move(HGC.LevelMovementDirection.Left);
            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial06"))
            {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial07");
            }
        }
    }

    private bool IsTouchActionAlreadyExist(int actionID)
    {
        for (int i = 0; i < MAX_TOUCH; i++)
        {
            if (touchData[i].touchID == actionID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stops any swipe in progress without moving.
    /// </summary>
    private void ResetMovemement()
    {
        for (int i = 0; i < MAX_TOUCH; i++)
        {
            touchData[i].stanbyOnBegin = false;
            touchData[i].IsSwiping = false;
        }
    }

    /// <summary>
    /// Reads touch input only, with no mouse path. A touch that starts over a UI element is
    /// ignored. A swipe fires as soon as the drag reaches swipeDistance, not when the finger lifts.
    /// </summary>
    private void UpdateMovement()
    {
        int touch = 0;
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(touch))
        {
            return;
        }
        int touchs = Input.touchCount;
        if (touchs > 0)
        {
            for (int i = 0; i < touchs; i++)
            {
                if (i >= MAX_TOUCH)
                {
                    continue;
                }
                Touch curTouch = Input.GetTouch(i);
                int id = curTouch.fingerId;
                // Finger IDs index touchData directly, so only finger 0 is handled while MAX_TOUCH
                // is 1.
                if (curTouch.fingerId < MAX_TOUCH)
                {
                    touchData[curTouch.fingerId].curTouchPos = curTouch.position;
                    if (curTouch.phase == TouchPhase.Began)
                    {
                        InitializeMovement(curTouch.fingerId);
                    }
                    if (curTouch.phase == TouchPhase.Moved)
                    {
                        touchData[id].stanbyOnBegin = false;
                    }

                    if (touchData[id].IsSwiping)
                    {
                        touchData[id].lastPosition = curTouch.position;
                        Vector3 curTouchPoint = Camera.main.ScreenToWorldPoint(curTouch.position);
                        float distanceX = curTouchPoint.x - touchData[id].startTouchPos.x;
                        float distanceY = curTouchPoint.y - touchData[id].startTouchPos.y;
                        float distanceXAbsolute = distanceX > 0 ? distanceX : -distanceX;
                        float distanceYAbsolute = distanceY > 0 ? distanceY : -distanceY;
                        float realDistance = distanceYAbsolute + distanceXAbsolute;
                        if (realDistance >= swipeDistance)
                        {
                            float newRadians = Mathf.Atan2(distanceY, distanceX);
                            StopMovement(curTouch.fingerId, newRadians);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slides and merges the whole board one way, as in 2048. It updates tiles and row and col
    /// immediately, collects the animations in movementList and starts them at the end. A swipe
    /// that moves nothing can still place a tile or end the game as stuck.
    /// </summary>
    public void Move(HGC.LevelMovementDirection movement)
    {
        // With no moves left, the swipe is ignored: no sound, no combo change.
        if (CurrentMoveRemaining <= 0)
        {
            return;
        }
        bool isRealMove = false;
        int curCombo = 0;
        IsTileCombinationFound = false;
        IsSpecialTileCombinationFound = false;
        movementList.Clear();
        ResetRowNumberValues();
        ResetColNumberValues();
        lastMovementDirection = movement;
        movementFactor = Vector2.zero;
        // For Right, colNumbers becomes 3,2,1,0 on a 4-wide board, so the rightmost tile slides
        // first and opens space for the tiles behind it.
        switch (movement)
        {
            case HGC.LevelMovementDirection.Up:
                movementFactor.y = -1;
                break;
            case HGC.LevelMovementDirection.Right:
                movementFactor.x = 1;
                System.Array.Reverse(colNumbers);
                break;
            case HGC.LevelMovementDirection.Down:
                movementFactor.y = 1;
                System.Array.Reverse(rowNumbers);
                break;
            case HGC.LevelMovementDirection.Left:
                movementFactor.x = -1;
                break;
        }

        for (int r = 0; r < totalRow; r++)
        {
            for (int c = 0; c < totalColumn; c++)
            {
                int curR = rowNumbers[r];
                int curC = colNumbers[c];
                Belviria2048Tile curTile = tiles[curR][curC];
                ObstacleData curObstacleData = obstacles[curR][curC];
                if (curTile != null)
                {
                    // Flags from the last move are cleared as each cell is visited. A tile merged
                    // in this pass sits in a cell already visited, so its flag survives the pass
                    // and blocks a second merge. With 2,2,4 swiped left, the result is 4,4 and not
                    // 8.
                    curTile.WasJustCombined = false;
                }
                // A tile on a cell with a wall on its exit side, or with an immovable trap, does
                // not move.
                if (curObstacleData != null && curObstacleData.HasWallOrTrap(movement))
                {
                    continue;
                }
                if (curTile != null && grids[curR][curC] != 0)
                {
                    int newRow = curR;
                    int newCol = curC;
                    int nextRow = curR;
                    int nextCol = curC;
                    bool isInArea = false;
                    bool isPlacableAndNoWall = false;
                    bool isObstacleMovable = false;
                    int nextCount = 0;
                    // Walks one cell at a time. Afterwards newRow and newCol hold the last free
                    // cell, or the start cell, and nextRow and nextCol hold the cell that stopped
                    // it. The exit-wall check is skipped on the first step because the start cell
                    // was already checked above.
                    do
                    {
                        newRow = nextRow;
                        nextRow = newRow + (int)movementFactor.y;
                        newCol = nextCol;
                        nextCol = newCol + (int)movementFactor.x;
                        isInArea = IsInArea(nextRow, nextCol);
                        isPlacableAndNoWall = IsPlacableAndThereIsNoWall(nextRow, nextCol, movement);
                        if (nextCount != 0)
                        {
                            isObstacleMovable = !obstacles[newRow][newCol].HasWall(movement);
                        }
                        else
                        {
                            isObstacleMovable = true;
                        }
                        nextCount++;
                    } while (isInArea && isPlacableAndNoWall && isObstacleMovable && tiles[nextRow][nextCol] == null && grids[nextRow][nextCol] == 1);
                    bool IsMustMove = true;
                    bool IsMustResetCombCountCount = true;
                    // A merge needs all of the following: the blocking cell is inside the board,
                    // open from this side and reached without a wall, and holds a tile not merged
                    // this move; the values are equal or either tile is a rainbow; both tiles can
                    // be placed; and the two cells differ.
                    if (isInArea)
                    {
                        if (isPlacableAndNoWall)
                        {
                            if (isObstacleMovable && tiles[nextRow][nextCol] != null && !tiles[nextRow][nextCol].WasJustCombined)
                            {
                                if (tiles[nextRow][nextCol].TileValue == tiles[curR][curC].TileValue || tiles[nextRow][nextCol].IsRainbowTile || tiles[curR][curC].IsRainbowTile)
                                {
                                    if (tiles[curR][curC].IsPlacableByTile() && tiles[nextRow][nextCol].IsPlacableByTile())
                                    {
                                        if (curR != nextRow || curC != nextCol)
                                        {
                                            Belviria2048Tile targetTile = tiles[nextRow][nextCol];
                                            int newTileValue = 0;
                                            if (targetTile.IsRainbowTile || tiles[curR][curC].IsRainbowTile)
                                            {
                                                // A rainbow takes the larger value and doubles it: a
                                                // rainbow 8 meeting 32 gives 64. Plain merges double
                                                // the target: 16 and 16 give 32.
                                                newTileValue = Mathf.Max(targetTile.TileValue, tiles[curR][curC].TileValue) * 2;
                                            }
                                            else
                                            {
                                                newTileValue = targetTile.TileValue * 2;
                                            }
                                            // Values are capped at 2048, so two 2048 tiles merge
                                            // into 2048.
                                            if (newTileValue > 2048)
                                            {
                                                newTileValue = 2048;
                                            }
                                            HGC.LevelTileTypeCombo newTileType = HGC.LevelTileTypeCombo.Normal;
                                            // A diamond on either side makes the merged tile a
                                            // diamond, so diamond goals keep their tile through
                                            // merges.
                                            if (curTile.tileType == HGC.LevelTileTypeCombo.Diamond || targetTile.tileType == HGC.LevelTileTypeCombo.Diamond)
                                            {
                                                newTileType = HGC.LevelTileTypeCombo.Diamond;
                                            }
                                            // The merged tile is a fresh pooled tile at zero
                                            // scale. MoveAndCombineComplete grows it and despawns
                                            // the two source tiles after the slide animation.
                                            Belviria2048Tile newTile = GetTile(newTileValue, (int)newTileType);
                                            newTile.TileValue = newTileValue;
                                            newTile.WasJustCombined = true;
                                            newTile.row = nextRow;
                                            newTile.col = nextCol;
                                            newTile.transform.position = GridToWorld(newTile.row, newTile.col);
                                            newTile.transform.localScale = zeroVector;
                                            tiles[curR][curC] = null;
                                            tiles[nextRow][nextCol] = newTile;
                                            isRealMove = true;
                                            IsMustMove = false;
                                            curCombo++;
                                            IsTileCombinationFound = true;
                                            IsMoving = true;
                                            Belviria2048TileMovementList mvt = new Belviria2048TileMovementList(curTile, targetTile, newTile);
                                            movementList.Add(mvt);

                                            // When either source is a special tile or a star, the
                                            // new-tile spawn is held back until the effect chain
                                            // drains. TryProcessNextEffect then calls
                                            // SpawnTileAfterCombination.
                                            if (curTile.tileType != HGC.LevelTileTypeCombo.Normal && curTile.tileType != HGC.LevelTileTypeCombo.Diamond ||
                                                targetTile.tileType != HGC.LevelTileTypeCombo.Normal && targetTile.tileType != HGC.LevelTileTypeCombo.Diamond ||
                                                curTile.IsStarTile || targetTile.IsStarTile)
                                            {
                                                IsSpecialTileCombinationFound = true;
                                            }

                                            // Embedded obstacles ride with their tile, so their
                                            // row and col follow it and DestroyObstacle can still
                                            // find it.
                                            int curObstacleCount = curTile.obstacle.Count;
                                            for (int o = curObstacleCount - 1; o >= 0; o--)
                                            {
                                                curTile.obstacle[o].row = nextRow;
                                                curTile.obstacle[o].col = nextCol;
                                            }
                                            // A merged tile keeps its combo history for
                                            // MoveAndCombineComplete. Every other tile the pass
                                            // reaches has its count reset.
                                            IsMustResetCombCountCount = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (IsMustResetCombCountCount)
                    {
                        curTile.ResetCombineComboCount();
                    }
                    if (IsMustMove)
                    {
                        if (IsInArea(newRow, newCol))
                        {
                            if (curR != newRow || curC != newCol)
                            {
                                curTile.row = newRow;
                                curTile.col = newCol;
                                tiles[curR][curC] = null;
                                tiles[newRow][newCol] = curTile;
                                IsMoving = true;
                                Belviria2048TileMovementList mvt = new Belviria2048TileMovementList(curTile, GridToWorld(newRow, newCol));
                                movementList.Add(mvt);
                                int curObstacleCount = curTile.obstacle.Count;
                                for (int o = curObstacleCount - 1; o >= 0; o--)
                                {
                                    curTile.obstacle[o].row = newRow;
                                    curTile.obstacle[o].col = newCol;
                                }
                                isRealMove = true;
                            }
                        }
                    }
                }
            }
        }

        // A real move costs one move unless movement reduction is frozen. The tile spawn waits for
        // the animation callbacks.
        if (isRealMove)
        {
            IsSpawnNewTileAfterMove = true;
            audioSource.PlayOneShot(swipeSfx);
            if (!IsFreezingMovementReduction)
            {
                CurrentMoveRemaining -= 1;
            }
            UpdateMoveVisual();

            int totalMovementList = movementList.Count;
            // Animations start only after the logical board is final, so callbacks that read tiles
            // see the finished state. Entries are nulled as they are handed off.
            for (int a = 0; a < totalMovementList; a++)
            {
                Belviria2048TileMovementList curMovementList = movementList[a];
                if (curMovementList.IsCombination)
                {
                    curMovementList.tile.MoveToCombine(curMovementList.targetTile, curMovementList.newTile, MoveAndCombineComplete);
                }
                else
                {
                    curMovementList.tile.MoveTo(curMovementList.targetPosition, MoveComplete);
                }
                curMovementList = null;
                movementList[a] = null;
            }
        }
        else
        {
            // A blocked swipe with a free, placeable, non-breakable cell still places the cached
            // tile and caches a new one. The move counter is not reduced.
            audioSource.PlayOneShot(swipeFailedSfx);
            for (int r = 0; r < totalRow; r++)
            {
                for (int c = 0; c < totalColumn; c++)
                {
                    if (tiles[r][c] == null && grids[r][c] == 1 && !obstacles[r][c].IsBreakable() && obstacles[r][c].IsPlacableByTile())
                    {
                        isRealMove = true;
                        Debug.Log("Can moving but there is no moving tile!");
                        SpawnCacheTile();
                        SpawnRandomTile(true);
                        break;
                    }
                }
                if (isRealMove)
                {
                    break;
                }
            }
            if (!isRealMove)
            {
                // With no free cell, the board is stuck only if no adjacent pair can merge.
                isRealMove = IsThereAnyTileThatCanMove();
                Debug.Log("Wapek ki mbuls : " + isRealMove);
            }
            if (!isRealMove)
            {
                Stuck();
            }
        }
        // curCombo counts the merges in this swipe. A swipe with none, including a blocked one,
        // breaks the chain.
        if (curCombo > 0)
        {
            ChainCombo(curCombo);
        }
        else
        {
            ComboBreak();
        }
    }

    /// <summary>
    /// True if any active cell is empty and open to tiles, or if two orthogonal neighbours share a
    /// value and no wall, obstacle or tile rule keeps them from merging. Each of the four offsets
    /// is tried from every cell.
    /// </summary>
    public bool IsThereAnyTileThatCanMove()
    {
        bool isThereAnyMove = false;
        for (int r = 0; r < totalRow; r++)
        {
            for (int c = 0; c < totalColumn; c++)
            {
                if (tiles[r][c] == null && grids[r][c] == 1 && !obstacles[r][c].IsBreakable() && obstacles[r][c].IsPlacableByTile())
                {
                    isThereAnyMove = true;
                    break;
                }
                // The loop count comes from the enum's size, while the switch covers the cases 0
                // to 3.
                int totalMovementEnum = System.Enum.GetValues(typeof(HGC.LevelMovementDirection)).Length;
                Vector2 curFactor = Vector2.zero;
                HGC.LevelMovementDirection curMovementDirection = HGC.LevelMovementDirection.Down;
                for (int i = 0; i < totalMovementEnum; i++)
                {
                    switch (i)
                    {
                        case 0:
                            curFactor = -Vector2.right;
                            curMovementDirection = HGC.LevelMovementDirection.Left;
                            break;
                        case 1:
                            curFactor = -Vector2.up;
                            curMovementDirection = HGC.LevelMovementDirection.Up;
                            break;
                        case 2:
                            curFactor = Vector2.right;
                            curMovementDirection = HGC.LevelMovementDirection.Right;
                            break;
                        case 3:
                            curFactor = Vector2.up;
                            curMovementDirection = HGC.LevelMovementDirection.Down;
                            break;
                    }
                    int rowFactor = (int)curFactor.y;
                    int colFactor = (int)curFactor.x;
                    // Walls are checked on both sides: the exit side of the first cell and the
                    // entry side of its neighbour.
                    if (IsInArea(rowFactor + r, colFactor + c) && tiles[r][c] != null && tiles[rowFactor + r][colFactor + c] != null && tiles[r][c].TileValue == tiles[rowFactor + r][colFactor + c].TileValue && !obstacles[r][c].HasWall(curMovementDirection) && !IsThereIsWall(rowFactor + r, colFactor + c, curMovementDirection) && tiles[r][c].IsPlacableByTile() && tiles[rowFactor + r][colFactor + c].IsPlacableByTile() && obstacles[r][c].IsPlacableByTile() && obstacles[rowFactor + r][colFactor + c].IsPlacableByTile())
                    {
                        isThereAnyMove = true;
                        break;
                    }
                }
            }
            if (isThereAnyMove)
            {
                break;
            }
        }
        return isThereAnyMove;
    }

    /// <summary>
    /// Runs once per turn after the new tile is placed. Regenerating obstacles regrow, then the
    /// game ends if no moves are left or nothing can move. These checks wait while a goal tile is
    /// flying to the UI, and AnimToUIFinish repeats them.
    /// </summary>
    public void TurnFinished()
    {
        if (IsGamePlaying)
        {
            for (int r = 0; r < totalRow; r++)
            {
                for (int c = 0; c < totalColumn; c++)
                {
                    ObstacleData obstacle = obstacles[r][c];
                    if (obstacle != null)
                    {
                        int totalObstacle = obstacle.obstacle.Count;
                        for (int o = 0; o < totalObstacle; o++)
                        {
                            if (obstacle.obstacle[o].IsRegenerate)
                            {
                                obstacle.obstacle[o].Renegerate();
                            }
                        }
                    }
                }
            }

            if (!isTileAnimatingToUI)
            {
                if (CurrentMoveRemaining <= 0)
                {
                    NoMoreMove();
                }
                else if (!IsThereAnyTileThatCanMove())
                {
                    Stuck();
                }
            }
        }
    }

    public void TimesUp()
    {
        GameOver(HGC.GameEndType.TIMES_UP);
    }

    public void NoMoreMove()
    {
        GameOver(HGC.GameEndType.OUT_OF_MOVES);
    }

    /// <summary>
    /// The first stuck state with moves left runs the GameStuck passive skills, which may change
    /// the board, and the check runs again in their callback. Any later stuck state is checked at
    /// once.
    /// </summary>
    public void Stuck()
    {
        if (CurrentMoveRemaining > 0 && !passiveSkillAtStuckTriggered)
        {
            passiveSkillAtStuckTriggered = true;
            skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.GameStuck, PassiveSkillGameStuckFinish);
        }
        else
        {
            PassiveSkillGameStuckFinish();
        }
    }

    /// <summary>
    /// Ends the game as stuck only if nothing can move even after the skills have run.
    /// </summary>
    private void PassiveSkillGameStuckFinish()
    {
        if (!IsThereAnyTileThatCanMove())
        {
            GameOver(HGC.GameEndType.STUCK);
        }
    }

    public void GameOver(HGC.GameEndType gameOverType)
    {
        gameMgr.GameOver(gameOverType);
        IsGamePlaying = false;
    }

    /// <summary>
    /// GameOver is reported as SOLVED at once when no effects are waiting, otherwise once the
    /// queue drains. In both cases play stops,
    /// and the win bonus path takes over once the queue drains.
    /// </summary>
    public void GameFinish()
    {
        if (effectRequestQueue.Count == 0)
        {
            gameMgr.GameOver(HGC.GameEndType.SOLVED);
        }
        else
        {
            isGameFinishPending = true;
        }
        IsGamePlaying = false;
    }

    /// <summary>
    /// Callback from each plain slide animation. It acts only on moves without merges; the first
    /// callback clears the flag, so the others from the same move do nothing. It places the cached
    /// tile, caches a new preview and finishes the turn.
    /// </summary>
    public void MoveComplete()
    {
        if (IsSpawnNewTileAfterMove)
        {
            if (!IsTileCombinationFound)
            {
                IsSpawnNewTileAfterMove = false;
                IsMoving = false;
                SpawnCacheTile();
                SpawnRandomTile(true);
                TurnFinished();
            }
        }
    }

    /// <summary>
    /// Star effect: finds the smallest value among the other tiles, with 9999 meaning none found
    /// yet, and sends a trail to every eligible tile of that value. StarTileEffectFinish doubles
    /// each one as it lands. With others at 2, 2 and 8, both 2s become 4.
    /// </summary>
    public IEnumerator IEStarTileEffect(int fromRow, int fromCol)
    {
        bool delayed = false;
        Vector3 effectPos = GridToWorld(fromRow, fromCol);
        // The source tile is read before the delay, and the sweep still runs if the slot has
        // changed since.
        Belviria2048Tile curTile = tiles[fromRow][fromCol];
        yield return tileComboDelay;
        if (IsInArea(fromRow, fromCol) && curTile != null)
        {
            int smallestTileValue = 9999;
            for (int r = 0; r < totalRow; r++)
            {
                for (int c = 0; c < totalColumn; c++)
                {
                    if (grids[r][c] == 0)
                    {
                        continue;
                    }
                    if (r == fromRow && c == fromCol)
                    {
                        continue;
                    }
                    Belviria2048Tile otherTile = tiles[r][c];
                    if (otherTile != null && otherTile.TileValue < smallestTileValue)
                    {
                        smallestTileValue = otherTile.TileValue;
                    }
                }
            }
            for (int r = 0; r < totalRow; r++)
            {
                for (int c = 0; c < totalColumn; c++)
                {
                    if (grids[r][c] == 0)
                    {
                        continue;
                    }
                    if (r == fromRow && c == fromCol)
                    {
                        continue;
                    }
                    Belviria2048Tile targetTile = tiles[r][c];
                    // Diamonds, tiles that cannot be placed, and cells whose obstacles block tiles
                    // are left out of the doubling.
                    if (targetTile != null && targetTile.IsPlacableByTile() && obstacles[r][c].IsPlacableByTile() && targetTile.TileValue <= smallestTileValue && targetTile.tileType != HGC.LevelTileTypeCombo.Diamond)
                    {
                        BelviriaSoulStrikeEffect trail = battlePool.Spawn(trailEffect).GetComponent<BelviriaSoulStrikeEffect>();
                        trail.transform.position = effectPos;
                        trail.SetPositions(4, -0.8f, targetTile.transform, null);
                        trail.Animate(0.7f, 0, StarTileEffectFinish);
                    }
                }
            }
        }

        // The 0.7 second wait matches the trail duration, so the effect finishes after all trails
        // have landed.
        yield return new WaitForSeconds(0.7f);
        audioSource.PlayOneShot(trailLaunchDoneSfx);
        shakingParent.Shake(false, false);

        if (delayed)
        {
            yield return tileComboDelay;
        }
        FinishProcessingEffect();
    }

    /// <summary>
    /// Trail landing for the star. The trail is despawned, the target's own special effect is
    /// queued if it is not already waiting, and the target is replaced by a doubled tile of the
    /// same type. SpawnTileFromEffect caps the value at 2048 and adds score.
    /// </summary>
    private void StarTileEffectFinish(Transform trail, Transform target)
    {
        if (battlePool.IsSpawned(trail))
        {
            battlePool.Despawn(trail);
        }
        Belviria2048Tile targetTile = target.GetComponent<Belviria2048Tile>();
        int newTileValue = targetTile.TileValue * 2;
        if (!IsSpecialEffectHasBeenRequested(targetTile))
        {
            CheckAndExecuteSpecialCombination(targetTile, targetTile);
        }
        Belviria2048Tile newTile = SpawnTileFromEffect(targetTile.row, targetTile.col, newTileValue, targetTile.tileType);
        Transform fx = battlePool.Spawn(tileCombineEffect);
        fx.position = targetTile.transform.position;
        if (battlePool.IsSpawned(targetTile.transform))
        {
            battlePool.Despawn(targetTile.transform);
        }
    }

    /// <summary>
    /// Vertical sweep. Fronts move up and down one row per step from the source. Each reached tile
    /// is doubled, or shows a guard text if it is a diamond. Each reached cell's obstacles take one
    /// hit, with spreading forced to vertical only. A step pauses only if it did something. From
    /// row 2 on a 5-row board the steps are rows 3 and 1, then 4 and 0, then the loop ends.
    /// </summary>
    public IEnumerator IEDoubleAllTilesInARow(int fromRow, int fromCol)
    {
        int nextRow = fromRow + 1;
        int prevRow = fromRow - 1;
        bool delayed = false;
        Vector3 effectPos = GridToWorld(fromRow, fromCol);
        Transform vfx = battlePool.Spawn(verticalHorizontalVfx);
        vfx.eulerAngles = zeroVector;
        vfx.position = effectPos;
        yield return tileComboDelay;
        do
        {
            delayed = false;
            if (IsInArea(nextRow, fromCol))
            {
                Belviria2048Tile curTile = tiles[nextRow][fromCol];
                if (curTile != null && curTile.IsPlacableByTile() && obstacles[nextRow][fromCol].IsPlacableByTile())
                {
                    effectPos = GridToWorld(nextRow, fromCol);
                    if (curTile.tileType != HGC.LevelTileTypeCombo.Diamond)
                    {
                        int newTileValue = curTile.TileValue * 2;
                        if (!IsSpecialEffectHasBeenRequested(curTile))
                        {
                            CheckAndExecuteSpecialCombination(curTile, curTile);
                        }
                        Belviria2048Tile newTile = SpawnTileFromEffect(nextRow, fromCol, newTileValue, curTile.tileType);
                        vfx = battlePool.Spawn(tileCombineEffect);
                        vfx.position = effectPos;
                        newTile.AnimateImpact(new Vector3(0, -0.5f, 0));
                        if (battlePool.IsSpawned(curTile.transform))
                        {
                            battlePool.Despawn(curTile.transform);
                        }
                    }
                    else
                    {
                        vfx = battlePool.Spawn(guardFloatingTextEffect);
                        vfx.position = effectPos;
                    }
                    delayed = true;
                }
                // Obstacles are hit whether or not the cell held a tile.
                if (CheckAndDamageObstacle(nextRow, fromCol, 1, true, HGC.ObstacleSpreadMode.VerticalOnly))
                {
                    delayed = true;
                }
            }
            if (IsInArea(prevRow, fromCol))
            {
                Belviria2048Tile curTile = tiles[prevRow][fromCol];
                if (curTile != null && curTile.IsPlacableByTile() && obstacles[prevRow][fromCol].IsPlacableByTile())
                {
                    effectPos = GridToWorld(prevRow, fromCol);
                    if (curTile.tileType != HGC.LevelTileTypeCombo.Diamond)
                    {
                        int newTileValue = curTile.TileValue * 2;
                        if (!IsSpecialEffectHasBeenRequested(curTile))
                        {
                            CheckAndExecuteSpecialCombination(curTile, curTile);
                        }
                        Belviria2048Tile newTile = SpawnTileFromEffect(prevRow, fromCol, newTileValue, curTile.tileType);
                        vfx = battlePool.Spawn(tileCombineEffect);
                        vfx.position = effectPos;
                        newTile.AnimateImpact(new Vector3(0, 0.5f, 0));
                        if (battlePool.IsSpawned(curTile.transform))
                        {
                            battlePool.Despawn(curTile.transform);
                        }
                    }
                    else
                    {
                        vfx = battlePool.Spawn(guardFloatingTextEffect);
                        vfx.position = effectPos;
                    }

                    delayed = true;
                }
                if (CheckAndDamageObstacle(prevRow, fromCol, 1, true, HGC.ObstacleSpreadMode.VerticalOnly))
                {
                    delayed = true;
                }
            }
            nextRow++;
            prevRow--;
            if (delayed)
            {
                yield return tileComboDelay;
            }
        } while (nextRow < totalRow || prevRow >= 0);

        // Inside a cross, only the second sweep to finish releases the queue. A lone sweep
        // releases it at once.
        bool execute = false;
        if (IsCrossCombinationDetected)
        {
            crossActionCount++;
            if (crossActionCount == 2)
            {
                execute = true;
                crossActionCount = 0;
                IsCrossCombinationDetected = false;
            }
        }
        else
        {
            execute = true;
        }
        if (execute)
        {
            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial11"))
            {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial12");
            }
            FinishProcessingEffect();
        }
    }

    /// <summary>
    /// Horizontal counterpart of IEDoubleAllTilesInARow. It walks columns outward along the
    /// source's row with spreading forced to horizontal only, and shares the same cross completion
    /// counter.
    /// </summary>
    public IEnumerator IEDoubleAllTilesInCol(int fromRow, int fromCol)
    {
        int nextCol = fromCol + 1;
        int prevCol = fromCol - 1;
        bool delayed = false;
        Vector3 effectPos = GridToWorld(fromRow, fromCol);
        Transform vfx = battlePool.Spawn(verticalHorizontalVfx);
        vfx.eulerAngles = rotation90;
        vfx.position = effectPos;
        yield return tileComboDelay;
        do
        {
            delayed = false;
            if (IsInArea(fromRow, nextCol))
            {
                Belviria2048Tile curTile = tiles[fromRow][nextCol];
                if (curTile != null && curTile.IsPlacableByTile() && obstacles[fromRow][nextCol].IsPlacableByTile())
                {
                    effectPos = GridToWorld(fromRow, nextCol);
                    if (curTile.tileType != HGC.LevelTileTypeCombo.Diamond)
                    {
                        int newTileValue = curTile.TileValue * 2;
                        if (!IsSpecialEffectHasBeenRequested(curTile))
                        {
                            CheckAndExecuteSpecialCombination(curTile, curTile);
                        }
                        Belviria2048Tile newTile = SpawnTileFromEffect(fromRow, nextCol, newTileValue, curTile.tileType);
                        vfx = battlePool.Spawn(tileCombineEffect);
                        vfx.position = effectPos;
                        newTile.AnimateImpact(new Vector3(0.5f, 0, 0));
                        if (battlePool.IsSpawned(curTile.transform))
                        {
                            battlePool.Despawn(curTile.transform);
                        }
                    }
                    else
                    {
                        vfx = battlePool.Spawn(guardFloatingTextEffect);
                        vfx.position = effectPos;
                    }
                    delayed = true;
                }
                if (CheckAndDamageObstacle(fromRow, nextCol, 1, true, HGC.ObstacleSpreadMode.HorizontalOnly))
                {
                    delayed = true;
                }
            }
            if (IsInArea(fromRow, prevCol))
            {
                Belviria2048Tile curTile = tiles[fromRow][prevCol];
                if (curTile != null && curTile.IsPlacableByTile() && obstacles[fromRow][prevCol].IsPlacableByTile())
                {
                    effectPos = GridToWorld(fromRow, prevCol);
                    if (curTile.tileType != HGC.LevelTileTypeCombo.Diamond)
                    {
                        int newTileValue = curTile.TileValue * 2;
                        if (!IsSpecialEffectHasBeenRequested(curTile))
                        {
                            CheckAndExecuteSpecialCombination(curTile, curTile);
                        }
                        Belviria2048Tile newTile = SpawnTileFromEffect(fromRow, prevCol, newTileValue, curTile.tileType);
                        vfx = battlePool.Spawn(tileCombineEffect);
                        vfx.position = effectPos;
                        newTile.AnimateImpact(new Vector3(-0.5f, 0, 0));
                        if (battlePool.IsSpawned(curTile.transform))
                        {
                            battlePool.Despawn(curTile.transform);
                        }
                    }
                    else
                    {
                        vfx = battlePool.Spawn(guardFloatingTextEffect);
                        vfx.position = effectPos;
                    }

                    delayed = true;
                }
                if (CheckAndDamageObstacle(fromRow, prevCol, 1, true, HGC.ObstacleSpreadMode.HorizontalOnly))
                {
                    delayed = true;
                }
            }
            nextCol++;
            prevCol--;
            if (delayed)
            {
                yield return tileComboDelay;
            }
        } while (nextCol < totalColumn || prevCol >= 0);

        bool execute = false;
        if (IsCrossCombinationDetected)
        {
            crossActionCount++;
            if (crossActionCount == 2)
            {
                execute = true;
                crossActionCount = 0;
                IsCrossCombinationDetected = false;
            }
        }
        else
        {
            execute = true;
        }
        if (execute)
        {
            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial11"))
            {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial12");
            }
            FinishProcessingEffect();
        }
    }

    /// <summary>
    /// Both sweeps run in parallel. Resetting the counter before starting them makes sure only the
    /// later one calls FinishProcessingEffect.
    /// </summary>
    public void DoubleAllTilesInCross(int fromRow, int fromCol)
    {
        IsCrossCombinationDetected = true;
        crossActionCount = 0;
        StartCoroutine(IEDoubleAllTilesInARow(fromRow, fromCol));
        StartCoroutine(IEDoubleAllTilesInCol(fromRow, fromCol));
    }

    /// <summary>
    /// Hammer effect: each of the 8 neighbours is doubled, or gets a guard text if it is a diamond,
    /// and its obstacles take one hit with plus-shaped spreading. The impact nudge points away from
    /// the centre, with r negated because rows grow downward in world y.
    /// </summary>
    public IEnumerator IEDoubleAllTilesNeighbours(int fromRow, int fromCol)
    {
        for (int r = -1; r <= 1; r++)
        {
            for (int c = -1; c <= 1; c++)
            {
                if (r == 0 && c == 0)
                {
                    continue;
                }
                int nextRow = fromRow + r;
                int nextCol = fromCol + c;
                if (IsInArea(nextRow, nextCol))
                {
                    Belviria2048Tile curTile = tiles[nextRow][nextCol];
                    if (curTile != null && curTile.IsPlacableByTile() && obstacles[nextRow][nextCol].IsPlacableByTile())
                    {
                        Vector3 effectPos = GridToWorld(nextRow, nextCol);
                        if (curTile.tileType != HGC.LevelTileTypeCombo.Diamond)
                        {
                            int newTileValue = curTile.TileValue * 2;
                            if (!IsSpecialEffectHasBeenRequested(curTile))
                            {
                                CheckAndExecuteSpecialCombination(curTile, curTile);
                            }
                            Belviria2048Tile newTile = SpawnTileFromEffect(nextRow, nextCol, newTileValue, curTile.tileType);
                            Transform vfx = battlePool.Spawn(tileCombineEffect);
                            vfx.position = effectPos;
                            newTile.AnimateImpact(new Vector3(c * 0.5f, r * -0.5f, 0));
                            if (battlePool.IsSpawned(curTile.transform))
                            {
                                battlePool.Despawn(curTile.transform);
                            }
                        }
                        else
                        {
                            Transform vfx = battlePool.Spawn(guardFloatingTextEffect);
                            vfx.position = effectPos;
                        }
                        yield return null;
                    }
                    if (CheckAndDamageObstacle(nextRow, nextCol, 1, false, HGC.ObstacleSpreadMode.Plus))
                    {
                        yield return null;
                    }
                }
            }
        }
        FinishProcessingEffect();
    }

    /// <summary>
    /// Damages the obstacles in one cell, scanning the cell's list from last to first and then,
    /// only if none was counted, the tile's embedded list. Each list stops after the first
    /// non-immortal obstacle it hits, which also goes to CheckGoal. Immortal ones are hit without
    /// counting and the scan goes on. Returns whether any breakable obstacle was hit.
    /// </summary>
    private bool CheckAndDamageObstacle(int row, int col, int damage = 1, bool overrideSpeadMode = false, HGC.ObstacleSpreadMode customSpreadMode = HGC.ObstacleSpreadMode.Plus)
    {
        ObstacleData curObstacleData = obstacles[row][col];
        bool hasObstacle = false;
        bool isAlreadyCounted = false;
        if (curObstacleData != null)
        {
            int totalObstacle = curObstacleData.obstacle.Count;
            if (totalObstacle > 0)
            {
                for (int o = totalObstacle - 1; o >= 0; o--)
                {
                    Belviria2048Obstacle curObstacle = curObstacleData.obstacle[o];
                    if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
                    {
                        audioSource.PlayOneShot(curObstacle.damageSfx);
                        curObstacle.GetDamage(damage);
                        if (!curObstacle.IsImmortal)
                        {
                            CheckGoal(curObstacle);
                            isAlreadyCounted = true;
                        }
                        if (curObstacle.IsSpreadingWhileDamaged)
                        {
                            SpreadObstacle(curObstacle, overrideSpeadMode, customSpreadMode);
                        }
                        hasObstacle = true;
                        if (isAlreadyCounted)
                        {
                            break;
                        }
                    }
				}
            }
        }
        Belviria2048Tile curTile = tiles[row][col];
        if (curTile != null && !isAlreadyCounted)
        {
            int totalObstacle = curTile.obstacle.Count;
            for (int o = totalObstacle - 1; o >= 0; o--)
            {
                Belviria2048Obstacle curObstacle = curTile.obstacle[o];
                if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
                {
                    audioSource.PlayOneShot(curObstacle.damageSfx);
                    curObstacle.GetDamage(damage);
                    if (!curObstacle.IsImmortal)
                    {
                        CheckGoal(curObstacle);
                        isAlreadyCounted = true;
                    }
                    if (curObstacle.IsSpreadingWhileDamaged)
                    {
                        // Embedded obstacles spread with their own mode. The override applies only
                        // to the cell list.
                        SpreadObstacle(curObstacle);
                    }
                    hasObstacle = true;
                    if (isAlreadyCounted)
                    {
                        isAlreadyCounted = false;
                        break;
                    }
                }
            }
        }
        if (isAlreadyCounted)
        {
            isAlreadyCounted = false;
        }
        return hasObstacle;
    }

    /// <summary>
    /// Matches by cell only, not by effect type, so a cell with any queued effect is never queued
    /// twice.
    /// </summary>
    private bool IsSpecialEffectHasBeenRequested(Belviria2048Tile executeTile)
    {
        foreach (EffectRequest request in effectRequestQueue)
        {
            if (request.row == executeTile.row && request.col == executeTile.col)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Queues the effect of tile's type at executeTile's cell. A star is checked before the type.
    /// Combined hammer types queue two effects, the hammer first. Returns false for plain and
    /// diamond tiles.
    /// </summary>
    private bool CheckAndExecuteSpecialCombination(Belviria2048Tile tile, Belviria2048Tile executeTile)
    {
        if (tile.IsStarTile)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Star);
            return true;
        }
        else if (tile.tileType == HGC.LevelTileTypeCombo.Cross)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Cross);
            return true;
        }
        else if (tile.tileType == HGC.LevelTileTypeCombo.Vertical)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Vertical);
            return true;
        }
        else if (tile.tileType == HGC.LevelTileTypeCombo.Horizontal)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Horizontal);
            return true;
        }
        else if (tile.tileType == HGC.LevelTileTypeCombo.Hammer)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
            return true;
        }
        else if (tile.tileType == HGC.LevelTileTypeCombo.HammerVertical)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Vertical);
            return true;
        }
        else if (tile.tileType == HGC.LevelTileTypeCombo.HammerHorizontal)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Horizontal);
            return true;
        }
        else if (tile.tileType == HGC.LevelTileTypeCombo.HammerCross)
        {
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Hammer);
            RequestEffect(executeTile.row, executeTile.col, HGC.LevelTileTypeCombo.Cross);
            return true;
        }
        return false;
    }

    public void WinBonusFillAllEmptyArea()
    {
        Debug.Log("Play Win Bonus");
        StartCoroutine(IEFIllEmptyAreaWithBonusTiles());
    }

    /// <summary>
    /// First part of the win bonus. It clears any pending upgrade and the spawn lock, then fills
    /// every empty open cell with a cached tile, caching a new one after each, with a short pause
    /// per cell. After that it turns the remaining moves into upgrades.
    /// </summary>
    private IEnumerator IEFIllEmptyAreaWithBonusTiles()
    {
        yield return new WaitForSeconds(0.2f);
        IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Normal;
        IsSpecialTileSpawning = false;
        ResetTileCombo();
        for (int r = 0; r < totalRow; r++)
        {
            for (int c = 0; c < totalColumn; c++)
            {
                if (grids[r][c] == 0)
                {
                    continue;
                }
                Belviria2048Tile curTile = tiles[r][c];
                ObstacleData curObstacleData = obstacles[r][c];
                if (curTile == null && curObstacleData.IsPlacableByTile())
                {
                    // SpawnCacheTile with a cell places there directly. The SpawnRandomTile call
                    // that follows refills the cache for the next cell.
                    SpawnCacheTile(r, c);
                    SpawnRandomTile(true);
                    Vector3 effectPos = GridToWorld(r, c);
                    Transform vfx = battlePool.Spawn(tileCombineEffect);
                    vfx.position = effectPos;
                    audioSource.PlayOneShot(matchSfx[0]);
                    yield return new WaitForSeconds(0.15f);
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(IEConvertRemainingMovesToSpecialTiles());
    }

    /// <summary>
    /// Each remaining move sends a small trail from the moves counter to a random tile that is not
    /// a hammer, star or rainbow, and WinBonusTrailFinish upgrades that tile. Once the moves run
    /// out, leftover specials fire, or the PostGame skills run and the solved menu appears.
    /// </summary>
    private IEnumerator IEConvertRemainingMovesToSpecialTiles()
    {
        int fallbackCount = 50;
        int curCallbackCount = 0;
        while (CurrentMoveRemaining > 0)
        {
            bool IsOccupied = false;
            int row = 0;
            int col = 0;
            while (!IsOccupied)
            {
                row = Random.Range(0, totalRow);
                col = Random.Range(0, totalColumn);
                if (tiles[row][col] != null)
                {
                    if (tiles[row][col].tileType != HGC.LevelTileTypeCombo.Hammer && !tiles[row][col].IsStarTile && !tiles[row][col].IsRainbowTile)
                    {
                        IsOccupied = true;
                        curCallbackCount = 0;
                    }
                }
                // After 50 misses in a row the search stops and a move is spent, so the outer loop
                // can still count down when no tile qualifies.
                curCallbackCount++;
                if (curCallbackCount >= fallbackCount)
                {
                    IsOccupied = true;
                    curCallbackCount = 0;
                    if (!IsFreezingMovementReduction)
                    {
                        CurrentMoveRemaining -= 1;
                    }
                    UpdateMoveVisual();
                }
            }
            Belviria2048Tile curTile = tiles[row][col];
            if (curTile != null)
            {
                BelviriaSoulStrikeEffect trail = battlePool.Spawn(trailEffectSmall).GetComponent<BelviriaSoulStrikeEffect>();
                trail.transform.position = gameplayUI.moveLeftText.transform.position;
                trail.SetPositions(0f, 0.5f, curTile.transform, null);
                trail.Animate(0.15f, 0, WinBonusTrailFinish);
                if (!IsFreezingMovementReduction)
                {
                    CurrentMoveRemaining -= 1;
                }
                UpdateMoveVisual();
                yield return new WaitForSeconds(0.15f);
            }
        }
        yield return new WaitForSeconds(0.3f);
        IsWinTileBonusCompleted = true;
        if (!FindAndExecuteAnySpecialTile())
        {
            skill2048Mgr.InitializePassiveSkills(HGC.Skill2048Time.PostGame, ShowSolvedGameOverMenu);
        }
    }

    /// <summary>
    /// Upgrade ladder for the win bonus. A plain tile becomes vertical or horizontal at even odds,
    /// a line tile becomes a cross, a cross becomes a hammer, and a hammer, star or rainbow becomes
    /// a star.
    /// </summary>
    private void WinBonusTrailFinish(Transform trail, Transform target)
    {
        if (battlePool.IsSpawned(trail))
        {
            battlePool.Despawn(trail);
        }
        Belviria2048Tile targetTile = target.GetComponent<Belviria2048Tile>();
        if (targetTile.IsStarTile || targetTile.IsRainbowTile)
        {
            UpgradeTile(targetTile, HGC.LevelTileTypeCombo.Star);
        }
        else if (targetTile.tileType == HGC.LevelTileTypeCombo.Horizontal || targetTile.tileType == HGC.LevelTileTypeCombo.Vertical)
        {
            UpgradeTile(targetTile, HGC.LevelTileTypeCombo.Cross);
        }
        else if (targetTile.tileType == HGC.LevelTileTypeCombo.Cross)
        {
            UpgradeTile(targetTile, HGC.LevelTileTypeCombo.Hammer);
        }
        else if (targetTile.tileType == HGC.LevelTileTypeCombo.Hammer)
        {
            UpgradeTile(targetTile, HGC.LevelTileTypeCombo.Star);
        }
        else
        {
            UpgradeTile(targetTile, Random.Range(0f, 1f) > 0.5f ? HGC.LevelTileTypeCombo.Vertical : HGC.LevelTileTypeCombo.Horizontal);
        }
        Transform vfx = battlePool.Spawn(tileCombineEffect);
        vfx.position = target.position;
        audioSource.PlayOneShot(trailLaunchDoneSfx);
    }

    /// <summary>
    /// Scans in row order and queues the effects of the first special tile it finds only. Its chain
    /// leads back to _IEEffectFinishShowingGameOverDelay, which calls this again.
    /// </summary>
    public bool FindAndExecuteAnySpecialTile()
    {
        for (int r = 0; r < totalRow; r++)
        {
            for (int c = 0; c < totalColumn; c++)
            {
                Belviria2048Tile curTile = tiles[r][c];
                if (curTile != null)
                {
                    if (CheckAndExecuteSpecialCombination(curTile, curTile))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Callback after a merge slide. It queues the specials of both sources at the new tile's cell,
    /// sets the new combo count, despawns the sources, damages nearby obstacles, scores, checks the
    /// goal, and spawns the next tile unless an effect chain will do so.
    /// </summary>
    public void MoveAndCombineComplete(Belviria2048Tile tile, Belviria2048Tile targetTile, Belviria2048Tile newTile)
    {
        combineAffectedObstacle.Clear();
        bool isCombineExists = CheckAndExecuteSpecialCombination(tile, newTile);
        bool isTargetExists = CheckAndExecuteSpecialCombination(targetTile, newTile);
        int newCombComboCount = 0;
        // Combo count is 1 for a first merge, otherwise the larger count plus one. Sources with 2
        // and 1 give 3, and reaching 5 requests a hammer on the next spawn.
        if (tile.combineComboCount == 0 && targetTile.combineComboCount == 0)
        {
            newCombComboCount = 1;
        }
        else if (tile.combineComboCount > targetTile.combineComboCount)
        {
            newCombComboCount = tile.combineComboCount + 1;
        }
        else
        {
            newCombComboCount = targetTile.combineComboCount + 1;
        }
        newTile.AddCombineComboCount(newCombComboCount);
        if (newTile.TileValue >= 4)
        {
            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial07"))
            {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial08");
            }
        }
        if (newTile.combineComboCount >= 5)
        {
            IsSpawningHammerTile = true;
        }
        IsMoving = false;
        if (battlePool.IsSpawned(tile.transform))
        {
            battlePool.Despawn(tile.transform);
        }
        if (battlePool.IsSpawned(targetTile.transform))
        {
            battlePool.Despawn(targetTile.transform);
        }
        lastCombinedTile = newTile;
        Vector3 effectPos = GridToWorld(newTile.row, newTile.col);
        Transform vfx = battlePool.Spawn(tileCombineEffect);
        vfx.position = effectPos;
        // Obstacles that break in place under the merged tile take one hit. The scan stops after
        // the first non-immortal one.
        ObstacleData curObstacleData = obstacles[newTile.row][newTile.col];
        bool isAlreadyCounted = false;
        if (curObstacleData != null)
        {
            int totalObstacle = curObstacleData.obstacle.Count;
            if (totalObstacle > 0)
            {
                for (int o = totalObstacle - 1; o >= 0; o--)
                {
                    Belviria2048Obstacle curObstacle = curObstacleData.obstacle[o];
                    if (curObstacle.IsBreakableInPlace)
                    {
                        if (!curObstacle.IsImmortal)
                        {
                            combineAffectedObstacle.Add(curObstacle);
                            isAlreadyCounted = true;
                        }
                        audioSource.PlayOneShot(curObstacle.damageSfx);
                        curObstacle.GetDamage();
                        if (curObstacle.IsSpreadingWhileDamaged)
                        {
                            SpreadObstacle(curObstacle);
                        }
                    }
                    if (isAlreadyCounted)
                    {
                        isAlreadyCounted = false;
                        break;
                    }
                }
            }
        }
        // Only the four orthogonal neighbours are checked. Their breakable obstacles take a hit
        // unless a wall stands between them and the merged cell, on either side.
        for (int r = -1; r <= 1; r++)
        {
            for (int c = -1; c <= 1; c++)
            {
                if (r == 0 && c == 0)
                {
                    continue;
                }
                if (r != 0 && c != 0)
                {
                    continue;
                }
                int nextRow = newTile.row + r;
                int nextCol = newTile.col + c;
                HGC.LevelMovementDirection curMovement;
                if (nextCol > newTile.col)
                {
                    curMovement = HGC.LevelMovementDirection.Right;
                }
                else if (nextCol < newTile.col)
                {
                    curMovement = HGC.LevelMovementDirection.Left;
                }
                else if (nextRow > newTile.row)
                {
                    curMovement = HGC.LevelMovementDirection.Down;
                }
                else
                {
                    curMovement = HGC.LevelMovementDirection.Up;
                }
                if (IsInArea(nextRow, nextCol))
                {
                    isAlreadyCounted = false;
                    curObstacleData = obstacles[nextRow][nextCol];
                    if (curObstacleData != null)
                    {
                        int totalObstacle = curObstacleData.obstacle.Count;
                        if (totalObstacle > 0)
                        {
                            for (int o = totalObstacle - 1; o >= 0; o--)
                            {
                                Belviria2048Obstacle curObstacle = curObstacleData.obstacle[o];
                                if (curObstacle.IsBreakable && !IsThereIsWall(nextRow, nextCol, curMovement) && !obstacles[newTile.row][newTile.col].HasWall(curMovement))
                                {
                                    if (!curObstacle.IsImmortal)
                                    {
                                        combineAffectedObstacle.Add(curObstacle);
                                        isAlreadyCounted = true;
                                    }
                                    audioSource.PlayOneShot(curObstacle.damageSfx);
                                    curObstacle.GetDamage();
                                    if (curObstacle.IsSpreadingWhileDamaged)
                                    {
                                        SpreadObstacle(curObstacle);
                                    }
                                    if (isAlreadyCounted)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    Belviria2048Tile curTile = tiles[nextRow][nextCol];
                    if (curTile != null && !isAlreadyCounted)
                    {
                        int totalObstacle = curTile.obstacle.Count;
                        for (int o = totalObstacle - 1; o >= 0; o--)
                        {
                            Belviria2048Obstacle curObstacle = curTile.obstacle[o];
                            if (curObstacle.IsBreakable && !IsThereIsWall(nextRow, nextCol, curMovement) && !obstacles[newTile.row][newTile.col].HasWall(curMovement))
                            {
                                if (!curObstacle.IsImmortal)
                                {
                                    combineAffectedObstacle.Add(curObstacle);
                                    isAlreadyCounted = true;
                                }
                                audioSource.PlayOneShot(curObstacle.damageSfx);
                                curObstacle.GetDamage();
                                if (curObstacle.IsSpreadingWhileDamaged)
                                {
                                    SpreadObstacle(curObstacle);
                                }
                                if (isAlreadyCounted)
                                {
                                    isAlreadyCounted = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        if (isAlreadyCounted)
        {
            isAlreadyCounted = false;
        }
        ShowComboVisual();
        PlayMatchSound();
        // Score adds ten times the merged value: a 64 adds 640.
        currentScore += (newTile.TileValue * 10);
        gameplayUI.SetScore(currentScore);
        skill2048Mgr.ChargeSkill();

        // The pop-in runs unless the tile was collected for a collect goal, since a collected tile
        // flies to the UI instead.
        if (!CheckGoal(newTile, combineAffectedObstacle) || (currentLevelData.goalData.goalType != HGC.GoalType.CollectTiles && currentLevelData.goalData.goalType != HGC.GoalType.CollectDiamonds))
        {
            newTile.transform.localScale = animStartVector;
            newTile.transform
            .DOScale(1f, 0.3f)
            .SetEase(Ease.OutBack);
        }
        // If either source was special, or any special took part in this move, the spawn waits for
        // the effect chain to drain.
        if (!isCombineExists && !isTargetExists)
        {
            if (!IsSpecialTileCombinationFound)
            {
                SpawnTileAfterCombination();
            }
        }

        savPlayer.ProgressAchievement("acv_daily_match", 1, 0);
    }

    /// <summary>
    /// Places the one tile owed for this move, applying at most one reward in priority order: star
    /// (3 or more merges in one swipe), hammer (combo count of 5 or more), a line tile once per
    /// chain at combo 5 or more, then a cross once per chain at 7 or more. The line tile follows
    /// the swipe axis. Because of the order, a cross comes only after the line tile has been
    /// granted.
    /// </summary>
    public void SpawnTileAfterCombination()
    {
        if (IsSpawnNewTileAfterMove)
        {
            IsSpawnNewTileAfterMove = false;
            if (IsSpawningStarTile)
            {
                IsSpawningStarTile = false;
                IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Star;
            }
            else if (IsSpawningHammerTile)
            {
                IsSpawningHammerTile = false;
                IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Hammer;
			}
			else if (currentCombo >= 5 && !IsAlreadySpawnHorizontalOrVerticalTile)
			{
				IsAlreadySpawnHorizontalOrVerticalTile = true;
				if (lastMovementDirection == HGC.LevelMovementDirection.Down || lastMovementDirection == HGC.LevelMovementDirection.Up)
				{
					IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Vertical;
				}
				else
				{
					IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Horizontal;
				}
			}
			else if (currentCombo >= 7 && !IsAlreadySpawnCrossTile)
			{
				IsAlreadySpawnCrossTile = true;
				IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Cross;
			}
			SpawnCacheTile();
			SpawnRandomTile(true);
			TurnFinished();
		}
	}

	/// <summary>
	/// Counts one goal point for a matching obstacle that is destroyed (health 0) or immortal. Tape
	/// and Cell count on every hit. Reaching zero calls GameFinish. A null obstacle, a finished
	/// game or frozen goal collection counts nothing.
	/// </summary>
	public bool CheckGoal(Belviria2048Obstacle obstacle)
	{
		if (!IsGamePlaying || IsFreezingGoalCollection)
		{
			return false;
		}
		if (currentLevelData.goalData.goalType == HGC.GoalType.Obstacles)
		{
			if (obstacle == null)
			{
				return false;
			}
			if (obstacle.obstacleType == currentLevelData.goalData.obstacleType)
			{
				if (obstacle.health == 0 || obstacle.IsImmortal || obstacle.obstacleType == HGC.LevelObstacle.Tape || obstacle.obstacleType == HGC.LevelObstacle.Cell)
				{
					GoalObjectivePointRemaining--;
					gameplayUI.UpdateObjectivesRemaining(GoalObjectivePointRemaining);
					if (GoalObjectivePointRemaining <= 0)
					{
						GameFinish();
					}
					return true;
				}
			}
		}
        return false;
	}

	/// <summary>
	/// For collect goals, a matching tile leaves the board at once and flies to the UI. Row and col
	/// set to -1 mark it as off the board, and AnimToUIFinish updates the count shown. CollectTiles
	/// needs the exact goal value, while CollectDiamonds takes a diamond of any value. For obstacle
	/// goals, each matching obstacle in the list is counted.
	/// </summary>
	public bool CheckGoal(Belviria2048Tile tile, List<Belviria2048Obstacle> obstacles)
	{
		if (!IsGamePlaying || IsFreezingGoalCollection)
		{
			return false;
		}
		if (currentLevelData.goalData.goalType == HGC.GoalType.CollectTiles)
		{
			if (tile.TileValue == currentLevelData.goalData.tileValue)
			{
				audioSource.PlayOneShot(missionTileLaunchSfx);
				tile.AnimateToUI(missionObjectUITarget, new Vector3(1.5f, 1.5f, 1.5f), 1.2f, AnimToUIFinish);
				tiles[tile.row][tile.col] = null;
				isTileAnimatingToUI = true;
				tile.row = -1;
				tile.col = -1;
				GoalObjectivePointRemaining--;
				CheckAndAnimateSlowMotion();
				return true;
			}
		}
		else if (currentLevelData.goalData.goalType == HGC.GoalType.CollectDiamonds)
		{
			if (tile.tileType == HGC.LevelTileTypeCombo.Diamond)
			{
				audioSource.PlayOneShot(missionTileLaunchSfx);
				tile.AnimateToUI(missionObjectUITarget, new Vector3(1.5f, 1.5f, 1.5f), 1.2f, AnimToUIFinish);
				tiles[tile.row][tile.col] = null;
				isTileAnimatingToUI = true;
				tile.row = -1;
				tile.col = -1;
				GoalObjectivePointRemaining--;
				return true;
			}
		}
		else if (currentLevelData.goalData.goalType == HGC.GoalType.Obstacles)
		{
			if (obstacles == null)
			{
				return false;
			}
			int totalObstacle = obstacles.Count;
			bool found = false;
			for (int o = 0; o < totalObstacle; o++)
			{
				if (obstacles[o].obstacleType == currentLevelData.goalData.obstacleType)
				{
					if (obstacles[o].health == 0 || obstacles[o].IsImmortal || obstacles[o].obstacleType == HGC.LevelObstacle.Tape || obstacles[o].obstacleType == HGC.LevelObstacle.Cell)
					{
						GoalObjectivePointRemaining--;
						gameplayUI.UpdateObjectivesRemaining(GoalObjectivePointRemaining);
						if (GoalObjectivePointRemaining <= 0)
						{
							GameFinish();
						}
						found = true;
					}
				}
			}
			if (found)
			{
				return true;
			}
		}
		return false;
	}

	private void CheckAndAnimateSlowMotion()
	{
	}

	/// <summary>
	/// Copies obs into neighbouring cells that lack that obstacle type. With the code below, Plus
	/// reaches the 4 orthogonal cells, Cross only the 4 diagonals, and HorizontalOnly and
	/// VerticalOnly one axis. Any other mode reaches all 8. A spread obstacle that matches the goal
	/// type is passed to CheckGoal.
	/// </summary>
	private void SpreadObstacle(Belviria2048Obstacle obs, bool overrideSpeadMode = false, HGC.ObstacleSpreadMode customSpreadMode = HGC.ObstacleSpreadMode.Plus)
	{
		for (int r = -1; r <= 1; r++)
		{
			for (int c = -1; c <= 1; c++)
			{
				if (r == 0 && c == 0)
				{
					continue;
				}
				// The override is chosen per neighbour, but it only changes which offsets are
				// tried. Skipping walls still depends on the obstacle's own mode.
				HGC.ObstacleSpreadMode spreadMode = obs.spreadMode;
				if (overrideSpeadMode)
				{
					spreadMode = customSpreadMode;
				}
				if (spreadMode == HGC.ObstacleSpreadMode.Cross)
				{
					if (r == 0 || c == 0)
					{
						continue;
					}
				}
				else if (spreadMode == HGC.ObstacleSpreadMode.Plus)
				{
					if (r != 0 && c != 0)
					{
						continue;
					}
				}
				else if (spreadMode == HGC.ObstacleSpreadMode.HorizontalOnly)
				{
					if (r != 0)
					{
						continue;
					}
				}
				else if (spreadMode == HGC.ObstacleSpreadMode.VerticalOnly)
				{
					if (c != 0)
					{
						continue;
					}
				}
				int nextRow = obs.row + r;
				int nextCol = obs.col + c;
				// Direction from the source to the neighbour, used for the wall checks. Diagonals
				// count as Left or Right because columns are checked first.
				HGC.LevelMovementDirection curMovement;
				if (nextCol > obs.col)
				{
					curMovement = HGC.LevelMovementDirection.Right;
				}
				else if (nextCol < obs.col)
				{
					curMovement = HGC.LevelMovementDirection.Left;
				}
				else if (nextRow > obs.row)
				{
					curMovement = HGC.LevelMovementDirection.Down;
				}
				else
				{
					curMovement = HGC.LevelMovementDirection.Up;
				}
				if (IsInArea(nextRow, nextCol) && grids[nextRow][nextCol] == 1)
				{
					ObstacleData newObstacleData = obstacles[nextRow][nextCol];
					// A cell that already has this obstacle type is skipped, so spreading never
					// stacks the same obstacle twice.
					if (!newObstacleData.HasObstacleType(obs.obstacleType))
					{
						// An obstacle whose own mode is Cross spreads through walls.
						bool isCross = obs.spreadMode == HGC.ObstacleSpreadMode.Cross;
						if (!IsThereIsWall(nextRow, nextCol, curMovement) || isCross)
						{
							ObstacleData curObstacleData = obstacles[obs.row][obs.col];
							if (!curObstacleData.HasWall(curMovement) || isCross)
							{
								Belviria2048Obstacle newObs = GetObstacle((int)obs.obstacleType, nextRow, nextCol);
								newObs.transform.localScale = animStartVector;
								newObs.transform
								.DOScale(1f, 0.3f)
								.SetEase(Ease.OutBack);
								audioSource.PlayOneShot(newObs.spawnSfx);
								CheckGoal(newObs);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Finishes a goal-tile flight. It despawns the tile, updates the goal count, plays the active
	/// unit's greeting, and then runs the win, out-of-moves and stuck checks that TurnFinished
	/// skipped while the flight was running.
	/// </summary>
	private void AnimToUIFinish(Belviria2048Tile tile)
	{
		if (battlePool.IsSpawned(tile.transform))
		{
			battlePool.Despawn(tile.transform);
		}
		audioSource.PlayOneShot(missionTileLaunchFinishSfx);
		Transform vfx = battlePool.Spawn(tileCombineEffect);
		vfx.position = tile.transform.position;
		gameplayUI.UpdateObjectivesRemaining(GoalObjectivePointRemaining);
		BelviriaUnit curUnit = gameMgr.GetActiveUnit(0);
		curUnit.animator.SetAnimation("greeting_" + curUnit.unitData.animId, false, 0, true);
		audioSource.PlayOneShot(curUnit.unitData.greetingSfx);
		isTileAnimatingToUI = false;
		if (GoalObjectivePointRemaining <= 0)
		{
			GameFinish();
		}
		else if (CurrentMoveRemaining <= 0)
		{
			NoMoreMove();
		}
		else if (!IsThereAnyTileThatCanMove())
		{
			Stuck();
		}
	}

	private void ResetWasJustCombinedValues()
	{
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (tiles[r][c] != null && tiles[r][c].WasJustCombined)
				{
					tiles[r][c].WasJustCombined = false;
				}
			}
		}
	}

	/// <summary>
	/// Checks the entry side of the cell being moved into. Moving Left is blocked by a RightWall
	/// there, Right by a LeftWall, Up by a BottomWall and Down by a TopWall. HasWall checks the
	/// exit side of the cell being left. A cell outside the board reports no wall.
	/// </summary>
	public bool IsThereIsWall(int row, int col, HGC.LevelMovementDirection direction)
	{
		if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
		{
			if (IsInArea(row, col))
			{
				ObstacleData obs = obstacles[row][col];
				if (obs != null)
				{
					int totalObstacle = obs.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int o = totalObstacle - 1; o >= 0; o--)
						{
							if (direction == HGC.LevelMovementDirection.Left)
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.RightWall)
								{
									return true;
								}
							}
							else
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.LeftWall)
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			if (IsInArea(row, col))
			{
				ObstacleData obs = obstacles[row][col];
				if (obs != null)
				{
					int totalObstacle = obs.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int o = totalObstacle - 1; o >= 0; o--)
						{
							if (direction == HGC.LevelMovementDirection.Up)
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.BottomWall)
								{
									return true;
								}
							}
							else
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.TopWall)
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Like IsThereIsWall, but also fails when any obstacle in the cell blocks tiles. A cell
	/// outside the board returns true, so callers test IsInArea separately.
	/// </summary>
	public bool IsPlacableAndThereIsNoWall(int row, int col, HGC.LevelMovementDirection direction)
	{
		if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
		{
			if (IsInArea(row, col))
			{
				ObstacleData obs = obstacles[row][col];
				if (obs != null)
				{
					int totalObstacle = obs.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int o = totalObstacle - 1; o >= 0; o--)
						{
							if (!obs.obstacle[o].IsPlacableByTile)
							{
								return false;
							}
							if (direction == HGC.LevelMovementDirection.Left)
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.RightWall)
								{
									return false;
								}
							}
							else
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.LeftWall)
								{
									return false;
								}
							}
						}
					}
				}
			}
		}
		else
		{
			if (IsInArea(row, col))
			{
				ObstacleData obs = obstacles[row][col];
				if (obs != null)
				{
					int totalObstacle = obs.obstacle.Count;
					if (totalObstacle > 0)
					{
						for (int o = totalObstacle - 1; o >= 0; o--)
						{
							if (!obs.obstacle[o].IsPlacableByTile)
							{
								return false;
							}
							if (direction == HGC.LevelMovementDirection.Up)
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.BottomWall)
								{
									return false;
								}
							}
							else
							{
								if (obs.obstacle[o].obstacleType == HGC.LevelObstacle.TopWall)
								{
									return false;
								}
							}
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Bounds check only. An inactive cell with grid value 0 still counts as inside.
	/// </summary>
	public bool IsInArea(int row, int col)
	{
		return row >= 0 && row < totalRow && col >= 0 && col < totalColumn;
	}

    /// <summary>
    /// Three or more merges in one call request a star. SpawnTileFromEffect adds 1 per doubled
    /// tile, so effects grow the chain but never request a star by themselves.
    /// </summary>
    public void ChainCombo(int totalCombo)
	{
		currentCombo += totalCombo;
		if (totalCombo >= 3)
		{
			IsSpawningStarTile = true;
		}
	}

	/// <summary>
	/// The text is switched off first, so SetActive(true) enables it again even when it is already
	/// showing.
	/// </summary>
	public void ShowComboVisual()
	{
		if (currentCombo > 1)
		{
			if (comboText.gameObject.activeSelf)
			{				
				comboText.gameObject.SetActive(false);
			}
			comboText.gameObject.SetActive(true);
			comboText.text = currentCombo + " Combos";
		}
	}

	public void ComboBreak()
	{
		currentCombo = 0;
		ResetTileCombo();
	}

	private void ResetTileCombo()
	{
		IsAlreadySpawnHorizontalOrVerticalTile = false;
		IsAlreadySpawnCrossTile = false;
	}

	/// <summary>
	/// Places a doubled tile from an effect, capped at 2048 (1024 gives 2048, and 2048 stays 2048).
	/// It scores, checks collect goals and adds 1 to the chain. The caller must despawn the tile it
	/// replaces.
	/// </summary>
	private Belviria2048Tile SpawnTileFromEffect(int row, int col, int tileValue, HGC.LevelTileTypeCombo tileType = HGC.LevelTileTypeCombo.Normal)
	{
		if (tileValue > 2048)
		{
			tileValue = 2048;
		}
		Belviria2048Tile newTile = GetTile(tileValue, (int)tileType);
		newTile.TileValue = tileValue;
		newTile.row = row;
		newTile.col = col;
		newTile.transform.position = GridToWorld(newTile.row, newTile.col);
		tiles[row][col] = newTile;
		currentScore += (tileValue * 10);
		gameplayUI.SetScore(currentScore);

		if (!CheckGoal(newTile, null))
		{
			newTile.transform.localScale = animStartVector;
			newTile.transform
			.DOScale(1f, 0.3f)
			.SetEase(Ease.OutBack);
		}
		ChainCombo(1);
		ShowComboVisual();
		return newTile;
	}

	/// <summary>
	/// True if any active cell is empty and open to tiles. Callers use it before SpawnCacheTile,
	/// whose random search only ends once it finds such a cell.
	/// </summary>
	public bool IsThereIsEmptySlot()
	{
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				ObstacleData curObstacleData = obstacles[r][c];
				if (curTile == null && curObstacleData.IsPlacableByTile())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts the tiles that skills can move or change: not on a trap, on a cell open to tiles, not
	/// a diamond or rainbow, and placeable. InitializeAllAvailableAffectedSkillTiles collects the
	/// same tiles.
	/// </summary>
	public int GetTotalAvailableAffectedSkillTiles()
	{
		int totalAvailableSkillAffectedTile = 0;
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				ObstacleData curObstacleData = obstacles[r][c];
				if (curObstacleData.HasTrap())
				{
					continue;
				}
				if (!curObstacleData.IsPlacableByTile())
				{
					continue;
				}
				if (curTile != null && curTile.tileType != HGC.LevelTileTypeCombo.Diamond && !curTile.IsRainbowTile && curTile.IsPlacableByTile())
				{
					totalAvailableSkillAffectedTile++;
				}
			}
		}
		return totalAvailableSkillAffectedTile;
	}

	/// <summary>
	/// Sums the health of every breakable, non-immortal obstacle, both embedded and in cell lists.
	/// </summary>
	public int GetTotalAvailableAffectedSkillObstaclesHealth()
	{
		int totalAvailableSkillAffectedObstacleHealth = 0;
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				ObstacleData curObstacleData = obstacles[r][c];
				if (curTile != null)
				{
					int curTileObstacleCount = curTile.obstacle.Count;
					if (curTileObstacleCount > 0)
					{
						for (int o = 0; o < curTileObstacleCount; o++)
						{
							Belviria2048Obstacle curObstacle = curTile.obstacle[o];
							if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
							{
								if (!curObstacle.IsImmortal)
								{
									totalAvailableSkillAffectedObstacleHealth += curObstacle.health;
								}
							}
						}
					}
				}
				int totalObstacle = curObstacleData.obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = 0; o < totalObstacle; o++)
					{
						Belviria2048Obstacle curObstacle = curObstacleData.obstacle[o];
						if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
						{
							if (!curObstacle.IsImmortal)
							{
								totalAvailableSkillAffectedObstacleHealth += curObstacle.health;
							}
						}
					}
				}
			}
		}
		return totalAvailableSkillAffectedObstacleHealth;
	}

	/// <summary>
	/// Picks a random tile of the given type, or of any type, skipping trap cells. Returns null if
	/// none matches.
	/// </summary>
	public Belviria2048Tile GetRandomTile(HGC.LevelTileTypeCombo tileType = HGC.LevelTileTypeCombo.Any)
	{
		availableTiles.Clear();
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				ObstacleData curObstacleData = obstacles[r][c];
				if (curObstacleData.HasTrap())
				{
					continue;
				}
				if (curTile != null)
				{
					if (tileType != HGC.LevelTileTypeCombo.Any)
					{
						if (curTile.tileType == tileType)
						{
							availableTiles.Add(curTile);
						}
					}
					else
					{
						availableTiles.Add(curTile);
					}
				}
			}
		}
		int totalAvailableTiles = availableTiles.Count;
		if (totalAvailableTiles > 0)
		{
			return availableTiles[Random.Range(0, totalAvailableTiles)];
		}
		return null;
	}

	/// <summary>
	/// Each cell contributes at most one candidate from its tile's list and one from its own list,
	/// because each scan stops at the first match. Returns null when nothing breakable is found.
	/// </summary>
	public Belviria2048Obstacle GetRandomObstacle(HGC.LevelObstacle obstacleType = HGC.LevelObstacle.Any)
	{
		availabeObstacle.Clear();
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				ObstacleData curObstacleData = obstacles[r][c];
				if (curTile != null)
				{
					int curTileObstacleCount = curTile.obstacle.Count;
					if (curTileObstacleCount > 0)
					{
						for (int co = 0; co < curTileObstacleCount; co++)
						{
							Belviria2048Obstacle curObstacle = curTile.obstacle[co];
							if (obstacleType != HGC.LevelObstacle.Any)
							{
								if (curObstacle.obstacleType == obstacleType)
								{
									if (!curObstacle.IsImmortal)
									{
										if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
										{
											availabeObstacle.Add(curObstacle);
											break;
										}
									}
								}
							}
							else
							{
								if (!curObstacle.IsImmortal)
								{
									if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
									{
										availabeObstacle.Add(curObstacle);
										break;
									}
								}
							}
						}
					}
				}
				int totalObstacle = curObstacleData.obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = 0; o < totalObstacle; o++)
					{
						Belviria2048Obstacle curObstacle = curObstacleData.obstacle[o];
						if (obstacleType != HGC.LevelObstacle.Any)
						{
							if (curObstacle.obstacleType == obstacleType)
							{
								if (!curObstacle.IsImmortal)
								{
									if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
									{
										availabeObstacle.Add(curObstacle);
										break;
									}
								}
							}
						}
						else
						{
							if (!curObstacle.IsImmortal)
							{
								if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
								{
									availabeObstacle.Add(curObstacle);
									break;
								}
							}
						}
					}
				}
			}
		}
		int totalAvailableObstacle = availabeObstacle.Count;
		if (totalAvailableObstacle > 0)
		{
			return availabeObstacle[Random.Range(0, totalAvailableObstacle)];
		}
		return null;
	}

	/// <summary>
	/// Skill: doubles every non-diamond tile holding the board's smallest value, one at a time, and
	/// queues the specials of the tiles it doubles. With tiles 2, 2 and 4, both 2s become 4.
	/// </summary>
	public IEnumerator IEMultipleTheSmalestTiles(System.Action finishCallback = null)
	{
		availableTiles.Clear();
		int minValue = 9999;
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				if (curTile != null && curTile.TileValue < minValue)
				{
					minValue = curTile.TileValue;
				}
			}
		}
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				ObstacleData curObstacleData = obstacles[r][c];
				if (curTile != null && curTile.TileValue <= minValue &&
				curTile.tileType != HGC.LevelTileTypeCombo.Diamond)
				{
					int newTileValue = curTile.TileValue * 2;
					if (!IsSpecialEffectHasBeenRequested(curTile))
					{
						CheckAndExecuteSpecialCombination(curTile, curTile);
					}
					Belviria2048Tile newTile = SpawnTileFromEffect(curTile.row, curTile.col, newTileValue, curTile.tileType);
					Transform vfx = battlePool.Spawn(tileCombineEffect);
					vfx.position = curTile.transform.position;
					if (battlePool.IsSpawned(curTile.transform))
					{
						battlePool.Despawn(curTile.transform);
					}
					audioSource.PlayOneShot(matchSfx[0]);
					yield return new WaitForSeconds(0.15f);
				}
			}
		}
		yield return new WaitForSeconds(0.2f);
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	public bool InitializeAllAvailableAffectedSkillTiles()
	{
		availableTiles.Clear();
		for (int r = 0; r < totalRow; r++)
		{
			for (int c = 0; c < totalColumn; c++)
			{
				if (grids[r][c] == 0)
				{
					continue;
				}
				Belviria2048Tile curTile = tiles[r][c];
				ObstacleData curObstacleData = obstacles[r][c];
				if (curObstacleData.HasTrap())
				{
					continue;
				}
				if (!curObstacleData.IsPlacableByTile())
				{
					continue;
				}
				if (curTile != null && curTile.tileType != HGC.LevelTileTypeCombo.Diamond && !curTile.IsRainbowTile && curTile.IsPlacableByTile())
				{
					availableTiles.Add(curTile);
				}
			}
		}
		return availableTiles.Count > 0;
	}

	/// <summary>
	/// Lifts every tile in availableTiles off the board, nulling its slot and recording where it
	/// came from. Their row and col still point at the old cells until a destination is set. Must
	/// follow a call that fills availableTiles.
	/// </summary>
	public bool InitializeTileSwapMovement()
	{
		availableTileSwapMovement.Clear();
		int totalAvailableTile = availableTiles.Count;
		if (totalAvailableTile > 0)
		{
			for (int a = 0; a < totalAvailableTile; a++)
			{
				Belviria2048Tile curTile = availableTiles[a];
				tiles[curTile.row][curTile.col] = null;
				SkillTileSwapMovement curSkillTileSwapMovement = new SkillTileSwapMovement();
				curSkillTileSwapMovement.fromRow = curTile.row;
				curSkillTileSwapMovement.fromCol = curTile.col;
				curSkillTileSwapMovement.tile = curTile;
				availableTileSwapMovement.Add(curSkillTileSwapMovement);
			}
		}
		return availableTileSwapMovement.Count > 0;
	}

	/// <summary>
	/// Bubble-sorts the lifted tiles by value, smallest first, then drops each into the first free
	/// eligible cell in row order. Values 8, 2, 4 land as 2, 4, 8 in the first three free cells.
	/// </summary>
	public IEnumerator IESortTileSwapMovement()
	{
		int totalSwapMovement = availableTileSwapMovement.Count;
		if (totalSwapMovement > 0)
		{
			bool IsNoMoreSwap = false;
			do
			{
				IsNoMoreSwap = true;
				for (int s = 0; s < totalSwapMovement; s++)
				{
					if (s < totalSwapMovement - 1)
					{
						int curTileValue = availableTileSwapMovement[s].tile.TileValue;
						int nextTileValue = availableTileSwapMovement[s + 1].tile.TileValue;
						if (nextTileValue < curTileValue)
						{
							SkillTileSwapMovement curMovement = availableTileSwapMovement[s];
							availableTileSwapMovement[s] = availableTileSwapMovement[s + 1];
							availableTileSwapMovement[s + 1] = curMovement;
							IsNoMoreSwap = false;
						}
					}
				}
			} while (!IsNoMoreSwap);
			for (int s = 0; s < totalSwapMovement; s++)
			{
				bool targetFound = false;
				for (int r = 0; r < totalRow; r++)
				{
					for (int c = 0; c < totalColumn; c++)
					{
						if (grids[r][c] == 0)
						{
							continue;
						}
						Belviria2048Tile curTile = tiles[r][c];
						ObstacleData curObstacleData = obstacles[r][c];
						if (curTile != null)
						{
							continue;
						}
						if (curObstacleData.HasTrap())
						{
							continue;
						}
						if (!curObstacleData.IsPlacableByTile())
						{
							continue;
						}
						availableTileSwapMovement[s].toRow = r;
						availableTileSwapMovement[s].toCol = c;
						tiles[r][c] = availableTileSwapMovement[s].tile;
						availableTileSwapMovement[s].tile.row = r;
						availableTileSwapMovement[s].tile.col = c;
						targetFound = true;
						break;
					}
					if (targetFound)
					{
						break;
					}
				}
				Vector3 targetPos = GridToWorld(availableTileSwapMovement[s].toRow, availableTileSwapMovement[s].toCol);
				Belviria2048Tile tile = availableTileSwapMovement[s].tile;
				Vector3 additionalVector = new Vector3(0, 0, -Random.Range(20, 50));
				// The tile is offset on z for the flight, and SkillTileMoveFinish snaps it to the
				// exact cell position when the tween completes.
				tile.transform.position += additionalVector;
				tile.transform.DOMove(targetPos + additionalVector, 0.6f).SetEase(Ease.InBack).OnComplete(() => { SkillTileMoveFinish(tile.transform, targetPos); });
				yield return new WaitForSeconds(0.05f);
			}
		}
		yield return new WaitForSeconds(0.6f);
	}

	/// <summary>
	/// Drops each lifted tile into a random free, active, open cell by retrying random cells. The
	/// lifted tiles freed their own cells, so there are at least as many free cells as tiles,
	/// unless those cells no longer accept tiles.
	/// </summary>
	public IEnumerator IERandomizeTileSwapMovement()
	{
		int totalSwapMovement = availableTileSwapMovement.Count;
		if (totalSwapMovement > 0)
		{
			for (int s = 0; s < totalSwapMovement; s++)
			{
				bool IsOccupied = true;
				int row = 0;
				int col = 0;
				while (IsOccupied)
				{
					row = Random.Range(0, totalRow);
					col = Random.Range(0, totalColumn);
					if (tiles[row][col] == null && grids[row][col] == 1 && obstacles[row][col].IsPlacableByTile())
					{
						IsOccupied = false;
						availableTileSwapMovement[s].toRow = row;
						availableTileSwapMovement[s].toCol = col;
						tiles[row][col] = availableTileSwapMovement[s].tile;
						availableTileSwapMovement[s].tile.row = row;
						availableTileSwapMovement[s].tile.col = col;
					}
				}
				Vector3 targetPos = GridToWorld(availableTileSwapMovement[s].toRow, availableTileSwapMovement[s].toCol);
				Belviria2048Tile tile = availableTileSwapMovement[s].tile;
				Vector3 additionalVector = new Vector3(0, 0, -Random.Range(20, 50));
				tile.transform.position += additionalVector;
				tile.transform.DOMove(targetPos + additionalVector, 0.6f).SetEase(Ease.InBack).OnComplete(() => { SkillTileMoveFinish(tile.transform, targetPos); });
				yield return new WaitForSeconds(0.05f);
			}
		}
		yield return new WaitForSeconds(0.6f);
	}

	private void SkillTileMoveFinish(Transform tileTF, Vector3 targetPos)
	{
		tileTF.position = targetPos;
	}

	public IEnumerator IEShuffleAllTiles(System.Action finishCallback)
	{
		InitializeAllAvailableAffectedSkillTiles();
		if (InitializeTileSwapMovement())
		{
			yield return IERandomizeTileSwapMovement();
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Swaps the cells of two tiles. Both slots are nulled and then written crosswise, so the two
	/// tiles must be different.
	/// </summary>
	public IEnumerator IESwapTiles(Belviria2048Tile tileA, Belviria2048Tile tileB, System.Action finishCallback)
	{
		availableTiles.Clear();
		availableTiles.Add(tileA);
		availableTiles.Add(tileB);
		if (InitializeTileSwapMovement())
		{
			availableTileSwapMovement[0].toRow = availableTileSwapMovement[1].fromRow;
			availableTileSwapMovement[0].toCol = availableTileSwapMovement[1].fromCol;
			availableTileSwapMovement[1].toRow = availableTileSwapMovement[0].fromRow;
			availableTileSwapMovement[1].toCol = availableTileSwapMovement[0].fromCol;
			availableTileSwapMovement[0].tile.row = availableTileSwapMovement[0].toRow;
			availableTileSwapMovement[0].tile.col = availableTileSwapMovement[0].toCol;
			availableTileSwapMovement[1].tile.row = availableTileSwapMovement[1].toRow;
			availableTileSwapMovement[1].tile.col = availableTileSwapMovement[1].toCol;
			tiles[availableTileSwapMovement[0].tile.row][availableTileSwapMovement[0].tile.col] = availableTileSwapMovement[0].tile;
			tiles[availableTileSwapMovement[1].tile.row][availableTileSwapMovement[1].tile.col] = availableTileSwapMovement[1].tile;
			int totalSwapMovement = availableTileSwapMovement.Count;
			for (int s = 0; s < totalSwapMovement; s++)
			{
				Vector3 targetPos = GridToWorld(availableTileSwapMovement[s].toRow, availableTileSwapMovement[s].toCol);
				Belviria2048Tile tile = availableTileSwapMovement[s].tile;
				Vector3 additionalVector = new Vector3(0, 0, -Random.Range(20, 50));
				tile.transform.position += additionalVector;
				tile.transform.DOMove(targetPos + additionalVector, 0.6f).SetEase(Ease.InBack).OnComplete(() => { SkillTileMoveFinish(tile.transform, targetPos); });
			}
			yield return new WaitForSeconds(0.6f);
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	public IEnumerator IERearrangeAllTiles(System.Action finishCallback)
	{
		InitializeAllAvailableAffectedSkillTiles();
		if (InitializeTileSwapMovement())
		{
			yield return IESortTileSwapMovement();
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Hits up to totalObstacle randomly chosen breakable obstacles. Each pick is fresh, so the
	/// same obstacle can be hit again. The pause runs only after a hit.
	/// </summary>
	public IEnumerator IEDestroyRandomObstacle(int totalObstacle, int damage, HGC.LevelObstacle obstacleType, System.Action finishCallback)
	{
		for (int i = 0; i < totalObstacle; i++)
		{
			Belviria2048Obstacle randBreakableObstacle = GetRandomObstacle(obstacleType);
			if (randBreakableObstacle != null)
			{
				audioSource.PlayOneShot(randBreakableObstacle.damageSfx);
				randBreakableObstacle.GetDamage(damage);
				if (randBreakableObstacle.IsSpreadingWhileDamaged)
				{
					SpreadObstacle(randBreakableObstacle);
				}
				CheckGoal(randBreakableObstacle);
				yield return new WaitForSeconds(0.15f);
			}
		}
		yield return new WaitForSeconds(0.2f);
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Each step places a tile of the requested type at once, which replaces the cached preview
	/// value, and then caches a new preview. A step with no free cell only waits.
	/// </summary>
	public IEnumerator IESpawnRandomTile(HGC.LevelTileTypeCombo tileType, int totalTile = 1, System.Action finishCallback = null)
	{
		for (int i = 0; i < totalTile; i++)
		{
			if (IsThereIsEmptySlot())
			{
				SpawnRandomTile(false, tileType);
				SpawnRandomTile(true);
			}
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(0.2f);
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	public IEnumerator IEAddScore(float percent, System.Action finishCallback = null)
	{
		// Adds a percentage of the current score: 1000 at 15 gives 1150.
		currentScore += Mathf.RoundToInt(currentScore * percent * 0.01f);
		gameplayUI.SetScore(currentScore);
		yield return new WaitForSeconds(1.2f);
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	public IEnumerator IEAddGold(float percent, System.Action finishCallback = null)
	{
		// Only stores the percentage for whatever pays out gold after the game.
		bonusGoldPercent = percent;
		yield return null;
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	public IEnumerator IEAddMove(int totalMove, System.Action finishCallback = null)
	{
		for (int i = 0; i < totalMove; i++)
		{
			CurrentMoveRemaining++;
			UpdateMoveVisual();
			yield return new WaitForSeconds(0.15f);
		}
		yield return new WaitForSeconds(0.2f);
		if (finishCallback != null)
		{
			finishCallback();
		}
	}

	/// <summary>
	/// Picks the next tile's value and type. Random picks give 2 with 88 percent odds, otherwise 4,
	/// and a diamond with 20 percent odds. The level's spawn mode can force the type, and the
	/// Sequence modes step min, doubled, and so on, wrapping past the maximum: with min 2 and max 8
	/// the values are 2, 4, 8, 2. Non-Normal tileType and any tileValue other than -1 override the
	/// pick. cacheIt false places the tile now, and true shows it as the preview.
	/// </summary>
	public void SpawnRandomTile(bool cacheIt = false, HGC.LevelTileTypeCombo tileType = HGC.LevelTileTypeCombo.Normal, int tileValue = -1)
	{
		if (IsFreezingTileSpawning)
		{
			return;
		}
		int tileVal = 4;
		if (Random.value < 0.88f)
		{
			tileVal = 2;
		}
		bool IsDiamond = false;
		if (Random.value < 0.2f)
		{
			IsDiamond = true;
		}
		if (currentLevelData.spawnMode == HGC.LevelSpawnMode.RandomDefaultTilesOnly)
		{
			IsDiamond = false;
		}
		else if (currentLevelData.spawnMode == HGC.LevelSpawnMode.RandomDiamondTilesOnly)
		{
			IsDiamond = true;
		}
		else if (currentLevelData.spawnMode == HGC.LevelSpawnMode.Sequence)
		{
			IsDiamond = false;
			if (lastSpawnedTileValue == -1)
			{
				tileVal = currentLevelData.minSpawnModeSequence;
			}
			else
			{
				tileVal = lastSpawnedTileValue * 2;
				if (tileVal > currentLevelData.maxSpawnModeSequence)
				{
					tileVal = currentLevelData.minSpawnModeSequence;
				}
			}
			lastSpawnedTileValue = tileVal;
		}
		else if (currentLevelData.spawnMode == HGC.LevelSpawnMode.SequenceDiamond)
		{
			IsDiamond = true;
			if (lastSpawnedTileValue == -1)
			{
				tileVal = currentLevelData.minSpawnModeSequence;
			}
			else
			{
				tileVal = lastSpawnedTileValue * 2;
				if (tileVal > currentLevelData.maxSpawnModeSequence)
				{
					tileVal = currentLevelData.minSpawnModeSequence;
				}
			}
			lastSpawnedTileValue = tileVal;
		}
		CacheNextTileValue = tileVal;
		CacheNextTileTypeCombo = IsDiamond ? HGC.LevelTileTypeCombo.Diamond : HGC.LevelTileTypeCombo.Normal;
		if (tileType != HGC.LevelTileTypeCombo.Normal)
		{
			CacheNextTileTypeCombo = tileType;
		}
		if (tileValue != -1)
		{
			CacheNextTileValue = tileValue;
		}
		if (!cacheIt)
		{
			SpawnCacheTile();
		}
		else
		{
			Belviria2048Tile nextTile = GetTile(CacheNextTileValue, (int)CacheNextTileTypeCombo);
			nextTile.TileValue = tileVal;
			gameplayUI.SetNextTileObject(nextTile);
		}
	}

	/// <summary>
	/// Places the cached tile at the given cell, or at a random free, active, open cell found by
	/// retrying. It then applies any pending upgrade. A diamond is never upgraded: up to 100 random
	/// tries look for a plain tile without embedded obstacles instead, and if none is found the
	/// reward is dropped.
	/// </summary>
	public void SpawnCacheTile(int atRow = -1, int atCol = -1)
	{
		if (IsFreezingTileSpawning)
		{
			return;
		}
		if (CacheNextTileValue == -1)
		{
			Debug.LogError("There is no cached Tile");
			return;
		}
		bool IsOccupied = true;
		int curRow = atRow;
		int curCol = atCol;
		if (curRow == -1 && curCol == -1)
		{
			while (IsOccupied)
			{
				curRow = Random.Range(0, totalRow);
				curCol = Random.Range(0, totalColumn);
				if (tiles[curRow][curCol] == null && grids[curRow][curCol] == 1 && obstacles[curRow][curCol].IsPlacableByTile())
				{
					IsOccupied = false;
				}
			}
		}
		Belviria2048Tile newTile = GetTile(CacheNextTileValue, (int)CacheNextTileTypeCombo);
		newTile.row = curRow;
		newTile.col = curCol;
		newTile.transform.position = GridToWorld(curRow, curCol);
		tiles[curRow][curCol] = newTile;
		tiles[curRow][curCol].TileValue = CacheNextTileValue;
		newTile.transform.localScale = zeroVector;
		newTile.transform.DOScale(1f, 0.3f);
		// Clearing the cache makes a second call without a new SpawnRandomTile log an error
		// instead of placing a duplicate.
		CacheNextTileValue = -1;
		if (IsGeneratedSpecialTiles != HGC.LevelTileTypeCombo.Normal)
		{
			IsSpecialTileSpawning = true;
			if (newTile.tileType == HGC.LevelTileTypeCombo.Diamond)
			{
				IsOccupied = true;
				float fallbackCount = 0;
				while (IsOccupied && fallbackCount < 100)
				{
					curRow = Random.Range(0, totalRow);
					curCol = Random.Range(0, totalColumn);
					if (tiles[curRow][curCol] != null)
					{
						if (tiles[curRow][curCol].tileType == HGC.LevelTileTypeCombo.Normal && tiles[curRow][curCol].obstacle.Count == 0)
						{
							IsOccupied = false;
							newTile = tiles[curRow][curCol];
						}
					}
					fallbackCount++;
					if (fallbackCount >= 100)
					{
						Debug.LogWarning("Spawning Special Tile : Fallback Error Count Reached !!");
					}
				}
			}
			if (newTile.tileType != HGC.LevelTileTypeCombo.Diamond)
			{
				StartCoroutine(IEUpgradeToSpecialTile(newTile, IsGeneratedSpecialTiles));
			}
			else
			{
				IsSpecialTileSpawning = false;
			}
			IsGeneratedSpecialTiles = HGC.LevelTileTypeCombo.Normal;
		}
	}

	/// <summary>
	/// Shows a trail from the last merged tile to the chosen tile, then upgrades it and unlocks
	/// input. Without a last merged tile, the upgrade happens at once.
	/// </summary>
	private IEnumerator IEUpgradeToSpecialTile(Belviria2048Tile tile, HGC.LevelTileTypeCombo tileType)
	{
		if (lastCombinedTile != null)
		{
			audioSource.PlayOneShot(trailLaunchSfx);
			BelviriaSoulStrikeEffect trail = battlePool.Spawn(trailEffect).GetComponent<BelviriaSoulStrikeEffect>();
			trail.transform.position = lastCombinedTile.transform.position;
			trail.SetPositions(4, -0.8f, tile.transform, null);
			trail.Animate(0.7f, 0);
			yield return new WaitForSeconds(0.7f);
			battlePool.Despawn(trail.transform);

			audioSource.PlayOneShot(trailLaunchDoneSfx);
			Transform vfx = battlePool.Spawn(tileCombineEffect);
			vfx.position = tile.transform.position;
			BelviriaUnit curUnit = gameMgr.GetActiveUnit(0);
			curUnit.animator.SetAnimation("greeting_" + curUnit.unitData.animId, false, 0, true);
			audioSource.PlayOneShot(curUnit.unitData.greetingSfx);
		}
		UpgradeTile(tile, tileType);
		IsSpecialTileSpawning = false;
	}

	/// <summary>
	/// Replaces a tile with a new pooled tile of the same value and the given type in the same
	/// cell, then despawns the old one.
	/// </summary>
	public void UpgradeTile(Belviria2048Tile tile, HGC.LevelTileTypeCombo tileType)
	{
		Belviria2048Tile newTile = GetTile(tile.TileValue, (int)tileType);
		int curRow = tile.row;
		int curCol = tile.col;
		newTile.row = curRow;
		newTile.col = curCol;
		newTile.transform.position = GridToWorld(curRow, curCol);
		tiles[curRow][curCol] = newTile;
		tiles[curRow][curCol].TileValue = tile.TileValue;
		if (battlePool.IsSpawned(tile.transform))
		{
			battlePool.Despawn(tile.transform);
		}
		newTile.transform.localScale = zeroVector;
		newTile.transform.DOScale(1f, 0.3f);
	}

	/// <summary>
	/// Maps a cell to world space with the board centred on tile_offset and row 0 at the top. With
	/// tile_size 1 and a 4 by 4 board, column 0 gives x -1.5, column 3 gives x 1.5, and row 0 gives
	/// y 1.5.
	/// </summary>
	public Vector3 GridToWorld(int row, int col)
	{
		Vector3 output = zeroVector;
		output.x = (col * tile_size) - (totalColumn * tile_size) * 0.5f + (tile_size * 0.5f) + tile_offset.x;
		output.y = (row * -tile_size) + (totalRow * tile_size) * 0.5f - (tile_size * 0.5f) + tile_offset.y;
		return output;
	}

	/// <summary>
	/// Inverse of GridToWorld. It takes y first, returns (row, col), and floors so any point inside
	/// a cell maps to it: on a 4 by 4 board of size 1, y 1.2 gives row 0 and x -1.5 gives column 0.
	/// </summary>
	public Vector2 WorldToGrid(float y, float x)
	{
		float row = Mathf.Floor(((totalRow * tile_size) * 0.5f - y + tile_offset.y) / tile_size);
		float col = Mathf.Floor((x + (totalColumn * tile_size) * 0.5f - tile_offset.x) / tile_size);
		return new Vector2(row, col);
	}

	/// <summary>
	/// Builds a pooled tile for a value and a possibly combined type. Star and rainbow types become
	/// a base type plus a decoration: RainbowHammerCross becomes HammerCross with a rainbow effect,
	/// and Star becomes Normal with a star object. The sprite comes from the base type. Callers
	/// must set TileValue themselves.
	/// </summary>
	public Belviria2048Tile GetTile(int tile, int type)
	{
		Belviria2048Tile spawnedTile = battlePool.Spawn(BelviriaTileResource.core.tileGO.transform).GetComponent<Belviria2048Tile>();
		spawnedTile.RemoveAnyStarObject();
		spawnedTile.RemoveAnyRainbowObject();

		bool isStar = false;
		bool isRainbow = false;
		Transform rainbowEffect = null;
		if (type == (int)HGC.LevelTileTypeCombo.Star)
		{
			isStar = true;
			type = (int)HGC.LevelTileTypeCombo.Normal;
		}
		else if (type == (int)HGC.LevelTileTypeCombo.Rainbow)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.Normal;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowNormal);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowCross)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.Cross;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowCross);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowVertical)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.Vertical;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowVertical);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHorizontal)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.Horizontal;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowHorizontal);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammer)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.Hammer;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowHammer);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammerVertical)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.HammerVertical;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowHammerVertical);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammerHorizontal)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.HammerHorizontal;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowHammerHorizontal);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowHammerCross)
		{
			isRainbow = true;
			type = (int)HGC.LevelTileTypeCombo.HammerCross;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowHammerCross);
		}
		else if (type == (int)HGC.LevelTileTypeCombo.RainbowStar)
		{
			isRainbow = true;
			isStar = true;
			type = (int)HGC.LevelTileTypeCombo.Normal;
			rainbowEffect = battlePool.Spawn(BelviriaTileResource.core.rainbowNormal);
		}
		spawnedTile.sprite.sprite = BelviriaTileResource.core.GetTileSprite(tile, type);
		if (spawnedTile.sprite.sprite == null)
		{
			Debug.Log("Tile Sprite is Null : " + tile + " - " + type);
		}
		if (isRainbow && rainbowEffect != null)
		{
			spawnedTile.SetRainbowTile(rainbowEffect);
		}

		if (isStar)
		{
			Transform curStarTile = battlePool.Spawn(BelviriaTileResource.core.starTile);
			spawnedTile.SetStarTile(curStarTile);
		}

		spawnedTile.Reset();
		spawnedTile.tileType = (HGC.LevelTileTypeCombo)type;
		return spawnedTile;
	}

	/// <summary>
	/// id indexes the obstacle prefab array and is cast to the obstacle enum. An embedded obstacle
	/// is parented to the tile in its cell and added to that tile's list, or an error is logged if
	/// the cell has no tile. Any other obstacle joins the cell's list.
	/// </summary>
	public Belviria2048Obstacle GetObstacle(int id, int row, int col)
	{
		Belviria2048Obstacle spawnedObstacle = battlePool.Spawn(BelviriaTileResource.core.obstacleGO[id].transform).GetComponent<Belviria2048Obstacle>();
		spawnedObstacle.obstacleType = (HGC.LevelObstacle)id;
		spawnedObstacle.transform.eulerAngles = BelviriaTileResource.core.obstacleGO[id].transform.eulerAngles;
		spawnedObstacle.row = row;
		spawnedObstacle.col = col;
		spawnedObstacle.transform.position = GridToWorld(row, col);
		spawnedObstacle.Init();
		if (spawnedObstacle.IsEmbededWithTile)
		{
			Belviria2048Tile curTile = tiles[row][col];
			if (curTile != null)
			{
				curTile.obstacle.Add(spawnedObstacle);
                spawnedObstacle.transform.SetParent(curTile.transform, false);
                spawnedObstacle.transform.localPosition = zeroVector;
			}
			else
			{
				Debug.LogError("There must be a tile on this grid !!");
			}
		}
		else
		{
			obstacles[row][col].obstacle.Add(spawnedObstacle);
		}
		return spawnedObstacle;
	}

	/// <summary>
	/// Obstacles on one board cell, with queries that the movement, spawning and skill code
	/// combine.
	/// </summary>
	public class ObstacleData
	{
		public List<Belviria2048Obstacle> obstacle;

		public bool HasObstacleType(HGC.LevelObstacle obstacleType)
		{
			int totalObstacleCount = obstacle.Count;
			for (int o = totalObstacleCount - 1; o >= 0; o--)
			{
				if (obstacle[o] != null && obstacle[o].obstacleType == obstacleType)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsPlacableByTile()
		{
			int totalObstacleCount = obstacle.Count;
			for (int o = totalObstacleCount - 1; o >= 0; o--)
			{
				if (obstacle[o] != null && !obstacle[o].IsPlacableByTile)
				{
					return false;
				}
			}
			return true;
		}

		public bool IsBreakable()
		{
			int totalObstacleCount = obstacle.Count;
			for (int o = totalObstacleCount - 1; o >= 0; o--)
			{
				if (obstacle[o] != null && obstacle[o].IsBreakable)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsMovable()
		{
			int totalObstacleCount = obstacle.Count;
			for (int o = totalObstacleCount - 1; o >= 0; o--)
			{
				if (obstacle[o] != null && !obstacle[o].IsMovable)
				{
					return false;
				}
			}
			return true;
		}

		public bool HasTrap()
		{
			int totalObstacleCount = obstacle.Count;
			for (int o = totalObstacleCount - 1; o >= 0; o--)
			{
				if (obstacle[o] != null && obstacle[o].IsTrap)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks the exit side of this cell: moving Left is stopped by a LeftWall, Right by a
		/// RightWall, Up by a TopWall and Down by a BottomWall.
		/// </summary>
		public bool HasWall(HGC.LevelMovementDirection direction)
		{
			if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
			{
				int totalObstacle = obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = totalObstacle - 1; o >= 0; o--)
					{
						if (direction == HGC.LevelMovementDirection.Left)
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.LeftWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.RightWall)
							{
								return true;
							}
						}
					}
				}
			}
			else
			{
				int totalObstacle = obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = totalObstacle - 1; o >= 0; o--)
					{
						if (direction == HGC.LevelMovementDirection.Up)
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.TopWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.BottomWall)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Like HasWall, but an immovable trap also pins any tile on this cell in every direction.
		/// </summary>
		public bool HasWallOrTrap(HGC.LevelMovementDirection direction)
		{
			if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
			{
				int totalObstacle = obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = totalObstacle - 1; o >= 0; o--)
					{
						if (direction == HGC.LevelMovementDirection.Left)
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.LeftWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.RightWall)
							{
								return true;
							}
						}
						if (obstacle[o].IsTrap && !obstacle[o].IsMovable)
						{
							return true;
						}
					}
				}
			}
			else
			{
				int totalObstacle = obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = totalObstacle - 1; o >= 0; o--)
					{
						if (direction == HGC.LevelMovementDirection.Up)
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.TopWall)
							{
								return true;
							}
						}
						else
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.BottomWall)
							{
								return true;
							}
						}
						if (obstacle[o].IsTrap && !obstacle[o].IsMovable)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Combines the exit-side wall check with the rule that every obstacle here must allow
		/// tiles.
		/// </summary>
		public bool IsPlacableAndNoWall(HGC.LevelMovementDirection direction)
		{
			if (direction == HGC.LevelMovementDirection.Left || direction == HGC.LevelMovementDirection.Right)
			{
				int totalObstacle = obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = totalObstacle - 1; o >= 0; o--)
					{
						if (!obstacle[o].IsPlacableByTile)
						{
							return false;
						}
						if (direction == HGC.LevelMovementDirection.Left)
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.LeftWall)
							{
								return false;
							}
						}
						else
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.RightWall)
							{
								return false;
							}
						}
					}
				}
			}
			else
			{
				int totalObstacle = obstacle.Count;
				if (totalObstacle > 0)
				{
					for (int o = totalObstacle - 1; o >= 0; o--)
					{
						if (!obstacle[o].IsPlacableByTile)
						{
							return false;
						}
						if (direction == HGC.LevelMovementDirection.Up)
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.TopWall)
							{
								return false;
							}
						}
						else
						{
							if (obstacle[o].obstacleType == HGC.LevelObstacle.BottomWall)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Cell and effect type captured when the effect is queued. The tile in that cell may be
	/// replaced before the effect runs.
	/// </summary>
	private struct EffectRequest
	{
		public int row;
		public int col;
		public HGC.LevelTileTypeCombo effectType;
		public EffectRequest(int row, int col, HGC.LevelTileTypeCombo effectType)
		{
			this.row = row;
			this.col = col;
			this.effectType = effectType;
		}
	}

	/// <summary>
	/// Per-finger swipe state: a world-space start point, a screen-space current point, and whether
	/// a swipe is still waiting to fire.
	/// </summary>
	public struct TouchData
	{
		public int touchID;
		public Vector3 startTouchPos;
		public Vector3 curTouchPos;
		public bool stanbyOnBegin;
		public Vector2 swipeVelocity;
		public Vector2 lastPosition;
		public bool IsSwiping;
	}

	/// <summary>
	/// One lifted tile in a skill rearrangement: the cell it came from, the cell it goes to, and
	/// the tile itself.
	/// </summary>
	private class SkillTileSwapMovement
	{
		public int fromRow;
		public int fromCol;
		public int toRow;
		public int toCol;
		public Belviria2048Tile tile;
	}
}
