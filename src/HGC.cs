/*
 * Gathers game-wide constants: asset folder paths, equipment slot keys, the enums shared by units,
 * items, shops, achievements, skills and the 2048 puzzle levels, and identifiers for achievements
 * and leaderboards. It holds no state and no methods; everything is a const or a nested enum
 * reached through HGC. Many enums pin explicit numbers, leave gaps up to 99 or borrow values from
 * other classes' constants. Their integer values therefore matter wherever they are cast, compared
 * or stored, and inserting a member into an enum without explicit values shifts every later
 * member.
 */
using System;
using UnityEngine;

public class HGC {

    #region CONSTANT

    /// <summary>
    /// Relative folder paths with no leading or trailing slash, so they must match the asset folder
    /// layout exactly.
    /// </summary>
    public const string RESOURCE_BUILDING_PATH = "ScriptableObjects/Buildings";

    public const string RESOURCE_FARM_SEED_PATH = "ScriptableObjects/FarmSeeds";

    /// <summary>
    /// String keys for equipment slots. Each must stay distinct. As const strings they are copied
    /// into each use at compile time, so changing one means rebuilding its users.
    /// </summary>
    public const string EQUIPMENT_SLOT_RIGHT_HAND       = "weaponRight";
    public const string EQUIPMENT_SLOT_LEFT_HAND        = "weaponLeft";
    public const string EQUIPMENT_SLOT_UPPER_HEADGEAR   = "headgear";
    public const string EQUIPMENT_SLOT_MID_HEADGEAR     = "midHeadgear";
    public const string EQUIPMENT_SLOT_ACC_RIGHT_HAND   = "armLowerRight";
    public const string EQUIPMENT_SLOT_ACC_LEFT_HAND    = "armLowerLeft";

    #endregion

    #region ENUM

    // Monster related enum
    public enum UnitType {
        Melee,
        Magic,
        Range,
    }

    public enum UnitDamageMode {
        Sword,
        Staff,
        Arrow,
        Fire,
        Gun,
        Special
    }

    public enum UnitDirection {
        /// <summary>
        /// Down, Up and Side are 0 to 2, while Left and Right jump to 98 and 99, so casting any int
        /// from 3 to 97 yields an unnamed value. The numbering also differs from
        /// LevelMovementDirection, so the two enums don't convert by cast.
        /// </summary>
        Down = 0,
        Up = 1,
        Side = 2,
        Left = 98,
        Right = 99,
    }

    public enum UnitGender {
        Male    = 0,
        Female  = 1,
        Unknown = 2,
    }

    public enum UnitClass{
        /// <summary>
        /// All is 0 and the base classes are 1 to 7. Each base n has two variants numbered 2n+6 and
        /// 2n+7: Mage 2 gives Mage1 10 and Mage2 11, and Lancer 7 gives 20 and 21.
        /// </summary>
        All = 0,
        Warrior     = 1,
        Mage        = 2,
        Archer      = 3,
        Healer      = 4,
        Merchant    = 5,
        Gunslinger  = 6,
        Lancer      = 7,
        Warrior1    = 8,
        Warrior2    = 9,
        Mage1       = 10,
        Mage2       = 11,
        Archer1     = 12,
        Archer2     = 13,
        Healer1     = 14,
        Healer2     = 15,
        Merchant1   = 16,
        Merchant2   = 17,
        Gunslinger1 = 18,
        Gunslinger2 = 19,
        Lancer1     = 20,
        Lancer2     = 21,
    }

    public enum UnitState{
        /// <summary>
        /// States run 0 to 8 in the listed order. Enum.Parse and ToString use these exact spellings
        /// and casings.
        /// </summary>
        idle         = 0,
        Stanby  = 1,
        walk     = 2,
        attack   = 3,
        Flinch   = 4,
        Cast     = 5,
        Skill    = 6,
        DeathForward = 7,
        Pikcup   = 8,
    }

    public enum UnitCategory{
        Hero            = 0,
        Monster         = 1,
    }

    public enum UnitSubCategory{
        Normal      = 0,
        Boss        = 1
    }

    public enum AbnormalStatus{
        /// <summary>
        /// None is the first member, so it is the default value of any unset field of this type.
        /// </summary>
        None,
        Poison,
        Burn,
        Frozen,
        Stun,
        Silence,
    }

    public enum BossAttackType{
        Obstacle        =0,
        DamagePlayer    =1,
    }

    public enum Expressions{
        cheerful    = 0,
        cute        = 1,
        cool        = 2,
    }

    public enum UnitAttributes{
        /// <summary>
        /// Numbered 0 to 10 in declaration order with no explicit values.
        /// </summary>
        HP,
        MANA,
        P_ATK,
        M_ATK,
        P_DEF,
        M_DEF,
        ACC,
        ASPD,
        EVA,
        CRIT,
        CRIT_DMG,
    }

    public enum UnitStats {
        STR, // To Physical Attack
        WIS, // To Magic Attack
        DEX, // To Hit and Critical rate
    }

    public enum WeaponCategory{
        sword   = 0, // melee
        bow     = 1, // ranged
        wand    = 2, // healer
        axe     = 3, // killer
        book    = 4, // magician
        gun     = 5, // ranged
        lance   = 6, // melee
        staff   = 7, // healer
        knife   = 8, // assassin
    }

    public enum Element {
        Fire,
        Water,
        Wind,
        Earth,
        Holy,
        Dark,
    }

    public enum UnitAttackType{
        Physical,
        Magic,
        MagicMelee,
        PhysicalRange
    }

    //HeroMenuInfo
    public enum HeroMenuInfo{
        Information     =0,
        Stats           =1,
        Skill           =2,
        Rune            =3,
        Reborn          =4,
    }

    //InventoryTab
    public enum InventoryTab{
        All         =0,
        Available   =1,
    }

    public enum BuildingType {
        /// <summary>
        /// Farm, House and Mines take 0 to 2, while Others stays 99 whatever is inserted before it.
        /// </summary>
        Farm,
        House,
        Mines,
        Others = 99,
    }

    public enum EquipmentCategory {
        Weapon = 0,
        Armor,
        Rune
    }

    public enum ItemCategory {
        /// <summary>
        /// Consumable to Ticket take 0 to 6. All is 99, outside that run, so a range check over 0
        /// to 6 excludes it.
        /// </summary>
        Consumable = 0,
        Equipment,
        Quest,
        Misc,
        VirtualCurrency,
        Fragment,
        Ticket,
        All = 99
    }

    public enum ItemSubCategory {
        /// <summary>
        /// Normal is 0 and each following member counts up by one, ending at SVIP 18. All is 99.
        /// </summary>
        Normal = 0,
        Potion,
        Weapon,
        Headgear,
        Armor,
        Rune,
        Special,
        Misc,
        Golds,
        Diamonds,
        Energy,
        XP,
        InAppPurchase,
        UnitFragment,
        MonsterFragment,
        InventoryBag,
        GachaTicket,
        VIP,
        SVIP,
        All = 99
    }

    public enum ItemEffect {
        None = 0,
        Restore,
        UpdateAttribute,
        Equip,
        Ressurection
    }


    public enum ItemSource {
        Shop = 0,
        Dungeon,
    }

    public enum RewardType {
        Coins       = 0,
        Hints       = 1,
        Gacha       = 2,
        SpinWheel   = 3
    }

    public enum GameMode {
        Adventure2048	= 0,
        PvP				= 1,
        BossRaid		= 2,
    }
    public enum GameEndType {
        SOLVED = 0,
        OUT_OF_MOVES,
        STUCK,
        TIMES_UP
    }

    public enum Skill2048Type {
        SpawnTile,
        Field,
        DestroyObstacle,
        Movement,
        Score,
        Gold
    }

    public enum Skill2048Category {
        Active      = 0,
        Passive     = 1
    }

    public enum Skill2048ExecuteMode {
        Manual  = 0,
        Auto    = 1
    }

    public enum Skill2048Time {
        PreGame,
        PostGame,
        GameStuck,
    }

    public enum Skill2048TileType {
        SpawnTile = 0,
        MultipleTheSmallestTile
    }

    public enum Skill2048FieldType {
        SuffleAllTiles = 0,
        ReArrangeTiles,
        SwapAnyDesirableTiles
    }

    public enum RewardSource {
        Achievement,
        Daily_Login,
        Administrator,
        Player
    }

    public enum GradeTier {
        /// <summary>
        /// Tiers start at 1, so default(GradeTier) is 0 and matches no member. A tier number casts
        /// directly; for example, 3 is Special.
        /// </summary>
        Common = (1),
        Rare = (2),
        Special = (3),
        Epic = (4),
        Legendary = (5),
    }

    public enum GachaCategory {
        Heroes,
        Equipments,
        Resources,
        Others
    }
    
    public enum GachaRarity {
        REGULAR,
        PREMIUM,
        LEGENDARY
    }

    // Level Object
    public enum LevelMovementDirection {
        /// <summary>
        /// Left, Up, Right and Down take 0 to 3 going clockwise, so (value + 2) % 4 is the opposite
        /// direction. For example, Up 1 gives Down 3, and Left 0 gives Right 2.
        /// </summary>
        Left    = 0,
        Up,
        Right,
        Down,
    }

    public enum LevelObstacle {
        /// <summary>
        /// Explicit values 0 to 12, with Any at 99.
        /// </summary>
        None        = 0,
        Crate       = 1,
        Stone       = 2,
        Ice         = 3,
        RightWall   = 4,
        LeftWall    = 5,
        TopWall     = 6,
        BottomWall  = 7,
        Trap        = 8,
        Tape        = 9,
        Jam         = 10,
        Bush        = 11,
        Cell        = 12,
        Any         = 99
    }

    public enum LevelSpawnMode {
        Random = 0,
        Sequence,
        SequenceDiamond,
        RandomDefaultTilesOnly,
        RandomDiamondTilesOnly
    }

    public enum LevelTileTypeCombo {
        /// <summary>
        /// Normal 0 through RainbowHammerCross 19 count up by one; Any is 99.
        /// </summary>
        Normal = 0,
        Vertical,
        Horizontal,
        Cross,
        Hammer,
        Diamond,
        Star,
        Butterfly,
        HammerVertical,
        HammerHorizontal,
        HammerCross,
        Rainbow,
        RainbowVertical,
        RainbowHorizontal,
        RainbowCross,
        RainbowStar,
        RainbowHammer,
        RainbowHammerVertical,
        RainbowHammerHorizontal,
        RainbowHammerCross,
        Any = 99
    }

    // Shop
    public enum ShopCategory {
        Market = 0,
        BlackMarket
    }

    public enum ShopSubCategory {
        Shops = 0,
        Houses,
        Decor,
        Free,
        Treasure
    }

    public enum ShopSource {
        Normal,
        Seasonal
    }

    // VIP
    public enum VIPType {
        VIP = 0,
        SVIP
    }

    // Achievement
    public enum AchievementCategory {
        /// <summary>
        /// Hero 0 through CollectItem 15 count up by one; Other is 99.
        /// </summary>
        Hero = 0,
        House,
        Shop,
        Weapon,
        Armor,
        Shield,
        Town,
        Crop,
        Monster,
        Craft,
        Building,
        Dungeon,
        HireHero,
        UpgradeHero,
        UpgradeEquipment,
        CollectItem,
        Other = 99
    }

    public enum AchievementType {
        Standart = 0,
        Quest
    }

    public enum AchievementSeason {
        Permanent = 0,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Yearly,
        Event,
        Tutorial
    }

    public enum AchievementProgressMode {
        Incremental = 0,
        CopyValue,
        Decremental,
        IncrementalClamp
    }

    public enum AchievementCompletionMode {
        ProgressStay = 0,
        ProgressReset
    }

    public enum AchievementTargetDisplayMode{
        ByCount     = 0,
        ByTarget    = 1,
        ByCountAndTarget= 2
    }

    // Goal
    public enum GoalType {
        /// <summary>
        /// Declaration order differs from value order: CollectDiamonds is 8, while Obstacles,
        /// DefeatBoss and GatherResource are 1 to 3. Enum.GetValues sorts by value, so it lists
        /// CollectDiamonds last.
        /// </summary>
        CollectTiles = 0,
        CollectDiamonds = 8,
        Obstacles = 1,
        DefeatBoss = 2,
        GatherResource = 3
    }

    // Goal Collect Type
    public enum GoalCollectType {
        Increment,
        Decrement
    }

    // Unit Skill

    public enum AdditionalType {
        Flat,
        Percentage,
        PercentageFrom
    }

    public enum ObstacleSpreadMode {
        Cross           = 0,
        Plus            = 1,
        All             = 2,
        HorizontalOnly  = 3,
        VerticalOnly    = 4
    }

    public enum SkillCastDelay {
        /// <summary>
        /// Ordered from Instant 0 to VeryLong 5, so a larger value compares as a longer delay.
        /// </summary>
        Instant     = 0,
        VeryShort   = 1,
        Short       = 2,
        Medium      = 3,
        Long        = 4,
        VeryLong    = 5
    }

    public enum SkillType {
        Active,
        Passive
    }

    public enum SkillImpact {
        DamageOnly,
        AbnormalStatusOnly,
        DamageAndAbnormalStatus,
    }

    public enum SkillMode {
        SingleDamage,
        DamageOverTime,
        ContinuousDamage,
        Buff,
        Debuff
    }

    public enum SkillTarget {
        Self,
        Ally,
        Enemy,
        All
    }

    public enum SkillTargetMode {
        Single,
        Multiple,
    }

    public enum SkillDelivery {
        Instant = 0,
        Projectile
    }

    public enum Personality {
        Happy,
        Kind,
        Logical,
        Lazy,
        Timid,
        Devious,
        Grumpy,
        Random = 99
    }

    public enum RandomTalkMode {
        Random,
        BuildingHit,
        BattleCry
    }

    // Dialog kinds passed to BelviriaDialogController.AddDialog: the BelviriaDialog type codes.
    public enum MsgDialogType { OK = BelviriaDialog.OK, YesNo = BelviriaDialog.CONFIRM }
    /// <summary>
    /// Conditional shares BelviriaDialog.CONFIRM with MsgDialogType.YesNo, so both carry the same
    /// dialog code.
    /// </summary>
    public enum DialogType { Conditional = BelviriaDialog.CONFIRM }

    // Tab index of the premium shop, as the int callers pass it (0 diamonds, 1 golds, 2 goods).
    public enum PremiumShopTabIndex { Diamond = 0, Gold = 1, Goods = 2 }

    /// <summary>
    /// Obstacle takes BelviriaIsometricMgr.TILE_TYPE_RED, which must therefore be a compile-time
    /// integral constant. An int tile value can be cast to this enum for comparison.
    /// </summary>
    public enum IsoTileType { Obstacle = BelviriaIsometricMgr.TILE_TYPE_RED }

    #endregion ENUM

    public const string APP_ID = "YOUR_APP_ID";
    public const string APP_PACKAGE_NAME = "com.dradatec.fs";

    /// <summary>
    /// Achievement identifiers kept as exact opaque strings; each name maps to one fixed value, and
    /// all must stay distinct.
    /// </summary>
    public const string ACHIEVEMENT_STARY_NIGHT_1   = "CgkIx-2KorgfEAIQAw";
    public const string ACHIEVEMENT_STARY_NIGHT_2   = "CgkIx-2KorgfEAIQBA";
    public const string ACHIEVEMENT_STARY_NIGHT_3   = "CgkIx-2KorgfEAIQBQ";
    public const string ACHIEVEMENT_STARY_NIGHT_4   = "CgkIx-2KorgfEAIQBg";
    public const string ACHIEVEMENT_STARY_NIGHT_5   = "CgkIx-2KorgfEAIQBw";
    public const string ACHIEVEMENT_STARY_NIGHT_6   = "CgkIx-2KorgfEAIQCg";
    public const string ACHIEVEMENT_STARY_NIGHT_7   = "CgkIx-2KorgfEAIQCw";
    public const string ACHIEVEMENT_STARY_NIGHT_8   = "CgkIx-2KorgfEAIQDA";
    public const string ACHIEVEMENT_HERO_UP         = "CgkIx-2KorgfEAIQDQ";
    public const string ACHIEVEMENT_A_BIT_STRONGER  = "CgkIx-2KorgfEAIQDg";
    public const string ACHIEVEMENT_STRONG_ENOUGH   = "CgkIx-2KorgfEAIQDw";
    public const string ACHIEVEMENT_STRONGER_THAN_BEFORE = "CgkIx-2KorgfEAIQEA";
    public const string ACHIEVEMENT_VERY_MUCH_STRONGER = "CgkIx-2KorgfEAIQEQ";
    public const string ACHIEVEMENT_THE_STRONGEST_OR_NOT = "CgkIx-2KorgfEAIQEg";
    public const string ACHIEVEMENT_BUILDING_IMPROVEMENT = "CgkIx-2KorgfEAIQEw";
    public const string ACHIEVEMENT_MAXIMUM_IMPROVEMENT = "CgkIx-2KorgfEAIQFA";
    public const string ACHIEVEMENT_SMALL_PARTY = "CgkIx-2KorgfEAIQFQ";
    public const string ACHIEVEMENT_LARGE_PARTY = "CgkIx-2KorgfEAIQFg";
    public const string ACHIEVEMENT_HUGE_PARTY  = "CgkIx-2KorgfEAIQFw";
    public const string ACHIEVEMENT_HOW_IS_IT   = "CgkIx-2KorgfEAIQGA";
    public const string ACHIEVEMENT_GETTING_EASIER = "CgkIx-2KorgfEAIQGQ";
    

    /// <summary>
    /// Leaderboard identifiers in the same opaque form as the achievement ones.
    /// </summary>
    public const string LEADERBOARD_STAR_RANKING = "CgkIx-2KorgfEAIQAg";
    public const string LEADERBOARD_SCORE_RANKING = "CgkIx-2KorgfEAIQGg";
}
