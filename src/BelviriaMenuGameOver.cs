/*
 * Runs the end-of-level dialog. On a win it saves the result, unlocks what comes next, advances
 * achievements and rolls loot, then plays a timed sequence of score, stars, medal and buttons. On
 * a loss it shows the failure reason and the lose buttons. Activate does the saving and panel
 * setup straight away and schedules DelayBaseActivate half a second later, which dresses the
 * character, adds experience and starts the animations. The win animations chain from AnimateScore
 * through AnimateStars and IEAnimateStars to IEAnimateMedal (only when stars were earned) and
 * finally IEAnimateButtons. Each scene change here calls Deactivate first, which despawns loot
 * items and stops all tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;

public class BelviriaMenuGameOver : BelviriaCustomDialog
{
    public Belviria2048Manager _2048Mgr;

    /// <summary>
    /// Fetched lazily from the pool manager's "Battle" pool on the first Activate. Used to spawn
    /// and despawn reward item instances.
    /// </summary>
    PathologicalGames.SpawnPool battlePool;
    public AudioClip fanfareSfx;
    public AudioClip fanfareFailedSfx;
    /// <summary>
    /// Indexed by star number in AnimateCharacterDisplay, so it needs at least as many clips as the
    /// most stars a level can give.
    /// </summary>
    public AudioClip[] starSfx;
    public AudioClip medalSfx;

    /// <summary>
    /// Indexed by totalStar - 1 in IEAnimateMedal: one star uses entry 0, three stars use entry 2.
    /// </summary>
    public Sprite[] medalSprites;

	public Transform topPlayerMenuTF;

    /// <summary>
    /// Needs at least totalStar entries, because IEAnimateStars indexes it by each earned star.
    /// </summary>
    public Transform[] stars;
    public Transform[] buttons;
    public Transform[] loseButtons;
    public Transform winPanel;
    public Transform losePanel;

    public Transform medalParticle;

    public TextMeshProUGUI levelUpText;
    public Transform levelUpParticle;
    public AudioClip levelUpSfx;

    public BelviriaUnit characterDisplay;

	public Image medalImage;
    public Image background;
    public TextMeshProUGUI headerText;
    public TextMeshProUGUI scoreLabel;
    public TextMeshProUGUI scoreValue;
	public TextMeshProUGUI failedText;
    public Transform rewardItemRoot;
    public Transform lootsTF;

    public Button retryBtn;
    public Button loseRetryBtn;
    public Button levelSelectionBtn;
    public Button nextBtn;

    HGC.GameEndType gameOverType = 0;
    int currentScore = 0;
    int totalStar = 0;

    /// <summary>
    /// Final scale per star after the 3x pop-in, indexed like stars. The defaults make the middle
    /// star full size and the outer two 0.8.
    /// </summary>
    public float[] starScales = new float[]{0.8f, 1f, 0.8f};
    BelviriaChapterData chapterData;
    BelviriaLevelData levelData;

    /// <summary>
    /// Reward items spawned from battlePool by DisplayLoots. They stay here until RemoveAllLoots
    /// returns them to the pool.
    /// </summary>
    List<BelviriaRewardItem> rewardItems = new List<BelviriaRewardItem>();

    public AudioClip missionTileLaunchSfx;

    public Transform energyAnimTransform;
    public Transform energyAnimStart;
    /// <summary>
    /// Reassigned in Activate to the win or lose retry button, so the energy icon flies to
    /// whichever retry button is visible.
    /// </summary>
    public Transform energyAnimTarget;
    public AudioClip energyAnimFinishSfx;
    public Transform energyAnimFinishEffect;
    public RectTransform energyminoneTextTransform;
    public Transform blockCoverTF;

	#region Menu Top
    [Header("Main References")]
    public Image levelBar;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI goldText;
    public TextMeshProUGUI diamondText;
    public TextMeshProUGUI energyText;
    public Image xpBar;

    public BelviriaUnitUI unitUI;
    public BelviriaObjectUIShowAndHide topPanelUI;

    /// <summary>
    /// Base experience for this result, chosen in Activate from the chapter's repeat, first-clear
    /// or lose value. It is scaled by stars later in DelayBaseActivate.
    /// </summary>
    float basicObtainedEXP = 0;
    #endregion

    /// <summary>
    /// Points to the instance most recently passed through Activate.
    /// </summary>
    public static BelviriaMenuGameOver core;

    /// <summary>
    /// Editor context-menu helper that replays the dialog as a three-star, 200-point win of world
    /// 1, chapter 1, level 1. It goes through the normal Activate path, so it also saves that
    /// progress.
    /// </summary>
    [ContextMenu("Re Animate")]
    public void ReAnimate()
    {
        Deactivate();

        BelviriaChapterData chapterData = BelviriaGameData.GetWorldData("1").GetChapterData("1");
        BelviriaLevelData levelData = chapterData.GetLevelData("1");

        Activate(chapterData, levelData, 200, 3, HGC.GameEndType.SOLVED);
    }

	public void Activate(BelviriaChapterData chapterData, BelviriaLevelData levelData, int score, int totalStar, HGC.GameEndType type)
    {
        // Scheduled first but runs half a second later. By then the fields assigned below (score,
        // stars, experience, game-over type) are set, and DelayBaseActivate reads them.
        Invoke("DelayBaseActivate", 0.5f);

        core = this;

		if(battlePool == null)
        {
			battlePool = PoolManager.Pools["Battle"];
		}

		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}

        // Save Data
        this.chapterData = chapterData;
        this.levelData = levelData;
        gameOverType = type;

        if(BelviriaBattleFieldMgr.core.fieldRenderer != null)
        {
            background.sprite = BelviriaBattleFieldMgr.core.fieldRenderer.sprite;
        }

        blockCoverTF.gameObject.SetActive(false);

        // Stops background music so the win or lose fanfare played below is heard on its own.
        BelviriaResource.core.bgmSource.Stop();

        topPlayerMenuTF.gameObject.SetActive(false);
        // Hides every star and button up front; the coroutines reveal them one by one later.
        HideAllButtons();
        HideAllStars();

        if(gameOverType == HGC.GameEndType.SOLVED)
        {
            winPanel.gameObject.SetActive(true);
            losePanel.gameObject.SetActive(false);

            BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
            // Read before FinishLevel marks the level finished, so the check below still tells a
            // first clear from a repeat.
            BelviriaSavePlayer.LevelSaveData savedLevelData = player.GetLevelSaveData("1", chapterData.chapterID, levelData.levelID);

            // exp
            if(savedLevelData.finished)
            {
				basicObtainedEXP = chapterData.xpRepeat;
			}
            else
            {
				basicObtainedEXP = chapterData.xpFirst;
			}

            player.FinishLevel(
                "1",
                chapterData.chapterID,
                levelData.levelID,
                score,
                totalStar
            );

            int curLevel = int.Parse(levelData.levelID);
            int nextLevel = curLevel + 1;
            int curChapter = int.Parse(chapterData.chapterID);
            // One more than the chapter's level count, so the test below means nextLevel is at
            // most the count. Example: with 10 levels, clearing level 9 unlocks level 10. Clearing
            // level 10 makes nextLevel 11, which fails the test, so level 1 of the next chapter is
            // unlocked if that chapter exists.
            int levelCount = chapterData.levelData.Length + 1;

            if(nextLevel < levelCount)
            {
				player.UnlockLevel("1", chapterData.chapterID, nextLevel.ToString());
			}
            else
            {
				int nextChapter = curChapter + 1;
				// Same +1 pattern for chapters. Clearing the last level of the last chapter
				// unlocks nothing.
				if(nextChapter < BelviriaGameData.GetWorldData("1").chapterData.Length + 1)
                {
					player.UnlockChapter("1", nextChapter.ToString());
					player.UnlockLevel("1", nextChapter.ToString(), "1");
				}
			}

            // Achievement
            if(curChapter == 1)
            {
				player.ProgressAchievement("acv_ch_prairie", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 2)
            {
				player.ProgressAchievement("acv_ch_beach", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 3)
            {
				player.ProgressAchievement("acv_ch_undersea", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 4)
            {
				player.ProgressAchievement("acv_ch_desert", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 5)
            {
				player.ProgressAchievement("acv_ch_forest", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 6)
            {
				player.ProgressAchievement("acv_ch_ruin", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 7)
            {
				player.ProgressAchievement("acv_ch_maze", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 8)
            {
				player.ProgressAchievement("acv_ch_hills", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 9)
            {
				player.ProgressAchievement("acv_ch_peak", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}
            else if(curChapter == 10)
            {
				player.ProgressAchievement("acv_ch_fort", 1, player.GetSmallestStarChapterLevel("1", chapterData.chapterID));
			}

            // Advances only when both the chapter and the level match the values stored for this
            // achievement.
            if(curChapter == player.GetAchievementTarget("acv_lvl_chapter"))
            {
                if(curLevel == player.GetAchievementIntValue("acv_lvl_chapter"))
                {
					player.ProgressAchievement("acv_lvl_chapter", 1, 0);
				}
            }

            // Writes the finish, unlocks and achievement progress from above in one save.
            player.SaveWorldData();

            BelviriaResource.core.PlaySE(fanfareSfx);

            energyAnimTarget = retryBtn.transform;
            energyAnimFinishEffect.position = retryBtn.transform.position;
            energyminoneTextTransform.position = retryBtn.transform.position;
        }
        else
        {
			// A loss still grants the chapter's lose experience, scaled by stars in
			// DelayBaseActivate.
			basicObtainedEXP = chapterData.xpLose;

			winPanel.gameObject.SetActive(false);
            losePanel.gameObject.SetActive(true);

            // Any end type other than these three leaves the failure text as it was.
            if(gameOverType == HGC.GameEndType.OUT_OF_MOVES)
            {
				failedText.text = "Out of Moves!";
			}
            else if(gameOverType == HGC.GameEndType.STUCK)
            {
				failedText.text = "Stuck!";
			}
            else if(gameOverType == HGC.GameEndType.TIMES_UP)
            {
				failedText.text = "Times Up!";
			}

			BelviriaResource.core.PlaySE(fanfareFailedSfx);

            energyAnimTarget = loseRetryBtn.transform;
            energyAnimFinishEffect.position = loseRetryBtn.transform.position;
            energyminoneTextTransform.position = loseRetryBtn.transform.position;

            // On a loss the top player bar is shown at once. On a win it appears only after the
            // button animation in IEAnimateButtons.
            topPlayerMenuTF.gameObject.SetActive(true);
            topPanelUI.Show();
            RefreshPlayerInfo();
		}
		
        medalParticle.gameObject.SetActive(false);
        levelUpParticle.gameObject.SetActive(false);
        medalImage.gameObject.SetActive(false);

        currentScore = score;
        this.totalStar = totalStar;

        // Builds the translated "level" word followed by chapter and level, for example chapter 2,
        // level 5 gives the word plus " 2-5".
        headerText.text = HinolanguageMgr.core.GetTranslateFromID("level", "GLOBAL") + " " + chapterData.chapterID + "-" + levelData.levelID;

		// ANALYTICS
		if(BelviriaServiceAnalytics.core != null)
		{
			// The event name joins the end type's enum name with chapter and level, so each
			// outcome of each level is logged separately.
			BelviriaServiceAnalytics.core.Log("ChapterLevel_" + gameOverType + "_" + chapterData.chapterID + "-" + levelData.levelID, "Debug");
		}
    }

    void DelayBaseActivate()
    {
        // Opens the dialog through the base class only after the half-second delay set in
        // Activate.
        base.Activate();

        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter characterData = player.GetCharacterData(player.usedCharacterID);

        characterDisplay.unitData = SOGameDatabase.core.GetUnitData(player.usedCharacterID);
        characterDisplay.Spawn();
        characterDisplay.SetSkin(player.usedCharacterID);
        characterDisplay.RemoveAllDisplayEquipment();

        int eqCount = characterData.equipments.Length;

        // Entries without data are skipped, so empty equipment slots add nothing to the display.
        for(int i = 0; i < eqCount; i++)
        {
            if(characterData.equipments[i].data != null)
            {
                characterDisplay.SetEquipment(characterData.equipments[i].data.item);
            }
        }

        // add exp
        float expBonus = (totalStar / 3f);
        // Stars add up to double: with base 30, three stars give a bonus of 1 and 60 experience,
        // one star gives 40, zero stars give 30. The total is added to the running game figure,
        // not assigned.
        var obtainedEXP = basicObtainedEXP + (basicObtainedEXP * expBonus);
		BelviriaGameData.lastGameObtainedXP += obtainedEXP;

        if(gameOverType == HGC.GameEndType.SOLVED)
        {
			// The win score count-up starts a quarter second after the dialog opens. Loot is
			// rolled and saved right away so the reward list is ready when the buttons appear.
			Invoke("AnimateScore", 0.25f);
            DisplayLoots();
        }
        else
        {
            characterDisplay.animator.SetAnimation("lose_" + characterDisplay.unitData.animId, true);
            StartCoroutine(IEAnimateLoseButtons());
        }
	}

    void LevelUpTextFinished()
    {
        levelUpText.gameObject.SetActive(false);
    }

    void DisplayLoots()
    {
        if(levelData.loots != null)
        {
            int lcount = levelData.loots.Length;

            if(lcount > 0)
            {
                BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();

                rewardItems.Clear();

                for(int i = 0; i < lcount; i++)
                {
                    BelviriaMaterialLootsData loot = levelData.loots[i];
                    bool forceGetReward = false;

                    // While the Tutorial15 event is not completed, the crestWarrior loot is always
                    // granted.
                    if(loot.item.id == "crestWarrior" && !BelviriaMenuEvents.core.IsEventCompleted("Tutorial15"))
                    {
                        forceGetReward = true;
                    }

					// Gives an integer from 0 to 100 inclusive, so a 30% loot passes on 31 of 101
					// values, 0% still passes on a roll of 0, and 100% always passes.
					int rd = UnityEngine.Random.Range(0, 101);

					if(rd <= loot.percentage || forceGetReward)
                    {
                        int val = loot.quantity;

                        if(loot.randomizeValue)
                        {
                            // Integer Range excludes the upper bound, so this yields 1 to quantity
                            // inclusive.
                            val = UnityEngine.Random.Range(1, val + 1);
                        }

						if(forceGetReward == true)
                        {
							// A forced tutorial reward is fixed at 3, replacing any randomized
							// value.
							val = 3;
						}

                        if(loot.item.subCategory == HGC.ItemSubCategory.Golds && _2048Mgr.bonusGoldPercent > 0)
                        {
							// The bonus is a percentage of the rolled amount, rounded to an
							// integer. Example: 10 gold with a 30 bonus adds 3, giving 13.
							val += Mathf.RoundToInt((float)val * _2048Mgr.bonusGoldPercent * 0.01f);
						}

                        var reward = battlePool.Spawn(rewardItemRoot).GetComponent<BelviriaRewardItem>();
                        reward.SetItemData(loot.item, val);
                        // Reparents without keeping world position, so the item takes the loot
                        // container's layout. The z reset below keeps it flat in the canvas.
                        reward.transform.SetParent(lootsTF, false);
                        Vector3 pos = reward.transform.localPosition;
                        pos.z = 0f;
                        reward.transform.localPosition = pos;
                        rewardItems.Add(reward);

                        // Save to player
						string newMatID = player.GetNewItemData(loot.item.id, val);
                        player.SaveItem(newMatID);
						player.Save();
					}
                }
            }
        }
    }

    void AnimateScore()
    {
        // Counts the displayed score from 0 to the final value over one second. When done it hands
        // off to the star animation.
        DOVirtual.Float(0, currentScore, 1f, (value) =>
        {
            scoreValue.text = Mathf.RoundToInt(value).ToString();
            scoreValue.ConvertToMoneyFormat();
        }).SetEase(Ease.OutQuint).OnComplete(AnimateStars);
    }

    void HideAllStars()
    {
        int tt = stars.Length;
        for(int i = 0; i < tt; i++)
        {
			stars[i].gameObject.SetActive(false);
        }
    }

    public void RemoveAllLoots()
    {
		// Returns to the pool only items the pool still reports as spawned, but drops every entry
		// from the list either way.
		while(rewardItems.Count > 0)
        {
            if(battlePool.IsSpawned(rewardItems[0].transform))
            {
                battlePool.Despawn(rewardItems[0].transform);
            }
            rewardItems.RemoveAt(0);
        }

        rewardItems.Clear();
	}

    void HideAllButtons()
    {
        int tt = buttons.Length;
        for(int i = 0; i < tt; i++)
        {
            buttons[i].gameObject.SetActive(false);
        }

        tt = loseButtons.Length;
        for(int i = 0; i < tt; i++)
        {
            loseButtons[i].gameObject.SetActive(false);
        }
    }

    void AnimateStars()
    {
        StartCoroutine(IEAnimateStars());
    }

    IEnumerator IEAnimateStars()
    {
        int currentStar = 0;

        while(currentStar < totalStar)
        {
            // Kills tweens still running on this star without completing them, so a replay
            // restarts cleanly from the 3x scale set below.
            DOTween.Kill(stars[currentStar], false);

            stars[currentStar].transform.localScale = new Vector3(3f, 3f, 3f);
            stars[currentStar].gameObject.SetActive(true);
            stars[currentStar].DOScale(starScales[currentStar], 1f).SetEase(Ease.OutElastic);
            // The character greeting and star sound play 0.3 seconds into each star's pop, then
            // there is a 0.15-second gap before the next star.
            yield return new WaitForSeconds(0.3f);

            AnimateCharacterDisplay(currentStar);

            currentStar++;
            yield return new WaitForSeconds(0.15f);
        }

        // With no stars there is no medal, so the flow skips straight to the buttons. This also
        // keeps medalSprites from being indexed at -1.
        if(totalStar == 0)
        {
			StartCoroutine(IEAnimateButtons());
		}
        else
        {
			StartCoroutine(IEAnimateMedal());
		}
	}

    void AnimateCharacterDisplay(int currentStar)
    {
		characterDisplay.animator.SetAnimation("greeting_" + characterDisplay.unitData.animId, false);
		BelviriaResource.core.PlaySE(starSfx[currentStar]);
    }

    IEnumerator IEAnimateMedal()
    {
		medalParticle.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.6f);

		DOTween.Kill(medalImage.transform, false);

		medalImage.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		// Only reached when totalStar is at least 1.
		medalImage.sprite = medalSprites[totalStar - 1];
        medalImage.gameObject.SetActive(true);
		BelviriaResource.core.PlaySE(medalSfx);
		medalImage.transform.DOScale(1f, 1f).SetEase(Ease.OutElastic);

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(IEAnimateButtons());
    }

    IEnumerator IEAnimateButtons()
    {
        int ln = buttons.Length;
        int curIndex = 0;

        // The loop body runs before the check, so the buttons array needs at least one entry. Each
        // button pops in 0.1 seconds after the previous one.
        do
        {
			yield return new WaitForSeconds(0.1f);

			DOTween.Kill(buttons[curIndex], false);

            buttons[curIndex].localScale = new Vector3(0.3f, 0.3f, 0.3f);
			buttons[curIndex].gameObject.SetActive(true);
			buttons[curIndex].DOScale(1f, 1f).SetEase(Ease.OutElastic);

            curIndex++;
        }
        while(curIndex < ln);

        topPlayerMenuTF.gameObject.SetActive(true);
        topPanelUI.Show();
        RefreshPlayerInfo();

        // EVENT
        if(BelviriaMenuEvents.core.IsEventCompleted("Tutorial08"))
        {
            BelviriaMenuEvents.core.ExecuteEvent("Tutorial09");
        }

        int rewardCount = rewardItems.Count;

        if(rewardCount > 0)
        {
            for(int i = 0; i < rewardCount; i++)
            {
                BelviriaRewardItem ri = rewardItems[i];

                // At most one Tutorial15_0 trigger, however many crest rewards were granted.
                if(ri.itemData.id.Contains("crest"))
                {
                    BelviriaMenuEvents.core.ExecuteEvent("Tutorial15_0");
                    break;
                }
            }
        }
	}

    IEnumerator IEAnimateLoseButtons()
    {
        int ln = loseButtons.Length;
        int curIndex = 0;

        // Same staggered pop-in as the win buttons, and it also needs at least one entry.
        do
        {
			yield return new WaitForSeconds(0.1f);

			DOTween.Kill(loseButtons[curIndex], false);

            loseButtons[curIndex].localScale = new Vector3(0.3f, 0.3f, 0.3f);
			loseButtons[curIndex].gameObject.SetActive(true);
			loseButtons[curIndex].DOScale(1f, 1f).SetEase(Ease.OutElastic);

            curIndex++;
        }
        while(curIndex < ln);

        topPlayerMenuTF.gameObject.SetActive(true);
        RefreshPlayerInfo();
    }

    #region implemented abstract members of BelviriaCustomDialog
	public override void Deactivate()
	{
        RemoveAllLoots();
        // Kills every active tween in the game, not only this dialog's, before a scene change or a
        // replay.
        DOTween.KillAll();
	}
	#endregion

    public void OnNextTriggered()
    {
        if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}

        int nextWorld = int.Parse(BelviriaGameData.currentSelectedWorldData.worldID);
        int nextChapter = int.Parse(BelviriaGameData.currentSelectedChapterData.chapterID);
        int nextLevel = int.Parse(BelviriaGameData.currentSelectedLevelData.levelID);

        // Advances to the next level and rolls over to the next chapter or world. Example: level 5
        // of a 5-level chapter, chapter 3 of 3, world 1 of 2 becomes world 2, chapter 1, level 1.
        // Past the last world, the values clamp to the last world and the current chapter's and
        // world's counts.
        nextLevel++;
        if(nextLevel > BelviriaGameData.currentSelectedChapterData.levelData.Length)
        {
            nextChapter++;
            if(nextChapter > BelviriaGameData.currentSelectedWorldData.chapterData.Length)
            {
                nextWorld++;
                if(nextWorld > BelviriaGameData.allWorldData.Length)
                {
                    nextWorld = BelviriaGameData.allWorldData.Length;
                    nextChapter = BelviriaGameData.currentSelectedWorldData.chapterData.Length;
                    nextLevel = BelviriaGameData.currentSelectedChapterData.levelData.Length;
                }
                else
                {
                    nextChapter = 1;
                    nextLevel = 1;
                }
            }
            else
            {
                nextLevel = 1;
			}
        }
		// Tells the map scene it was entered from gameplay and which level to select next.
		BelviriaGameData.fromGameplay = true;

		BelviriaGameData.nextSelectedWorldData = BelviriaGameData.GetWorldData(nextWorld.ToString());
		BelviriaGameData.nextSelectedChapterData = BelviriaGameData.nextSelectedWorldData.GetChapterData(nextChapter.ToString());
		BelviriaGameData.nextSelectedLevelData = BelviriaGameData.nextSelectedChapterData.GetLevelData(nextLevel.ToString());

        Deactivate();

        blockCoverTF.gameObject.SetActive(true);

        // The block cover set active just above covers the dialog during the two-second scene
        // load.
        BelviriaRootController.instance.LoadScene("MapSelection", 2f);
    }

    public void OnLevelSelectionTriggered()
    {
		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}
        

        Deactivate();

        blockCoverTF.gameObject.SetActive(true);

        BelviriaRootController.instance.LoadScene("MapSelection", 2f);
    }

    public void OnRetryTriggered()
    {
        if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}

        // Energy is checked only after the player confirms. Cancel does nothing.
        BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty, "Retry Game?", BelviriaDialog.TWO_BUTTON, () => { CheckEnergy(); }, null, "Ok", "Cancel");
    }

    void Retry()
    {
        Deactivate();
        BelviriaRootController.instance.LoadScene("BattleField2048", 0f);
    }

    public void RefreshPlayerInfo()
    {
        BelviriaSavePlayer PlayerData = BelviriaUserData.GetSelectedPlayerData();

        int maxLevel = SOGameDatabase.core.villageData.upgradeData.Count;

		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL") + " " + PlayerData.level;
        // The float cast avoids integer division: 50 experience toward a 200-experience next level
        // fills a quarter of the bar.
        levelBar.fillAmount = (float)PlayerData.exp/BelviriaGameData.GetEXPToLevelPlayer(PlayerData.level + 1);

        goldText.text = PlayerData.golds + "";
        goldText.ConvertToMoneyFormat();
        diamondText.text = PlayerData.diamonds + "";
        diamondText.ConvertToMoneyFormat();

		BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

        unitUI.SetSkin(PlayerData.usedCharacterID);

        Debug.Log("Refresh : " + PlayerData.level);
    }

	public void CheckEnergy()
    {
		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();

        // With energy left, one unit is spent and saved before the animation. The scene reload
        // happens later through AnimateEnergy and Retry.
        if(player.energy > 0)
        {
			player.UseEnergy(1);
			player.ProgressAchievement("acv_daily_play", 1);


            player.Save();
            RefreshPlayerInfo();
            AnimateEnergy();

            blockCoverTF.gameObject.SetActive(true);

            // ANALYTICS
            if(BelviriaServiceAnalytics.core != null)
            {
                BelviriaServiceAnalytics.core.Log("Debug_RetryGame", "Debug");
            }
        }
        else
        {
			if(BelviriaServiceVideoAds.core.IsVideoAvailable("rewardedVideo"))
            {
				// When out of energy, a rewarded video is offered only if one is available.
				// Otherwise a plain notice is shown.
				BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, string.Empty, "Insufficient Energy!\nGet Energy by Watching Video?", BelviriaDialog.TWO_BUTTON, () => { GetEnergyAction(); }, null, "Ok", "Cancel");
			}
            else
            {
                BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, string.Empty, "Insufficient Energy!", BelviriaDialog.ONE_BUTTON, null, null, "Ok", "Cancel");
            }
		}

		BelviriaResource.core.PlaySelectSFX();
	}

    void GetEnergyAction()
    {
		// On completion the video callback grants energy through GetEnergyFinish.
		BelviriaServiceVideoAds.core.PlayVideo(true, (_val) => { GetEnergyFinish(_val); }, "GameOver");
    }

    void GetEnergyFinish(int _val)
    {
		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();

        BelviriaRewardsMenu.core.Activate();
        // The reward menu adds two energy items and saves them. The player bar is then refreshed
        // to show the new total.
        BelviriaRewardsMenu.core.AddItem(SOGameDatabase.core.GetItemData("energy"), 2);
		BelviriaRewardsMenu.core.SaveAllItem();

		player.Save();
		RefreshPlayerInfo();
    }

    void AnimateEnergy()
    {
        BelviriaResource.core.PlaySE(missionTileLaunchSfx);

        energyAnimTransform.position = energyAnimStart.position;
        energyAnimTransform.gameObject.SetActive(true);

        var target = energyAnimTarget.position;
        // The z is set to 10 so the flying icon's depth is fixed regardless of the target button's
        // own z.
        target.z = 10f;

        energyAnimTransform.localScale = Vector3.one;

        // move to player
        energyAnimTransform.DOMove(target, 1.2f).SetEase(Ease.InOutQuad).OnComplete(()=> {

            energyAnimTransform.gameObject.SetActive(false);

            BelviriaResource.core.PlaySE(energyAnimFinishSfx);
            energyAnimFinishEffect.gameObject.SetActive(false);
            // Turning the effect off and on restarts it, even if it is still active from an
            // earlier play.
            energyAnimFinishEffect.gameObject.SetActive(true);

            energyminoneTextTransform.gameObject.SetActive(true);
            energyminoneTextTransform.DOAnchorPosY(energyminoneTextTransform.anchoredPosition.y + 15f, 0.8f).OnComplete(()=> {

                energyminoneTextTransform.gameObject.SetActive(false);
            });

            // The battle scene reloads 1.5 seconds after the icon lands, leaving time for the
            // effect and the rising text.
            Invoke("Retry", 1.5f);
        });

        // Two yoyo loops of 0.6 seconds grow the icon to 1.5x and back, matching the 1.2-second
        // flight.
        energyAnimTransform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.6f).SetLoops(2, LoopType.Yoyo);
    }

	public void OnPremiumShopBtnTriggered(int tabIndex)
    {
		// Returns early if the premium shop is already open, so a second press does not open
		// another.
		if(BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop))
        {
			return;
        }

		var pmObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop);

        if(pmObj != null)
        {
            BelviriaPremiumShopMenu menu = pmObj.GetComponent<BelviriaPremiumShopMenu>();
            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop;
			// The tab index comes from the caller: gold uses 1, diamonds 0, goods 2.
			menu.Activate(null, tabIndex);
        }

		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnMoreGoldBtnTriggered()
    {
		OnPremiumShopBtnTriggered(1);

		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnMoreDiamondBtnTriggered()
    {
		OnPremiumShopBtnTriggered(0);

		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnMoreGoodsBtnTriggered()
    {
		OnPremiumShopBtnTriggered(2);

		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}
	}

	public void OnPlayerProfileBtnTriggered()
    {
		var pmObj = BelviriaMenuResourcesRef.core.ActivateMenu(BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile);

        if(pmObj != null)
        {
            BelviriaPlayerProfileMenu menu = pmObj.GetComponent<BelviriaPlayerProfileMenu>();
            menu.IsLoadFromResource = true;
            menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile;
            menu.Activate();
        }

		if(BelviriaResource.core != null)
        {
			BelviriaResource.core.PlaySelectSFX();
		}
	}
}
