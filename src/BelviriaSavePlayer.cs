/*
 * Holds one player's whole save state in memory and moves it to and from a key-value prefs store
 * through BelviriaSavePref, packing each record into a delimited string. Init runs SetInitialData,
 * which builds every array and list from the game databases with starting values. LoadPlayerData
 * then overwrites those already-sized structures from saved keys. It indexes arrays such as
 * characterDatas, worldSaveData and achievementSaveData by database position and adds to lists
 * that SetInitialData creates, so Init must run first. The per-area Save methods write keys, Save
 * flushes ObscuredPrefs, and many gameplay mutators change memory only and need a later save call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The nested records at the end come in two kinds. The world, chapter, level, achievement, daily
/// reward and craft records are structs, so a getter hands back a copy. The hero slot, building,
/// authority, inventory, mailbox and ads records are classes, so a getter hands back the shared
/// instance. Which kind a record is decides whether editing a getter's result changes the saved
/// state. Booleans are mostly written as 1 for false and 2 for true; hero owned and discovered
/// flags are the exception and use 0 and 1.
/// </summary>
public class BelviriaSavePlayer
{
	/// <summary>
	/// Additional save name for this player's slot save index
	/// </summary>
    public int slotIndex;
    /// <summary>
    /// Written only when non-empty and read back only when its key exists, so a player who never
    /// set a name has no "playerName" key and keeps null after loading.
    /// </summary>
    public string playerName;
    /// <summary>
    /// SetInitialData starts this and curSelectedChapter at the first world and its first chapter
    /// in BelviriaGameData.allWorldData. SaveWorldData writes both under keys of the same name.
    /// LoadPlayerData only replaces each one when its key exists.
    /// </summary>
    public string curSelectedWorld; // current selected world to display
    public string curSelectedChapter; // current selected chapter to display
    public string currentLanguage; // one of 8 supported languange string id

    /// <summary>
    /// ObscuredInt and ObscuredFloat come from the Anti-Cheat Toolkit; they keep the value encoded
    /// in memory and convert implicitly to and from int and float. Level and exp are saved as plain
    /// ints by SaveLevelAndEXP under "level" and "exp".
    /// </summary>
    public ObscuredInt level = 1; // players' level
    public ObscuredInt exp = 0; // players' exp

    /// <summary>
    /// SetInitialData overwrites these starting values with 0 gold, 2 diamonds and 5 goods, so the
    /// initializers here only hold for an instance that never runs Init. All three are read back
    /// with LoadFloat, and GetSavedItemQuantity truncates them to int.
    /// </summary>
    public ObscuredFloat golds = 100f; // soft currency
    public ObscuredFloat diamonds = 2f; // hard / premium currency
    public ObscuredFloat goods = 5f;

    /// <summary>
    /// SetInitialData starts a new game at 5. GetEnergy caps the count at 999, and the offline
    /// recovery in LoadEnergy never lifts it above BelviriaGameData.MAX_ENERGY.
    /// </summary>
    public ObscuredInt energy = 0; // energy is limited, they are necesarry to unlock a level to play / play a level

    /// <summary>
    /// These three start at the first world, chapter and level ids in SetInitialData. They are
    /// saved and loaded next to curSelectedWorld and curSelectedChapter, and a missing key on load
    /// keeps the initial value.
    /// </summary>
    public string lastProgressWorld; // last progress of user
    public string lastProgressChapter;
    public string lastProgressLevel;

    public float lastCoinBonusElapsed; // last ads coin bonus elapsed time

    /// <summary>
    /// premiumUser is saved by SaveCustomAnalytics and loaded as a bool. vipUser and
    /// vipEncryptedDate form a pair: the date marks when the current VIP state began.
    /// LoadPlayerData drops an expired VIP back to -1 and restarts the date.
    /// </summary>
    public bool premiumUser = false; // mark as buyed premium item in store
    public int vipUser = -1; // VIP Flag (0 = Regular, 1 = Super, default value is -1)
    public string vipEncryptedDate = string.Empty; // VIP date tracker
    
    /// <summary>
    /// These counters are saved and loaded together with the VIP fields through
    /// SaveCustomAnalytics; no method in this class changes them.
    /// </summary>
    public int totalBuyPremium = 0; // total in app purchase that user spend
    public int totalGoldSpend = 0; // total gold spend
    public int totalDiamondSpend = 0; // totla diamond spend

    public bool alreadyRated;

    /// <summary>
    /// Filled by LoadPlayerData with the seconds between the moment SaveDateTime last recorded and
    /// now. Saved at 10:00:00 and loaded at 10:05:30 on the same day, it holds 330.
    /// </summary>
    public float totalSecondsFromLastPlay; // elapsed time from last play for bonus exp after a field after a while

    public float totalPlayTime; // total time when user playing in field mode

    /// <summary>
    /// Kept in step with curCharacterData by SetSelectedCharacterData. SaveCharacters writes the
    /// selected character's id under "usedCharacterID", and LoadPlayerData restores the selection
    /// from it.
    /// </summary>
    public string usedCharacterID; // character used for initial gameplay

    /// <summary>
    /// Slot i always matches SOGameDatabase.core.allUnitData[i], because InitCharacterData fills
    /// the slots in that order. SaveCharacters, SaveCharacter and LoadPlayerData rely on this
    /// position to pair each record with its unit id.
    /// </summary>
    public BelviriaSaveCharacter[] characterDatas;
    /// <summary>
    /// Holds one entry per placed building instance, each with its own random "building…" id.
    /// SaveAllBuildings writes them under "building0", "building1" and so on in list order, so
    /// removing an entry shifts the keys of every later entry.
    /// </summary>
    public List<BuildingSaveData> buildingSaveData = new List<BuildingSaveData>(); // save data for all building placed
    /// <summary>
    /// Holds one entry per building type, in SOGameDatabase.core.allBuildingData order. Each entry
    /// is saved under "building_" plus its buildingID as "discovered,owned,placed,quantity".
    /// </summary>
    public BuildingAuthotirySaveData[] buildingAuthoritySaveData; // building unlock flags : unlocked element as a true
    /// <summary>
    /// Holds TOTAL_FORMATION_INDEX formations, each with TOTAL_HERO_SLOT unit slots that start
    /// null. IsCharacterInParty skips the null slots.
    /// </summary>
    public HeroSlotSaveData[] heroSlotSaveData; // hero slot formation data save
    /// <summary>
    /// Saved as "item0", "item1" and so on in list order, next to an "item_count" key that bounds
    /// the loader's loop. Stackable items normally share one entry; equipment and unstackable items
    /// get one entry per unit.
    /// </summary>
    public List<InventorySaveData> inventorySaveData = new List<InventorySaveData>(); // item & equipment spare slot
    /// <summary>
    /// An array of structs, so changes have to go through the indexed path. Editing a local copy of
    /// a WorldSaveData does not reach this array, but its chapterSaveData array is a shared
    /// reference, so edits made through that array do.
    /// </summary>
    public WorldSaveData[] worldSaveData;
    /// <summary>
    /// Built in the same order as SOGameDatabase.core.allAchievementData. ProgressAchievement,
    /// GetAchievementTarget and GetAchievementIntValue read database entry i for save entry i, so
    /// the two must never be reordered independently.
    /// </summary>
    public AchievementSaveData[] achievementSaveData; // all achievement status save

    /// <summary>
    /// SetInitialData creates both lists empty, and LoadPlayerData appends saved entries to them;
    /// loading without Init would fail on a null list.
    /// </summary>
    public List<MailBoxSaveData> mailboxSaveData; // mailbox messages progress save
    public List<CraftSaveData> craftSaveData; // crafting list in crafting UI

    /// <summary>
    /// Holds a reference to one element of characterDatas, not a copy; it is only set through
    /// SetSelectedCharacterData, which also updates usedCharacterID.
    /// </summary>
    private BelviriaSaveCharacter curCharacterData;

	/// <summary>
	/// Time span between current time and last reward time arrived
	/// </summary>
    public TimeSpan currentSessionTimeSpan;

    /// <summary>
    /// Holds seven entries whose ids, "day1Reward" through "day7Reward", also serve as the pref
    /// keys for their claimed flags in SaveDailyRewards and LoadPlayerData.
    /// </summary>
    public DailyRewardData[] dailyRewardData;
    public List<AdvancedRewardedVideoAdsData> advancedRewardedVideoAdsData;

    /// <summary>
    /// Stores the last reward moment as six separate local-time components, written by
    /// ReInitializeDailyRewardDates and rebuilt into a DateTime by GetNextRewardTimeSpan.
    /// </summary>
    public int lastRewardDay;
    public int lastRewardMonth;
    public int lastRewardYear;
    public int lastRewardHour;
    public int lastRewardMinutes;
    public int lastRewardSeconds;

    /// <summary>
    /// IsDailyRewardInited stays false until InitializeDailyRewards runs. LoadPlayerData restores
    /// the daily reward block only when the "IsDailyRewardInited" key exists. It sets
    /// IsNewDayDetected once a full day has passed since the last reward time.
    /// </summary>
    public bool IsDailyRewardInited;
    public int daysAttended;
    public bool IsNewDayDetected;

    /// <summary>
    /// lastBlackMarketID names the store template in use, and blackMarketStoreData is the live
    /// stock left for each item. SaveBlackMarketData writes the stock as "itemID~quantity" pairs
    /// joined by commas.
    /// </summary>
    public string lastBlackMarketID;
    public string blackMarketEncryptedDate;
    public float blackMarketReRollElapsed;
    public BelviriaMaterialData[] blackMarketStoreData;

    /// <summary>
    /// energyRechargeElapsed holds the seconds that remained until the next energy point at the
    /// moment stored in energyEncryptedDate. SaveEnergy restamps that date to now on every write,
    /// so the pair always means the same thing. energyWasMax stops LoadEnergy from counting offline
    /// recovery.
    /// </summary>
    public string energyEncryptedDate;
    public float energyRechargeElapsed;
    public bool energyWasMax; // flag if energy was max at last exit

    /// <summary>
    /// Must run before LoadPlayerData, which fills the arrays and lists built here instead of
    /// creating its own.
    /// </summary>
    public void Init()
    {
        SetInitialData();
    }

    // set initial data when game first started
    public void SetInitialData()
    {
        // Runs first because the ownership loop below and
        // SetSelectedCharacterData(characterDatas[0]) both need the filled character array.
        InitCharacterData();
                
		int maxLength = 0; // variable for cache data length
		
        // These assignments replace the field initializers, so a fresh game starts at level 1 with
        // 0 exp, 0 gold, 5 goods, 2 diamonds, 5 energy and English.
        this.level = 1;
        this.exp = 0;
        this.golds = 0;
        this.goods = 5f;
        this.diamonds = 2f;
        this.energy = 5;
        this.currentLanguage = "en";
        this.premiumUser = false;
        this.alreadyRated = false;

        this.vipUser = -1;
        // The date is stamped even though vipUser is -1. LoadPlayerData only measures it once
        // vipUser is 0 or 1, and SetVIP restamps it when a VIP starts.
        this.vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

        this.lastCoinBonusElapsed = 0f;
		
		// save first hero index & unlock data
        maxLength = this.characterDatas.Length;
        // Only index 0, the first unit in allUnitData, starts both owned and discovered; every
        // other unit starts with neither flag.
        for (int i = 0; i < maxLength; ++i)
        {
            this.characterDatas[i].owned = i == 0; // is first data element owned
            this.characterDatas[i].discovered = i == 0; // is first data element discovered
        }

        // Every formation gets its own slot array of TOTAL_HERO_SLOT entries, and those entries
        // stay null until a unit is placed.
        this.heroSlotSaveData = new HeroSlotSaveData[BelviriaGameData.TOTAL_FORMATION_INDEX];

        maxLength = this.heroSlotSaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            this.heroSlotSaveData[i] = new HeroSlotSaveData();
            this.heroSlotSaveData[i].unit = new BelviriaSaveCharacter[BelviriaGameData.TOTAL_HERO_SLOT];
        }

        // This relies on the database holding at least one world, with a first chapter and a first
        // level in it; with an empty world list these lookups would throw.
        this.curSelectedWorld = BelviriaGameData.allWorldData[0].worldID;
        this.curSelectedChapter = BelviriaGameData.allWorldData[0].chapterData[0].chapterID;

        this.lastProgressWorld = BelviriaGameData.allWorldData[0].worldID;
        this.lastProgressChapter = BelviriaGameData.allWorldData[0].chapterData[0].chapterID;
        this.lastProgressLevel = BelviriaGameData.allWorldData[0].chapterData[0].levelData[0].levelID;

        // Builds the fully locked progress tree and then unlocks only its first world, chapter and
        // level; it has to come after the progress ids above and before any load.
        InitWorldData();

        // These statics pick world, chapter and level by id "1" through BelviriaGameData's
        // lookups, separately from the save fields set above. The next-selected trio starts out
        // equal to the current one.
        BelviriaGameData.currentSelectedWorldData = BelviriaGameData.GetWorldData("1");
        BelviriaGameData.currentSelectedChapterData = BelviriaGameData.currentSelectedWorldData.GetChapterData("1");
        BelviriaGameData.currentSelectedLevelData = BelviriaGameData.currentSelectedChapterData.GetLevelData("1");
        BelviriaGameData.nextSelectedWorldData = BelviriaGameData.currentSelectedWorldData;
        BelviriaGameData.nextSelectedChapterData = BelviriaGameData.currentSelectedChapterData;
        BelviriaGameData.nextSelectedLevelData = BelviriaGameData.currentSelectedLevelData;

		// the first character data is always the default character data
        this.SetSelectedCharacterData(this.characterDatas[0]);

        // One save record is created per database achievement, in the same order, and every
        // counter starts at zero.
        maxLength = SOGameDatabase.core.allAchievementData.Length;
        this.achievementSaveData = new AchievementSaveData[maxLength];

        // All achievements share one timestamp, so daily ones all measure their 24-hour reset in
        // LoadPlayerData from the same moment.
        string dateStamp = BelviriaMath.GetEncodedCurrentTime();

		// set initial data for all achievements
        for (int i = 0; i < maxLength; ++i)
        {
            SOAchievementData achData = SOGameDatabase.core.allAchievementData[i];

            // accepted is true for every type except Quest, so quests have to be accepted later.
            // showed copies the database autoVisible flag, and the same two rules are used again
            // when a daily achievement resets on load.
            this.achievementSaveData[i] = new AchievementSaveData()
            {
                id = achData.id,
                incLevel = 0,
                showed = achData.autoVisible,
                targetProgress = 0,
                progress = 0,
                rewardClaimed = false,
                encryptedDate = dateStamp, // initial data reference time
                accepted = achData.type != HGC.AchievementType.Quest, // set as accepted conditionally
                completed = false,
            };

			// counter for incremental progress quests
            for (int j = 0, s = achData.incrementalData.Length; j < s; ++j)
            {
                // ProgressAchievement treats a tier as done once progress is at least its count,
                // so a count of 0 would complete with no progress at all. Zero counts are raised
                // to 1. This writes into the database entry itself, not into the save.
                if (achData.incrementalData[j].count == 0)
                {
                    achData.incrementalData[j].count = 1;
                }
            }
        }

		// set initial authority for all buildings
        maxLength = SOGameDatabase.core.allBuildingData.Length;
        // Every building type starts undiscovered, unowned, unplaced and with quantity 0.
        // DiscoverNewBuilding, OwnedNewBuilding and PlacedNewBuilding change these flags later.
        this.buildingAuthoritySaveData = new BuildingAuthotirySaveData[maxLength];
        for (int i = 0; i < maxLength; ++i)
        {
            SOBuildingData data = SOGameDatabase.core.allBuildingData[i];
            this.buildingAuthoritySaveData[i] = new BuildingAuthotirySaveData();
            this.buildingAuthoritySaveData[i].buildingID = data.id;
            this.buildingAuthoritySaveData[i].discovered = false;
            this.buildingAuthoritySaveData[i].owned = false;
            this.buildingAuthoritySaveData[i].placed = false;
            this.buildingAuthoritySaveData[i].quantity = 0;
        }

        // Both lists start empty here, and LoadPlayerData only appends to them, so saved entries
        // never duplicate initial ones.
        this.mailboxSaveData = new List<MailBoxSaveData>();

        this.craftSaveData = new List<CraftSaveData>();

        // Stamps the last reward time with now and clears IsNewDayDetected; IsDailyRewardInited
        // stays false.
        this.ReInitializeDailyRewardDates();

        // Seven daily reward slots are created, with ids day1Reward through day7Reward.
        this.dailyRewardData = new DailyRewardData[7];
        for (int i = 0; i < 7; i++)
        {
            this.dailyRewardData[i] = new DailyRewardData();
            dailyRewardData[i].id = "day" + (i + 1) + "Reward"; // generate an unique save value
            dailyRewardData[i].claimed = false; // by default, claim is false
        }

        // Takes the first black market template. The reroll timer starts at a full
        // BLACKMARKET_REFRESH_TIME period and is stamped with now.
        this.lastBlackMarketID = SOGameDatabase.core.allBlackMarketData[0].id; // first black market id data
        this.blackMarketEncryptedDate = BelviriaMath.GetEncodedCurrentTime(); // by default, encrypt the first date
        this.blackMarketReRollElapsed = BelviriaGameData.BLACKMARKET_REFRESH_TIME; // initial elapsed time

        // The energy timer starts at a full recharge period. With energyWasMax set to true,
        // LoadEnergy restarts the timer instead of counting offline recovery if this state is the
        // one that gets loaded.
        this.energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME; // initial recharge elapsed
        this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime(); // initial encrypted date
        this.energyWasMax = true;

        // Copies the first template's items and quantities into the live stock; a template with no
        // items leaves blackMarketStoreData null.
        this.InitializeBlackMarketItemData(SOGameDatabase.core.allBlackMarketData[0]);

        // This list also starts empty; SaveAdvancedRewardedVideoAdsData adds an entry the first
        // time a given id is saved.
        this.advancedRewardedVideoAdsData = new List<AdvancedRewardedVideoAdsData>();
    }

    /// <summary>
    /// Initialize world data when user first play the game
    /// </summary>
    public void InitWorldData()
    {
		// fetch all world data first
        int maxLength = BelviriaGameData.allWorldData.Length;
        // Mirrors the allWorldData tree index for index:
        // worldSaveData[i].chapterSaveData[j].levelSaveData[k] matches
        // allWorldData[i].chapterData[j].levelData[k]. SaveWorldData and the loader depend on that
        // match.
        this.worldSaveData = new WorldSaveData[maxLength];

        for (int i = 0; i < maxLength; ++i)
        {
            BelviriaWorldData worldData = BelviriaGameData.allWorldData[i];
            // worldSaveData[i] is an array element of struct type, so writing through the index
            // changes the stored element directly; no new instance is needed, unlike chapters and
            // levels, which are assigned new values first.
            this.worldSaveData[i].id = worldData.worldID;
            this.worldSaveData[i].locked = true;

            int maxChapterLength = worldData.chapterData.Length;
            this.worldSaveData[i].chapterSaveData = new ChapterSaveData[maxChapterLength];
            for (int j = 0; j < maxChapterLength; ++j)
            {
                BelviriaChapterData chapterData = worldData.chapterData[j];
                this.worldSaveData[i].chapterSaveData[j] = new ChapterSaveData();
                this.worldSaveData[i].chapterSaveData[j].id = chapterData.chapterID;
                this.worldSaveData[i].chapterSaveData[j].locked = true;

                int maxLevelLength = chapterData.levelData.Length;
                this.worldSaveData[i].chapterSaveData[j].levelSaveData = new LevelSaveData[maxLevelLength];
                for (int k = 0; k < maxLevelLength; ++k)
                {
                    BelviriaLevelData levelData = chapterData.levelData[k];
                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k] = new LevelSaveData();
                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].id = levelData.levelID;
                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].locked = true;
                }
            }
        }

        // At start, first element on [0][0][0] (World - Chapter - Level) always unlocked
        this.worldSaveData[0].locked = false;
        // Only the first world, its first chapter and that chapter's first level start unlocked;
        // every other node stays locked until one of the Unlock methods runs.
        this.worldSaveData[0].chapterSaveData[0].locked = false;
        this.worldSaveData[0].chapterSaveData[0].levelSaveData[0].locked = false;
    }

    /// <summary>
    /// Initialize all world, chapter, level data as true (usually for developer mode)
    /// </summary>
    public void SetFakeChapterData()
    {
        // This first log prints even when developer mode is off; only the second one proves that
        // the unlock ran.
        Debug.Log("Setting Fake Chapter Data!!");

        // Has no effect outside DeveloperMode, so a normal build keeps its real progress even when
        // SetFakeBaseData calls this.
        if (BelviriaGameConfig.DeveloperMode == false)
            return;

        Debug.Log("Set Fake Chapter Data!!");

		// set every world, chapter, and level as fully unlocked.
        for (int i = 0, wLength0 = this.worldSaveData.Length; i < wLength0; ++i)
        {
            // Every world and chapter becomes unlocked and finished, and every level becomes
            // unlocked, finished and three-starred. Scores and hint flags are left as they were.
            this.worldSaveData[i].locked = false;

            for (int j = 0, cLength0 = this.worldSaveData[i].chapterSaveData.Length; j < cLength0; ++j)
            {
                this.worldSaveData[i].chapterSaveData[j].locked = false;
                this.worldSaveData[i].chapterSaveData[j].finished = true;

                for (int k = 0, lLength0 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < lLength0; ++k)
                {
                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].locked = false;
                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished = true;
                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star = 3;
                }
            }
        }
    }

    /// <summary>
    /// Determines whether the player already initalized daily rewards
    /// </summary>
    /// <returns><c>true</c> if this instance is daily reward initalize; otherwise, <c>false</c>.</returns>
    public bool IsDailyRewardInitalize()
    {
        // Returns the stored flag as is; it becomes true only through InitializeDailyRewards or a
        // loaded "IsDailyRewardInited" key.
        return IsDailyRewardInited;
    }

    /// <summary>
    /// Initialize daily rewards and all of rewards data to 0 this happens when player playing daily rewards game for the first time
    /// </summary>
    public void InitializeDailyRewards()
    {
        // Starts the attendance count at day 1 and marks the rewards as initialized.
        this.IsDailyRewardInited = true; // daily rewards 1st checker
        this.daysAttended = 1; // days attended (day 1) have been gifted
        this.IsNewDayDetected = true; // first time it always detected as new day

        // Stamps the reward time with now, then writes every daily reward key through
        // SaveDailyRewards; Save is not called here, so the prefs are not flushed.
        this.ReInitializeDailyRewardDates();

        this.SaveDailyRewards();
    }

    /// <summary>
    /// Re initialize data for daily rewards
    /// </summary>
    public void ReInitializeDailyRewardDates()
    {
        // The six components are stored separately; GetNextRewardTimeSpan later rebuilds them into
        // one local DateTime.
        this.lastRewardDay = DateTime.Now.Day;
        this.lastRewardMonth = DateTime.Now.Month;
        this.lastRewardYear = DateTime.Now.Year;
        this.lastRewardHour = DateTime.Now.Hour;
        this.lastRewardMinutes = DateTime.Now.Minute;
        this.lastRewardSeconds = DateTime.Now.Second;
        this.IsNewDayDetected = false;
    }

    /// <summary>
    /// Gets all daily rewards 
    /// </summary>
    public void ResetAllDailyRewards()
    {
        // Clears the claimed flags in memory only; SaveDailyRewards must run before they reach the
        // prefs.
        for (int i = 0, s = this.dailyRewardData.Length; i < s; i++)
        {
            this.dailyRewardData[i].claimed = false; // set all of them to false first
        }
    }

    /// <summary>
    /// Determines whether there is any unclaimed rewards
    /// </summary>
    /// <returns><c>true</c> if there is any unclaimed rewards; otherwise, <c>false</c>.</returns>
    public bool IsThereAnyUnclaimedRewards()
    {
        // Only the first daysAttended slots are checked, so days the player has not reached never
        // count as unclaimed. With daysAttended 3 and days 1 and 2 claimed, day 3 makes this
        // return true. The loop expects daysAttended to stay within the seven slots.
        for (int i = 0; i < this.daysAttended; i++)
        {
            if (this.dailyRewardData[i].claimed == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Totals the unclaimed rewards.
    /// </summary>
    /// <returns>The unclaimed rewards.</returns>
    public int TotalThereAnyUnclaimedRewards()
    {
        // Counts the same range as IsThereAnyUnclaimedRewards. With daysAttended 4 and only day 2
        // claimed, it returns 3.
        int total = 0;

        for (int i = 0; i < this.daysAttended; i++)
        {
            if (dailyRewardData[i].claimed == false)
            {
                ++total;
            }
        }

        return total;
    }

    /// <summary>
    /// Set initial fake data for player (only for developer mode)
    /// </summary>
    private void SetFakeBaseData()
    {
        // LoadPlayerData calls this after every load in DeveloperMode, so the bonuses below are
        // added again on each load, not only once.
        int maxLength = 0; // cache variable

        Debug.Log("CAUTION : FAKE PLAYER BASE DATA INITIALIZED !!");

        this.golds = this.golds + 100000f; // add 100k gold
        this.diamonds = this.diamonds + 100000f; // add 100k diamonds
        this.goods = this.goods + 100000f;
        // Energy goes up by 5 directly here, without GetEnergy's cap or timer handling.
        this.energy = this.energy + 5;

        this.currentLanguage = "en";
        this.level = 30; // set fake initlal level as 30
        // Random.Range with int arguments excludes the upper bound, so the fake exp always stays
        // below the amount GetEXPToLevel reports for level 31.
        this.exp = UnityEngine.Random.Range(0, BelviriaGameData.GetEXPToLevel(this.level + 1)); // generate fake exp with non 0

        // give all equipment & materials
        maxLength = SOGameDatabase.core.allItemData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            SOItemData itemData = SOGameDatabase.core.allItemData[i];
            // Every non-equipment item is added 999 at a time, and every equipment item once.
            // Gold, diamond and energy items go to their currencies; energy goes through
            // GetEnergy, which caps the count at 999.
            if (itemData.category != HGC.ItemCategory.Equipment)
            {
                this.GetNewItemData(itemData.id, 999);
            }
            else
            {
                this.GetNewItemData(itemData.id);
            }
        }

        // Adds one more of this sword on top of the copy the loop already gave.
        this.GetNewItemData("sword_shortSword_A");

        this.SetFakeChapterData();

        // SavePlayerData already ends by calling Save, so the second call just flushes again.
        this.SavePlayerData(); // save it
        this.Save(); // write all data
    }

    // Initialize unit data index
    private void InitCharacterData()
    {
        // Each unit record gets its index, unit data and id, and runs its own SetInitialData
        // before it is placed.
        int maxLength = SOGameDatabase.core.allUnitData.Length;
        this.characterDatas = new BelviriaSaveCharacter[maxLength];

        for (int i = 0; i < maxLength; ++i)
        {
            BelviriaSaveCharacter charData = new BelviriaSaveCharacter();
            charData.charIndex = i;
            charData.unitData = SOGameDatabase.core.allUnitData[i];
            charData.charID = charData.unitData.id;
            charData.SetInitialData();
            // AddNewCharacterSaveData puts the record in the first null slot. The array is new and
            // filled in order, so that slot is always i, which keeps characterDatas aligned with
            // allUnitData.
            AddNewCharacterSaveData(charData);
        }
    }

    #region PLAYER SAVE DATA
    /// <summary>
    /// Save this player data to a unique slot
    /// </summary>
    public void SavePlayerData()
    {
		// save an engine version to determine progress compability
        BelviriaSavePref.Save("fantasyStory", BelviriaGameData.GAME_VERSION_CODE);

        // SaveCharacters reads GetSelectedCharacterData().charID, so a selected character has to
        // exist before this runs. SaveAllItems saves gold, diamonds and goods again, and SaveGold
        // progresses an achievement that flushes the prefs by itself.
        this.SaveLevelAndEXP(); // save player level data
        this.SavePlayerName(); // save name data
        this.SaveGold(); // save gold
        this.SaveDiamond(); // save diamonds data
        this.SaveGoods();
        this.SaveEnergy(); // save current energy player has
        this.SaveCustomAnalytics(); // save custom analytics
        this.SaveDateTime(); // save this login time
        this.SaveCharacters(); // save characters data
        this.SaveAllItems();
        this.SaveAllBuildings(); // save all buildings data
        this.SaveAllBuildingsAuthority(); // save all buildings data unlock flags
        this.SaveWorldData(); // save all world data
        this.SaveAchievements(); // save all achievements data
        this.SaveAllMailBox(); // save all mailbox data
        this.SaveCraftList(); // save all crafting list items
        this.SaveDailyRewards(); // save daily rewards data
        this.SaveBlackMarketData(); // save all blackmarket data
        this.SaveLanguage(); // save current languagw id

        // Everything above only queues writes; this call flushes them, and nothing persists until
        // it runs.
        this.Save(); // save & write all

        Debug.Log("Save Player Data Complete!!");
    }

    /// <summary>
    /// Save single building unlock flags
    /// </summary>
    /// <param name="id">Id.</param>
    public void SaveBuildingAuthority(string id)
    {
        // Writes every entry whose id matches, not just the first. Booleans become 1 or 2, so a
        // discovered, owned, unplaced building with quantity 0 is written as "2,2,1,0".
        int maxLength = this.buildingAuthoritySaveData.Length;

        for (int i = 0; i < maxLength; ++i)
        {
            BuildingAuthotirySaveData data = buildingAuthoritySaveData[i];
            if (data.buildingID == id)
            {
                int discovered = data.discovered == false ? 1 : 2;
                int owned = data.owned == false ? 1 : 2;
                int placed = data.placed == false ? 1 : 2;
                int quantity = data.quantity;

                string format = discovered + "," + owned + "," + placed + "," + quantity;

                BelviriaSavePref.Save("building_" + data.buildingID, format);
            }
        }
    }

    /// <summary>
    /// Save all buildings unlock flags
    /// </summary>
    public void SaveAllBuildingsAuthority()
    {
        // Writes the same "discovered,owned,placed,quantity" record for every building type,
        // whatever changed.
        int maxLength = this.buildingAuthoritySaveData.Length;

        for (int i = 0; i < maxLength; ++i)
        {
            BuildingAuthotirySaveData data = buildingAuthoritySaveData[i];

            int discovered = data.discovered == false ? 1 : 2;
            int owned = data.owned == false ? 1 : 2;
            int placed = data.placed == false ? 1 : 2;
            int quantity = data.quantity;

            string format = discovered + "," + owned + "," + placed + "," + quantity;

            BelviriaSavePref.Save("building_" + data.buildingID, format);
        }
    }

    /// <summary>
    /// Save all data in black market
    /// </summary>
    public void SaveBlackMarketData()
    {
        // The reroll time is rounded to whole seconds, so 59.6 is stored as 60. The loader reads
        // it back as an int.
        BelviriaSavePref.Save("lastBlackMarketID", this.lastBlackMarketID);
        BelviriaSavePref.Save("blackMarketEncryptedDate", this.blackMarketEncryptedDate);
        BelviriaSavePref.Save("blackMarketReRollElapsed", Mathf.RoundToInt(this.blackMarketReRollElapsed));

        // The stock key is only written when stock exists. Two items become "itemA~3,itemB~1"; the
        // index check leaves out a trailing comma.
        if (this.blackMarketStoreData != null)
        {
            string format = string.Empty;

            for (int i = 0, s = blackMarketStoreData.Length; i < s; ++i)
            {
                format += this.blackMarketStoreData[i].item.id + "~" + this.blackMarketStoreData[i].quantity;

                if (i != s - 1)
                {
                    format += ",";
                }
            }

            BelviriaSavePref.Save("blackMarketStoreData", format);
        }
    }

    /// <summary>
    /// Set the black market id and re reroll elapsed to save
    /// </summary>
    /// <param name="blackMarketID"> internal id </param>
    /// <param name="elapsed"> elapsed time for next re roll </param>
    public void SaveBlackMarketData(string blackMarketID, float elapsed)
    {
        // Stamps the reroll date with now, so the elapsed value passed in counts from this moment.
        // It then writes all black market keys.
        this.lastBlackMarketID = blackMarketID;
        this.blackMarketEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
        this.blackMarketReRollElapsed = elapsed;

        this.SaveBlackMarketData();
    }

    /// <summary>
    /// Initialize all item data in black market store data 
    /// </summary>
    /// <param name="blackMarketData">Black market data.</param>
    public void InitializeBlackMarketItemData(SOBlackMarketData blackMarketData)
    {
        // A template with no items leaves the previous stock untouched instead of clearing it.
        int maxLength = blackMarketData.shopItemData.Length;
        if (maxLength > 0)
        {
            this.blackMarketStoreData = new BelviriaMaterialData[maxLength];
            for (int i = 0; i < maxLength; ++i)
            {
                this.blackMarketStoreData[i] = new BelviriaMaterialData();
                this.blackMarketStoreData[i].item = blackMarketData.shopItemData[i].item;
                this.blackMarketStoreData[i].quantity = blackMarketData.shopItemData[i].quantity;
            }
        }
    }

    /// <summary>
    /// Set item quantitiy after buying item in black market, this will subtract the quantity
    /// </summary>
    /// <param name="itemID">Item I.</param>
    /// <param name="quantity">Quantity.</param>
    public void BuyBlackMarketItem(string itemID, int quantity = 1)
    {
        // The search does not stop at the first match, so every entry with this item id loses the
        // quantity. Each is clamped at zero: 2 in stock minus 3 bought gives 0.
        for (int i = 0, s = blackMarketStoreData.Length; i < s; ++i)
        {
            if (blackMarketStoreData[i].item.id == itemID)
            {
                blackMarketStoreData[i].quantity -= quantity;

                if (blackMarketStoreData[i].quantity < 0)
                {
                    blackMarketStoreData[i].quantity = 0; // limit min out 0
                }
            }
        }
    }

    /// <summary>
    /// Gets the current black market item data quantity.
    /// </summary>
    /// <returns>The current black market item data quantity.</returns>
    /// <param name="itemID">Item I.</param>
    public int GetCurrentBlackMarketItemDataQuantity(string itemID)
    {
        // Returns the first matching entry's stock, or 0 when the item is not in the current
        // store.
        for (int i = 0, s = blackMarketStoreData.Length; i < s; ++i)
        {
            if (blackMarketStoreData[i].item.id == itemID)
            {
                return blackMarketStoreData[i].quantity;
            }
        }

        return 0;
    }

    /// <summary>
    /// Flushes the prefs when called with true and does nothing when called with false.
    /// </summary>
    private void OnApplicationPause(bool cond)
    {
        if (cond == true)
        {
            this.Save();
        }
    }

    private void OnApplicationQuit()
    {
        this.Save();
    }

    /// <summary>
    /// Load saved player data
    /// </summary>
    public void LoadPlayerData()
    {
        Debug.Log("Loading Player Data..");

		/* fantasyStory is reference key. if its not exist, mean its being new installed game */
        if (BelviriaSavePref.HasKey("fantasyStory"))
        {
            Debug.Log("Player Data Found !");

            this.level = BelviriaSavePref.LoadInt("level");
            this.exp = BelviriaSavePref.LoadInt("exp");

            if (BelviriaSavePref.HasKey("playerName") == true)
            {
                playerName = BelviriaSavePref.LoadString("playerName");
            }

            // All three currencies are read back as floats, matching the float writes in SaveGold,
            // SaveDiamond and SaveGoods.
            this.golds = BelviriaSavePref.LoadFloat("golds");
            this.diamonds = BelviriaSavePref.LoadFloat("diamonds");
            this.goods = BelviriaSavePref.LoadFloat("goods");

            this.premiumUser = BelviriaSavePref.LoadBool("premiumUser");
            this.vipUser = BelviriaSavePref.LoadInt("vipUser");
            this.vipEncryptedDate = BelviriaSavePref.LoadString("vipEncryptedDate");

            // VIP duration is measured from vipEncryptedDate. Say the regular duration were 86400
            // seconds and 90000 have passed: the flag drops to -1, the date restarts and both keys
            // are written at once, without waiting for the next full save.
            if (this.vipUser >= 0) // GOT IT !
            {
                float vipElapsed = BelviriaMath.GetTotalSecondsFromEncryptedDate(this.vipEncryptedDate);

                if (this.vipUser == 0) // regular
                {
                    if (vipElapsed >= BelviriaGameData.VIP_REGULER_TIME)
                    {
                        this.vipUser = -1; // playah not done buying yet
                        this.vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
                        BelviriaSavePref.Save("vipUser",this.vipUser);
                        BelviriaSavePref.Save("vipEncryptedDate",this.vipEncryptedDate);
                    }
                }
                else if (this.vipUser == 1) // super
                {
                    if (vipElapsed >= BelviriaGameData.VIP_SUPER_TIME)
                    {
                        this.vipUser = -1; // playah not done buying yet
                        this.vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
                        BelviriaSavePref.Save("vipUser",this.vipUser);
                        BelviriaSavePref.Save("vipEncryptedDate",this.vipEncryptedDate);
                    }
                }
            }
            
            this.totalBuyPremium = BelviriaSavePref.LoadInt("totalBuyPremium");
            this.totalGoldSpend = BelviriaSavePref.LoadInt("totalGoldSpend");
            this.totalDiamondSpend = BelviriaSavePref.LoadInt("totalDiamondSpend");

            this.alreadyRated = BelviriaSavePref.LoadBool("alreadyRated");

            // The inventory is rebuilt from scratch. Each "itemN" record splits at commas into id,
            // item id, quantity, upgrade level, grade name, bonus list and user unit id. Indices
            // with no key are skipped, and the loop runs up to "item_count".
            this.inventorySaveData = new List<InventorySaveData>();
            int itemCount = BelviriaSavePref.LoadInt("item_count");
            if (itemCount > 0)
            {
                for (int i = 0; i < itemCount; ++i)
                {
                    if (BelviriaSavePref.HasKey("item" + i) == true)
                    {
                        string[] data = BelviriaSavePref.LoadString("item" + i).Split(',');

                        InventorySaveData invData = new InventorySaveData();
                        invData.id = data[0];
                        invData.item = SOGameDatabase.core.GetItemData(data[1]);
                        invData.quantity = int.Parse(data[2]);
                        invData.upgradeLevel = int.Parse(data[3]);
                        invData.gradeTier = (HGC.GradeTier)System.Enum.Parse(typeof(HGC.GradeTier), data[4]);

                        // The bonus field is "null" when there are no bonuses. Otherwise it holds
                        // entries joined by '~', each one "attribute^addType^fromAttribute^value"
                        // with enum names and an invariant-culture float.
                        string bonusData = data[5];
                        if (bonusData != "null")
                        {
                            string[] bonusPack = null;
                            if (bonusData.Contains("~") == true)
                            {
                                bonusPack = bonusData.Split('~');
                            }
                            else
                            {
                                bonusPack = new string[] { bonusData };
                            }

                            invData.bonusData = new List<BelviriaAttributesBonusData>();

                            for (int j = 0, bLength0 = bonusPack.Length; j < bLength0; ++j)
                            {
                                string[] bonusDataDetails = bonusPack[j].Split('^');

                                BelviriaAttributesBonusData bonusAttrData = new BelviriaAttributesBonusData();
                                bonusAttrData.attributes = (HGC.UnitAttributes)System.Enum.Parse(typeof(HGC.UnitAttributes), bonusDataDetails[0]);
                                bonusAttrData.addType = (HGC.AdditionalType)System.Enum.Parse(typeof(HGC.AdditionalType), bonusDataDetails[1]);
                                bonusAttrData.fromAttribute = (HGC.UnitAttributes)System.Enum.Parse(typeof(HGC.UnitAttributes), bonusDataDetails[2]);
                                // float.Parse uses the invariant culture, as does the
                                // float-to-string in SaveItem, so the value never holds a comma.
                                bonusAttrData.value = float.Parse(bonusDataDetails[3], CultureInfo.InvariantCulture);

                                invData.bonusData.Add(bonusAttrData);
                            }
                        }

                        // A null usedByUnitID was written as an empty field, since string
                        // concatenation turns null into nothing, so it loads back as an empty
                        // string.
                        invData.usedByUnitID = data[6];

                        this.inventorySaveData.Add(invData);
                    }
                }
            }

            // Records are matched to units by position i in allUnitData, so this only works while
            // characterDatas keeps that same order.
            int charCount = SOGameDatabase.core.allUnitData.Length;
            for (int i = 0; i < charCount; ++i)
            {
                string charID = SOGameDatabase.core.allUnitData[i].id;
                if (BelviriaSavePref.HasKey("hero_" + charID) == true)
                {
                    string[] data = BelviriaSavePref.LoadString("hero_" + charID).Split(',');
                    // The fields are owned (0/1), level, exp, star, discovered (0/1), equipment,
                    // skills and rebirth id. A record such as
                    // "1,5,120,2,1,itemA-null,sk1^3-sk2^1,x" loads as owned, level 5, 120 exp, 2
                    // stars and discovered.
                    this.characterDatas[i].owned = (int.Parse(data[0]) == 1) ? true : false;
                    this.characterDatas[i].level = int.Parse(data[1]);
                    this.characterDatas[i].exp = int.Parse(data[2]);

                    if (data.Length > 3)
                    {
                        this.characterDatas[i].star = int.Parse(data[3]);
                    }

                    this.characterDatas[i].discovered = int.Parse(data[4]) == 1 ? true : false;

                    // The two equipment ids are looked up in the inventory loaded just above, so
                    // items must load before heroes. An empty slot was saved as "null", which
                    // matches no "item…" id, so it becomes null.
                    string[] equipmentData = data[5].Split('-');
                    this.characterDatas[i].equipments[0].data = GetInventorySaveData(equipmentData[0]);
                    this.characterDatas[i].equipments[1].data = GetInventorySaveData(equipmentData[1]);

                    // Skills are "id^level" pairs joined by '-'. Each id is looked up on the
                    // character through GetCharacterSkill2048Data, and only its level is restored.
                    if (string.IsNullOrEmpty(data[6]) == false)
                    {
                        string[] skillData = null;

                        if (data[6].Contains("-") == true)
                        {
                            skillData = data[6].Split('-');
                        }
                        else
                        {
                            skillData = new string[] { data[6] };
                        }

                        int skillLength = skillData.Length;

                        if (skillLength > 0)
                        {
                            for (int j = 0; j < skillLength; ++j)
                            {
                                string[] dat = skillData[j].Split('^');

                                BelviriaSaveCharacter.Skills2048 skillDatat = this.characterDatas[i].GetCharacterSkill2048Data(dat[0]);
                                skillDatat.level = int.Parse(dat[1]);
                            }
                        }
                    }

                    this.characterDatas[i].rebirthCharID = data[7];
                }
            }

            // The selection itself is restored near the end of loading, once every character
            // record is filled.
            this.usedCharacterID = BelviriaSavePref.LoadString("usedCharacterID"); // get last used character id

            if (BelviriaSavePref.HasKey("curSelectedWorld") == true)
            {
                this.curSelectedWorld = BelviriaSavePref.LoadString("curSelectedWorld"); // get last world
            }

            if (BelviriaSavePref.HasKey("curSelectedChapter") == true)
            {
                this.curSelectedChapter = BelviriaSavePref.LoadString("curSelectedChapter"); // get last chapter
            }

            if (BelviriaSavePref.HasKey("lastProgressWorld") == true)
            {
                this.lastProgressWorld = BelviriaSavePref.LoadString("lastProgressWorld"); // get last world
            }

            if (BelviriaSavePref.HasKey("lastProgressChapter") == true)
            {
                this.lastProgressChapter = BelviriaSavePref.LoadString("lastProgressChapter"); // get last chapter
            }

            if (BelviriaSavePref.HasKey("lastProgressLevel") == true)
            {
                this.lastProgressLevel = BelviriaSavePref.LoadString("lastProgressLevel"); // get last level
            }

            // Rebuilds the last play time from the six components SaveDateTime wrote and stores
            // the gap to now in seconds.
            int day = BelviriaSavePref.LoadInt("lastDay");
            int month = BelviriaSavePref.LoadInt("lastMonth");
            int year = BelviriaSavePref.LoadInt("lastYear");
            int hour = BelviriaSavePref.LoadInt("lastHour");
            int minute = BelviriaSavePref.LoadInt("lastMinute");
            int second = BelviriaSavePref.LoadInt("lastSecond");

            DateTime loginDate = new DateTime(year, month, day, hour, minute, second);
            DateTime now = DateTime.Now;
            TimeSpan span = now.Subtract(loginDate);

            this.totalSecondsFromLastPlay = (float)span.TotalSeconds;

            // Runs before the building data is read; LoadEnergy also adds any energy recovered
            // while the game was closed.
            this.LoadEnergy();

            // BUILDING LOAD
            //-------------------------------------------------
            int buildingCount = BelviriaSavePref.LoadInt("building_count");
            if (buildingCount > 0)
            {
                for (int i = 0; i < buildingCount; ++i)
                {
                    if (BelviriaSavePref.HasKey("building" + i) == true)
                    {
                        string[] data = BelviriaSavePref.LoadString("building" + i).Split(',');

                        BuildingSaveData buildingData = new BuildingSaveData();
                        buildingData.id = data[0];
                        buildingData.buildingID = data[1];
                        buildingData.level = int.Parse(data[2]);
                        buildingData.scaleX = int.Parse(data[3]);
                        buildingData.tileX = int.Parse(data[4]);
                        buildingData.tileY = int.Parse(data[5]);
                        buildingData.payoutElapsed = float.Parse(data[6]);
                        buildingData.param = data[7] != "null" ? data[7] : string.Empty;
                        buildingData.encryptedDate = data[8];
                        buildingData.upgradeElapsed = float.Parse(data[9]);
                        buildingData.upgradeEncryptedDate = data[10];
                        buildingData.IsUpgrading = int.Parse(data[11]) == 2;
                        buildingData.IsNewBuilding = int.Parse(data[12]) == 2;

                        this.buildingSaveData.Add(buildingData);
                    }
                }
            }

            // BuildingAuthotirySaveData is a class, so the assignments through the local data
            // variable change the array entries themselves.
            int maxLength = this.buildingAuthoritySaveData.Length;
            for (int i = 0; i < maxLength; ++i)
            {
                BuildingAuthotirySaveData data = buildingAuthoritySaveData[i];
                if (BelviriaSavePref.HasKey("building_" + data.buildingID) == true)
                {
                    string[] refdata = BelviriaSavePref.LoadString("building_" + data.buildingID).Split(',');

                    data.discovered = int.Parse(refdata[0]) == 2;
                    data.owned = int.Parse(refdata[1]) == 2;
                    data.placed = int.Parse(refdata[2]) == 2;
                    data.quantity = int.Parse(refdata[3]);
                }
            }

            // USER PROGRESS LOAD
            //---------------------------------------------------
            maxLength = BelviriaGameData.allWorldData.Length;
            int maxChapterLength = 0;
            int maxLevelLength = BelviriaGameData.allWorldData[0].chapterData.Length;
            for (int i = 0; i < maxLength; ++i)
            {
                string worldKey = "world" + BelviriaGameData.allWorldData[i].worldID;
                if (BelviriaSavePref.HasKey(worldKey) == true)
                {
                    int refData = BelviriaSavePref.LoadInt(worldKey);
                    string formattedValue = refData.ToString();

                    bool locked = int.Parse(formattedValue[0].ToString()) == 2 ? true : false;
                    bool finished = int.Parse(formattedValue[1].ToString()) == 2 ? true : false;

                    this.worldSaveData[i].locked = locked;
                    this.worldSaveData[i].finished = finished;

                    maxChapterLength = BelviriaGameData.allWorldData[i].chapterData.Length;
                    for (int j = 0; j < maxChapterLength; ++j)
                    {
                        // Chapters are read only inside a world whose key exists, and use the same
                        // two-digit packing. The key depends only on the chapter id, so chapters
                        // in different worlds that share an id also share a key.
                        string chapterKey = "chapter" + BelviriaGameData.allWorldData[i].chapterData[j].chapterID;
                        if (BelviriaSavePref.HasKey(chapterKey) == true)
                        {
                            int refChapterData = BelviriaSavePref.LoadInt(chapterKey);
                            string formattedChapterValue = refChapterData.ToString();

                            bool chapterLocked = int.Parse(formattedChapterValue[0].ToString()) == 2 ? true : false;
                            bool chapterFinished = int.Parse(formattedChapterValue[1].ToString()) == 2 ? true : false;

                            this.worldSaveData[i].chapterSaveData[j].locked = chapterLocked;
                            this.worldSaveData[i].chapterSaveData[j].finished = chapterFinished;

                            maxLevelLength = BelviriaGameData.allWorldData[i].chapterData[j].levelData.Length;
                            for (int k = 0; k < maxLevelLength; ++k)
                            {
                                string levelKey = chapterKey + "_" + BelviriaGameData.allWorldData[i].chapterData[j].levelData[k].levelID;
                                if (BelviriaSavePref.HasKey(levelKey) == true)
                                {
                                    // A level record is "locked~finished~hint~score~star" with 1/2
                                    // flags. "1~2~1~1500~3" loads as unlocked, finished, no hint,
                                    // score 1500 and 3 stars.
                                    string[] data = BelviriaSavePref.LoadString(levelKey).Split('~');

                                    bool levelLocked = int.Parse(data[0]) == 2 ? true : false;
                                    bool levelFinished = int.Parse(data[1]) == 2 ? true : false;
                                    bool usingHint = int.Parse(data[2]) == 2 ? true : false;
                                    int score = int.Parse(data[3]);
                                    int star = int.Parse(data[4]);

                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].locked = levelLocked;
                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished = levelFinished;
                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].usingHint = usingHint;
                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].score = score;
                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star = star;
                                }
                            }
                        }
                    }
                }
            }

            // ACHIEVEMENT DATA
            maxLength = SOGameDatabase.core.allAchievementData.Length;
            // An achievement record is "incLevel-status-progress-completed-date-target". The
            // status is three digits for accepted, showed and rewardClaimed, so "221" means
            // accepted, shown and not yet claimed.
            for (int i = 0; i < maxLength; ++i)
            {
                string id = "achievement_" + SOGameDatabase.core.allAchievementData[i].id;
                if (BelviriaSavePref.HasKey(id) == true)
                {
                    string[] data = BelviriaSavePref.LoadString(id).Split('-');

                    this.achievementSaveData[i].incLevel = int.Parse(data[0]);

                    string s_status = data[1];

                    bool s_accepted = int.Parse(s_status[0].ToString()) == 2 ? true : false;
                    bool s_showed = int.Parse(s_status[1].ToString()) == 2 ? true : false;
                    bool s_rewardClaimed = int.Parse(s_status[2].ToString()) == 2 ? true : false;
                    
                    bool s_completed = int.Parse(data[3]) == 2 ? true : false;

                    this.achievementSaveData[i].accepted = s_accepted;
                    this.achievementSaveData[i].showed = s_showed;

                    this.achievementSaveData[i].rewardClaimed = s_rewardClaimed;
                    this.achievementSaveData[i].progress = int.Parse(data[2]);
                    this.achievementSaveData[i].encryptedDate = data[4];
                    this.achievementSaveData[i].targetProgress = int.Parse(data[5]);
                    this.achievementSaveData[i].completed = s_completed;

                    // A daily achievement whose stored date is at least 86400 seconds old is
                    // reset. Tier, progress, target, completion and claim are cleared, visibility
                    // and acceptance go back to their database defaults, and the date restarts
                    // now.
                    if (SOGameDatabase.core.allAchievementData[i].season == HGC.AchievementSeason.Daily)
                    {
                        float daySeconds = BelviriaMath.GetTotalSecondsFromEncryptedDate(this.achievementSaveData[i].encryptedDate);

                        if (daySeconds >= 60f * 60f * 24f)
                        {
                            this.achievementSaveData[i].rewardClaimed = false; // reset
                            this.achievementSaveData[i].incLevel = 0; // reset
                            this.achievementSaveData[i].progress = 0; // reset
                            this.achievementSaveData[i].targetProgress = 0; // reset
                            this.achievementSaveData[i].completed = false; // reset
                            this.achievementSaveData[i].incLevel = 0; // reset

                            this.achievementSaveData[i].showed = SOGameDatabase.core.allAchievementData[i].autoVisible;
                            this.achievementSaveData[i].accepted = SOGameDatabase.core.allAchievementData[i].type != HGC.AchievementType.Quest;

                            this.achievementSaveData[i].encryptedDate = BelviriaMath.GetEncodedCurrentTime(); // set new date
                        }
                    }
                }
            }

            // MAILBOX DATA
            int mailboxCount = BelviriaSavePref.LoadInt("mailbox_count");
            if (mailboxCount > 0)
            {
                for (int i = 0; i < mailboxCount; ++i)
                {
                    if (BelviriaSavePref.HasKey("mailbox_" + i) == true)
                    {
                        string[] data = BelviriaSavePref.LoadString("mailbox_" + i).Split(',');

                        MailBoxSaveData mailboxData = new MailBoxSaveData();
                        mailboxData.id = data[0];
                        mailboxData.read = int.Parse(data[1]) == 2;
                        mailboxData.itemRewardData = SOGameDatabase.core.GetItemData(data[2]);
                        mailboxData.itemRewardCount = int.Parse(data[3]);
                        mailboxData.source = (HGC.RewardSource)System.Enum.Parse(typeof(HGC.RewardSource), data[4]);
                        mailboxData.expireElapsed = float.Parse(data[5], CultureInfo.InvariantCulture);
                        mailboxData.sourceId = data[6];
                        mailboxData.rewardClaimed = int.Parse(data[7]) == 2;
                        mailboxData.encryptedDate = data[8];

                        // The remaining lifetime is shifted by the time spent offline, then the
                        // date restarts now. For example, 86400 seconds stored with 3600 passed
                        // leaves 82800. A result of 0 or less makes the mail count as expired in
                        // the unclaimed checks.
                        float eSpan = mailboxData.expireElapsed - BelviriaMath.GetTotalSecondsFromEncryptedDate(mailboxData.encryptedDate);
                        mailboxData.expireElapsed = eSpan;
                        mailboxData.encryptedDate = BelviriaMath.GetEncodedCurrentTime(); // set a new one

                        this.mailboxSaveData.Add(mailboxData);
                    }
                }
            }

            // CRAFTING LIST DATA LOAD
            int craftingCount = BelviriaSavePref.LoadInt("craftingList_count");
            if (craftingCount > 0)
            {
                for (int i = 0; i < craftingCount; ++i)
                {
                    if (BelviriaSavePref.HasKey("craftingList_" + i) == true)
                    {
                        string[] data = BelviriaSavePref.LoadString("craftingList_" + i).Split(',');

                        CraftSaveData craftData = new CraftSaveData();
                        craftData.itemID = data[0];
                        craftData.quantity = int.Parse(data[1]);
                        craftData.craftElapsed = float.Parse(data[2], CultureInfo.InvariantCulture);
                        craftData.dateInfo = data[3];

                        this.craftSaveData.Add(craftData);
                    }
                }
            }

            // DAILY REWARD
            if (BelviriaSavePref.HasKey("IsDailyRewardInited") == true)
            {
                this.IsDailyRewardInited = BelviriaSavePref.LoadBool("IsDailyRewardInited");
                this.daysAttended = BelviriaSavePref.LoadInt("daysAttended");

                this.lastRewardDay = BelviriaSavePref.LoadInt("lastRewardDay");
                this.lastRewardMonth = BelviriaSavePref.LoadInt("lastRewardMonth");
                this.lastRewardYear = BelviriaSavePref.LoadInt("lastRewardYear");
                this.lastRewardHour = BelviriaSavePref.LoadInt("lastRewardHour");
                this.lastRewardMinutes = BelviriaSavePref.LoadInt("lastRewardMinutes");
                this.lastRewardSeconds = BelviriaSavePref.LoadInt("lastRewardSeconds");
                // GetNextRewardTimeSpan measures from the stored reward moment to now, so the
                // check below counts full 24-hour periods, not calendar days.
                this.currentSessionTimeSpan = GetNextRewardTimeSpan();

                // hour check already happen in GetNextRewardTimeSpan() via session timespan
                if (currentSessionTimeSpan.Days >= 1)
                {
                    IsNewDayDetected = true; // detected as new day
                }
                else
                {
                    IsNewDayDetected = false; // no need it are
                }

                maxLength = this.dailyRewardData.Length;

                // Each claimed flag is read from the key named by its slot id, day1Reward through
                // day7Reward.
                for (int i = 0; i < maxLength; ++i)
                {
                    this.dailyRewardData[i].claimed = BelviriaSavePref.LoadBool(this.dailyRewardData[i].id);
                }
            }

            // The black market falls back to its template when no stock string was saved; the ads
            // records are appended to the list made in SetInitialData.
            LoadBlackMarketData(); // LOAD ALL BLACKMARKET DATA
            LoadAdvancedRewardedVideoAdsData(); // load all advanced reward video save

            this.currentLanguage = BelviriaSavePref.LoadString("currentLanguage");

            // NOTE : it happen sometimes after first transition
            if (currentLanguage == string.Empty)
            {
                // An empty language value falls back to "en".
                currentLanguage = "en";
            }

            // load currently selceted unit at last play
            if (string.IsNullOrEmpty(usedCharacterID) == false)
            {
                // Restores the selected character by id; SetSelectedCharacterData then keeps
                // usedCharacterID and curCharacterData in step.
                BelviriaSaveCharacter c = this.GetCharacterData(usedCharacterID);
                this.SetSelectedCharacterData(c);
            }
        }
        else // if not found, just save for the first time
        {
            // On a first run this writes the whole default state built by SetInitialData,
            // including the "fantasyStory" key, so the next load takes the branch above.
            this.SavePlayerData();
        }

        Debug.Log("Loading Fake Data : " + BelviriaGameConfig.DeveloperMode);

		// if developer mode is on, give user fake base data to ease everything (no more n00b !)
        if (BelviriaGameConfig.DeveloperMode == true)
        {
            // Runs after both branches, so in DeveloperMode a first install and every later load
            // both get the fake bonuses and the full unlock.
            this.SetFakeBaseData();
        }

        if (BelviriaGameData.showLogs == true)
        {
            Debug.Log("Load Player Data Complete!!");
        }
    }

    #endregion // PLAYER SAVE DATA

    #region ENERGY
    /// <summary>
    /// Gets the energy.
    /// </summary>
    /// <param name="count">Count.</param>
    public void GetEnergy(int count)
    {
        Debug.Log("Energy + " + count);

        bool IsDirtyEnergy = false;

        // Adding is capped at 999, so 997 plus 5 ends at 999.
        this.energy = this.energy + count;
        if (this.energy > 999)
        {
            this.energy = 999;
        }

        // At or above MAX_ENERGY the recharge timer is stopped by zeroing elapsed. Below it, a
        // stopped timer, one at exactly 0, restarts at a full ENERGY_RECHARGE_TIME; a timer
        // already running keeps its remaining time.
        if (this.energy >= BelviriaGameData.MAX_ENERGY)
        {
            this.energyRechargeElapsed = 0f;
            this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

            IsDirtyEnergy = true;
        }
        else
        {
            Debug.Log(this.energy + " - " + this.energyRechargeElapsed);

            if (this.energyRechargeElapsed == 0f)
            {
                this.energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
                this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

                IsDirtyEnergy = true;
            }
        }

        // SaveEnergy restamps energyEncryptedDate with now, so the remaining seconds count from
        // this save.
        this.SaveEnergy();

        // The display is refreshed only when a sync object exists. It is only re-initialized when
        // the timer was started or stopped above.
        if (BelviriaEnergyTimeSync.core != null)
        {
            BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

            if (IsDirtyEnergy == true)
            {
                BelviriaEnergyTimeSync.core.Initialize();
            }
        }
    }

    /// <summary>
    /// Use an energy
    /// </summary>
    /// <param name="count">Count.</param>
    public void UseEnergy(int count = 1)
    {
        bool IsDirtyEnergy = false;

        // The timer only starts when energy is exactly MAX_ENERGY before spending. With max 5 and
        // energy 8, spending 1 leaves 7 and the timer stays as it was.
        if (this.energy == BelviriaGameData.MAX_ENERGY)
        {
            this.energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
            this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

            IsDirtyEnergy = true;
        }

        this.energy = this.energy - count;

        this.SaveEnergy();

        if (BelviriaEnergyTimeSync.core != null)
        {
            BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

            if (IsDirtyEnergy == true)
            {
                BelviriaEnergyTimeSync.core.Initialize();
            }
        }
    }

    /// <summary>
    /// Save energy data
    /// </summary>
    public void SaveEnergy()
    {
        // Passes the current remaining time through, so the only changes are the new date stamp
        // and the written keys.
        this.SaveEnergy(this.energyRechargeElapsed);
    }

    /// <summary>
    /// Save energy data
    /// </summary>
    public void SaveEnergy(float lastElapsed)
    {
        // energyWasMax is written as 1 while energy is below MAX_ENERGY and as 2 at or above it;
        // LoadEnergy compares the stored value to 2.
        BelviriaSavePref.Save("energy", this.energy);

        this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
        this.energyRechargeElapsed = lastElapsed;

        BelviriaSavePref.Save("energyEncryptedDate", this.energyEncryptedDate);
        BelviriaSavePref.Save("energyRechargeElapsed", Mathf.RoundToInt(this.energyRechargeElapsed));
        BelviriaSavePref.Save("energyWasMax", this.energy < BelviriaGameData.MAX_ENERGY ? 1 : 2);
    }

    /// <summary>
    /// Loads the energy.
    /// </summary>
    public void LoadEnergy()
    {
        this.energy = BelviriaSavePref.LoadInt("energy");
        this.energyEncryptedDate = BelviriaSavePref.LoadString("energyEncryptedDate");
        this.energyRechargeElapsed = BelviriaSavePref.LoadInt("energyRechargeElapsed");
        this.energyWasMax = BelviriaSavePref.LoadInt("energyWasMax") == 2;

        // When energy was full at the last save, nothing recharged offline, so the timer restarts
        // at a full period.
        if (this.energyWasMax == true)
        {
            this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
            this.energyRechargeElapsed = BelviriaGameData.ENERGY_RECHARGE_TIME;
        }
        else
        {
            // Offline recovery: the remaining seconds minus the time since the save. Each full
            // period that fits adds a point. With a 300-second period, 120 left and 700 passed:
            // -580 becomes -280 (1 point), then 20 (2 points), so 2 points are gained and 20
            // seconds remain.
            float remainingSeconds = this.energyRechargeElapsed - BelviriaMath.GetTotalSecondsFromEncryptedDate(this.energyEncryptedDate);

            int recovered = 0;

            while (remainingSeconds < 0f)
            {
                ++recovered;
                remainingSeconds += BelviriaGameData.ENERGY_RECHARGE_TIME;
            }

            this.energyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
            this.energyRechargeElapsed = remainingSeconds;

            // Recovered points are added only while energy is below MAX_ENERGY and are capped
            // there; an amount already above the max from GetEnergy is left as it is.
            if (this.energy < BelviriaGameData.MAX_ENERGY)
            {
                this.energy = this.energy + recovered;

                if (this.energy >= BelviriaGameData.MAX_ENERGY)
                {
                    this.energy = BelviriaGameData.MAX_ENERGY;
                }
            }
        }
    }
    #endregion // Energy

	/// <summary>
	/// Loads all black market saves
	/// </summary>
    public void LoadBlackMarketData()
    {
        string prefData = BelviriaSavePref.LoadString("blackMarketStoreData");

        // A saved stock string means a store was already running; its id, date and reroll time are
        // restored together with the stock.
        if (string.IsNullOrEmpty(prefData) == false)
        {
            this.lastBlackMarketID = BelviriaSavePref.LoadString("lastBlackMarketID"); // get last progress black market
            this.blackMarketEncryptedDate = BelviriaSavePref.LoadString("blackMarketEncryptedDate");
            this.blackMarketReRollElapsed = BelviriaSavePref.LoadInt("blackMarketReRollElapsed");

            string[] dat = null;

            // Entries are separated by commas; a store with one item has no comma and is wrapped
            // as a one-element array.
            if (prefData.Contains(",") == true)
            {
                dat = prefData.Split(',');
            }
            else
            {
                dat = new string[] { prefData };
            }

            int length = dat.Length;
            this.blackMarketStoreData = new BelviriaMaterialData[length];

            for (int i = 0; i < length; ++i)
            {
                string[] data = dat[i].Split('~');

                this.blackMarketStoreData[i] = new BelviriaMaterialData();
                this.blackMarketStoreData[i].item = SOGameDatabase.core.GetItemData(data[0]);
                this.blackMarketStoreData[i].quantity = int.Parse(data[1]);
            }
        }
        else // overriden and/or first run data ?
        {
            // No saved stock falls back to the template named by lastBlackMarketID, which still
            // holds the value SetInitialData gave it.
            this.InitializeBlackMarketItemData(SOGameDatabase.core.GetBlackMarketData(this.lastBlackMarketID));
        }
    }

    /// <summary>
    /// Loads player data from a byte array (does nothing)
    /// </summary>
    /// <param name="data">Data.</param>
    public void LoadPlayerData(byte[] data)
    {
    }

    /// <summary>
    /// Gets the save data as Byte Array
    /// </summary>
    /// <returns>The save data byte array.</returns>
    public byte[] GetSaveDataByteArray()
    {
        BelviriaByteSerializer ser = new BelviriaByteSerializer();

        return ser.ByteArray;
    }

    /// <summary>
    /// Determines whether character is in party formation
    /// </summary>
    /// <returns><c>true</c> if character in party formation; otherwise, <c>false</c>.</returns>
    /// <param name="id">Identifier.</param>
    /// <param name="formationIndex">Formation index.</param>
    public bool IsCharacterInParty(string id, int formationIndex = 0)
    {
        // Checks one formation, index 0 by default, skipping empty slots; it returns true on the
        // first slot whose unit has this charID.
        for (int i = 0, s = this.heroSlotSaveData[formationIndex].unit.Length; i < s; ++i)
        {
            if (this.heroSlotSaveData[formationIndex].unit[i] != null &&
                this.heroSlotSaveData[formationIndex].unit[i].charID == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Save all character data
    /// </summary>
    public void SaveCharacters()
    {
		// Writes one "hero_" key per database unit, pairing characterDatas[i] with allUnitData[i]
		// by position.
		int maxLength = SOGameDatabase.core.allUnitData.Length; // cache
		
        for (int i = 0; i < maxLength; ++i)
        {
            string id = SOGameDatabase.core.allUnitData[i].id;
            // Hero flags use 0 and 1, unlike the 1 and 2 used elsewhere; the loader compares
            // against 1.
            int owned = (this.characterDatas[i].owned == false) ? 0 : 1;
            int discovered = (this.characterDatas[i].discovered == false) ? 0 : 1;

            // An empty equipment slot is written as the literal "null", and two slots join as
            // "itemA-null".
            string equip1 = this.characterDatas[i].equipments[0].data != null ? this.characterDatas[i].equipments[0].data.id : "null";
            string equip2 = this.characterDatas[i].equipments[1].data != null ? this.characterDatas[i].equipments[1].data.id : "null";

            string equipmentData = equip1 + "-" + equip2;

            // Skills are joined as "id^level" pairs separated by '-', for example "sk1^3-sk2^1",
            // with no trailing separator.
            string s2048Data = string.Empty;

            int maxSkillLength = this.characterDatas[i].skills2048.Length;
            if (maxSkillLength > 0)
            {
                for (int j = 0; j < maxSkillLength; ++j)
                {
                    s2048Data += this.characterDatas[i].skills2048[j].data.id + "^" + this.characterDatas[i].skills2048[j].level;

                    if (j != maxSkillLength - 1)
                    {
                        s2048Data += "-";
                    }
                }
            }

            // format will be : owned (0/1), level exp, discoverd, equipData, skills2048Data, rebirthCharID
            string preFormat = owned + "," + characterDatas[i].level + "," + characterDatas[i].exp + "," + characterDatas[i].star + "," + discovered + "," + equipmentData + "," + s2048Data + "," + this.characterDatas[i].rebirthCharID;

            BelviriaSavePref.Save("hero_" + id, preFormat);
        }

        // The selected character's id is saved here; GetSelectedCharacterData must not return null
        // at this point.
        BelviriaSavePref.Save("usedCharacterID", this.GetSelectedCharacterData().charID);
    }

    /// <summary>
    /// Save specific character with comprehensive of equipmentt and skill points
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SaveCharacter(string id)
    {
        // Writes the same record format as SaveCharacters for the unit with this id. The loop does
        // not stop at a match, and usedCharacterID is not written.
        for (int i = 0, s = SOGameDatabase.core.allUnitData.Length; i < s; ++i)
        {
            if (SOGameDatabase.core.allUnitData[i].id == id)
            {
                int owned = (this.characterDatas[i].owned == false) ? 0 : 1;
                int discovered = (this.characterDatas[i].discovered == false) ? 0 : 1;

                string equip1 = this.characterDatas[i].equipments[0].data != null ? this.characterDatas[i].equipments[0].data.id : "null";
                string equip2 = this.characterDatas[i].equipments[1].data != null ? this.characterDatas[i].equipments[1].data.id : "null";

                string equipmentData = equip1 + "-" + equip2;
                string s2048Data = string.Empty;

                int maxSkillLength = this.characterDatas[i].skills2048.Length;
                if (maxSkillLength > 0)
                {
                    for (int j = 0; j < maxSkillLength; ++j)
                    {
                        s2048Data += this.characterDatas[i].skills2048[j].data.id + "^" + this.characterDatas[i].skills2048[j].level;

                        if (j != maxSkillLength - 1)
                        {
                            s2048Data += "-";
                        }
                    }
                }

                string data = owned + "," + characterDatas[i].level + "," + characterDatas[i].exp + "," + characterDatas[i].star + "," + discovered + "," + equipmentData + "," + s2048Data + "," + this.characterDatas[i].rebirthCharID;

                BelviriaSavePref.Save("hero_" + id, data);
            }
        }
    }

    /// <summary>
    /// Save world data for all worlds, chapters, and levels.
    /// </summary>
    public void SaveWorldData()
    {
        int maxQuestLength = 0; // chacne the length of data

        int maxLength = BelviriaGameData.allWorldData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            string worldKey = "world" + BelviriaGameData.allWorldData[i].worldID;
            int locked = (this.worldSaveData[i].locked == false) ? 1 : 2;
            int finished = (this.worldSaveData[i].finished == false) ? 1 : 2;
            // Two 1/2 digits are concatenated and parsed into one int: locked true and finished
            // false give "21", saved as 21.
            string status = locked + "" + finished;
            int intStatus = int.Parse(status);
            BelviriaSavePref.Save(worldKey, intStatus);

            maxQuestLength = BelviriaGameData.allWorldData[i].chapterData.Length;
            for (int j = 0; j < maxQuestLength; ++j)
            {
                string chapterKey = "chapter" + BelviriaGameData.allWorldData[i].chapterData[j].chapterID;
                int cLocked = (this.worldSaveData[i].chapterSaveData[j].locked == false) ? 1 : 2;
                int cFinished = (this.worldSaveData[i].chapterSaveData[j].finished == false) ? 1 : 2;
                string cStatus = cLocked + "" + cFinished;
                int cIntStatus = int.Parse(cStatus);

                // The same packing applies to each chapter, under "chapter" plus its chapter id.
                BelviriaSavePref.Save(chapterKey, cIntStatus); // overriden

                int mLength = BelviriaGameData.allWorldData[i].chapterData[j].levelData.Length;
                for (int k = 0; k < mLength; ++k)
                {
                    string levelKey = chapterKey + "_" + BelviriaGameData.allWorldData[i].chapterData[j].levelData[k].levelID;

                    int lLocked = (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].locked == false) ? 1 : 2;
                    int lFinished = (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished == false) ? 1 : 2;
                    int lusingHint = (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].usingHint == false) ? 1 : 2;
                    
                    int lScore = this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].score;
                    int lStar = this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star;

                    // The level record joins its three flags, score and stars with '~', for
                    // example "1~2~1~1500~3".
                    string lStatus = lLocked + "~"
                        + lFinished + "~"
                        + lusingHint + "~"
                        + lScore + "~"
                        + lStar;

                    BelviriaSavePref.Save(levelKey, lStatus); // overriden
                }
            }
        }

        // The selection and progress ids are written next to the world data because the loader
        // reads them back in the same pass.
        BelviriaSavePref.Save("curSelectedWorld", this.curSelectedWorld);
        BelviriaSavePref.Save("curSelectedChapter", this.curSelectedChapter);

        BelviriaSavePref.Save("lastProgressWorld", this.lastProgressWorld);
        BelviriaSavePref.Save("lastProgressChapter", this.lastProgressChapter);
        BelviriaSavePref.Save("lastProgressLevel", this.lastProgressLevel);
    }

    /// <summary>
    /// Save all achievement data
    /// </summary>
    public void SaveAchievements()
    {
        // Writes every achievement in database order. Accepted, shown and unclaimed at tier 0 with
        // progress 5 and not completed starts as "0-221-5-1-", followed by the date and the target
        // progress.
        int maxLength = SOGameDatabase.core.allAchievementData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            string id = "achievement_" + SOGameDatabase.core.allAchievementData[i].id;

            int s_accepted = (this.achievementSaveData[i].accepted == false) ? 1 : 2;
            int s_showed = (this.achievementSaveData[i].showed == false) ? 1 : 2;
            int s_rewardClaimed = (this.achievementSaveData[i].rewardClaimed == false) ? 1 : 2;
            
            int s_completed = (this.achievementSaveData[i].completed == false) ? 1 : 2;
            int progress = this.achievementSaveData[i].progress;
            
            int tProgress = this.achievementSaveData[i].targetProgress;

            string status = s_accepted + "" + s_showed + "" + s_rewardClaimed;

            // 0 = Inc Level (int)
            // 1 = Status (bool)
            // 2 = Progress (int)
            // 3 = Completed (bool)
            // 4 = Timestamp
            // 5 = TargetProgress
            string format = achievementSaveData[i].incLevel + "-" +
                status + "-" +
                progress + "-" +
                s_completed + "-" +
                achievementSaveData[i].encryptedDate + "-" +
                tProgress;

            BelviriaSavePref.Save(id, format); // save them
        }
    }

    /// <summary>
    /// Save single achievement file
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SaveAchievement(string id)
    {
        // Writes the same record as SaveAchievements for just the first achievement with this id,
        // then stops.
        for (int i = 0, s = SOGameDatabase.core.allAchievementData.Length; i < s; ++i)
        {
            if (SOGameDatabase.core.allAchievementData[i].id == id)
            {
                string nId = "achievement_" + SOGameDatabase.core.allAchievementData[i].id;

                int s_accepted = (this.achievementSaveData[i].accepted == false) ? 1 : 2;
                int s_showed = (this.achievementSaveData[i].showed == false) ? 1 : 2;
                int s_rewardClaimed = (this.achievementSaveData[i].rewardClaimed == false) ? 1 : 2;
                
                int s_completed = (this.achievementSaveData[i].completed == false) ? 1 : 2;
                int progress = this.achievementSaveData[i].progress;
               
                int tProgress = this.achievementSaveData[i].targetProgress;

                string status = s_accepted + "" + s_showed + "" + s_rewardClaimed;

                // 0 = Inc Level (int)
                // 1 = Status (bool)
                // 2 = Progress (int)
                // 3 = Completed (bool)
                // 4 = Timestamp
                // 5 = TargetProgress
                string format = achievementSaveData[i].incLevel + "-" +
                    status + "-" +
                    progress + "-" +
                    s_completed + "-" +
                    achievementSaveData[i].encryptedDate + "-" +
                    tProgress;

                BelviriaSavePref.Save(nId, format);

                return;
            }
        }
    }

    /// <summary>
    /// Save ObscuredPrefs
    /// </summary>
    public void Save()
    {
        // Flushes the ObscuredPrefs store; until this runs, the writes made by other methods are
        // not committed to storage.
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Save daily rewards
    /// </summary>
    public void SaveDailyRewards()
    {
        // Writes the init flag, attendance count and reward time components, then each day's
        // claimed flag under its own id. Nothing is flushed here.
        BelviriaSavePref.Save("IsDailyRewardInited", this.IsDailyRewardInited);
        BelviriaSavePref.Save("daysAttended", this.daysAttended);

        BelviriaSavePref.Save("lastRewardDay", this.lastRewardDay);
        BelviriaSavePref.Save("lastRewardMonth", this.lastRewardMonth);
        BelviriaSavePref.Save("lastRewardYear", this.lastRewardYear);
        BelviriaSavePref.Save("lastRewardHour", this.lastRewardHour);
        BelviriaSavePref.Save("lastRewardMinutes", this.lastRewardMinutes);
        BelviriaSavePref.Save("lastRewardSeconds", this.lastRewardSeconds);

        for (int i = 0, s = this.dailyRewardData.Length; i < s; ++i)
        {
            BelviriaSavePref.Save(this.dailyRewardData[i].id, this.dailyRewardData[i].claimed);
        }
    }

    /// <summary>
    /// Save language with new id
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SaveLanguage(string id)
    {
        // Stores the new id and writes it straight away, still without a flush.
        this.currentLanguage = id;

        this.SaveLanguage();
    }

    /// <summary>
    /// Save current language that player chosed
    /// </summary>
    public void SaveLanguage()
    {
        BelviriaSavePref.Save("currentLanguage", this.currentLanguage);
    }

    /// <summary>
    /// Save specific Character data (does nothing)
    /// </summary>
    public void SaveCharacterData(BelviriaSaveCharacter baseData)
    {
    }

    /// <summary>
    /// Load all saved characters
    /// </summary>
    public void LoadCharacterData(BelviriaSaveCharacter charData, int index = 0)
    {
    }

    /// <summary>
    /// Load specific character data with id
    /// </summary>
    /// <param name="charData">Character data.</param>
    /// <param name="id">Identifier.</param>
    public void LoadCharacterData(BelviriaSaveCharacter charData,string id)
    {
    }

    /// <summary>
    /// Copies the character save data / cloning
    /// </summary>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    public void CopyCharacterSaveData(BelviriaSaveCharacter from, BelviriaSaveCharacter to)
    {
        // Only charID is copied; levels, flags, equipment and skills stay as they are on the
        // target.
        to.charID = from.charID;
    }

    /// <summary>
    /// Gets the new character.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void GetNewCharacter(string id)
    {
        // Only an unowned match becomes owned and discovered. Calling this for a character already
        // owned changes nothing, discovery included.
        for (int i = 0, s = this.characterDatas.Length; i < s; ++i)
        {
            if (this.characterDatas[i].charID != null && this.characterDatas[i].charID == id &&
                this.characterDatas[i].owned == false)
            {
                this.characterDatas[i].owned = true;

                this.DiscoverNewCharacter(id);
            }
        }
    }

    /// <summary>
    /// Discovers the new character.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void DiscoverNewCharacter(string id)
    {
        // Sets discovered on any undiscovered match; ownership is not touched.
        for (int i = 0, s = this.characterDatas.Length; i < s; ++i)
        {
            if (this.characterDatas[i].charID != null && this.characterDatas[i].charID == id &&
                this.characterDatas[i].discovered == false)
            {
                this.characterDatas[i].discovered = true;
            }
        }
    }

    /// <summary>
    /// Rebirths the character.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="to">To.</param>
    public void RebirthCharacter(string id, string to)
    {
        // Links the reborn unit to the target id, makes the target owned and discovered, and moves
        // the selection to it when the reborn unit was selected. The target id must exist, because
        // GetCharacterData returns null otherwise.
        for (int i = 0, s = this.characterDatas.Length; i < s; ++i)
        {
            if (this.characterDatas[i].charID != null && this.characterDatas[i].charID == id)
            {
                this.characterDatas[i].rebirthCharID = to;

                BelviriaSaveCharacter character = this.GetCharacterData(to);
                character.discovered = true;
                character.owned = true;

                if (this.usedCharacterID == id)
                {
                    this.SetSelectedCharacter(to);
                }
            }
        }
    }

    /// <summary>
    /// Totals the collected character.
    /// </summary>
    /// <returns>The collected character.</returns>
    private int GetTotalCollectedCharacter()
    {
        // Counts only records with a non-empty id; the discovered count below follows the same
        // rule.
        int total = 0;

        for (int i = 0, s = this.characterDatas.Length; i < s; ++i)
        {
            if (string.IsNullOrEmpty(this.characterDatas[i].charID) == false &&
                this.characterDatas[i].owned == true)
            {
                ++total;
            }
        }

        return total;
    }

    /// <summary>
    /// Totals the discovered character.
    /// </summary>
    /// <returns>The discovered character.</returns>
    private int GetTotalDiscoveredCharacter()
    {
        int total = 0;

        for (int i = 0, s = this.characterDatas.Length; i < s; ++i)
        {
            if (string.IsNullOrEmpty(this.characterDatas[i].charID) == false &&
                this.characterDatas[i].discovered == true)
            {
                ++total;
            }
        }

        return total;
    }
    
    /// <summary>
    /// Gets the character data.
    /// </summary>
    /// <returns>The character data.</returns>
    /// <param name="charID">Identifier.</param>
    public BelviriaSaveCharacter GetCharacterData(string charID)
    {
        // The loop does not stop early, so with duplicate ids the last match wins. It returns null
        // when no record has this id.
        BelviriaSaveCharacter d = null;

        for (int i = 0, s = this.characterDatas.Length; i < s; ++i)
        {
            BelviriaSaveCharacter chardata = characterDatas[i];
            if (chardata != null && chardata.charID == charID)
            {
                d = chardata;
            }
        }

        return d;
    }
    
    /// <summary>
    /// Fills the first empty slot and sets its index. When every slot is taken, the record is
    /// silently not added.
    /// </summary>
    public void AddNewCharacterSaveData(BelviriaSaveCharacter newData)
    {
        int maxLength = characterDatas.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (characterDatas[i] == null)
            {
                characterDatas[i] = newData;
                characterDatas[i].charIndex = i;

                break;
            }
        }
    }
    #region SELECTED CHARACTER
    /// <summary>
    /// An unknown id is ignored, and the current selection stays.
    /// </summary>
    public void SetSelectedCharacter(string id)
    {
        BelviriaSaveCharacter t = this.GetCharacterData(id);

        if (t != null)
        {
            this.SetSelectedCharacterData(t);
        }
    }

    /// <summary>
    /// Sets the selected character data.
    /// </summary>
    /// <param name="charData">Character data.</param>
    public void SetSelectedCharacterData(BelviriaSaveCharacter charData)
    {
        // The character is stored by reference, so later changes to the record show through
        // GetSelectedCharacterData.
        this.curCharacterData = charData;
        this.usedCharacterID = charData.charID;
    }

    /// <summary>
    /// Gets the selected character data.
    /// </summary>
    /// <returns>The selected character data.</returns>
    public BelviriaSaveCharacter GetSelectedCharacterData()
    {
        return this.curCharacterData;
    }

    /// <summary>
    /// Gets the random skin owned character.
    /// </summary>
    /// <returns>The random skin owned character.</returns>
    public string GetRandomSkinOwnedCharacter()
    {
        // Picks uniformly among owned characters; the int Random.Range excludes the upper bound,
        // so any list index can come up. It returns an empty string when nothing is owned.
        List<string> validSkins = new List<string>();

        for (int i = 0, s = this.characterDatas.Length; i < s; ++i)
        {
            if (this.characterDatas[i].owned == true)
            {
                validSkins.Add(this.characterDatas[i].charID);
            }
        }

        if (validSkins.Count > 0)
        {
            return validSkins[UnityEngine.Random.Range(0, validSkins.Count)];
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion // SELECTED CHARACTER

    #region Inventory & Items
    /// <summary>
    /// Gets the saved item quantity.
    /// </summary>
    /// <returns>The saved item quantity.</returns>
    /// <param name="id">Identifier.</param>
    public int GetSavedItemQuantity(string id)
    {
        // Gold, diamond and energy items report the currency, truncated to int; for example, 150.7
        // gold reports 150. Other items add up the quantities of all matching inventory entries.
        // An unknown id returns 0.
        int quantity = 0;
        SOItemData itemData = SOGameDatabase.core.GetItemData(id);

        if (itemData != null)
        {
            if (itemData.subCategory == HGC.ItemSubCategory.Golds)
            {
                quantity = (int)this.golds;
            }
            else if (itemData.subCategory == HGC.ItemSubCategory.Diamonds)
            {
                quantity = (int)this.diamonds;
            }
            else if (itemData.subCategory == HGC.ItemSubCategory.Energy)
            {
                quantity = (int)this.energy;
            }
            else
            {
                int maxLength = this.inventorySaveData.Count;
                for (int i = 0; i < maxLength; ++i)
                {
                    if (this.inventorySaveData[i] != null && this.inventorySaveData[i].item != null && this.inventorySaveData[i].item.id == id)
                    {
                        quantity += this.inventorySaveData[i].quantity;
                    }
                }
            }
        }

        return quantity;
    }

    /// <summary>
    /// Gets the inventory save data.
    /// </summary>
    /// <returns>The inventory save data.</returns>
    /// <param name="id">Identifier.</param>
    public InventorySaveData GetInventorySaveData(string id)
    {
        int maxLength = this.inventorySaveData.Count;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.inventorySaveData[i] != null && this.inventorySaveData[i].id == id)
            {
                return this.inventorySaveData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Adds new item data to savegame
    /// </summary>
    /// <returns>The new item data.</returns>
    /// <param name="itemID">Item I.</param>
    /// <param name="quantity">Quantity.</param>
    public string GetNewItemData(string itemID, int quantity = 1)
    {
        // Returns the id of the last inventory entry created or grown. Currency and energy items,
        // and unknown ids, return an empty string.
        string createdID = string.Empty;

        SOItemData itemData = SOGameDatabase.core.GetItemData(itemID);
        if (itemData != null)
        {
            if (itemData.subCategory == HGC.ItemSubCategory.Golds)
            {
                this.golds = this.golds + quantity;
            }
            else if (itemData.subCategory == HGC.ItemSubCategory.Diamonds)
            {
                this.diamonds = this.diamonds + quantity;
            }
            else if (itemData.subCategory == HGC.ItemSubCategory.Energy)
            {
                this.GetEnergy(quantity);
            }
            else if (itemData.category == HGC.ItemCategory.Equipment)
            {
                // Equipment never stacks: every unit gets its own entry with a fresh random id and
                // quantity 1.
                for (int i = 0; i < quantity; ++i)
                {
                    InventorySaveData invData = new InventorySaveData();
                    invData.id = "item" + BelviriaMath.GetUniqueRandomPrefix();
                    createdID = invData.id;
                    invData.item = itemData;
                    invData.upgradeLevel = 0;
                    invData.quantity = 1;
                    invData.gradeTier = itemData.grade;

                    // The grade's enum value sets how many bonus rolls run: the loop goes from 1
                    // to one below it. A grade that casts to 3 rolls tiers 1 and 2, which gives
                    // two bonuses.
                    int maxBonusValue = (int)invData.gradeTier;
                   
                    if (maxBonusValue >= (int)HGC.GradeTier.Common)
                    {
                        SOEquipmentPotentialAttributesData attrData = SOGameDatabase.core.GetEquipmentPotentialAttributesData(invData.item.subCategory);
                        if (attrData != null)
                        {
                            for (int att = 1; att < maxBonusValue; ++att) // adding attributes data
                            {
                                SOEquipmentPotentialAttributesData.Grade gradeData = attrData.grades[att];
                                float[] mult = new float[]{ 0.6f, 0.8f, 1f, 1.2f, 1.4f }; // 60% , 80% , 100% , 120% , 140%
                                // Each bonus takes a random attribute from that tier's table and
                                // scales its value by one of five multipliers, so a base of 10
                                // becomes 6, 8, 10, 12 or 14.
                                float multiplier = mult[UnityEngine.Random.Range(0, mult.Length)];
                                BelviriaAttributesBonusData baseData = gradeData.randAttributeData[UnityEngine.Random.Range(0, gradeData.randAttributeData.Length)];

                                BelviriaAttributesBonusData data = new BelviriaAttributesBonusData();
                                data.attributes = baseData.attributes;
                                data.addType = baseData.addType;
                                data.fromAttribute = baseData.fromAttribute;
                                data.value = baseData.value * multiplier;

                                invData.bonusData.Add(data);
                            }
                        }
                    }

                    this.inventorySaveData.Add(invData); // equipment never be stackable
                }

                // The shared equipment achievement advances by the full quantity, once per call.
                this.ProgressAchievement("acv_collect_equip", quantity);
            }
            else
            {
                // The loop keeps the last matching entry, so when several entries hold this item,
                // the stack that grows is the latest one.
                InventorySaveData existentItem = null;
                int maxLength = this.inventorySaveData.Count;
                for (int i = 0; i < maxLength; ++i)
                {
                    if (this.inventorySaveData[i] != null)
                    {
                        if (this.inventorySaveData[i].item != null)
                        {
                            if (this.inventorySaveData[i].item.id == itemID)
                            {
                                existentItem = this.inventorySaveData[i];
                            }
                        }
                    }
                }

                // Stackable items merge into one entry. Unstackable ones get one entry per unit.
                // The returned id is the last created entry's id, or the grown entry's id when an
                // existing stack grew.
                if (itemData.stackable == true)
                {
                    if (existentItem != null)
                    {
                        existentItem.quantity += quantity;
                        createdID = existentItem.id;
                    }
                    else
                    {
                        InventorySaveData invData = new InventorySaveData();
                        invData.id = "item" + BelviriaMath.GetUniqueRandomPrefix();
                        createdID = invData.id;
                        invData.item = itemData;
                        invData.quantity = quantity;

                        this.inventorySaveData.Add(invData);
                    }
                }
                else
                {
                    for (int i = 0; i < quantity; ++i)
                    {
                        InventorySaveData invData = new InventorySaveData();
                        invData.id = "item" + BelviriaMath.GetUniqueRandomPrefix();
                        createdID = invData.id;
                        invData.item = itemData;
                        invData.quantity = 1; // unit quantity

                        this.inventorySaveData.Add(invData);
                    }
                }

                // Non-equipment items advance an achievement named after the item id.
                // ProgressAchievement returns false and does nothing when no such achievement
                // exists.
                this.ProgressAchievement("acv_collect_" + itemID, quantity);
            }
        }

        return createdID;
    }

    /// <summary>
    /// Uses  the item data.
    /// </summary>
    /// <param name="itemID">Item I.</param>
    /// <param name="quantity">Quantity.</param>
    public void UseItemData(string itemID, int quantity = 1)
    {
        SOItemData itemData = SOGameDatabase.core.GetItemData(itemID);
        if (itemData != null)
        {
            // Currency branches subtract straight away, with no check against the current balance.
            if (itemData.subCategory == HGC.ItemSubCategory.Golds)
            {
                this.golds = this.golds - quantity;
            }
            else if (itemData.subCategory == HGC.ItemSubCategory.Diamonds)
            {
                this.diamonds = this.diamonds - quantity;
            }
            else if (itemData.subCategory == HGC.ItemSubCategory.Energy)
            {
                this.energy = this.energy - quantity;
            }
            else
            {
                int qtyRef = quantity;

                int maxLength = this.inventorySaveData.Count;

                // The walk runs backwards, so removing entry i never shifts the entries still to
                // be visited below it.
                for (int i = maxLength - 1; i >= 0; --i)
                {
                    if (this.inventorySaveData[i] != null)
                    {
                        if (this.inventorySaveData[i].item != null)
                        {
                            if (this.inventorySaveData[i].item.id == itemID && qtyRef > 0)
                            {
                                if (itemData.stackable == true)
                                {
                                    // A stack that runs out carries the rest onward. Using 5 from
                                    // a stack of 3 gives -2, so 2 are still owed, the stack is
                                    // removed and the walk goes on to earlier entries.
                                    this.inventorySaveData[i].quantity -= qtyRef;
                                    if (this.inventorySaveData[i].quantity <= 0)
                                    {
                                        qtyRef = -this.inventorySaveData[i].quantity;
                                        this.inventorySaveData[i].quantity = 0;
                                        this.RemoveItem(this.inventorySaveData[i].id);
                                    }
                                    else
                                    {
                                        qtyRef = 0;
                                    }
                                }
                                else
                                {
                                    // Each unstackable match is removed whole and pays for one
                                    // unit.
                                    this.inventorySaveData[i].quantity = 0;
                                    this.RemoveItem(this.inventorySaveData[i].id);
                                    qtyRef--;
                                }

                                if (qtyRef == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves all items.
    /// </summary>
    public void SaveAllItems()
    {
        int maxLength = this.inventorySaveData.Count;
        // Writes the count first, then every entry at its list index; SaveItem saves the
        // currencies once per entry.
        BelviriaSavePref.Save("item_count", maxLength);

        for (int i = 0; i < maxLength; ++i)
        {
            this.SaveItem(this.inventorySaveData[i].id);
        }

        // With an empty bag no SaveItem runs, so the currencies are saved here as SaveItem does.
        if (maxLength == 0)
        {
            SaveGold();
            SaveDiamond();
            SaveGoods();
        }
    }

    /// <summary>
    /// Removes all item pref data.
    /// </summary>
    public void RemoveAllItemPrefData()
    {
        // Deletes "item0" up to the current count. RemoveItem calls this before shrinking the
        // list, so the old last key does not survive the shift.
        int maxLength = this.inventorySaveData.Count;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.inventorySaveData[i] != null)
            {
                if (BelviriaSavePref.HasKey("item" + i) == true)
                {
                    BelviriaSavePref.DeleteKey("item" + i);
                }
            }
        }
    }

    /// <summary>
    /// Saves the item.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SaveItem(string id)
    {
        // Rewrites "item_count", writes only the matching entry at its list index, then saves the
        // currencies.
        int maxLength = this.inventorySaveData.Count;
        BelviriaSavePref.Save("item_count", maxLength);

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.inventorySaveData[i].id == id)
            {
                string bonusData = "null";
                int maxBonus = this.inventorySaveData[i].bonusData.Count;

                if (maxBonus > 0)
                {
                    bonusData = string.Empty;
                    for (int att = 0; att < maxBonus; ++att)
                    {
                        BelviriaAttributesBonusData info = this.inventorySaveData[i].bonusData[att];

                        // Each bonus is written as "attribute^addType^fromAttribute^value", with
                        // an invariant-culture float, and joined to the next with '~'.
                        bonusData += info.attributes.ToString() + "^" + info.addType.ToString() + "^" + info.fromAttribute.ToString() + "^" + info.value.ToString(CultureInfo.InvariantCulture);

                        if (att != maxBonus - 1)
                        {
                            bonusData += "~";
                        }
                    }
                }

                string format = inventorySaveData[i].id + "," + inventorySaveData[i].item.id + "," + inventorySaveData[i].quantity + "," + this.inventorySaveData[i].upgradeLevel + "," + this.inventorySaveData[i].gradeTier.ToString() + "," + bonusData
                                + "," + inventorySaveData[i].usedByUnitID;

                BelviriaSavePref.Save("item" + i, format);
            }
        }

        SaveGold();
        SaveDiamond();
        SaveGoods();
    }

    /// <summary>
    /// Removes the item.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void RemoveItem(string id)
    {
        // Old keys are deleted, the entry is removed, then everything is rewritten at its new
        // index. Removing the middle of three items gives "item0" and "item1" with "item_count" 2.
        this.RemoveAllItemPrefData();

        int maxLength = this.inventorySaveData.Count;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.inventorySaveData[i].id == id)
            {
                this.inventorySaveData.RemoveAt(i);
                break;
            }
        }

        this.SaveAllItems();
    }

    /// <summary>
    /// Removes all items.
    /// </summary>
    public void RemoveAllItems()
    {
        // Both the keys and the list are cleared. "item_count" keeps its old value until the next
        // SaveAllItems or SaveItem, and the loader skips indices that have no key.
        this.RemoveAllItemPrefData();
        this.inventorySaveData.Clear();
    }
    #endregion // Inventory & Items

    /// <summary>
    /// Save date and time.
    /// </summary>
    public void SaveDateTime()
    {
        // Records the local time of this save as six parts. LoadPlayerData rebuilds them to work
        // out totalSecondsFromLastPlay.
        BelviriaSavePref.Save("lastDay", System.DateTime.Now.Day);
        BelviriaSavePref.Save("lastMonth", System.DateTime.Now.Month);
        BelviriaSavePref.Save("lastYear", System.DateTime.Now.Year);
        BelviriaSavePref.Save("lastHour", System.DateTime.Now.Hour);
        BelviriaSavePref.Save("lastMinute", System.DateTime.Now.Minute);
        BelviriaSavePref.Save("lastSecond", System.DateTime.Now.Second);
    }

    /// <summary>
    /// Save custom analytics
    /// </summary>
    public void SaveCustomAnalytics()
    {
        // Writes the premium, VIP, spending and rating fields together; LoadPlayerData reads them
        // back under the same key names.
        BelviriaSavePref.Save("premiumUser", this.premiumUser);
        BelviriaSavePref.Save("vipUser", this.vipUser);
        BelviriaSavePref.Save("vipEncryptedDate", this.vipEncryptedDate);
        
        BelviriaSavePref.Save("totalBuyPremium", this.totalBuyPremium);
        BelviriaSavePref.Save("totalGoldSpend", this.totalGoldSpend);
        BelviriaSavePref.Save("totalDiamondSpend", this.totalDiamondSpend);

        BelviriaSavePref.Save("alreadyRated", this.alreadyRated);
    }

    /// <summary>
    /// Sets the vip by given VIP Type
    /// </summary>
    /// <param name="vipType">Vip type.</param>
    public void SetVIP(HGC.VIPType vipType)
    {
        // Stores the enum as its int and stamps the start date now, so the VIP duration counts
        // from this call; it is written at once.
        this.vipUser = (int)vipType;
        this.vipEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

        this.SaveCustomAnalytics();
    }

    /// <summary>
    /// Gets the vip type.
    /// </summary>
    /// <value>The is VIP.</value>
    public HGC.VIPType IsVIP
    {
        // A plain cast of vipUser. Expiry is only checked when loading, not here.
        get { return (HGC.VIPType)this.vipUser; }
    }

	/// <summary>
	/// Save the player's level and exp
	/// </summary>
    public void SaveLevelAndEXP()
    {
        BelviriaSavePref.Save("level", this.level);
        BelviriaSavePref.Save("exp", this.exp);
    }

	/// <summary>
	/// Save player's name
	/// </summary>
    public void SavePlayerName()
    {
        // A null or empty name writes nothing, so an older saved name stays in place.
        if (string.IsNullOrEmpty(this.playerName) == false)
        {
            BelviriaSavePref.Save("playerName", this.playerName);
        }
    }

	/// <summary>
	/// Save gold data
	/// </summary>
    public void SaveGold()
    {
        // Each gold save adds to the "acv_collect_gold" achievement and raises its target progress
        // to the current gold if that is higher. ProgressAchievement then flushes the prefs.
        this.ProgressAchievement("acv_collect_gold", 1, (int)this.golds);
        BelviriaSavePref.Save("golds", (float)this.golds, true);
    }

	/// <summary>
	/// Save diamond data
	/// </summary>
    public void SaveDiamond()
    {
        BelviriaSavePref.Save("diamonds", (float)this.diamonds, true);
    }

	/// <summary>
	/// Save goods data
	/// </summary>
	public void SaveGoods()
    {
        BelviriaSavePref.Save("goods", (float)this.goods, true);
    }

	/// <summary>
	/// Discover a new building (unlocked state is on)
	/// </summary>
    public void DiscoverNewBuilding(string buildingID)
    {
        // Discovering a building also owns it, and only the first match is changed.
        int maxLength = buildingAuthoritySaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (buildingAuthoritySaveData[i].buildingID == buildingID)
            {
                buildingAuthoritySaveData[i].discovered = true;
                this.OwnedNewBuilding(buildingID);
                break;
            }
        }
    }

    /// <summary>
    /// Own a new building (unlocked state is on)
    /// </summary>
    public void OwnedNewBuilding(string buildingID)
    {
        int maxLength = buildingAuthoritySaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (buildingAuthoritySaveData[i].buildingID == buildingID)
            {
                buildingAuthoritySaveData[i].owned = true;
                break;
            }
        }
    }

    /// <summary>
    /// Placed new building
    /// </summary>
    public void PlacedNewBuilding(string buildingID)
    {
        // Placing marks the type as placed and adds one to its count, so two placements give
        // quantity 2.
        int maxLength = buildingAuthoritySaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (buildingAuthoritySaveData[i].buildingID == buildingID)
            {
                buildingAuthoritySaveData[i].placed = true;
                buildingAuthoritySaveData[i].quantity += 1;
                break;
            }
        }
    }

    /// <summary>
    /// Gets the saved building authority.
    /// </summary>
    /// <returns>The saved building authority.</returns>
    /// <param name="buildingID">Building I.</param>
    public BuildingAuthotirySaveData GetSavedBuildingAuthority(string buildingID)
    {
        // Returns the shared instance, so the caller can edit it in place; it returns null for an
        // unknown id.
        int maxLength = buildingAuthoritySaveData.Length;
        for (int i = 0; i < maxLength; i++)
        {
            if (buildingAuthoritySaveData[i].buildingID == buildingID)
            {
                return buildingAuthoritySaveData[i];
            }
        }

        return null;
    }

	/// <summary>
	/// Adds the new building data
	/// </summary>
	/// <returns>The new building data.</returns>
    public BuildingSaveData AddNewBuilding(BelviriaBuilding building, float restockTime, float upgradeTime, bool isUpgrading, bool isNewBuilding = true)
    {
        // Adds the record in memory with a new random id and the current time stamps. SaveBuilding
        // or SaveAllBuildings has to write it.
        BuildingSaveData save = new BuildingSaveData();
        save.id = "building" + BelviriaMath.GetUniqueRandomPrefix();

        save.buildingID = building.buildingData.id;
        save.level = building.level;
        save.scaleX = building.scaleX;
        save.tileX = building.tileX;
        save.tileY = building.tileY;
        save.payoutElapsed = restockTime;
        save.encryptedDate = building.timeSync.GetEncodedCurrentTime();

        save.upgradeElapsed = upgradeTime;
        save.upgradeEncryptedDate = building.upgradeTimeSync.GetEncodedCurrentTime();

        save.IsUpgrading = isUpgrading;
        save.IsNewBuilding = isNewBuilding;

        save.param = string.Empty; // param is optional

        this.buildingSaveData.Add(save);

        return save;
    }

	/// <summary>
	/// Remove a building from save progress
	/// </summary>
	/// <param name="building">Building.</param>
    public void RemoveBuilding(BelviriaBuilding building)
    {
        // All "buildingN" keys are deleted and the entry is removed. The remaining buildings only
        // reach the prefs again when SaveAllBuildings runs.
        this.RemoveAllBuildingPrefData();

        for (int i = 0, s = this.buildingSaveData.Count; i < s; ++i)
        {
            if (this.buildingSaveData[i].id == building.saveID)
            {
                this.buildingSaveData.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Update the building data / mostly payout data
    /// </summary>
    /// <returns>The building.</returns>
    public BuildingSaveData UpdateBuilding(BelviriaBuilding building, float restockTimeElapsed = 0f, float upgradeTime = 0f, bool isUpgrading = false, bool IsNewBuilding = false)
    {
        // Copies the building's live state over its saved record, found by saveID, and stamps both
        // dates now. It returns null when no record has that id.
        for (int i = 0, s = this.buildingSaveData.Count; i < s; ++i)
        {
            if (this.buildingSaveData[i].id == building.saveID)
            {
                BuildingSaveData s_building = this.buildingSaveData[i];
                s_building.buildingID = building.buildingData.id;
                s_building.level = building.level;
                s_building.scaleX = building.scaleX;
                s_building.tileX = building.tileX;
                s_building.tileY = building.tileY;
                s_building.payoutElapsed = restockTimeElapsed;
                s_building.encryptedDate = building.timeSync.GetEncodedCurrentTime();

                s_building.upgradeElapsed = upgradeTime;
                s_building.upgradeEncryptedDate = building.upgradeTimeSync.GetEncodedCurrentTime();

                s_building.IsUpgrading = isUpgrading;
                s_building.IsNewBuilding = IsNewBuilding;

                SOBuildingData buildingData = building.buildingData;
                if (buildingData != null)
                {
                    // Farms keep their seed id in param; other types clear it. A building without
                    // data keeps its old param.
                    if (buildingData.buildingType == HGC.BuildingType.Farm)
                    {
                        BelviriaBuildingFarm farmBuilding = building as BelviriaBuildingFarm;
                        s_building.param = farmBuilding.seedID;
                    }
                    else
                    {
                        s_building.param = string.Empty; 
                    }
                }

                this.buildingSaveData[i] = s_building;

                return s_building;
            }
        }

        return null;
    }

	/// <summary>
	/// Gets the saved building data.
	/// </summary>
	/// <returns>The saved building data.</returns>
	/// <param name="building">Building.</param>
    public BuildingSaveData GetSavedBuildingData(BelviriaBuilding building)
    {
        // Returns the shared record for this building's saveID, or null.
        for (int i = 0, s = this.buildingSaveData.Count; i < s; ++i)
        {
            if (this.buildingSaveData[i].id == building.saveID)
            {
                return this.buildingSaveData[i];
            }
        }

        return null;
    }

	/// <summary>
	/// Save mail box
	/// </summary>
    public void SaveAllMailBox()
    {
        // Mail records are "id,read,item,count,source,remaining,sourceId,claimed,date", with 1/2
        // flags and an invariant-culture float.
        int maxLength = this.mailboxSaveData.Count;
        BelviriaSavePref.Save("mailbox_count", maxLength); // let mark how many data we have in save game

        for (int i = 0; i < maxLength; ++i)
        {
            MailBoxSaveData m_data = this.mailboxSaveData[i];
            // very frightening. lol.
            string format = m_data.id + "," + (!m_data.read ? 1 : 2) + "," + m_data.itemRewardData.id + "," + m_data.itemRewardCount + "," + m_data.source.ToString() + "," + m_data.expireElapsed.ToString(CultureInfo.InvariantCulture) + "," + m_data.sourceId + "," + (!m_data.rewardClaimed ? 1 : 2) + "," + m_data.encryptedDate;

            BelviriaSavePref.Save("mailbox_" + i, format);
        }
    }

    /// <summary>
    /// Saves the mail box.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="read">If set to <c>true</c> read.</param>
    /// <param name="expiredElapsed">Expired elapsed.</param>
    /// <param name="rewardClaimed">If set to <c>true</c> reward claimed.</param>
    /// <param name="encryptDate">Encrypt date.</param>
    public void SaveMailBox(string id, bool read, float expiredElapsed, bool rewardClaimed, string encryptDate)
    {
        // Updates the first message with this id and writes only its key, at its current list
        // index; the count key is not touched.
        for (int i = 0, s = this.mailboxSaveData.Count; i < s; ++i)
        {
            MailBoxSaveData m_data = this.mailboxSaveData[i];
            if (m_data.id == id)
            {
                m_data.read = read;
                m_data.expireElapsed = expiredElapsed;
                m_data.rewardClaimed = rewardClaimed;
                m_data.encryptedDate = encryptDate;

                // very frightening. lol.
                string format = m_data.id + "," + (!m_data.read ? 1 : 2) + "," + m_data.itemRewardData.id + "," + m_data.itemRewardCount + "," + m_data.source.ToString() + "," + m_data.expireElapsed.ToString(CultureInfo.InvariantCulture) + "," + m_data.sourceId + "," + (!m_data.rewardClaimed ? 1 : 2) + "," + m_data.encryptedDate;

                this.mailboxSaveData[i] = m_data;

                BelviriaSavePref.Save("mailbox_" + i, format);

                break;
            }
        }
    }

    /// <summary>
    /// Removes all mailbox pref data.
    /// </summary>
    public void RemoveAllMailboxPrefData()
    {
        // Deletes "mailbox_0" up to the current count; RemoveMailBox calls this before the list
        // shrinks.
        int maxLength = this.mailboxSaveData.Count;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.mailboxSaveData[i] != null)
            {
                if (BelviriaSavePref.HasKey("mailbox_" + i) == true)
                {
                    BelviriaSavePref.DeleteKey("mailbox_" + i);
                }
            }
        }
    }

    /// <summary>
    /// Saves the craft list.
    /// </summary>
    public void SaveCraftList()
    {
        // Writes the count and every craft entry at its index; the loader stops at the count, so
        // an extra old key past it is never read.
        int maxLength = this.craftSaveData.Count;
        BelviriaSavePref.Save("craftingList_count", maxLength);

        for (int i = 0; i < maxLength; ++i)
        {
            CraftSaveData craftData = this.craftSaveData[i];

            string format = craftData.itemID + "," + craftData.quantity + "," + craftData.craftElapsed.ToString(CultureInfo.InvariantCulture) + "," + craftData.dateInfo;

            BelviriaSavePref.Save("craftingList_" + i, format);
        }
    }

    /// <summary>
    /// Save all buildings data
    /// </summary>
    public void SaveAllBuildings()
    {
        // Writes the count, then each building through SaveBuilding.
        int maxLength = this.buildingSaveData.Count;
        BelviriaSavePref.Save("building_count", maxLength);

        for (int i = 0; i < maxLength; ++i)
        {
            this.SaveBuilding(buildingSaveData[i].id);
        }
    }

    /// <summary>
    /// Removes all building pref data.
    /// </summary>
    public void RemoveAllBuildingPrefData()
    {
        // Deletes "building0" up to the current count, before RemoveBuilding shrinks the list.
        int maxLength = this.buildingSaveData.Count;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.buildingSaveData[i] != null)
            {
                if (BelviriaSavePref.HasKey("building" + i) == true)
                {
                    BelviriaSavePref.DeleteKey("building" + i);
                }
            }
        }
    }

    /// <summary>
    /// Save specific building file with given id
    /// </summary>
    public void SaveBuilding(string id)
    {
        // Each save writes the current time as both date fields, not the stored ones, so the saved
        // remaining seconds count from this write. Elapsed values are rounded to whole seconds.
        int maxLength = this.buildingSaveData.Count;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.buildingSaveData[i].id == id)
            {
                BelviriaSavePref.Save("building_count", this.buildingSaveData.Count); // save building how much so far to determine we need to load

                string param = this.buildingSaveData[i].param;
                string eDate = BelviriaMath.GetEncodedCurrentTime();
                string uDate = BelviriaMath.GetEncodedCurrentTime();

                // An empty param is written as "null", which the loader turns back into an empty
                // string.
                if (string.IsNullOrEmpty(param))
                {
                    param = "null";
                }

                string format = this.buildingSaveData[i].id + "," + this.buildingSaveData[i].buildingID + "," + this.buildingSaveData[i].level
                                + "," + this.buildingSaveData[i].scaleX + "," + this.buildingSaveData[i].tileX + "," + this.buildingSaveData[i].tileY
                                + "," + Mathf.RoundToInt(this.buildingSaveData[i].payoutElapsed) + "," + param + "," + eDate + "," + Mathf.RoundToInt(this.buildingSaveData[i].upgradeElapsed) 
                                + "," + uDate + "," + (!this.buildingSaveData[i].IsUpgrading ? 1 : 2) + "," + (!this.buildingSaveData[i].IsNewBuilding ? 1 : 2);

                BelviriaSavePref.Save("building" + i, format);

                break;
            }
        }
    }

    /// <summary>
    /// Save specific building file with given object (BelviriaBuilding)
    /// </summary>
    /// <param name="building">Building.</param>
    public void SaveBuilding(BelviriaBuilding building)
    {
        this.SaveBuilding(building.saveID);
    }


    /// <summary>
    /// Counts placed instances of one building type.
    /// </summary>
    public int GetTotalOwnedBuilding(string buildingID)
    {
        int total = 0;

        for (int i = 0, s = this.buildingSaveData.Count; i < s; i++)
        {
            if (this.buildingSaveData[i] != null)
            {
                if (this.buildingSaveData[i].buildingID == buildingID)
                {
                    ++total;
                }
            }
        }

        return total;
    }

    /// <summary>
    /// Adds up each placed building's population at its saved level from the database; a building
    /// id missing from the database would make the lookup return nothing to call.
    /// </summary>
    public int GetTotalVillagePopulation()
    {
        int total = 0;

        for (int i = 0, s = this.buildingSaveData.Count; i < s; i++)
        {
            if (this.buildingSaveData[i] != null)
            {
                SOBuildingData building = SOGameDatabase.core.GetBuildingData(this.buildingSaveData[i].buildingID);
                total += building.GetTotalPopulation(this.buildingSaveData[i].level);
            }
        }

        return total;
    }

	/// <summary>
	/// Add a new mail box data
	/// </summary>
    public void AddNewMailbox(string id, SOItemData itemRewardData, int itemRewardCount, HGC.RewardSource rewardSource, string encryptedDate, string sourceId = "")
    {
        // New mail starts unread and unclaimed, with the full MAILBOX_EXPIRY_TIME; it is held in
        // memory until a mailbox save.
        MailBoxSaveData m_data = new MailBoxSaveData();
        
        m_data.id = id;
        m_data.read = false;
        m_data.expireElapsed = BelviriaGameData.MAILBOX_EXPIRY_TIME;
        m_data.itemRewardData = itemRewardData;
        m_data.itemRewardCount = itemRewardCount;
        m_data.source = rewardSource;
        m_data.sourceId = sourceId;
        m_data.rewardClaimed = false;
        m_data.encryptedDate = encryptedDate;

        this.mailboxSaveData.Add(m_data);
    }

	/// <summary>
	/// Gets a mail box.
	/// </summary>
	/// <returns>The mail box.</returns>
    public MailBoxSaveData GetMailBox(string mailboxId)
    {
        // An unknown id gets a fresh empty object that is not added to the list, so changes to it
        // are lost.
        for (int i = 0, s = this.mailboxSaveData.Count; i < s; ++i)
        {
            if (this.mailboxSaveData[i].id == mailboxId)
            {
                return this.mailboxSaveData[i];
            }
        }

        // if not found
        // then return the empty data, its just be cached, not referenced.
        return new MailBoxSaveData();
    }

	/// <summary>
	/// Marking mail box title and description as read
	/// </summary>
	/// <param name="index">Index.</param>
    public void ReadMailBox(string mailboxId)
    {
        // Only the first message with this id is marked read, in memory; the class instance is
        // updated in place.
        for (int i = 0, s = this.mailboxSaveData.Count; i < s; ++i)
        {
            if (this.mailboxSaveData[i].id == mailboxId)
            {
                MailBoxSaveData m_data = this.mailboxSaveData[i];
                m_data.read = true;
                this.mailboxSaveData[i] = m_data;
                break;
            }
        }
    }

    /// <summary>
    /// Marks the first message with this id as claimed, in memory only.
    /// </summary>
    public void ClaimMailBoxReward(string mailboxId)
    {
        for (int i = 0, s = this.mailboxSaveData.Count; i < s; ++i)
        {
            if (this.mailboxSaveData[i].id == mailboxId)
            {
                MailBoxSaveData m_data = this.mailboxSaveData[i];
                m_data.rewardClaimed = true;
                this.mailboxSaveData[i] = m_data;
                break;
            }
        }
    }

    /// <summary>
    /// Remove a mail box from save
    /// </summary>
    public void RemoveMailBox(string mailboxId)
    {
        // Clears the keys, then removes the message from the list; the rest only reach the prefs
        // again through SaveAllMailBox.
        this.RemoveAllMailboxPrefData();

        for (int i = 0, s = this.mailboxSaveData.Count; i < s; i++)
        {
            if (this.mailboxSaveData[i].id == mailboxId)
            {
                this.mailboxSaveData.RemoveAt(i);
                break;
            }
        }
    }

	/// <summary>
	/// Determines whether a mailbox has unclaimed reward
	/// </summary>
	/// <returns><c>true</c> if this instance is mailbox has unclaimed reward the specified index; otherwise, <c>false</c>.</returns>
    public bool IsMailboxHasUnclaimedReward(string mailboxId)
    {
        // A message counts only if it has a reward item, is unclaimed and still has time left; an
        // unknown id returns false.
        for (int i = 0, s = this.mailboxSaveData.Count; i < s; ++i)
        {
            if (this.mailboxSaveData[i].id == mailboxId)
            {
                return 
                    this.mailboxSaveData[i].itemRewardData != null && 
                    this.mailboxSaveData[i].rewardClaimed == false &&
                    this.mailboxSaveData[i].expireElapsed > 0f;
            }
        }

        return false;
    }

	/// <summary>
	/// Determines whether and if any mailbox that has unclaimed reward
	/// </summary>
	/// <returns><c>true</c> if this instance is any mail that has unclaimed reward; otherwise, <c>false</c>.</returns>
    public bool IsAnyMailThatHasUnclaimedReward()
    {
        // Returns as soon as one message meets the same three conditions.
        for (int i = 0, s = this.mailboxSaveData.Count; i < s; ++i)
        {
            if (this.mailboxSaveData[i].itemRewardData != null &&
                    this.mailboxSaveData[i].rewardClaimed == false &&
                    this.mailboxSaveData[i].expireElapsed > 0f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Totals the mail that has unclaimed reward.
    /// </summary>
    /// <returns>The mail that has unclaimed reward.</returns>
    public int TotalMailThatHasUnclaimedReward()
    {
        // Counts the messages that meet those three conditions.
        int max = this.mailboxSaveData.Count;
        int total = 0;

        for (int i = 0; i < max; ++i)
        {
            if (this.mailboxSaveData[i].itemRewardData != null &&
                    this.mailboxSaveData[i].rewardClaimed == false &&
                    this.mailboxSaveData[i].expireElapsed > 0f)
            {
                ++total;
            }
        }

        return total;
    }   

	/// <summary>
	/// Remove all mailbox.
	/// </summary>
    public void RemoveAllMailBox()
    {
        // The list and its keys are cleared; "mailbox_count" keeps its old value until
        // SaveAllMailBox runs.
        this.RemoveAllMailboxPrefData();
        this.mailboxSaveData.Clear();
    }

	/// <summary>
	/// Determines whether there any unread mail box
	/// </summary>
	/// <returns><c>true</c> if this instance is there any unread mail box; otherwise, <c>false</c>.</returns>
    public bool IsThereAnyUnreadMailBox()
    {
        // Returns true on the first unread message.
        for (int i = 0, s = this.mailboxSaveData.Count; i < s; ++i)
        {
            if (!this.mailboxSaveData[i].read)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Add a new crafting data.
	/// </summary>
	/// <param name="craftData">Craft data.</param>
    public void AddNewCraftData(CraftSaveData craftData)
    {
        // Duplicate item ids are allowed; the lookups below only see the first one.
        this.craftSaveData.Add(craftData);
    }

	/// <summary>
	/// Gets the craft list data by item id
	/// </summary>
	/// <returns>The craft list data.</returns>
	/// <param name="itemID">Item I.</param>
	public CraftSaveData GetCraftListData(string itemID)
    {
        // CraftSaveData is a struct, so this returns a copy. A missing item gives a default copy
        // with a null itemID.
        int maxLength = this.craftSaveData.Count;
        for (int i = 0; i < maxLength; ++i)
        {
            CraftSaveData craftData = this.craftSaveData[i];
            if (craftData.itemID == itemID)
            {
                return this.craftSaveData[i];
            }
        }

        return new CraftSaveData();
    }

	/// <summary>
	/// Removes the craft list data.
	/// </summary>
	/// <param name="itemID">Item I.</param>
	public void RemoveCraftListData(string itemID)
    {
        // Removes the first entry for this item, in memory; SaveCraftList writes the shorter list.
        for (int i = 0, s = this.craftSaveData.Count; i < s; ++i)
        {
            if (this.craftSaveData[i].itemID == itemID)
            {
                this.craftSaveData.RemoveAt(i);
                break;
            }
        }
    }

	/// <summary>
	/// Removes all craft data.
	/// </summary>
	public void RemoveAllCraftData()
    {
        this.craftSaveData.Clear();
    }

	/// <summary>
	/// Gets the world save data to access [started] [finished] etc.
	/// </summary>
	/// <returns>The world save data.</returns>
	/// <param name="worldID">World I.</param>
	public WorldSaveData GetWorldSaveData(string worldID)
    {
        // Returns a copy of the world record, whose chapter array is still shared. An unknown id
        // gives a default record: null id, unlocked, unfinished, no chapters.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                return this.worldSaveData[i];
            }
        }

        return new WorldSaveData();
    }

	/// <summary>
	/// Gets the chapter save data to access [started] [finished] etc.
	/// </summary>
	/// <returns>The chapter save data.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public ChapterSaveData GetChapterSaveData(string worldID, string chapterID)
    {
        // Chapter lookups also return a copy, or a default with locked false when no match exists.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        return this.worldSaveData[i].chapterSaveData[j];
                    }
                }
            }
        }

        return new ChapterSaveData();
    }

	/// <summary>
	/// Gets the level save data to access [started] [finished] etc.
	/// </summary>
	/// <returns>The level save data.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	/// <param name="levelID">Level I.</param>
	public LevelSaveData GetLevelSaveData(string worldID, string chapterID, string levelID)
    {
        // Level lookups also return a copy; a missing level gives a default with 0 score and 0
        // stars and locked false.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].id == levelID)
                            {
                                return this.worldSaveData[i].chapterSaveData[j].levelSaveData[k];
                            }
                        }
                    }
                }
            }
        }

        return new LevelSaveData();
    }

	/// <summary>
	/// Gets the smallest star in chapter
	/// </summary>
	/// <returns>The smallest star chapter level.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public int GetSmallestStarChapterLevel(string worldID, string chapterID)
    {
        // Starts at 3 and keeps the lowest star found, so an unknown chapter, or one with no
        // levels, reports 3.
        int maxLength = this.worldSaveData.Length;
        int star = 3;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star < star)
                            {
                                star = this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star;
                            }
                        }

                        break;
                    }
                }

                break;
            }
        }

        return star;
    }

	/// <summary>
	/// Gets the total star in world
	/// </summary>
	/// <returns>The total star in world.</returns>
	/// <param name="worldID">World I.</param>
	public int GetTotalStarInWorld(string worldID)
    {
        // Adds up the stars of every level in the world; an unknown world gives 0.
        int maxLength = this.worldSaveData.Length;
        int stars = 0;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                    {
                        stars += this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star;
                    }
                }

                break;
            }
        }

        return stars;
    }

	/// <summary>
	/// Gets the total earn star in world chapter
	/// </summary>
	/// <returns>The total star in world chapter.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public int GetTotalStarInWorldChapter(string worldID, string chapterID)
    {
        // Adds up the stars of one chapter only.
        int maxLength = this.worldSaveData.Length;
        int stars = 0;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            stars += this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star;
                        }
                        break;
                    }
                }

                break;
            }
        }

        return stars;
    }

	/// <summary>
	/// Gets the total score in world
	/// </summary>
	/// <returns>The total scores in world.</returns>
	/// <param name="worldID">World I.</param>
	public int GetTotalScoresInWorld(string worldID)
    {   
        // Adds up the best scores of every level in the world.
        int maxLength = this.worldSaveData.Length;
        int score = 0;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                    {
                        score += this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].score;
                    }
                }

                break;
            }
        }

        return score;
    }

	/// <summary>
	/// Gets the total score in world chapter
	/// </summary>
	/// <returns>The total scores in world chapter.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public int GetTotalScoresInWorldChapter(string worldID, string chapterID)
    {
        // Adds up the best scores of one chapter only.
        int maxLength = this.worldSaveData.Length;
        int score = 0;

        for (int i = 0; i < maxLength; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            score += this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].score;
                        }

                        break;
                    }
                }

                break;
            }
        }

        return score;
    }

	/// <summary>
	/// Determines whether this instance is all level has requirement stars
	/// </summary>
	/// <returns><c>true</c> if this instance is all level has requirement stars the specified worldID chapterID star; otherwise, <c>false</c>.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	/// <param name="star">Star.</param>
	public bool IsAllLevelHasRequirementStars(string worldID, string chapterID, int star)
    {
        // Returns false at the first level below the required stars. An unknown world or chapter
        // returns true.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star < star)
                            {
                                return false;
                            }
                        }

                        break;
                    }
                }

                break;
            }
        }

        return true;
    }

	/// <summary>
	/// Unlocks the world
	/// </summary>
	public void UnlockWorld(string worldID)
    {
        // There is no break, so every world with this id is unlocked; the change is in memory
        // only.
        for (int i = 0; i < this.worldSaveData.Length; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                this.worldSaveData[i].locked = false;
            }
        }
    }

	/// <summary>
	/// Unlocks the chapter
	/// </summary>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public void UnlockChapter(string worldID, string chapterID)
    {
        // Unlocks every matching chapter inside every matching world.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        this.worldSaveData[i].chapterSaveData[j].locked = false;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Unlocks the level
	/// </summary>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	/// <param name="levelID">Level I.</param>
	public void UnlockLevel(string worldID, string chapterID, string levelID)
    {
        // Unlocks every matching level; SaveWorldData has to run for the change to persist.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].id == levelID)
                            {
                                this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].locked = false;
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Finishs the world
	/// </summary>
	/// <param name="worldID">World I.</param>
	public void FinishWorld(string worldID)
    {
        // Marks only the first matching world as finished.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                this.worldSaveData[i].finished = true;
                break;
            }
        }
    }

	/// <summary>
	/// Finishs the chapter
	/// </summary>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public void FinishChapter(string worldID, string chapterID)
    {
        // Marks every matching chapter as finished.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        this.worldSaveData[i].chapterSaveData[j].finished = true;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Finishs the level
	/// </summary>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	/// <param name="levelID">Level I.</param>
	/// <param name="score">Score.</param>
	/// <param name="star">Star.</param>
	public void FinishLevel(string worldID, string chapterID, string levelID, int score, int star)
    {
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].id == levelID)
                            {
                                if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished == false)
                                {
                                    // The first finish sets the flag; replays skip this block and
                                    // its tutorial broadcast.
                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished = true;

									// UNLOCK TUTORIAL
									if (chapterID == "1" && levelID == "10")
									{
										// These two unlock notices are tied to chapter "1" level
										// "10" in whatever world holds it.
										BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Building Menu Unlocked!");
										BelviriaNotificationBroadcastMgr.core.RequestBroadcast("Edit Menu Unlocked!");
									}
                                }

                                // Stars only rise. The gain is reported to eight platform
                                // achievements, so going from 1 to 3 stars adds 2 to each.
                                if (star > this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star)
                                {
                                    int dif = star - this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star;
                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star = star;

                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_1", dif);
                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_2", dif);
                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_3", dif);
                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_4", dif);
                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_5", dif);
                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_6", dif);
                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_7", dif);
                                    BelviriaServiceCenter.core.IncrementAchievement("ACHIEVEMENT_ID_8", dif);
                                }

                                // Only a better score replaces the saved one.
                                if (score > this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].score)
                                {
                                    this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].score = score;
                                }

                                // Leaderboards always get the totals for world "1", whichever
                                // world was just played.
                                BelviriaServiceCenter.core.SubmitScore(this.GetTotalScoresInWorld("1"), "LEADERBOARD_ID_SCORE"); // total score
                                BelviriaServiceCenter.core.SubmitScore(this.GetTotalStarInWorld("1"), "LEADERBOARD_ID_STAR"); // total star
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Sets the hint state to true
	/// </summary>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	/// <param name="levelID">Level I.</param>
	public void UsingHintAtLevel(string worldID, string chapterID, string levelID)
    {
        // Marks every matching level as having used a hint; SaveWorldData writes it as the third
        // field.
        for (int i = 0, s = this.worldSaveData.Length; i < s; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].id == levelID)
                            {
                                this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].usingHint = true;
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Gets the total completed level.
	/// </summary>
	/// <returns>The total completed level.</returns>
	public int GetTotalCompletedLevel()
    {
        // Counts finished levels across every world and chapter.
        int maxWorld = this.worldSaveData.Length;
        int total = 0;

        for (int i = 0; i < maxWorld; ++i)
        {
            for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
            {
                for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished == true)
                    {
                        ++total;
                    }
                }
            }
        }

        return total;
    }

    /// <summary>
    /// Gets the first chapter level progress.
    /// </summary>
    /// <returns>The first chapter level progress.</returns>
    public string GetFurthesChapterLevelProgress()
    {
        // Walks levels in order and stops at the first unfinished one, returning the last finished
        // level before it. Levels 1 to 3 finished and level 4 open give "1-3"; an unfinished first
        // level gives "0-0".
        int maxWorld = this.worldSaveData.Length;
        
        string chapter = "0";
        string level = "0";
        bool reachLevel = false;

        for (int i = 0; i < maxWorld; ++i)
        {
            for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
            {
                for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished == false)
                    {
                        reachLevel = true; // break loop
                    }
                    else
                    {
                        chapter = this.worldSaveData[i].chapterSaveData[j].id;
                        level = this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].id;
                    }

                    if (reachLevel == true)
                    {
                        break;
                    }
                }

                if (reachLevel == true)
                {
                    break;
                }
            }

            if (reachLevel == true)
            {
                break;
            }
        }

        return chapter + "-" + level;// eg : 1-4, 1-3, 4-3
    }

	/// <summary>
	/// Gets the completed level in chapter.
	/// </summary>
	/// <returns>The completed level in chapter.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public int GetCompletedLevelInChapter(string worldID, string chapterID)
    {
        // Counts finished levels in one chapter.
        int maxWorld = this.worldSaveData.Length;
        int total = 0;

        for (int i = 0; i < maxWorld; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            if (this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].finished == true)
                            {
                                ++total;
                            }
                        }
                    }
                }
            }
        }

        return total;
    }

	/// <summary>
	/// Gets the chapter level length.
	/// </summary>
	/// <returns>The chapter level length.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public int GetChapterLevelLength(string worldID, string chapterID)
    {
        // Returns the chapter's level count, or 0 when the world or chapter is unknown.
        int maxWorld = this.worldSaveData.Length;

        for (int i = 0; i < maxWorld; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        return this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length;
                    }
                }
            }
        }

        return 0;
    }

	/// <summary>
	/// Gets the chapter level stars.
	/// </summary>
	/// <returns>The chapter level stars.</returns>
	/// <param name="worldID">World I.</param>
	/// <param name="chapterID">Chapter I.</param>
	public int GetChapterLevelStars(string worldID, string chapterID)
    {
        // Adds up the stars of the chapter's levels.
        int maxWorld = this.worldSaveData.Length;
        int total = 0;

        for (int i = 0; i < maxWorld; ++i)
        {
            if (this.worldSaveData[i].id == worldID)
            {
                for (int j = 0, s0 = this.worldSaveData[i].chapterSaveData.Length; j < s0; ++j)
                {
                    if (this.worldSaveData[i].chapterSaveData[j].id == chapterID)
                    {
                        for (int k = 0, s1 = this.worldSaveData[i].chapterSaveData[j].levelSaveData.Length; k < s1; ++k)
                        {
                            total += this.worldSaveData[i].chapterSaveData[j].levelSaveData[k].star;
                        }
                    }
                }
            }
        }

        return total;
    }

	/// <summary>
	/// Determines whether and if any achievement that has completed with unclaimed reward
	/// </summary>
	/// <returns><c>true</c> if this instance is any achievement that has completed with unclaimed reward; otherwise, <c>false</c>.</returns>
	public bool IsAnyAchievementThatHasCompletedWithUnclaimedReward()
    {
        int maxLength = this.achievementSaveData.Length;

        // Returns true when any achievement is completed but not claimed.
        for (int i = 0; i < maxLength; ++i)
        {
            SOAchievementData achivementData = SOGameDatabase.core.GetAchievementData(this.achievementSaveData[i].id);

            if (this.achievementSaveData[i].completed == true && this.achievementSaveData[i].rewardClaimed == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Totals the achievement that has completed with unclaimed reward.
    /// </summary>
    /// <returns>The achievement that has completed with unclaimed reward.</returns>
    public int TotalAchievementThatHasCompletedWithUnclaimedReward()
    {
        int maxLength = this.achievementSaveData.Length;
        int total = 0;

        // Counts achievements that are completed but not claimed.
        for (int i = 0; i < maxLength; ++i)
        {
            SOAchievementData achivementData = SOGameDatabase.core.GetAchievementData(this.achievementSaveData[i].id);

            if (this.achievementSaveData[i].completed == true && this.achievementSaveData[i].rewardClaimed == false)
            {
                ++total;
            }
        }

        return total;
    }

	/// <summary>
	/// Gets the achievement save data by id
	/// </summary>
	/// <returns>The achievement save data.</returns>
	/// <param name="id">Identifier.</param>
	public AchievementSaveData GetAchievementSaveData(string id)
    {
        // Returns a copy of the record; an unknown id gives a default with a null id.
        int maxLength = this.achievementSaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.achievementSaveData[i].id == id)
            {
                return this.achievementSaveData[i];
            }
        }

        return new AchievementSaveData();
    }

    /// <summary>
    /// Gets the target achievement (count) with given id
    /// </summary>
    /// <returns>The achievement target.</returns>
    /// <param name="id">Identifier.</param>
    public int GetAchievementTarget(string id)
    {
        // Reads the target of the current tier from the database entry at the same index.
        int maxLength = this.achievementSaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.achievementSaveData[i].id == id)
            {
                SOAchievementData achData = SOGameDatabase.core.allAchievementData[i];

                return achData.incrementalData[achievementSaveData[i].incLevel].target;
            }
        }

        return 0;
    }

    /// <summary>
    /// Gets the achievement int value.
    /// </summary>
    /// <returns>The achievement int value.</returns>
    /// <param name="id">Identifier.</param>
    public int GetAchievementIntValue(string id)
    {
        // Reads the current tier's intValue the same way.
        int maxLength = this.achievementSaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.achievementSaveData[i].id == id)
            {
                SOAchievementData achData = SOGameDatabase.core.allAchievementData[i];

                return achData.incrementalData[achievementSaveData[i].incLevel].intValue;
            }
        }

        return 0;
    }

	/// <summary>
	/// Progresses the achievement
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="progress">Progress.</param>
	/// <param name="targetProgress">Target progress.</param>
	public bool ProgressAchievement(string id, int progress = 1, int targetProgress = 0)
    {
        // Applies one step, checks completion, writes the record and flushes. It returns true when
        // the id exists and false otherwise.
        int maxLength = this.achievementSaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.achievementSaveData[i].id == id)
            {
                SOAchievementData achData = SOGameDatabase.core.allAchievementData[i];

                // Incremental adds to progress and Decremental subtracts from it. CopyValue keeps
                // the higher of stored progress and the new value. IncrementalClamp adds but caps
                // at the tier count, so 8 + 3 against a count of 10 gives 10.
                if (achData.progressMode == HGC.AchievementProgressMode.Incremental)
                {
                    this.achievementSaveData[i].progress += progress;
                }
                else if (achData.progressMode == HGC.AchievementProgressMode.CopyValue)
                {
                    if (progress > this.achievementSaveData[i].progress)
                    {
                        this.achievementSaveData[i].progress = progress;
                    }
                    else
                    {
                        progress = this.achievementSaveData[i].progress;
                    }
                }
                else if (achData.progressMode == HGC.AchievementProgressMode.Decremental)
                {
                    this.achievementSaveData[i].progress -= progress;
                }
                else if (achData.progressMode == HGC.AchievementProgressMode.IncrementalClamp)
                {
                    this.achievementSaveData[i].progress += progress;
                    if (this.achievementSaveData[i].progress > achData.incrementalData[achievementSaveData[i].incLevel].count)
                    {
                        this.achievementSaveData[i].progress = achData.incrementalData[achievementSaveData[i].incLevel].count;
                    }
                }

                // targetProgress only ever rises; a lower value passed in leaves it alone.
                if (targetProgress > this.achievementSaveData[i].targetProgress)
                {
                    this.achievementSaveData[i].targetProgress = targetProgress;
                }
                else
                {
                    targetProgress = this.achievementSaveData[i].targetProgress;
                }

				// a counter
				// if check the achievement specificaligy
				// then it checks whether achievement queue is completed and 
				// not included in reward claimed.
				// NOTE : complete doest not mean the reward was claimed or if it would be?
                if (this.achievementSaveData[i].progress >= achData.incrementalData[achievementSaveData[i].incLevel].count &&
                    this.achievementSaveData[i].targetProgress >= achData.incrementalData[achievementSaveData[i].incLevel].target)
                {
                    // A tier is met when both progress and target reach the tier's values.
                    // ProgressReset modes then zero progress.
                    if (achData.completionMode == HGC.AchievementCompletionMode.ProgressReset)
                    {
                        this.achievementSaveData[i].progress = 0;
                    }

					// show notification that says achievement has been completed & granted
                    if (this.achievementSaveData[i].completed == false)
                    {
                        // The completion notice is broadcast only when completed flips, so an
                        // achievement that stays complete does not re-announce.
                        BelviriaAchievementBroadcastMgr.core.RequestBroadcast(achData, this.achievementSaveData[i].incLevel);

                        this.achievementSaveData[i].completed = true;
                    }

					// notify player that achievement has been completed, please consume your 'reward'
                    if (BelviriaNotifSignAchievement.core != null)
                    {
                        BelviriaNotifSignAchievement.core.CheckNotification();
                    }

                    if (BelviriaNotifSignMailbox.core != null)
                    {
                        BelviriaNotifSignMailbox.core.CheckNotification();
                    }
                }

                // The record is built in the same "incLevel-status-progress-completed-date-target"
                // layout as SaveAchievements.
                int s_accepted = (this.achievementSaveData[i].accepted == false) ? 1 : 2;
                int s_showed = (this.achievementSaveData[i].showed == false) ? 1 : 2;
                int s_rewardClaimed = (this.achievementSaveData[i].rewardClaimed == false) ? 1 : 2;
                string status = s_accepted + "" + s_showed + "" + s_rewardClaimed;

                int s_completed = (this.achievementSaveData[i].completed == false) ? 1 : 2;
                progress = this.achievementSaveData[i].progress;
                int tProgress = this.achievementSaveData[i].targetProgress;

                // 0 = Inc Level (int)
                // 1 = Status (bool)
                // 2 = Progress (int)
                // 3 = Completed (bool)
                // 4 = Timestamp
                // 5 = TargetProgress
                string format = achievementSaveData[i].incLevel + "-" +
                    status + "-" +
                    progress + "-" +
                    s_completed + "-" +
                    achievementSaveData[i].encryptedDate + "-" +
                    tProgress;

				// NOTE : when how save model become dependent is when we want to 
				// grant simulateneously achievements.
                string achKey = "achievement_" + id;
                BelviriaSavePref.Save(achKey, format); // save them

                // Every progress step flushes the whole prefs store.
                this.Save(); // save to device

                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Appeal the achievement to be visible
	/// </summary>
	public void AppealAchievement(string id, bool cond)
    {
        // Sets the visibility flag of the first match, in memory only.
        int maxLength = this.achievementSaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.achievementSaveData[i].id == id)
            {
                this.achievementSaveData[i].showed = cond;
                break;
            }
        }
    }

	/// <summary>
	/// Claims the achievement reward
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void ClaimAchievementReward(string id)
    {
        int maxLength = this.achievementSaveData.Length;
        for (int i = 0; i < maxLength; ++i)
        {
            if (this.achievementSaveData[i].id == id)
            {
                SOAchievementData achData = SOGameDatabase.core.GetAchievementData(id);

                // With tiers left, claiming moves to the next tier and clears completed and
                // claimed, so three tiers go 0, 1, 2. At the last tier, both flags become true for
                // good. Nothing is saved here.
                if (this.achievementSaveData[i].incLevel < achData.incrementalData.Length - 1)
                {
                    this.achievementSaveData[i].incLevel += 1;
                    this.achievementSaveData[i].rewardClaimed = false;
                    this.achievementSaveData[i].completed = false;
                }
                else
                {
                    this.achievementSaveData[i].rewardClaimed = true;
                    this.achievementSaveData[i].completed = true; // finally all queue has been completed.
                }

                break;
            }
        }
    }

	/// <summary>
	/// Saves the advanced rewarded video ads data.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="watchElapsed">Watch elapsed.</param>
	/// <param name="progressCount">Progress count.</param>
	/// <param name="IsCompleted">If set to <c>true</c> is completed.</param>
	/// <param name="IsReadyToWatch">If set to <c>true</c> is ready to watch.</param>
	public void SaveAdvancedRewardedVideoAdsData(string id, float watchElapsed, int progressCount, bool IsCompleted, bool IsReadyToWatch)
    {
        int maxCount = this.advancedRewardedVideoAdsData.Count;

        bool called = false;
        AdvancedRewardedVideoAdsData refObj = null;
        int refIndex = 0;

        // Updates every entry with this id and remembers the last one and its index.
        for (int i = 0; i < maxCount; ++i)
        {
            if (this.advancedRewardedVideoAdsData[i].id == id)
            {
                called = true; // cache this

                this.advancedRewardedVideoAdsData[i].watchDelayElapsed = watchElapsed;
                this.advancedRewardedVideoAdsData[i].watchDelayEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
                this.advancedRewardedVideoAdsData[i].progressCount = progressCount;
                this.advancedRewardedVideoAdsData[i].IsCompleted = IsCompleted;
                this.advancedRewardedVideoAdsData[i].IsReadyToWatch = IsReadyToWatch;

                refObj = this.advancedRewardedVideoAdsData[i];
                refIndex = i;
            }
        }

        // An unknown id creates a new entry at the end, and its daily date is stamped only at
        // creation.
        if (called == false)
        {
            AdvancedRewardedVideoAdsData adsData = new AdvancedRewardedVideoAdsData();
            adsData.id = id;
            adsData.watchDelayElapsed = watchElapsed;
            adsData.watchDelayEncryptedDate = BelviriaMath.GetEncodedCurrentTime();
            adsData.progressCount = progressCount;
            adsData.IsCompleted = IsCompleted;
            adsData.IsReadyToWatch = IsReadyToWatch;
            adsData.dailyEncryptedDate = BelviriaMath.GetEncodedCurrentTime();

            refIndex = this.advancedRewardedVideoAdsData.Count; // take the last element index value
            this.advancedRewardedVideoAdsData.Add(adsData);

            refObj = adsData;
        }

        if (refObj != null)
        {
            // Ads records are "id,progress,delay,delayDate,completed,ready,dailyDate", with 1/2
            // flags, and they are saved under "advancedVideoAds_" plus the list index.
            string stream = refObj.id + "," + refObj.progressCount + "," + refObj.watchDelayElapsed.ToString(CultureInfo.InvariantCulture) + "," + refObj.watchDelayEncryptedDate + "," + (!refObj.IsCompleted ? 1 : 2) + "," + (!refObj.IsReadyToWatch ? 1 : 2) + "," + refObj.dailyEncryptedDate;

            BelviriaSavePref.Save("advancedVideoAds_" + refIndex, stream);
        }

        // The count is written after the entry, so the loader's loop also reaches a newly added
        // index.
        BelviriaSavePref.Save("advancedVideoAds_count", this.advancedRewardedVideoAdsData.Count);
    }


	/// <summary>
	/// Gets the advanced rewarded video save data by given id
	/// </summary>
	/// <returns>The advanced rewarded video data.</returns>
	/// <param name="id">Identifier.</param>
	public AdvancedRewardedVideoAdsData GetAdvancedRewardedVideoData(string id)
    {
        // Returns the shared instance, or null for an unknown id.
        int count = this.advancedRewardedVideoAdsData.Count;

        for (int i = 0; i < count; ++i)
        {
            if (this.advancedRewardedVideoAdsData[i].id == id)
            {
                return this.advancedRewardedVideoAdsData[i];
            }
        }

        return null;
    }

	/// <summary>
	/// Loads the advanced rewarded video ads data
	/// </summary>
    public void LoadAdvancedRewardedVideoAdsData()
    {
        // Appends one record per existing key up to the saved count; a flag value of 1 means false
        // and any other value means true.
        int count = BelviriaSavePref.LoadInt("advancedVideoAds_count");

        for (int i = 0; i < count; ++i)
        {
            if (BelviriaSavePref.HasKey("advancedVideoAds_" + i) == true)
            {

                string[] data = BelviriaSavePref.LoadString("advancedVideoAds_" + i).Split(',');

                AdvancedRewardedVideoAdsData saveData = new AdvancedRewardedVideoAdsData();
                saveData.id = data[0];
                saveData.progressCount = int.Parse(data[1]);
                saveData.watchDelayElapsed = float.Parse(data[2], CultureInfo.InvariantCulture);
                saveData.watchDelayEncryptedDate = data[3];
                saveData.IsCompleted = int.Parse(data[4]) == 1 ? false : true;
                saveData.IsReadyToWatch = int.Parse(data[5]) == 1 ? false : true;
                saveData.dailyEncryptedDate = data[6];

                this.advancedRewardedVideoAdsData.Add(saveData);
            }
        }
    }

    /// <summary>
    /// Gets the next reward time span.
    /// </summary>
    /// <returns>The next reward time span.</returns>
    public TimeSpan GetNextRewardTimeSpan()
    {
        // Rebuilds the last reward moment in local time and subtracts it from now. The result is
        // negative if the clock moved backwards.
        DateTime rewardDate = new DateTime(this.lastRewardYear, this.lastRewardMonth, this.lastRewardDay, this.lastRewardHour, this.lastRewardMinutes, this.lastRewardSeconds);
        DateTime now = DateTime.Now;
        return now.Subtract(rewardDate);
    }
    
    /// <summary>
    /// Fields of a chapter's progress record; the level array inside it is shared when the struct
    /// is copied.
    /// </summary>
    public struct ChapterSaveData
    {
        public string id;
        // display
        public bool locked;
        public bool finished;
        public LevelSaveData[] levelSaveData;
    }

    /// <summary>
    /// A world's progress record. locked and finished persist as two packed digits.
    /// </summary>
    public struct WorldSaveData
    {
        public string id;
        // display
        public bool locked;
        public bool finished;
        public ChapterSaveData[] chapterSaveData; // all chapter
    }

    /// <summary>
    /// A level's record. Stars and best score are persisted with '~' separators.
    /// </summary>
    public struct LevelSaveData // this might be overriden when account reset
    {
        public string id;
        public bool locked;
        public bool finished;
        public bool usingHint;
        public int score;
        public int star;
    }

    /// <summary>
    /// One achievement's progress. incLevel indexes the database's incrementalData tiers.
    /// </summary>
    public struct AchievementSaveData
    {
        public string id;
        public int incLevel;
        public bool accepted;
        public bool showed; // present in the menu or not.
        public int targetProgress;
        public int progress;
        public bool rewardClaimed;
        public bool completed;
        public string encryptedDate;
    }

    /// <summary>
    /// A daily slot; its id doubles as the pref key for claimed.
    /// </summary>
    public struct DailyRewardData
    {
        public string id;
        public bool claimed;
    }

    /// <summary>
    /// A craft list entry. dateInfo is stored and reloaded as given.
    /// </summary>
    public struct CraftSaveData
    {
        public string itemID;
        public int quantity;
        public float craftElapsed;
        public string dateInfo;
    }

    /// <summary>
    /// One formation; its unit slots hold references to characterDatas records.
    /// </summary>
    [Serializable]
    public class HeroSlotSaveData
    {
        public BelviriaSaveCharacter[] unit;
    }

    /// <summary>
    /// A placed building's record. Elapsed values persist as rounded seconds.
    /// </summary>
    [Serializable]
    public class BuildingSaveData
    {
        public string id;
        public string buildingID;
        public int tileX;
        public int tileY;
        public int scaleX;
        public int level;
        public float payoutElapsed; // elasped time for next payout
        public string param; // optional parameter string
        public string encryptedDate;
        public float upgradeElapsed;
        public string upgradeEncryptedDate;
        public bool IsUpgrading;
        public bool IsNewBuilding;
    }

    /// <summary>
    /// Flags per building type. quantity counts placements.
    /// </summary>
    [Serializable]
    public class BuildingAuthotirySaveData
    {
        public	string buildingID;
        public	bool discovered;
        public	bool owned;
        public	bool placed;
        public	int quantity;
    }

    /// <summary>
    /// An inventory entry. item refers to the database item, and id is the unique random key.
    /// </summary>
    [Serializable]
    public class InventorySaveData
    {
        public string id;
        public SOItemData item;
        public int quantity;
        public int upgradeLevel; // this will be overriden by upgrade plan
        public HGC.GradeTier gradeTier;

        /// <summary>
        /// only applies for character, something like hinting to locked button,
        /// which unit is using this equipment
        /// </summary>
        public string usedByUnitID;

        /// <summary>
        /// The bonus data.
        /// </summary>
        public List<BelviriaAttributesBonusData> bonusData = new List<BelviriaAttributesBonusData>();// BelviriaAttributeData BonusData for a special equipment
    }
    
    /// <summary>
    /// A class, so changes made through a list entry need no write-back.
    /// </summary>
    public class MailBoxSaveData
    {
        public string id;
        public bool read;
        public float expireElapsed; // how long mailbox message will be stay
        public SOItemData itemRewardData;
        public int itemRewardCount;
        public HGC.RewardSource source; // where the mailbox come from. eg : achievement, events, etc
        // additionals

        public string sourceId; // source id, if come from achievement for example then it would be achievement unique id eg : acv_loginForDays_1.
        public bool rewardClaimed = false;
        public string encryptedDate;
    }
    
    /// <summary>
    /// A rewarded-ads record; both dates are opaque encoded strings made by BelviriaMath.
    /// </summary>
    public class AdvancedRewardedVideoAdsData
    {
        public string id;
        
        public float watchDelayElapsed;
        public string watchDelayEncryptedDate;
        public string dailyEncryptedDate;

        public int progressCount;

        public bool IsCompleted;
        public bool IsReadyToWatch;
    }
}
