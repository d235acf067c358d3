/*
 * Sets up and runs one battle scene. Awake publishes the instance as core. Start takes the level
 * either from a server XML through a coroutine, from a GameLevel.xml file in persistentDataPath,
 * or from level data already in BelviriaGameData. Then InitializeGame builds the field and the
 * hero, and StartGame initializes the 2048 manager in Adventure2048 mode. GameOver runs once per
 * play. A solved game goes to the win panel with the manager's fill bonus, and any other result
 * goes to the game-over menu with a star count derived from the level's star scores.
 */
using DG.Tweening;
using static HGC;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBattleFieldMgr : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can reach it from their Start; a later instance
    /// overwrites it.
    /// </summary>
    public static BelviriaBattleFieldMgr core;

    public GameMode gameMode = GameMode.Adventure2048;

    [Header("References")]
    public Belviria2048Manager _2048Mgr;
    public BelviriaSmartGridWithEdge gridBase;
    public BelviriaSkill2048Manager skill2048Mgr;
    public Camera uiCamera;

    [Header("Audios")]
    public AudioSource audioSource;
    public AudioClip[] gameplayBGM;

    [Header("Container")]
    public Transform unitContainer;
    public Transform[] teamLeftSpawnPositions;
    public Transform[] teamRightSpawnPositions;

    [Header("Battle UI")]
    public BelviriaGamePlayUI gameplayUI;
    public BelviriaMenuStartInfo gameStartInfo;
    public BelviriaMenuGameOver gameOverMenu;
    public BelviriaWinPanelEffect winPanelEffect;

    [Header("Others")]
    public bool loadGameLevelExternalXML;
    public bool loadGameLevelLocalXML;

    SpawnPool battlePool;
    BelviriaSavePlayer savPlayer;

    [Header("Field Settings")]
    public Camera fieldCamera;
    public Color[] fieldColor;
    public SpriteRenderer fieldRenderer;

    [Header("Battle Units")]
    public List<BelviriaUnit> allActiveUnits = new List<BelviriaUnit>();
    public List<BelviriaUnit> allActiveEnemies = new List<BelviriaUnit>();

    Vector3 one = Vector3.one;

    void Awake()
    {
        core = this;
    }

    private void Start()
    {
        // Overrides whatever gameMode was set in the inspector.
        gameMode = GameMode.Adventure2048;

        if (BelviriaSceneCover.core != null)
        {
            BelviriaSceneCover.core.FadeOut(0.2f);
        }

        savPlayer = BelviriaUserData.GetSelectedPlayerData();

        if (battlePool == null)
        {
            battlePool = PoolManager.Pools["Battle"];
        }

        BelviriaGameData.fromGameplay = true;

        if (loadGameLevelExternalXML)
        {
            if (BelviriaResource.core != null)
            {
                BelviriaResource.core.PlaySelectSFX();
            }
            // The dialog stays up until the coroutine removes it, on both success and failure.
            BelviriaDialogController.core.AddDialog(DialogType.TypeO, "Please Wait", "Fetching Custom Level from Server...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
            StartCoroutine(IELoadExternalLevelXML("http://203.0.113.12/conn_fantasy_story/GameLevel.xml"));
        }
        else if (loadGameLevelLocalXML)
        {
            // Read synchronously; if ReadAllText throws, the game is neither initialized nor
            // started.
            string xmlData = System.IO.File.ReadAllText(Application.persistentDataPath + "/GameLevel.xml");
            BelviriaGameData.InitGameLevelData(xmlData);
            InitializeGame();
            StartGame();
        }
        else
        {
            InitializeGame();
            StartGame();
        }

        // Music starts on every path, including while the remote level is still loading.
        PlayBGM();
    }

    public void AnimateGameStartInfo()
    {
        // _2048Mgr.StartGame is passed as the callback for Activate.
        gameStartInfo.Activate(_2048Mgr.StartGame);
        if (_2048Mgr.currentLevelData.goalData.goalType == GoalType.Obstacles)
        {
            // The obstacle prefab is picked by casting the goal's LevelObstacle value to an array
            // index.
            Transform obstacleTF = battlePool.Spawn(BelviriaTileResource.core.obstacleGO[(int)_2048Mgr.currentLevelData.goalData.obstacleType].transform);
            gameStartInfo.SetMissionObject(obstacleTF, _2048Mgr.GoalObjectivePointRemaining, _2048Mgr.currentLevelData.goalData.goalType, _2048Mgr.currentLevelData.goalData.obstacleType);
        }
        else
        if (_2048Mgr.currentLevelData.goalData.goalType == GoalType.CollectTiles || _2048Mgr.currentLevelData.goalData.goalType == GoalType.CollectDiamonds)
        {
            Belviria2048Tile tile = _2048Mgr.GetTile(_2048Mgr.currentLevelData.goalData.tileValue, (int)_2048Mgr.currentLevelData.goalData.goalType);
            tile.TileValue = _2048Mgr.currentLevelData.goalData.tileValue;
            gameStartInfo.SetMissionObject(tile.transform, _2048Mgr.GoalObjectivePointRemaining, _2048Mgr.currentLevelData.goalData.goalType, LevelObstacle.None);
        }
    }

    void PlayBGM()
    {
        // The integer overload of Random.Range excludes the upper bound, so any index from 0 to
        // Length - 1 can be picked.
        BelviriaResource.core.PlayBGM(gameplayBGM[UnityEngine.Random.Range(0, gameplayBGM.Length)]);
    }

    void InitField()
    {
        // The chapter ID selects both the prefab "field_<id>" and fieldColor[id - 1], so chapter 1
        // uses fieldColor[0].
        int currentFieldId = int.Parse(BelviriaGameData.currentSelectedChapterData.chapterID);
        fieldRenderer = Resources.Load("GameMaps/FieldMaps/field_" + currentFieldId, typeof(SpriteRenderer)) as SpriteRenderer;
        // The loaded prefab is replaced by its scene instance, so fieldRenderer then refers to the
        // copy.
        fieldRenderer = Instantiate(fieldRenderer);
        fieldCamera.backgroundColor = fieldColor[currentFieldId - 1];
    }

    void InitHeroes()
    {
        BelviriaSaveCharacter charSaveData = savPlayer.GetCharacterData(savPlayer.usedCharacterID);
        int uIndex = UnityEngine.Random.Range(0, BelviriaResource.core.villagers.Length);
        // The villager prefab is chosen at random, and the skin is then set from the player's
        // selected character.
        BelviriaUnit unit = battlePool.Spawn(BelviriaResource.core.villagers[uIndex].transform).GetComponent<BelviriaUnit>();

        unit.unitData = SOGameDatabase.core.GetUnitData(charSaveData.charID);
        unit.animator.FlipX(false);
        unit.transform.position = teamLeftSpawnPositions[0].position;
        unit.Spawn();


        unit.SetSkin(savPlayer.usedCharacterID);
        unit.SetInBattleField(true);
        unit.RemoveAllDisplayEquipment();

        int totalEquipmentSlot = charSaveData.equipments.Length;

        for (int j = 0; j < totalEquipmentSlot; j++)
        {
            // Empty equipment slots, those whose data is null, are skipped.
            if (charSaveData.equipments[j].data != null)
            {
                unit.SetEquipment(charSaveData.equipments[j].data.item);
            }
        }

        int totalSkillSlot = unit.unitData.skill2048s.Length;
        for (int i = 0; i < totalSkillSlot; i++)
        {
            //SET SKILLS
            BelviriaSaveCharacter.Skills2048 s = charSaveData.GetCharacterSkill2048Data(unit.unitData.skill2048s[i].id);
            if (s != null)
            {
                // Only the first skill with save data whose category is Active is set, because the
                // loop breaks there.
                if (s.data.skillCategory == Skill2048Category.Active)
                {
                    skill2048Mgr.SetActiveSkill(s.data, s.level);
                    break;
                }
            }
        }

        allActiveUnits.Add(unit);
    }

    public BelviriaUnit GetActiveUnit(int index = 0)
    {
        // An index outside allActiveUnits throws ArgumentOutOfRangeException.
        return allActiveUnits[index];
    }

    IEnumerator IELoadExternalLevelXML(string url)
    {
        WWW www = new WWW(url);
        // Yielding the WWW waits for the request. The loop after it adds a 5-second guard and
        // checks isDone again.
        yield return www;

        float elapsedTime = 0;
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;


            if (elapsedTime >= 5.0F)
            {
                break;
            }

            yield return null;
        }

        //have the load failed?
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            // On failure the dialog is closed and the coroutine stops, so the game is never
            // initialized.
            Debug.Log("Load Failed");
            BelviriaDialogController.core.RemoveAllDialog();
            yield break;
        }

        Debug.Log("Load Success");
        Debug.Log(www.text);

        BelviriaDialogController.core.RemoveAllDialog();
        // The downloaded XML goes through the same init path as the local file branch.
        BelviriaGameData.InitGameLevelData(www.text);
        InitializeGame();
        StartGame();
    }

    public void InitializeGame()
    {
        InitField();
        InitHeroes();
    }

    public void StartGame()
    {
        if (gameMode == GameMode.Adventure2048)
        {
            _2048Mgr.Init();
        }
    }

    public void GameOver(GameEndType gameOverType)
    {
        // Only the first call during play acts, because IsGamePlaying is cleared at the end.
        if (!_2048Mgr.IsGamePlaying)
        {
            return;
        }

        uiCamera.depth = 0;

        if (gameOverType == GameEndType.SOLVED)
        {
            winPanelEffect.Activate(_2048Mgr.WinBonusFillAllEmptyArea);
        }
        else
        {
            ShowGameOverMenu(gameOverType);
        }

        _2048Mgr.IsGamePlaying = false;
    }

    public void ShowGameOverMenu(GameEndType gameOverType)
    {
        // Nothing is done if the menu is already showing.
        if (!gameOverMenu.gameObject.activeSelf)
        {
            int starCounter = 0;
            int starLen = _2048Mgr.currentLevelData.starScores.Length;
            // Thresholds are scanned from the highest down. With starScores {100, 200, 300} and a
            // score of 250, index 2 fails and index 1 passes, giving 2 stars; below 100 gives 0.
            for (int i = starLen - 1; i >= 0; i--)
            {
                if (_2048Mgr.currentScore >= _2048Mgr.currentLevelData.starScores[i])
                {
                    starCounter = i + 1;
                    break;
                }
            }
            gameOverMenu.Activate(_2048Mgr.currentChapterData, _2048Mgr.currentLevelData, _2048Mgr.currentScore, starCounter, gameOverType);
        }
    }
}
