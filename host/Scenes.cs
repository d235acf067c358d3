// The scenes the code loads by name, built from the project's components as the Unity scenes would hold them. Each
// builder runs inside StandInPlayer.LoadScene (messages held back); the engine stand-in then wires every serialized
// field left unset (a blank placeholder of its own for an object, transform or UI field, else the scene's own object of
// the field's type or a shared placeholder). A builder sets an inspector value only where the code cannot run without
// one, and says why.
using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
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
        StandInPlayer.RegisterScene(Battle, BuildBattle);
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
            typeof(BelviriaServiceSavedGames), typeof(BelviriaServiceQuestsAndEvents), typeof(BelviriaServiceFB)).transform;  // FB: the friend menu's service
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
        // Music and effects play from sources of their own: the options menu sets their volumes apart.
        var sounds = root.GetComponent<BelviriaResource>();
        sounds.bgmSource = New<AudioSource>("BGM", root);
        sounds.sfxSource = New<AudioSource>("SFX", root);
        dialogs.rootDialog = Resources.Load<BelviriaDialog>("UI/Dialog");   // the prefab AddDialog spawns from the "UI" pool
        root.GetComponent<BelviriaResource>().placeBuildingEffect = Resources.Load<Transform>("Effects/placeBuilding");  // spawned on placing/selling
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
        var managers = MenuManagers();
        managers.AddComponent<BelviriaUnitPatrolRequestMgr>();
        managers.AddComponent<BelviriaNativeBackBtnMgr>();
        // Looks at the middle of the map (tile 10,10 in iso space), where the shop drops a new building.
        Go("Cameras", null, typeof(Camera)).transform.position = new Vector3(0f, 6.4f, -500f);
        // How far a drag may pan the camera (x, y the least centre, width, height the most), at orthographic size 2 and 4
        // (interpolated between): the portrait view stays on the map (iso x -12.2..12.2, y 0..12.2). Zero pulls it to (0,0).
        main.minCameraBoundary = new Rect(-11f, 2f, 11f, 10.2f);
        main.maxCameraBoundary = new Rect(-9.9f, 4f, 9.9f, 8.2f);
        Go("UnitUI", null, typeof(BelviriaUnitUI));

        var iso = New<BelviriaIsometricMgr>("IsometricMgr");
        iso.gridObject = new[] { Resources.Load<BelviriaIsometricTile>("Isometric/tile") }; // GenerateTile picks from it
        iso.totalRow = iso.totalCol = 20;   // the map size; patrols need more rows and columns than 2 x tileOffset
        iso.tileSize = 0.64f;               // world units per tile
        var selector = iso.selectorObject = New<BelviriaIsometricSelector>("Selector", iso.transform);
        selector.maxSizeX = selector.maxSizeY = 4;   // the largest building footprint; SetSize indexes up to it
        selector.isoSelectorTF = Resources.Load<Transform>("Isometric/selector");   // the tile marker SetSize spawns (a SpriteRenderer)
        Go("MapGrid", null, typeof(BelviriaMapGrid));

        // HUD buttons: CheckDailyReward reads the unlock state of the daily rewards button.
        var hud = Go("HUD", null, typeof(Canvas)).transform;
        main.dailyRewardsBtn = Go("DailyRewardsBtn", hud, typeof(BelviriaButtonUnlockTooltip), typeof(BelviriaNotifSignDailyReward)).transform;
        main.mailboxBtn = Go("MailboxBtn", hud, typeof(BelviriaNotifSignMailbox)).transform;
        main.achievementBtn = Go("AchievementBtn", hud, typeof(BelviriaNotifSignAchievement)).transform;
    }

    /// <summary>The reward popup (hidden until a reward shows): AddItem spawns the reward item prefab from the "UI" pool.</summary>
    static void RewardsMenu()
    {
        var rewards = New<BelviriaRewardsMenu>("RewardsMenu");
        rewards.gameObject.AddComponent<Canvas>();
        rewards.rewardItemRoot = Resources.Load<Transform>("UI/RewardItem");
        rewards.gameObject.SetActive(false);
    }

    /// <summary>Managers every menu scene uses through their static instances (each scene has its own copies).</summary>
    static GameObject MenuManagers()
    {
        var managers = Go("Managers", null, typeof(BelviriaMenuResourcesRef), typeof(BelviriaMenuCoreInitialization), typeof(BelviriaMenuReferences),
            typeof(BelviriaGameResource), typeof(BelviriaNotificationBroadcastMgr), typeof(BelviriaAchievementBroadcastMgr));
        // The banners the broadcast managers slide in and fade: they read each banner's CanvasGroup.
        managers.GetComponent<BelviriaNotificationBroadcastMgr>().broadcastItem = Go("NotificationBanner", null, typeof(CanvasGroup), typeof(BelviriaNotificationBroadcastItem)).GetComponent<BelviriaNotificationBroadcastItem>();
        managers.GetComponent<BelviriaAchievementBroadcastMgr>().broadcastItem = Go("AchievementBanner", null, typeof(CanvasGroup), typeof(BelviriaAchievementBroadcastItem)).GetComponent<BelviriaAchievementBroadcastItem>();
        // The icon that flies to a counter (payouts in the village, XP on the map): needs its flight effect.
        managers.GetComponent<BelviriaGameResource>().spawnerItemRoot = Resources.Load<BelviriaObjectToUISpawnerItem>("UI/SpawnerItem");
        var events = Go("Events", null, typeof(BelviriaMenuEvents), typeof(Fungus.Flowchart), typeof(BelviriaRootTutorialUI));
        // The tutorial's pointing arrow is hidden until a block points with it (IsPlaying counts it as playing while shown).
        var arrow = events.GetComponent<BelviriaMenuEvents>().tutorialArrowParticle = Go("TutorialArrow", events.transform);
        arrow.SetActive(false);
        var energy = Go("Energy", null, typeof(BelviriaEnergyTimeSync), typeof(BelviriaTimeSync));
        energy.GetComponent<BelviriaEnergyTimeSync>().timeSync = energy.GetComponent<BelviriaTimeSync>();  // its own timer
        RewardsMenu();
        return managers;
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

        // The chapter strip: its snap scroller measures the spacing of its first two pages and follows every page.
        var snap = chapters.scrollSnap = New<BelviriaChapterHorizontalScrollSnap>("ChapterScroll", chapters.transform);
        snap.center = Go("Center", snap.transform).GetComponent<RectTransform>();
        int n = world.chapterData.Length;
        snap.contents = new RectTransform[n];
        chapters.allChapterList = new BelviriaChapterList[n];
        levels.mapList = new BelviriaMapList[n];
        for (int i = 0; i < n; i++)
        {
            var chapter = chapters.allChapterList[i] = New<BelviriaChapterList>("Chapter" + (i + 1), snap.transform);
            snap.contents[i] = chapter.GetComponent<RectTransform>();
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
                UnityEventTools.AddObjectPersistentListener(node.coreBtn.onClick, levels.SelectLevel, node);   // a tap selects the level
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

    /// <summary>The 2048 battle: the field, the board manager and its grid, the skill manager, the tile resources and
    /// the battle dialogs (start info, game over, win panel).</summary>
    static void BuildBattle()
    {
        MenuManagers();
        var field = New<BelviriaBattleFieldMgr>("BattleField");
        field.gameplayBGM = new[] { Resources.Load<AudioClip>("Audios/BGM/battle") };        // PlayBGM picks one at random
        field.fieldColor = new Color[BelviriaGameData.currentSelectedWorldData.chapterData.Length]; // indexed by chapter id - 1
        field.teamLeftSpawnPositions = new[] { Go("HeroSpawn", field.transform).transform };   // InitHeroes uses [0]
        Go("Cameras", null, typeof(Camera));
        var board = Go("Board", null, typeof(Belviria2048Manager), typeof(BelviriaSmartGridWithEdge));
        var mgr = board.GetComponent<Belviria2048Manager>();
        mgr.matchSfx = new AudioClip[1];                                                         // PlayMatchSound indexes it
        mgr.trailEffect = mgr.trailEffectSmall = Resources.Load<Transform>("Battle/Effects/Trail"); // flying effects it animates
        mgr.hammerEffect = Resources.Load<BelviriaEffectAnimation>("Battle/Effects/Hammer");      // its clip's events land the hammer and despawn it
        var grid = board.GetComponent<BelviriaSmartGridWithEdge>();
        grid.tile_size = 1f;                                                                      // the board's cell spacing
        var piece = Resources.Load<Transform>("Battle/GridPiece");                                // the board's cells and edges
        grid.tile_center = grid.tile_center2 = grid.tile_edge_long = grid.tile_edge_short = grid.tile_corner_out = grid.tile_corner_in = piece;
        var skills = New<BelviriaSkill2048Manager>("Skills");
        skills.skillPanel = Go("SkillPanel", skills.transform).transform;                         // Enable/DisableSkill toggle it
        skills.skillBtn = New<Button>("SkillBtn", skills.skillPanel);                             // enabled while the bar is full
        UnityEventTools.AddPersistentListener(skills.skillBtn.onClick, skills.ExecuteSkillFromButtonTrigger);

        var res = New<BelviriaTileResource>("TileResource");
        res.tileGO = Resources.Load<GameObject>("Battle/Tile");
        // Obstacle prefabs by LevelObstacle value, tile sprites by tile type (GetTileSprite indexes both).
        res.obstacleGO = Enum.GetNames(typeof(HGC.LevelObstacle)).Where(n => n != "Any").Select(n => Resources.Load<GameObject>("Battle/Obstacles/" + n)).ToArray();
        foreach (var f in typeof(BelviriaTileResource).GetFields().Where(f => f.FieldType == typeof(Sprite[])))
            f.SetValue(res, Enumerable.Range(0, (int)HGC.LevelTileTypeCombo.HammerCross + 1).Select(t => Resources.Load<Sprite>("Battle/Tiles/" + f.Name.Substring(2) + "_" + t)).ToArray());
        res.starTile = Resources.Load<Transform>("Battle/StarTile");
        var rainbow = Resources.Load<Transform>("Battle/Rainbow");
        res.rainbowNormal = res.rainbowVertical = res.rainbowHorizontal = res.rainbowCross = rainbow;
        res.rainbowHammer = res.rainbowHammerVertical = res.rainbowHammerHorizontal = res.rainbowHammerCross = rainbow;

        // Battle UI: the HUD, and the dialogs the field opens (hidden until then).
        var ui = Go("BattleUI", null, typeof(Canvas), typeof(BelviriaGamePlayUI)).transform;
        Go("StartInfo", ui, typeof(BelviriaMenuStartInfo)).SetActive(false);
        var over = New<BelviriaMenuGameOver>("GameOver", ui);
        // The star, medal and button rows the game-over animation steps through by index.
        over.stars = Children(over.transform, "Star", 3);
        over.starSfx = new AudioClip[3];
        over.medalSprites = new Sprite[3];
        over.buttons = Children(over.transform, "WinButton", 3);       // next, level selection, retry
        over.loseButtons = Children(over.transform, "LoseButton", 2);  // level selection, retry
        // Each row is its button, calling its handler; a press finds it only once the animation shows the row.
        over.nextBtn = RowButton(over.buttons[0], over.OnNextTriggered);
        over.levelSelectionBtn = RowButton(over.buttons[1], over.OnLevelSelectionTriggered);
        over.retryBtn = RowButton(over.buttons[2], over.OnRetryTriggered);
        RowButton(over.loseButtons[0], over.OnLevelSelectionTriggered);
        over.loseRetryBtn = RowButton(over.loseButtons[1], over.OnRetryTriggered);
        over.rewardItemRoot = Resources.Load<Transform>("UI/RewardItem"); // the loot prefab
        over.characterDisplay = UnityEngine.Object.Instantiate(Resources.Load<BelviriaUnit>("Characters/character"), over.transform);
        over.gameObject.SetActive(false);
        var win = New<BelviriaWinPanelEffect>("WinPanel", ui);
        win.fireworks = Children(win.transform, "Firework", 1).Select(t => t.gameObject).ToArray(); // fired one by one, at least one
        win.fireWorksSfx = new AudioClip[1];
        win.gameObject.SetActive(false);
    }

    static Button RowButton(Transform row, UnityAction handler)
    {
        var button = row.gameObject.AddComponent<Button>();
        UnityEventTools.AddPersistentListener(button.onClick, handler);
        return button;
    }

    static Transform[] Children(Transform parent, string name, int count)
    {
        var list = new Transform[count];
        for (int i = 0; i < count; i++) { list[i] = Go(name + (i + 1), parent).transform; list[i].gameObject.SetActive(false); }
        return list;
    }
}
