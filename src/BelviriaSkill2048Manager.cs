/*
 * Runs a hero's charged skill and any passive skills on a 2048-style battle board. ChargeSkill
 * adds to a charge value capped at 1, and UpdateSkillBar turns that into the bar fill and the
 * state of the skill button. Pressing the button plays a banner animation, and the animation then
 * calls ExecuteSkill. ExecuteSkill picks a behaviour by skill type: either it starts a coroutine
 * on the 2048 manager with SkillExecutionFinish as its callback, or it enters manual mode, where
 * Update turns mouse releases into tile or obstacle picks. IsActive and IsManualExecutionActive
 * make CanExecuteSkill refuse a new skill until SkillExecutionFinish or ManualExecutionFinish
 * clears them. SetActiveSkill must run before charging, because it sets the charge step, the level
 * and the icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaSkill2048Manager : MonoBehaviour
{
    public AudioClip skillSfx;
    public AudioClip executeSkillSfx;
    public AudioClip skillReadySfx;
    public AudioClip skillExecuteManualSfx;
    /// <summary>
    /// Holds the active unit, which supplies the hero whose saved skills and equipment feed the
    /// passive skills.
    /// </summary>
    public BelviriaBattleFieldMgr gameMgr;
    /// <summary>
    /// Does the board work (spawning, moving, scoring, swapping, damaging) and reports whether
    /// gameplay or an effect is running.
    /// </summary>
    public Belviria2048Manager _2048Mgr;
    /// <summary>
    /// Its mapGrid marks which cells can be picked in manual mode. Update accepts only cells whose
    /// value is 1.
    /// </summary>
    public BelviriaSmartGridWithEdge gridBase;

    /// <summary>
    /// True while the player must click cells for a manual skill. Update ignores clicks while it is
    /// false.
    /// </summary>
    public bool IsManualExecutionActive;
    /// <summary>
    /// True from the moment ExecuteSkill starts until a finish or error callback clears it. While
    /// it is set, CanExecuteSkill blocks every new execution.
    /// </summary>
    public bool IsActive;
    /// <summary>
    /// Stops a second passive run from starting while one is still animating.
    /// </summary>
    public bool IsPassiveSkillInitializing;

    /// <summary>
    /// The number of picks the current manual skill needs. ActivateManualExecution sets it.
    /// </summary>
    public int totalRegistrationIndex;
    /// <summary>
    /// The number of picks made so far. Manual mode ends when it reaches totalRegistrationIndex.
    /// </summary>
    public int curRegistrationIndex;

    public Transform doubleWayCircleParticleUI;
    public Transform doubleWayPointParticleTF;

    [Header("UI Refs")]
    public Transform skillPanel;
    public Button skillBtn;
    public Image skillBarBack;
    public Image skillBarOverlay;
    public Image skillImg;
    public Image skillImgAdd;

    [Header("Skill Visual")]
    public Transform skillVisualTF;
    public CanvasGroup skillBGCG;
    public CanvasGroup skillTextCG;
    public TextMeshProUGUI skillName;
    public TextMeshProUGUI skillCategory;

    public Transform skillInfoTF;
    public CanvasGroup skillInfoCG;
    public TextMeshProUGUI skillInfoText;
    public TextMeshProUGUI skillInfoRemainingMovesText;

    public Transform skillErrorTF;
    public CanvasGroup skillErrorCG;
    public TextMeshProUGUI skillErrorText;

    [Header("Cur Skill Params")]
    private SOSkill2048Data curActiveSkill;
    [SerializeField]
    private float curChargeAmount;
    public bool IsSkillEnabled;
    /// <summary>
    /// A 1-based level used to index the active skill's per-level value arrays.
    /// </summary>
    private int skillLevel = 1;

    [SerializeField]
    private List<Belviria2048Tile> registeredTiles = new List<Belviria2048Tile>();
    /// <summary>
    /// Pooled marker effects, one for each registered tile. ClearAllRegisteredTile despawns them.
    /// </summary>
    private List<Transform> selectionTF = new List<Transform>();
    /// <summary>
    /// The amount added by each ChargeSkill call. SetActiveSkill overwrites it from the skill's
    /// per-level charge values.
    /// </summary>
    public float chargeAmount = 0.1f;

    /// <summary>
    /// The "Battle" pool that RegisterSelectedTile spawns selection markers from. It is fetched in
    /// Start, so picking tiles before then would have no pool.
    /// </summary>
    private SpawnPool battlePool;

    private void Start()
    {
        // The skill panel appears only after the skill tutorial event has completed. DisableSkill
        // still force-enables it in developer mode.
        if (BelviriaMenuEvents.core.IsEventCompleted("TutorialSkill"))
        {
            EnableSkill();
        }
        else
        {
            DisableSkill();
        }

        battlePool = PoolManager.Pools["Battle"];
    }

    /// <summary>
    /// Plays every passive skill whose execution time matches the given one. finishCallback is
    /// always invoked: immediately when a run is already in progress or skills are disabled,
    /// otherwise after the coroutine has finished all of them.
    /// </summary>
    public void InitializePassiveSkills(HGC.Skill2048Time executionTime, Action finishCallback = null)
    {
        if (IsPassiveSkillInitializing)
        {
            if (finishCallback != null)
                finishCallback();

            return;
        }

        if (!IsSkillEnabled)
        {
            if (finishCallback != null)
                finishCallback();

            return;
        }

        IsPassiveSkillInitializing = true;
        // The flag is set before the coroutine starts so that a repeat call during the same frame
        // is caught by the guard above.
        StartCoroutine(IEInitializePassiveSkills(executionTime, finishCallback));
    }

    public void EnableSkill()
    {
        IsSkillEnabled = true;
        skillPanel.gameObject.SetActive(true);
    }

    public void DisableSkill()
    {
        // In developer mode the panel stays visible and usable even when the caller asks for it to
        // be disabled.
        if (BelviriaGameConfig.DeveloperMode)
        {
            EnableSkill();
            return;
        }

        IsSkillEnabled = false;
        skillPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks for passive skills in three places, in this order: the player's buildings, the active
    /// hero's equipped items, then the hero's own skills. Each match is played one after another,
    /// and the next one waits until the previous animation and its execution have finished.
    /// </summary>
    private IEnumerator IEInitializePassiveSkills(HGC.Skill2048Time executionTime, Action finishCallback)
    {
        BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
        BelviriaUnit curUnit = gameMgr.GetActiveUnit(0);
        BelviriaSaveCharacter savChar = savPlayer.GetCharacterData(curUnit.unitData.id);
        int ln = savPlayer.buildingSaveData.Count;
        for (int i = 0; i < ln; i++)
        {
            BelviriaSavePlayer.BuildingSaveData savData = savPlayer.buildingSaveData[i];
            SOBuildingData curBuildingData = SOGameDatabase.core.GetBuildingData(savData.buildingID);
            if (curBuildingData != null)
            {
                // The building level is computed here but not passed on. Building skills always
                // run at level 1.
                int level = savData.level - 1;
                if (curBuildingData.skill2048s != null)
                {
                    int skillLn = curBuildingData.skill2048s.Length;
                    if (skillLn > 0)
                    {
                        for (int s = 0; s < skillLn; s++)
                        {
                            SOSkill2048Data curBuildingSkill = curBuildingData.skill2048s[s];
                            if (curBuildingSkill != null)
                            {
                                if (curBuildingSkill.skillCategory == HGC.Skill2048Category.Passive)
                                {
                                    if (curBuildingSkill.skillExecutionTime == executionTime)
                                    {
                                        // Waits for IEAnimateSkillVisual, which in turn waits for
                                        // whatever coroutine ExecuteSkill returned. If
                                        // ExecuteSkill returns null, the wait is only one frame.
                                        yield return StartCoroutine(IEAnimateSkillVisual(curBuildingSkill, 1));

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        ln = savChar.equipments.Length;
        for (int i = 0; i < ln; i++)
        {
            BelviriaSaveCharacter.Equipments curEquipment = savChar.equipments[i];
            if (savChar.equipments[i].data != null)
            {
                SOItemData eqItem = savChar.equipments[i].data.item;
                if (eqItem != null)
                {
                    if (eqItem.skill2048s != null)
                    {
                        int skillLn = eqItem.skill2048s.Length;
                        if (skillLn > 0)
                        {
                            for (int s = 0; s < skillLn; s++)
                            {
                                SOSkill2048Data curItemSkill = eqItem.skill2048s[s];
                                if (curItemSkill != null)
                                {
                                    if (curItemSkill.skillCategory == HGC.Skill2048Category.Passive)
                                    {
                                        if (curItemSkill.skillExecutionTime == executionTime)
                                        {
                                            // The skill level is half the item's upgrade level,
                                            // rounded up, with 1 as the minimum. Upgrade 0 gives
                                            // ceil(0) = 0, which is raised to 1; upgrade 3 gives
                                            // ceil(1.5) = 2; upgrade 4 gives 2.
                                            int _sLevel = Mathf.CeilToInt(savChar.equipments[i].data.upgradeLevel * 0.5f);
                                            if (_sLevel == 0)
                                            {
                                                _sLevel = 1;
                                            }
                                            yield return StartCoroutine(IEAnimateSkillVisual(curItemSkill, _sLevel));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        ln = curUnit.unitData.skill2048s.Length;
        for (int i = 0; i < ln; i++)
        {
            // Only skills the saved character has data for are played, and they use the
            // character's stored level.
            BelviriaSaveCharacter.Skills2048 curUnitSkill = savChar.GetCharacterSkill2048Data(curUnit.unitData.skill2048s[i].id);
            if (curUnitSkill != null)
            {
                if (curUnitSkill.data.skillCategory == HGC.Skill2048Category.Passive)
                {
                    if (curUnitSkill.data.skillExecutionTime == executionTime)
                    {
                        yield return StartCoroutine(IEAnimateSkillVisual(curUnitSkill.data, curUnitSkill.level));
                    }
                }
            }
        }

        // Waits one extra frame before clearing the guard and reporting completion.
        yield return null;
        IsPassiveSkillInitializing = false;
        if (finishCallback != null)
            finishCallback();
    }

    /// <summary>
    /// Makes this skill the one charged by ChargeSkill and fired by the button, and restarts its
    /// charge from zero.
    /// </summary>
    public void SetActiveSkill(SOSkill2048Data skill, int skillLevel)
    {
        this.skillLevel = skillLevel;
        this.curActiveSkill = skill;
        this.skillImg.sprite = skill.icon;
        if (skill.additionalIcon != null)
        {
            this.skillImgAdd.gameObject.SetActive(true);
            this.skillImgAdd.sprite = skill.additionalIcon;
            this.skillImgAdd.SetNativeSize();
        }
        else
        {
            this.skillImgAdd.gameObject.SetActive(false);
        }
        // Indexes skillChargeValue directly with level minus 1, so level 1 reads the first entry.
        this.chargeAmount = skill.skillChargeValue[skillLevel - 1];
        ResetSkillCharge();
    }

    public void ChargeSkill()
    {
        if (!IsSkillEnabled)
            return;

        // Each charge in chapter 1, level 5 fires the tutorial event.
        if (_2048Mgr.currentChapterData.chapterID == "1" && _2048Mgr.currentLevelData.levelID == "5")
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial13_2");
        }

        // Adds one step and caps the result at 1. With a step of 0.3 the charge goes 0.3, 0.6,
        // 0.9, then 1.2, which is cut to 1 and makes the skill ready.
        curChargeAmount += chargeAmount;
        if (curChargeAmount > 1f)
            curChargeAmount = 1f;

        UpdateSkillBar();
    }

    /// <summary>
    /// Shows the skill's name banner, which takes 1.1 seconds in total. The background opens and
    /// the text slides in from x = -550 to -20 over 0.25 s, drifts to 20 over 0.6 s, then leaves
    /// toward 550 over 0.25 s. After that the skill is executed. This coroutine does not check
    /// CanExecuteSkill itself; ExecuteSkill checks it when the banner has finished.
    /// </summary>
    private IEnumerator IEAnimateSkillVisual(SOSkill2048Data skill, int level)
    {
        BelviriaResource.core.PlaySE(executeSkillSfx);
        skillName.text = skill.skillName + " Lv. " + level;
        skillCategory.text = skill.skillCategory + " Skill";

        skillTextCG.alpha = 0f;
        skillBGCG.transform.localScale = new Vector3(1f, 0f, 1f);

        RectTransform textTF = skillTextCG.GetComponent<RectTransform>();
        textTF.anchoredPosition = new Vector2(-550f, -7.5f);

        skillVisualTF.gameObject.SetActive(true);
        skillBGCG.transform.DOScaleY(1f, 0.25f);
        skillTextCG.DOFade(1f, 0.2f);
        textTF.DOAnchorPosX(-20f, 0.25f);
        yield return new WaitForSeconds(0.25f);

        textTF.DOAnchorPosX(20, 0.6f);
        yield return new WaitForSeconds(0.6f);

        skillBGCG.transform.DOScaleY(0f, 0.25f);
        skillTextCG.DOFade(0f, 0.25f);
        textTF.DOAnchorPosX(550f, 0.25f);
        yield return new WaitForSeconds(0.25f);

        // Yielding the Coroutine returned by ExecuteSkill keeps this animation running until the
        // skill's board effect ends.
        yield return ExecuteSkill(skill, level);
    }

    /// <summary>
    /// In manual mode, each mouse release picks the grid cell under the cursor. Field skills
    /// register a tile there, and DestroyObstacle skills damage an obstacle there.
    /// </summary>
    private void Update()
    {
        if (IsActive && IsManualExecutionActive && curActiveSkill != null)
        {
            if (Input.GetMouseButtonUp(0))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // WorldToGrid is given the y coordinate first and then x. The result is rounded to
                // the nearest integer cell.
                Vector2 coord = _2048Mgr.WorldToGrid(mousePos.y, mousePos.x);
                int gridX = Mathf.RoundToInt(coord.x);
                int gridY = Mathf.RoundToInt(coord.y);

                Belviria2048Tile destTile = null;
                Belviria2048Obstacle destObstacle = null;
                if (_2048Mgr.IsInArea(gridX, gridY) && gridBase.mapGrid[gridX][gridY] == 1)
                {
                    Belviria2048Tile tmTile = _2048Mgr.tiles[gridX][gridY];
                    if (tmTile != null)
                    {
                        // A tile can be a swap candidate only if it is not a Diamond, not a
                        // rainbow tile, and reports that it can be placed.
                        if (tmTile.tileType != HGC.LevelTileTypeCombo.Diamond && !tmTile.IsRainbowTile && tmTile.IsPlacableByTile())
                        {
                            destTile = tmTile;
                        }
                        if (tmTile.obstacle != null)
                        {
                            int ln = tmTile.obstacle.Count;
                            if (ln > 0)
                            {

                                for (int o = 0; o < ln; o++)
                                {
                                    Belviria2048Obstacle curObstacle = tmTile.obstacle[o];
                                    if (!curObstacle.IsImmortal)
                                    {
                                        // Takes the first obstacle on the tile that is not
                                        // immortal and can be broken, either normally or in place.
                                        // It replaces any tile candidate, so a click on a blocked
                                        // tile targets the obstacle.
                                        if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
                                        {
                                            destTile = null;
                                            destObstacle = curObstacle;

                                            // Got Priority !!
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    Belviria2048Manager.ObstacleData obs = _2048Mgr.obstacles[gridX][gridY];
                    // The board's own obstacle list for the cell is searched only if the tile's
                    // obstacles gave no target.
                    if (obs != null && destObstacle == null)
                    {
                        int ln = obs.obstacle.Count;
                        if (ln > 0)
                        {
                            for (int o = 0; o < ln; o++)
                            {
                                Belviria2048Obstacle curObstacle = obs.obstacle[o];
                                if (!curObstacle.IsImmortal)
                                {
                                    if (curObstacle.IsBreakable || curObstacle.IsBreakableInPlace)
                                    {
                                        destTile = null;
                                        destObstacle = curObstacle;

                                        // Got Priority !!
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (curActiveSkill.skillType == HGC.Skill2048Type.Field)
                {
                    if (destTile != null)
                    {
                        RegisterSelectedTile(destTile);
                    }
                }
                else if (curActiveSkill.skillType == HGC.Skill2048Type.DestroyObstacle)
                {
                    if (destObstacle != null)
                    {
                        // Uses the active skill's stored level. Index level minus 1 is clamped to
                        // the last entry, and an empty array falls back to damage 1. For example,
                        // level 5 with three entries uses index 2.
                        int skillIndex = skillLevel - 1;
                        if (skillIndex >= curActiveSkill.damageValue.Length)
                            skillIndex = curActiveSkill.damageValue.Length - 1;

                        int damagePower = 1;
                        if (curActiveSkill.damageValue.Length > 0)
                            damagePower = curActiveSkill.damageValue[skillIndex];

                        DamageSelectedObstacle(destObstacle, damagePower);
                    }
                }
            }
        }
    }

    private void ResetSkillCharge()
    {
        curChargeAmount = 0f;
        UpdateSkillBar();
    }

    /// <summary>
    /// The overlay shows the missing part of the bar, as 1 minus the charge, and the back shows the
    /// filled part. The button state and the ready sound change only when the back fill actually
    /// changes. Further charges at 1 therefore do not repeat the ready sound, and a reset to 0 when
    /// the bar is already at 0 changes nothing.
    /// </summary>
    private void UpdateSkillBar()
    {
        skillBarOverlay.fillAmount = 1 - curChargeAmount;
        if (skillBarBack.fillAmount != curChargeAmount)
        {
            skillBarBack.fillAmount = curChargeAmount;
            if (curChargeAmount < 1f)
            {
                skillBarOverlay.gameObject.SetActive(true);
                // Disabling the Button component stops it from being pressed until the charge
                // reaches 1.
                skillBtn.enabled = false;

                doubleWayCircleParticleUI.gameObject.SetActive(false);
            }
            else
            {
                BelviriaResource.core.PlaySE(skillReadySfx);

                skillBarOverlay.gameObject.SetActive(false);
                skillBtn.enabled = true;

                doubleWayCircleParticleUI.gameObject.SetActive(true);

                // The next tutorial step fires only during play and only after Tutorial13_2 has
                // completed.
                if (_2048Mgr.IsGamePlaying && BelviriaMenuEvents.core.IsEventCompleted("Tutorial13_2"))
                {
                    BelviriaMenuEvents.core.ExecuteEvent("Tutorial14");
                }
            }
        }
    }

    /// <summary>
    /// The button handler. It requires gameplay to be running and no other skill to be active. It
    /// then starts the banner animation for the active skill at its stored level and logs usage for
    /// analytics and the achievement. ExecuteSkill checks again once the banner has finished.
    /// </summary>
    public void ExecuteSkillFromButtonTrigger()
    {
        if (!_2048Mgr.IsGamePlaying)
            return;

        if (!CanExecuteSkill())
            return;

        if (curActiveSkill != null)
        {
            if (BelviriaMenuEvents.core.IsEventCompleted("Tutorial14"))
            {
                BelviriaMenuEvents.core.ExecuteEvent("Tutorial14_2");
            }

            StartCoroutine(IEAnimateSkillVisual(curActiveSkill, skillLevel));

            if (BelviriaServiceAnalytics.core != null)
            {
                BelviriaServiceAnalytics.core.Log("UseSkill_" + curActiveSkill.id, "Debug");
            }

            BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
            savePlayer.ProgressAchievement("acv_hero_useSkill", 1, 0);
        }
    }

    /// <summary>
    /// Runs the given skill at level 1 with no banner animation and no check that gameplay is
    /// running.
    /// </summary>
    public void ExecuteSkillFromButtonTrigger(SOSkill2048Data skillData) { ExecuteSkill(skillData, 1); }

    private bool CanExecuteSkill()
    {
        //      Checking if there's no other skill Active and if there is no effect playing on Tiles.
        return !IsActive && !_2048Mgr.IsEffectPlaying && !IsManualExecutionActive && IsSkillEnabled;
    }

    /// <summary>
    /// Dispatches on skill type. Before starting, it sets IsActive and clears the charge. Board
    /// effects return the started coroutine, which ends with SkillExecutionFinish. Manual modes
    /// return null and keep IsActive set until ManualExecutionFinish runs. Each per-level value is
    /// read at index level minus 1, clamped to the array's last entry, and an empty array falls
    /// back to a default.
    /// </summary>
    public Coroutine ExecuteSkill(SOSkill2048Data skillData, int _skillLevel)
    {
        if (!CanExecuteSkill())
            return null;

        Debug.Log("Execute Skill : " + skillData.id + "!! Level : " + _skillLevel);

        BelviriaResource.core.PlaySE(skillSfx);
        IsActive = true;

        int skillIndex = 0;
        HGC.Skill2048Category skillCategory = skillData.skillCategory;

        BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();

        if (skillData.skillType == HGC.Skill2048Type.SpawnTile)
        {
            if (skillData.skillTileType == HGC.Skill2048TileType.MultipleTheSmallestTile)
            {
                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IEMultipleTheSmalestTiles(SkillExecutionFinish));
            }
            else if (skillData.skillTileType == HGC.Skill2048TileType.SpawnTile)
            {
                skillIndex = _skillLevel - 1;
                if (skillIndex >= skillData.totalCountValue.Length)
                    skillIndex = skillData.totalCountValue.Length - 1;

                int totalTiles = 1;
                if (skillData.totalCountValue.Length > 0)
                    totalTiles = skillData.totalCountValue[skillIndex];

                skillIndex = _skillLevel - 1;
                if (skillIndex >= skillData.tileTypeValue.Length)
                    skillIndex = skillData.tileTypeValue.Length - 1;

                HGC.LevelTileTypeCombo tileType = skillData.tileTypeValue[skillIndex];
                // The charge is spent only if the board has an empty slot. Otherwise error 2 is
                // shown, the charge is kept, and IsActive is cleared.
                if (_2048Mgr.IsThereIsEmptySlot())
                {
                    ResetSkillCharge();
                    return StartCoroutine(_2048Mgr.IESpawnRandomTile(tileType, totalTiles, SkillExecutionFinish));
                }

                SkillExecutionError(2);
                return null;
            }
        }
        else if (skillData.skillType == HGC.Skill2048Type.Movement)
        {
            skillIndex = _skillLevel - 1;
            if (skillIndex >= skillData.totalCountValue.Length)
                skillIndex = skillData.totalCountValue.Length - 1;

            // With level 2 and values {1, 2}, the player gains 2 extra moves.
            int totalMoves = 1;
            if (skillData.totalCountValue.Length > 0)
                totalMoves = skillData.totalCountValue[skillIndex];

            ResetSkillCharge();
            return StartCoroutine(_2048Mgr.IEAddMove(totalMoves, SkillExecutionFinish));
        }
        else if (skillData.skillType == HGC.Skill2048Type.Score)
        {
            skillIndex = _skillLevel - 1;
            if (skillIndex >= skillData.percentageValue.Length)
                skillIndex = skillData.percentageValue.Length - 1;

            float totalScore = 0f;
            if (skillData.percentageValue.Length > 0)
                totalScore = skillData.percentageValue[skillIndex];

            ResetSkillCharge();
            return StartCoroutine(_2048Mgr.IEAddScore(totalScore, SkillExecutionFinish));
        }
        else if (skillData.skillType == HGC.Skill2048Type.Gold)
        {
            skillIndex = _skillLevel - 1;
            if (skillIndex >= skillData.percentageValue.Length)
                skillIndex = skillData.percentageValue.Length - 1;

            float totalGold = 0f;
            if (skillData.percentageValue.Length > 0)
                totalGold = skillData.percentageValue[skillIndex];

            ResetSkillCharge();
            return StartCoroutine(_2048Mgr.IEAddGold(totalGold, SkillExecutionFinish));
        }
        else if (skillData.skillType == HGC.Skill2048Type.Field)
        {
            if (skillData.skillFieldType == HGC.Skill2048FieldType.ReArrangeTiles)
            {
                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IERearrangeAllTiles(SkillExecutionFinish));
            }
            else if (skillData.skillFieldType == HGC.Skill2048FieldType.SuffleAllTiles)
            {
                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IEShuffleAllTiles(SkillExecutionFinish));
            }
            else if (skillData.skillFieldType == HGC.Skill2048FieldType.SwapAnyDesirableTiles)
            {
                // A swap needs at least two eligible tiles. ActivateManualExecution(2) then waits
                // for two clicks in Update.
                int totalActiveAbleTiles = _2048Mgr.GetTotalAvailableAffectedSkillTiles();
                if (totalActiveAbleTiles >= 2)
                {
                    ResetSkillCharge();
                    ActivateManualExecution(2);
                }
                else
                {
                    SkillExecutionError(1);
                    return null;
                }
            }
        }
        else if (skillData.skillType == HGC.Skill2048Type.DestroyObstacle)
        {
            skillIndex = _skillLevel - 1;
            if (skillIndex >= skillData.totalCountValue.Length)
                skillIndex = skillData.totalCountValue.Length - 1;

            int totalTiles = 1;
            if (skillData.totalCountValue.Length > 0)
                totalTiles = skillData.totalCountValue[skillIndex];

            skillIndex = _skillLevel - 1;
            if (skillIndex >= skillData.damageValue.Length)
                skillIndex = skillData.damageValue.Length - 1;

            int damagePower = 1;
            if (skillData.damageValue.Length > 0)
                damagePower = skillData.damageValue[skillIndex];

            if (skillData.skillExecuteMode == HGC.Skill2048ExecuteMode.Auto)
            {
                ResetSkillCharge();
                return StartCoroutine(_2048Mgr.IEDestroyRandomObstacle(totalTiles, damagePower, HGC.LevelObstacle.Any, SkillExecutionFinish));
            }
            else if (skillData.skillExecuteMode == HGC.Skill2048ExecuteMode.Manual)
            {
                int totalActiveAbleTiles = _2048Mgr.GetTotalAvailableAffectedSkillObstaclesHealth();
                // When fewer damageable obstacles exist than the skill allows, the pick count is
                // lowered to match. For example, 3 allowed with 2 available gives 2 picks. With
                // none available, error 0 is shown and the charge is kept.
                if (totalActiveAbleTiles >= totalTiles)
                {
                    ResetSkillCharge();
                    ActivateManualExecution(totalTiles);
                }
                else
                {
                    if (totalActiveAbleTiles > 0)
                    {
                        ResetSkillCharge();
                        totalTiles = totalActiveAbleTiles;
                        ActivateManualExecution(totalTiles);
                    }
                    else
                    {
                        SkillExecutionError(0);
                        return null;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Clears the active flag so that CanExecuteSkill allows the next skill.
    /// </summary>
    public void SkillExecutionFinish()
    {
        IsActive = false;
    }

    /// <summary>
    /// Error codes: 0 means no obstacle to damage, 1 means no tiles to swap, and 2 means no free
    /// space to spawn. The message fades in over 0.5 s, stays for 1.5 s, fades out, and is then
    /// hidden. The skill is released immediately, not after the fade.
    /// </summary>
    private void SkillExecutionError(int errorType)
    {
        skillErrorCG.alpha = 0f;
        skillErrorTF.gameObject.SetActive(true);

        if (errorType == 0)
            skillErrorText.text = "There are no available obstacle(s) to damage.";
        else if (errorType == 1)
            skillErrorText.text = "There are no available tile(s) to swap.";
        else if (errorType == 2)
            skillErrorText.text = "There is no available space to spawn a tile(s)";

        skillErrorCG.DOFade(1f, 0.5f);
        skillErrorCG.DOFade(0f, 0.5f).SetDelay(1.5f).OnComplete(() => { skillErrorTF.gameObject.SetActive(false); });

        SkillExecutionFinish();
    }

    /// <summary>
    /// Resets the pick counters and fades in the instruction panel. IsActive stays set during
    /// picking.
    /// </summary>
    public void ActivateManualExecution(int registerCount)
    {
        curRegistrationIndex = 0;
        totalRegistrationIndex = registerCount;
        IsManualExecutionActive = true;

        skillInfoTF.gameObject.SetActive(true);
        skillInfoCG.alpha = 0f;
        UpdateSkillInfoText();
        skillInfoCG.DOFade(1f, 0.5f);
    }

    private void UpdateSkillInfoText()
    {
        if (curActiveSkill.skillType == HGC.Skill2048Type.DestroyObstacle)
        {
            skillInfoText.text = "Damage any unwanted Obstacle(s).";
            // Counts down the picks still needed. With 3 picks and 1 done, it shows "2 Remaining."
            skillInfoRemainingMovesText.text = (totalRegistrationIndex - curRegistrationIndex) + " Remaining.";
        }
        else if (curActiveSkill.skillType == HGC.Skill2048Type.Field)
        {
            if (curRegistrationIndex == 0)
            {
                skillInfoText.text = "Choose a normal tile to swap.";
            }
            else if (curRegistrationIndex == 1)
            {
                skillInfoText.text = "Choose another normal tile to begin swapping.";
            }

            // Counts up the picks made, for example "1/2 tile(s) selected."
            skillInfoRemainingMovesText.text = (curRegistrationIndex) + "/" + totalRegistrationIndex + " tile(s) selected.";
        }
    }

    /// <summary>
    /// Ends manual mode: it clears the picks and their markers, fades out the instruction panel,
    /// and releases the skill.
    /// </summary>
    public void ManualExecutionFinish()
    {
        ClearAllRegisteredTile();
        IsManualExecutionActive = false;
        skillInfoCG.DOFade(0f, 0.5f).OnComplete(() => { skillInfoTF.gameObject.SetActive(false); });

        SkillExecutionFinish();
    }

    public void DamageSelectedObstacle(Belviria2048Obstacle obstacle, int damage = 1)
    {
        _2048Mgr.audioSource.PlayOneShot(obstacle.damageSfx);
        obstacle.GetDamage(damage);
        // Each damaged obstacle counts as one pick, and the last pick ends manual mode.
        curRegistrationIndex++;
        BelviriaResource.core.PlaySE(skillExecuteManualSfx);

        UpdateSkillInfoText();
        if (curRegistrationIndex >= totalRegistrationIndex)
        {
            ManualExecutionFinish();
        }
    }

    public void RegisterSelectedTile(Belviria2048Tile tile)
    {
        int ln = registeredTiles.Count;
        for (int i = 0; i < ln; i++)
        {
            // Clicking an already chosen tile again is ignored and does not use up a pick.
            if (registeredTiles[i] == tile)
                return;
        }
        registeredTiles.Add(tile);

        Transform resultSpawn = battlePool.Spawn(doubleWayPointParticleTF);
        resultSpawn.position = tile.transform.position;
        selectionTF.Add(resultSpawn);

        curRegistrationIndex++;
        BelviriaResource.core.PlaySE(skillExecuteManualSfx);

        UpdateSkillInfoText();
        if (curRegistrationIndex >= totalRegistrationIndex)
        {
            // Manual mode is closed before the swap starts so that clicks during the animation
            // register nothing. IsActive and the markers stay until the swap calls
            // ManualExecutionFinish.
            IsManualExecutionActive = false;
            BelviriaResource.core.PlaySE(skillSfx);
            // Only the first two registered tiles are swapped. Swap mode is always started with a
            // pick count of 2.
            StartCoroutine(_2048Mgr.IESwapTiles(registeredTiles[0], registeredTiles[1], ManualExecutionFinish));
        }
    }

    public void ClearAllRegisteredTile()
    {
        registeredTiles.Clear();
        // Each marker is despawned back to the pool from the front of the list until none are
        // left.
        while (selectionTF.Count > 0)
        {
            battlePool.Despawn(selectionTF[0]);
            selectionTF.RemoveAt(0);
        }
    }
}
