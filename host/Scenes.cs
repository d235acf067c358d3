// The scenes the code loads by name, built from the project's components as the Unity scenes would hold them. Each
// builder runs inside StandInPlayer.LoadScene (messages held back); the engine stand-in then wires every serialized
// field left unset (the scene's own object of the field's type, or a blank placeholder). A builder sets an inspector
// value only where the code cannot run without one, and says why.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    public const string Boot = "Boot", Title = "Title", Gameplay = "Gameplay", MapSelection = "MapSelection", Battle = "BattleField2048";

    public static void Register()
    {
        StandInPlayer.RegisterScene(Boot, BuildBoot);
        StandInPlayer.RegisterScene(Title, BuildTitle);
        StandInPlayer.RegisterScene(Gameplay, BuildGameplay);
        StandInPlayer.RegisterScene(MapSelection, BuildMapSelection);
    }

    static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }
    static T New<T>(string name, Transform parent = null) where T : Component => Go(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>The first scene: dev settings, branding, and the persistent root the later scenes use without creating.</summary>
    static void BuildBoot()
    {
        Go("PreInit", null, typeof(BelviriaPreInit));

        var branding = New<BelviriaBranding>("Branding");
        branding.NextScene = Title;                                                         // the scene BrandFinish loads
        branding.brandTextures = new[] { New<SpriteRenderer>("Logo", branding.transform) }; // StartSequence indexes it

        // Kept across scenes (BelviriaPersistentObject calls DontDestroyOnLoad on this root).
        var root = Go("Persistent", null, typeof(BelviriaPersistentObject), typeof(BelviriaRootController), typeof(BelviriaResource),
            typeof(AudioSource), typeof(BelviriaDialogController), typeof(HinolanguageMgr), typeof(BelviriaServiceVideoAds),
            typeof(BelviriaServiceAnalytics), typeof(BelviriaServiceCenter), typeof(BelviriaServiceBilling), typeof(BelviriaServiceAds),
            typeof(BelviriaServiceSavedGames), typeof(BelviriaServiceQuestsAndEvents)).transform;
        // Objects the persistent components show and hide: children of the persistent root, so they outlive each scene.
        var loading = Go("StaticLoading", root);
        loading.SetActive(false);
        root.GetComponent<BelviriaRootController>().staticLoadingGO = loading;
        var cover = New<BelviriaSceneCover>("Cover", root);
        cover.coverImage = cover.gameObject.AddComponent<Image>();
        Go("Transition", root, typeof(BelviriaTransition));
        var dialogs = root.GetComponent<BelviriaDialogController>();
        dialogs.rootPanel = Go("Dialogs", root, typeof(Canvas)).transform;
        dialogs.overlay = Go("Overlay", dialogs.rootPanel, typeof(Image));
        dialogs.overlay.SetActive(false);
    }

    /// <summary>The title scene: the title screen and the loader that reads the game data.</summary>
    static void BuildTitle()
    {
        var title = New<BelviriaTitleScreenController>("TitleScreen");
        var loader = title.resourceLoader = New<BelviriaResourceLoader>("ResourceLoader");
        loader.xmlAsset = Resources.Load<BelviriaXmlAsset>("ScriptableObjects/XmlAsset");   // the data asset the scene references
        // The loading screen the loader hides when done (its own objects, not the persistent cover).
        loader.loadingBG = New<Image>("LoadingBG", loader.transform);
        loader.loadingBar = New<Image>("LoadingBar", loader.transform);
        loader.loadingText = New<TMPro.TextMeshProUGUI>("LoadingText", loader.transform);
        // The login buttons, hidden until FinishLoadingCallback shows and fades them in.
        title.buttonCG = New<CanvasGroup>("LoginButtons", title.transform);
        title.buttonCG.alpha = 0f;
        title.buttonCG.gameObject.SetActive(false);
    }

    /// <summary>The village: the main controller, the menu and tutorial managers, the isometric map and the HUD objects
    /// the controller reads components from.</summary>
    static void BuildGameplay()
    {
        var main = New<BelviriaMainController>("MainController");
        Go("Managers", null, typeof(BelviriaMenuResourcesRef), typeof(BelviriaMenuCoreInitialization), typeof(BelviriaMenuReferences),
            typeof(BelviriaGameResource), typeof(BelviriaUnitPatrolRequestMgr), typeof(BelviriaNotificationBroadcastMgr),
            typeof(BelviriaAchievementBroadcastMgr), typeof(BelviriaNativeBackBtnMgr));
        Go("Events", null, typeof(BelviriaMenuEvents), typeof(Fungus.Flowchart), typeof(BelviriaRootTutorialUI));
        var energy = Go("Energy", null, typeof(BelviriaEnergyTimeSync), typeof(BelviriaTimeSync));
        energy.GetComponent<BelviriaEnergyTimeSync>().timeSync = energy.GetComponent<BelviriaTimeSync>();  // its own timer
        Go("RewardsMenu", null, typeof(Canvas), typeof(BelviriaRewardsMenu)).SetActive(false);
        Go("Cameras", null, typeof(Camera));
        Go("UnitUI", null, typeof(BelviriaUnitUI));

        var iso = New<BelviriaIsometricMgr>("IsometricMgr");
        iso.gridObject = new[] { Resources.Load<BelviriaIsometricTile>("Isometric/tile") }; // GenerateTile picks from it
        iso.totalRow = iso.totalCol = 20;   // the map size; patrols need more rows and columns than 2 x tileOffset
        iso.tileSize = 0.64f;               // world units per tile
        var selector = iso.selectorObject = New<BelviriaIsometricSelector>("Selector", iso.transform);
        selector.maxSizeX = selector.maxSizeY = 4;   // the largest building footprint; SetSize indexes up to it
        Go("MapGrid", null, typeof(BelviriaMapGrid));

        // HUD buttons: CheckDailyReward reads the unlock state of the daily rewards button.
        var hud = Go("HUD", null, typeof(Canvas)).transform;
        main.dailyRewardsBtn = Go("DailyRewardsBtn", hud, typeof(BelviriaButtonUnlockTooltip), typeof(BelviriaNotifSignDailyReward)).transform;
        main.mailboxBtn = Go("MailboxBtn", hud, typeof(BelviriaNotifSignMailbox)).transform;
        main.achievementBtn = Go("AchievementBtn", hud, typeof(BelviriaNotifSignAchievement)).transform;
    }

    /// <summary>Managers every menu scene uses through their static instances (the map scene has its own copies).</summary>
    static void MenuManagers()
    {
        Go("Managers", null, typeof(BelviriaMenuResourcesRef), typeof(BelviriaMenuCoreInitialization), typeof(BelviriaMenuReferences),
            typeof(BelviriaGameResource), typeof(BelviriaNotificationBroadcastMgr), typeof(BelviriaAchievementBroadcastMgr));
        Go("Events", null, typeof(BelviriaMenuEvents), typeof(Fungus.Flowchart), typeof(BelviriaRootTutorialUI));
        var energy = Go("Energy", null, typeof(BelviriaEnergyTimeSync), typeof(BelviriaTimeSync));
        energy.GetComponent<BelviriaEnergyTimeSync>().timeSync = energy.GetComponent<BelviriaTimeSync>();  // its own timer
        Go("RewardsMenu", null, typeof(Canvas), typeof(BelviriaRewardsMenu)).SetActive(false);
    }

    /// <summary>The adventure map: the chapter and level selection controllers, one map page per chapter of the
    /// current world with one level node per level (the controllers pair them with the level data by index), the
    /// hero standing on the map and the level-start panel.</summary>
    static void BuildMapSelection()
    {
        MenuManagers();
        var world = BelviriaGameData.GetWorldData(BelviriaUserData.GetSelectedPlayerData().curSelectedWorld);
        var chapters = New<BelviriaMapChapterSelectionController>("ChapterSelection");
        var levels = New<BelviriaMapLevelSelectionController>("LevelSelection");
        levels.rewardItemRoot = Resources.Load<Transform>("UI/RewardItem");      // the loot prefab the start panel spawns
        var menu = levels.mapSelectMenu = New<BelviriaMapLevelSelectMenu>("LevelSelectMenu", levels.transform);
        menu.coverOverlay = Go("CoverOverlay", menu.transform);                   // raised by CheckEnergy
        menu.gameObject.SetActive(false);

        int n = world.chapterData.Length;
        chapters.allChapterList = new BelviriaChapterList[n];
        levels.mapList = new BelviriaMapList[n];
        for (int i = 0; i < n; i++)
        {
            var chapter = chapters.allChapterList[i] = New<BelviriaChapterList>("Chapter" + (i + 1), chapters.transform);
            chapter.lockImage = Go("Lock", chapter.transform).transform;         // SetLocked / SetFinished toggle these
            chapter.clearImage = Go("Clear", chapter.transform).transform;

            var map = levels.mapList[i] = New<BelviriaMapList>("Map" + (i + 1), levels.transform);
            map.backgroundBottom = Go("map_" + (i + 1) + "_bottom", map.transform).transform;  // named after the
            map.backgroundUpper = Go("map_" + (i + 1) + "_upper", map.transform).transform;    // GameMaps/ChapterMaps images
            int m = world.chapterData[i].levelData.Length;
            map.levelList = new BelviriaMapLevelList[m];
            for (int j = 0; j < m; j++)
            {
                var node = map.levelList[j] = Go("Level" + (j + 1), map.transform, typeof(Image), typeof(Button), typeof(BelviriaMapLevelList)).GetComponent<BelviriaMapLevelList>();
                node.coreBtn = node.GetComponent<Button>();
                node.playerPosition = Go("PlayerPosition", node.transform).transform;   // where the hero stands
                node.lockTF = Go("Lock", node.transform).transform;                     // SetLocked toggles these
                node.starTF = Go("Stars", node.transform).transform;
            }
        }

        // The hero on the map: the character prefab, following its level node.
        var hero = levels.characterMainCharacter = UnityEngine.Object.Instantiate(Resources.Load<BelviriaUnit>("Characters/character"));
        hero.name = "Hero";
        hero.gameObject.AddComponent<BelviriaObjectFollowTargetSimple>();
    }
}
