/*
 * Runs the map level-selection scene. On Start it binds chapter and level data from the current
 * world onto the scene's map lists, places the player's character at its last-progress stand point
 * and scrolls the view there, and fills the level, gold, diamond and energy display. When the
 * player returns from gameplay with new progress, it saves that progress and chains timed steps
 * through Invoke: XP drop icons, the XP bar tween with level-ups, the character walking to the new
 * stand point, then the level's menu. A coroutine runs for the scene's life, showing map sections
 * and loading background images by screen height. coverBlockOverlay is the shared input lock:
 * while it is active, CanOpenMenu refuses every menu button.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class BelviriaMapLevelSelectionController : MonoBehaviour {

	/// <summary>
	/// Static handle assigned in Start; the last instance to start replaces any earlier one.
	/// </summary>
	public static BelviriaMapLevelSelectionController core;

	public BelviriaMapLevelSelectMenu mapSelectMenu;
	public Transform rewardItemRoot;
	/// <summary>
	/// Audio Clip Stuffs
	/// </summary>
	public AudioSource audioSource;
	public AudioClip bgm;
	public Sprite platformBlue;
	public Sprite platformYellow;
	public Sprite platformGrey;

	public Canvas scrollCanvas;
	public ScrollRect scrollView;
	public Transform scrollViewContent;
	/// <summary>
	/// Taken from the PoolManager "Map" pool in Start, only when nothing is assigned already.
	/// </summary>
	private SpawnPool mapPool;

	/// <summary>
	/// UpdateChapterData pairs entry i with chapter i of the current world, and each entry's
	/// levelList with that chapter's levelData by the same index.
	/// </summary>
	public BelviriaMapList[] mapList;

	public BelviriaUnit characterMainCharacter;

	/// <summary>
	/// When true, Start downloads level data first and runs UpdateChapterData and
	/// InitializeParameters only after a successful download.
	/// </summary>
	public bool loadGameLevelExternalXML = false;

	// for ui animation
	bool cheatDetected = false;
	/// <summary>
	/// Set by AnimationComplete when the level-up dialog was still open, so the level info menu was
	/// not shown; cleared in Start.
	/// </summary>
	public bool IsTriggeringNextLevelMenu = false;

	/// <summary>
	/// Input lock for the menu buttons (see CanOpenMenu), raised during the energy and progress
	/// animations.
	/// </summary>
	public Transform coverBlockOverlay;

	/// <summary>
	/// for energy
	/// </summary>
	public AudioClip missionTileLaunchSfx;
	public Transform energyAnimTransform;
	public Transform energyAnimStart;
	public Transform energyAnimTarget;
	public AudioClip energyAnimFinishSfx;
	public Transform energyAnimFinishEffect;
	public RectTransform energyminoneTextTransform;

	[Header("Main References")]
	public Image levelBar;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI goldText;
	public TextMeshProUGUI diamondText;
	public TextMeshProUGUI energyText;
	public Image xpBar;

	public BelviriaUnitUI unitUI;
	public BelviriaObjectToUISpawner dropSpawner;

	/// <summary>
	/// Kept so MoveToBattleField and Deactivate can stop the endless map loop before loading
	/// another scene.
	/// </summary>
	Coroutine optimizeMapRoutine;

	#region events
	// Use this for initialization
	void Start (){

		core = this;
		this.IsTriggeringNextLevelMenu = false;

		if (mapPool == null)
			mapPool = PoolManager.Pools["Map"];
		
		// The fade-out waits half a second after Start.
		Invoke("FadeOutScreen", 0.5f);

		BelviriaResource.core.PlayBGM(bgm);

		if (this.loadGameLevelExternalXML) {
			if (BelviriaResource.core != null)
				BelviriaResource.core.PlaySelectSFX ();
			
			BelviriaDialogController.core.AddDialog(BelviriaDialog.OK, "Please Wait", "Fetching Custom Level from Server...", BelviriaDialog.NONE, null, null, "Ok", "Cancel");
			// IELoadExternalLevelXML removes the "Please Wait" dialog when it ends, whether the
			// download worked or not.
			StartCoroutine(IELoadExternalLevelXML("http://203.0.113.10/levels/GameLevel.xml"));
		} else {
			UpdateChapterData();
			InitializeParameters();
		}
		// Runs in both branches, before any download has finished.
		CheckAvailableEvent();
	}

	/// <summary>
	/// Tutorial15 runs once Tutorial15_0 is complete; Tutorial27 needs Tutorial26 complete and the
	/// save data for world 1, chapter 1, level 10 marked finished; Tutorial03 is requested every
	/// time. Whether a completed event plays again is up to BelviriaMenuEvents.
	/// </summary>
	void CheckAvailableEvent(){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
		if (BelviriaMenuEvents.core.IsEventCompleted ("Tutorial15_0")) {
			BelviriaMenuEvents.core.ExecuteEvent ("Tutorial15");
		}
		if (BelviriaMenuEvents.core.IsEventCompleted ("Tutorial26")) {
			if (savPlayer.GetLevelSaveData ("1", "1", "10").finished)
				BelviriaMenuEvents.core.ExecuteEvent ("Tutorial27");
		}
		BelviriaMenuEvents.core.ExecuteEvent ("Tutorial03");
	}

	public void UseEnergy(){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();
		savPlayer.UseEnergy (1);
	}

	public void GetEnergy(){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();
		savPlayer.GetEnergy (1);
	}
		
	/// <summary>
	/// Needs UpdateChapterData to have run, because InitCharacter finds the stand point through
	/// mapList's chapter data.
	/// </summary>
	void InitializeParameters(){
		InitCharacter();

		BelviriaGameData.fromMapSelection = true;

		// Hidden by default; shown again below only when progress moves forward.
		coverBlockOverlay.gameObject.SetActive(false);

		// check if the player has the furthest level to advance to next stage
		if (BelviriaGameData.fromGameplay) {
			BelviriaGameData.fromGameplay = false;

			BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
			// The progress string has the form "chapter-level", so "2-5" gives chapter 2, level 5.
			string[] levelSplit = savPlayer.GetFurthesChapterLevelProgress().Split('-');
			int curChapterID = int.Parse(levelSplit[0]);
			int curLevelID = int.Parse(levelSplit[1]);

			int newChapterID = int.Parse(BelviriaGameData.nextSelectedChapterData.chapterID);
			int newLevelID = int.Parse(BelviriaGameData.nextSelectedLevelData.levelID);

			if (newChapterID < curChapterID) {
				newLevelID = curLevelID;
			}

			// Advances only when the next entry is later. From 2-5, a next entry of 2-6 or 3-1
			// advances; 2-5 or 1-9 changes nothing, so the overlay stays down and no XP animation
			// runs.
			if (newChapterID > curChapterID || (newChapterID == curChapterID && newLevelID > curLevelID)) {

				BelviriaGameData.currentSelectedWorldData = BelviriaGameData.nextSelectedWorldData;
				BelviriaGameData.currentSelectedChapterData = BelviriaGameData.nextSelectedChapterData;
				BelviriaGameData.currentSelectedLevelData = BelviriaGameData.nextSelectedLevelData;

				// update player data
				savPlayer.lastProgressWorld = BelviriaGameData.currentSelectedWorldData.worldID;
				savPlayer.lastProgressChapter = BelviriaGameData.currentSelectedChapterData.chapterID;
				savPlayer.lastProgressLevel = BelviriaGameData.currentSelectedLevelData.levelID;
				// Saved before the animation starts, so the new progress persists even if the
				// scene is left mid-animation.
				savPlayer.SaveWorldData ();

				// Locks the menu buttons until AnimateSequenceNext or AnimationComplete lowers the
				// overlay again.
				coverBlockOverlay.gameObject.SetActive(true);
				Invoke("AnimateNextToTheNextStage", 0.5f);
            }
		}

		RefreshPlayerInfo();

		// Started after the data is bound, because the loop reads mapList transforms for the rest
		// of the scene.
		optimizeMapRoutine = StartCoroutine(OptimizeMapList());
	}

	/// <summary>
	/// Optimize map in the level selection area, this is to ease-out some redundancy of memory usage.
	/// </summary>
	IEnumerator OptimizeMapList(){
		// The yield sits inside the for loop, so one section is checked per frame; with 8 sections
		// each is revisited every 8 frames.
		int ln = mapList.Length;
		string path = "GameMaps/ChapterMaps/";
		while(true) {
			for(int i=0; i<ln; i++) {
				BelviriaMapList curMapList = mapList[i];
				// check position
				if (!(curMapList.transform.position.y <= 30 && curMapList.transform.position.y >= -60)) {
					// hide
					if (curMapList.gameObject.activeSelf)
						curMapList.gameObject.SetActive(false);
				} else {
					// visible
					if (!curMapList.gameObject.activeSelf)
						curMapList.gameObject.SetActive(true);
				}

				if (curMapList.gameObject.activeSelf) {
					// The background images are checked only while their section is active, so
					// hiding a section does not destroy them. The bottom image is kept within ±26
					// world units and the upper within ±18. Outside that band the instance is
					// destroyed and both references cleared; inside it, a missing image is loaded
					// again.
					if (!(curMapList.backgroundBottom.position.y <= 26 && curMapList.backgroundBottom.position.y >= -26)) {
						if (curMapList.currentImgAGO != null) {
							Destroy(curMapList.currentImgAGO);
							curMapList.currentImgAGO = null;
							curMapList.currentImgA = null;
						}
					} else {
						if (curMapList.currentImgAGO == null) {	
							// The prefab path is GameMaps/ChapterMaps/ plus the anchor transform's
							// name, so each anchor must be named after its prefab in Resources.
							curMapList.currentImgA = Resources.Load(path + "" + curMapList.backgroundBottom.name, typeof(Image)) as Image;
							curMapList.currentImgAGO = Instantiate(curMapList.currentImgA.gameObject);
							// Parented with worldPositionStays false and then reset to unit scale
							// at local origin, so the image sits exactly on its anchor.
							curMapList.currentImgAGO.transform.SetParent(curMapList.backgroundBottom, false);
							curMapList.currentImgAGO.transform.localScale = Vector3.one;
							curMapList.currentImgAGO.transform.localPosition = Vector3.zero;
						}
					}

					if (!(curMapList.backgroundUpper.position.y <= 18 && curMapList.backgroundUpper.position.y >= -18)) {
						if (curMapList.currentImgBGO != null) {
							Destroy(curMapList.currentImgBGO);
							curMapList.currentImgBGO = null;
							curMapList.currentImgB = null;
						}
					} else {
						if (curMapList.currentImgBGO == null) { 
							curMapList.currentImgB = Resources.Load(path + "" + curMapList.backgroundUpper.name, typeof(Image)) as Image;
							curMapList.currentImgBGO = Instantiate(curMapList.currentImgB.gameObject);
							curMapList.currentImgBGO.transform.SetParent(curMapList.backgroundUpper, false);
							curMapList.currentImgBGO.transform.localScale = Vector3.one;
							curMapList.currentImgBGO.transform.localPosition = Vector3.zero;
						}
					}
				}


				yield return null;
			}
		}
	}

	/// <summary>
	/// Entry point for starting a level. With energy it spends 1, refreshes the header and starts
	/// AnimateEnergy, which ends in MoveToBattleField. Without energy it offers a rewarded video if
	/// one is available and otherwise shows a plain notice. The select sound plays in all three
	/// cases.
	/// </summary>
	public void CheckEnergy() {
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();
		if (savPlayer.energy > 0) {
			savPlayer.UseEnergy (1);
			RefreshPlayerInfo ();
			AnimateEnergy ();

			// Counts toward the daily play achievement before the save that follows.
			savPlayer.ProgressAchievement ("acv_daily_play", 1, 0);
			// force save
			savPlayer.Save ();

			// The select menu's own overlay is raised and nothing here lowers it; the scene change
			// follows at the end of AnimateEnergy.
			mapSelectMenu.coverOverlay.SetActive (true);
		} else if (BelviriaServiceVideoAds.core.IsVideoAvailable ("rewardedVideo")) {
			// GetEnergyAction runs only if the player picks Ok.
			BelviriaDialogController.core.AddDialog (2, string.Empty, "Insufficient Energy!\nGet Energy by Watching Video?", 2,
				GetEnergyAction, null, "Ok", "Cancel");
		} else {
			BelviriaDialogController.core.AddDialog (1, string.Empty, "Insufficient Energy!", 1, null, null, "Ok", "Cancel");
		}

		BelviriaResource.core.PlaySelectSFX();
	}

	void GetEnergyAction(){
		// GetEnergyFinish is passed as the callback for when the video finishes.
		BelviriaServiceVideoAds.core.PlayVideo (true, GetEnergyFinish, "MapSelection");
	}

	/// <summary>
	/// The int argument is never read. Two "energy" items are granted through the rewards menu,
	/// saved, and the header refreshed.
	/// </summary>
	void GetEnergyFinish(int _val){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();
		BelviriaRewardsMenu.core.Activate();
		BelviriaRewardsMenu.core.AddItem(SOGameDatabase.core.GetItemData("energy"), 2);
		BelviriaRewardsMenu.core.SaveAllItem();

		savPlayer.Save ();

		RefreshPlayerInfo ();
	}

	/// <summary>
	/// Moves the energy icon to its target over 1.2 s with an InBack ease. Meanwhile two 0.6 s yoyo
	/// loops scale it to 1.5 and back, so it is at normal size when the move ends.
	/// </summary>
	void AnimateEnergy(){
		coverBlockOverlay.gameObject.SetActive (true);
		audioSource.PlayOneShot (missionTileLaunchSfx);

		energyAnimTransform.position = energyAnimStart.position;
		energyAnimTransform.gameObject.SetActive (true);
		Vector3 target = energyAnimTarget.position;
		// x and y come from energyAnimTarget, but z is fixed at 10.
		target.z = 10f;
		energyAnimTransform.localScale = Vector3.one;

		energyAnimTransform.DOMove (target, 1.2f).SetEase (Ease.InBack).OnComplete (()=>{
			energyAnimTransform.gameObject.SetActive(false);
			BelviriaResource.core.PlaySE(energyAnimFinishSfx);
			// Turned off and then on so the effect is enabled afresh even if it is still active
			// from an earlier run.
			energyAnimFinishEffect.gameObject.SetActive(false);
			energyAnimFinishEffect.gameObject.SetActive(true);
			energyminoneTextTransform.gameObject.SetActive(true);
			// The "-1" text rises 15 units over 0.8 s and then hides itself.
			energyminoneTextTransform.DOAnchorPosY(energyminoneTextTransform.anchoredPosition.y + 15, 0.8f).OnComplete(()=>{
				energyminoneTextTransform.gameObject.SetActive(false);
			});
			// The battle scene loads 1.5 s after the icon lands.
			Invoke("MoveToBattleField", (1.5f));
		});
		energyAnimTransform.DOScale (new Vector3 (1.5f, 1.5f, 1.5f), 0.6f).SetLoops (2, LoopType.Yoyo);
	}

	void MoveToGameplay(){
		
	}

	/// <summary>
	/// Reads everything from the selected save, so it can be called after any change to it.
	/// </summary>
	public void RefreshPlayerInfo(){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();

		int lastIndex = SOGameDatabase.core.villageData.upgradeData.Count;

		levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + savPlayer.level;
		// Fill is current exp over the exp needed for the next level; 50 of 200 gives 0.25.
		levelBar.fillAmount = (float)(int)savPlayer.exp * 1.0f / (float)BelviriaGameData.GetEXPToLevelPlayer(((int)savPlayer.level) + 1);

		goldText.text = savPlayer.golds.ToString();
		goldText.ConvertToMoneyFormat();

		diamondText.text = savPlayer.diamonds.ToString();
		diamondText.ConvertToMoneyFormat();

        // Energy text is left to BelviriaEnergyTimeSync and is not written here.
        BelviriaEnergyTimeSync.core.UpdateEnergyDisplay();

        unitUI.SetSkin(savPlayer.usedCharacterID);
	}

	/// <summary>
	/// Sets the pending XP and runs the same chain used after gameplay, without the progress check
	/// or the 0.5 s delay.
	/// </summary>
	public void _CheatAddEXP(float xp)
	{
		BelviriaGameData.lastGameObtainedXP = xp;
		AnimateNextToTheNextStage ();
	}

	/// <summary>
	/// Clears earlier drops, then spawns one XP icon per 20 XP, rounded and clamped to 1..10. 140
	/// XP gives 7 icons, 5 XP gives 1, 400 gives 10. With no XP the chain ends here: the overlay
	/// drops and the character does not walk. The greeting animation plays in both cases.
	/// </summary>
	void AnimateNextToTheNextStage(){
		dropSpawner.Clear ();

		if (BelviriaGameData.lastGameObtainedXP > 0f) {
			#region create the exp icon
			int pileNum = Mathf.RoundToInt (BelviriaGameData.lastGameObtainedXP / 20);
			if (pileNum < 1)
				pileNum = 1;
			if (pileNum > 10)
				pileNum = 10;

			for (int i = 0; i < pileNum; i++) {
				dropSpawner.AddItem (BelviriaGameResource.core.xpItem.icon, dropSpawner.transform, BelviriaGameResource.core.expTargetLeftTransform, BelviriaGameResource.core.expTargetRightTransform);
			}
			dropSpawner.Spawn ();
			// AnimateEXP starts 1.3 s after the icons spawn.
			Invoke ("AnimateEXP", 1.3f);
			#endregion
		} else {
			coverBlockOverlay.gameObject.SetActive (false);
		}


		characterMainCharacter.animator.SetAnimation ("greeting_" + characterMainCharacter.unitData.animId, true, 0);
	}

	/// <summary>
	/// Tweens exp from its saved value to saved value plus gained XP. The duration is half of XP/20
	/// clamped to 1..10, so 0.5 to 5 seconds; 60 XP gives time 3 and a 1.5 s tween.
	/// AnimateSequenceNext is scheduled 1.8 s later, whatever the tween's length.
	/// </summary>
	void AnimateEXP(){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();

		int currentExp = (int)savPlayer.exp;
		float xpToLevel = BelviriaGameData.GetEXPToLevelPlayer(((int)savPlayer.level) + 1);
		float target = currentExp  + BelviriaGameData.lastGameObtainedXP;
		// XP already used up by level-ups during this tween; it is subtracted from every tween
		// value.
		float overExpVal = 0f;
		float time = BelviriaGameData.lastGameObtainedXP / 20;
		if (time < 1f)
			time = 1f;
		if (time > 10f)
			time = 10f;
		DOVirtual.Float ((int)savPlayer.exp, target, time * 0.5f, (float value) => {
			// Example: exp 180 toward 200, gaining 60. When the tween reaches 201, level rises,
			// overExpVal becomes 201 (xpToLevel plus the difference equals calcExp), and calcExp
			// restarts at 0, reaching 39 at 240.
			float calcExp = value - overExpVal;
			if(calcExp >= xpToLevel){
				savPlayer.level++;

				// At the last upgradeData level the level is held at Count, overExpVal is not
				// changed, and no level-up dialog is shown.
				if(((int)savPlayer.level) > SOGameDatabase.core.villageData.upgradeData.Count){
					savPlayer.level = SOGameDatabase.core.villageData.upgradeData.Count;
				} else {
					overExpVal += xpToLevel + (calcExp - xpToLevel);
					xpToLevel = BelviriaGameData.GetEXPToLevelPlayer(((int)savPlayer.level) + 1);
					calcExp = value - overExpVal;

					levelText.text = HinolanguageMgr.core.GetTranslateFromID("lvl", "GLOBAL", false) + " " + savPlayer.level;

					// If the level-up dialog is already active it is given the new level;
					// otherwise it is loaded from resources and marked as such.
					if (!cheatDetected) {
						BelviriaLevelUpMenu upgradeMenu = null;
						GameObject refMenu = BelviriaMenuResourcesRef.core.GetActiveMenu(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
						if (refMenu != null)
							upgradeMenu = refMenu.GetComponent<BelviriaLevelUpMenu> ();

						if (upgradeMenu == null) {

							GameObject menuRef = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
							if (menuRef != null) {
								BelviriaLevelUpMenu menu = menuRef.GetComponent<BelviriaLevelUpMenu> ();
								menu.IsLoadFromResource = true;
								menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog;
								menu.Activate ((int)savPlayer.level);
							}

						} else {

							upgradeMenu.Activate ((int)savPlayer.level);

						}
					}
				}
			}

			// exp is written on every tween frame, but SaveLevelAndEXP and Save run only when the
			// tween completes.
			savPlayer.exp = Mathf.RoundToInt(calcExp);

			xpBar.fillAmount = (calcExp) / xpToLevel;
		}).SetEase (Ease.Linear).OnComplete(()=>{
			savPlayer.SaveLevelAndEXP();
			savPlayer.Save();
		});

		// Cleared right away; the tween already captured its end value, and a later run starts
		// from zero.
		BelviriaGameData.lastGameObtainedXP = 0;

		Invoke("AnimateSequenceNext", 1.8f);
	}

	public void OpenNextLevelMenu(){
		
	}

	/// <summary>
	/// The follow component is switched off so it does not pull against the DOMove;
	/// AnimationComplete turns it back on with the new target. The character faces left when the
	/// target lies left of it.
	/// </summary>
	void AnimateSequenceNext(){
		characterMainCharacter.GetComponent<BelviriaObjectFollowTargetSimple> ().enabled = false;
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
		Transform targetPos = GetPlayerStandPosition (savPlayer.lastProgressWorld, savPlayer.lastProgressChapter, savPlayer.lastProgressLevel);
		float heroMoveToDir = targetPos.position.x - characterMainCharacter.transform.position.x;
		characterMainCharacter.animator.FlipX (heroMoveToDir < 0);
		characterMainCharacter.animator.SetAnimation (HGC.UnitState.walk.ToString(), true, 0, true);
		characterMainCharacter.transform.DOMove (targetPos.position, 1.0f)
			.SetEase (Ease.Linear).OnComplete (()=>{
				AnimationComplete(targetPos);
		});
		// The lock drops after 1 s, as the 1 s walk ends.
		Invoke ("DisableCoverOverlay", 1f);
	}

	void DisableCoverOverlay(){
		coverBlockOverlay.gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows the level info half a second later, unless the level-up dialog is still open. In that
	/// case it only sets IsTriggeringNextLevelMenu and drops the lock.
	/// </summary>
	void AnimationComplete(Transform target){
		characterMainCharacter.animator.SetAnimation (HGC.UnitState.idle.ToString(), true, 0);

		characterMainCharacter.GetComponent<BelviriaObjectFollowTargetSimple> ().SetTarget(target.gameObject);
		characterMainCharacter.GetComponent<BelviriaObjectFollowTargetSimple> ().enabled = true;

		// show the animation at the end of the pipeline
		if (!BelviriaMenuResourcesRef.core.IsMenuActive(BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog))
			ShowCurrentLevelInfo(0.5f);
		else {
			this.IsTriggeringNextLevelMenu = true;
			coverBlockOverlay.gameObject.SetActive (false);
		}
	}

	public void ShowCurrentLevelInfo(float delay){
		// Schedules ShowCurrentLevelInfo by name after the given delay.
		Invoke ("ShowCurrentLevelInfo", delay);
	}

	public void ShowCurrentLevelInfo(){
		// Returns at once while a menu event is playing, and leaves the overlay as it is.
		if (BelviriaMenuEvents.core.IsPlaying ())
			return;
		
		coverBlockOverlay.gameObject.SetActive (false);

		BelviriaMapLevelList target = null;
		int mapLn = mapList.Length;
		// The search stops at the first chapter with a matching ID, whether or not the level is
		// found there; with no match nothing is selected.
		for (int i = 0; i < mapLn; i++) {
			if (mapList [i].chapterData.chapterID == BelviriaGameData.currentSelectedChapterData.chapterID) {
				int levelLn = mapList [i].levelList.Length;
				for (int j = 0; j < levelLn; j++) {
					if (mapList [i].levelList [j].levelData.levelID == BelviriaGameData.currentSelectedLevelData.levelID) {
						target = mapList [i].levelList [j];
						break;
					}
				}
				break;
			}
		}

		if (target != null)
			SelectLevel (target);
	}

	/// <summary>
	/// Sets the character's unit data and skin, spawns it, scales its animator to 1.3, puts it at
	/// the stand point and shows each equipment slot whose data is not null.
	/// </summary>
	void InitCharacter(){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaSaveCharacter character = savPlayer.GetCharacterData (savPlayer.usedCharacterID);
		SOUnitData data = SOGameDatabase.core.GetUnitData (savPlayer.usedCharacterID);
		characterMainCharacter.unitData = data;
		characterMainCharacter.SetSkin (savPlayer.usedCharacterID);

		characterMainCharacter.Spawn ();
		characterMainCharacter.animator.transform.localScale = new Vector3 (1.3f, 1.3f, 1.3f);

		Transform target = GetPlayerStandPosition (savPlayer.lastProgressWorld, savPlayer.lastProgressChapter, savPlayer.lastProgressLevel);
		characterMainCharacter.GetComponent<BelviriaObjectFollowTargetSimple> ().SetTarget (target.gameObject);

		characterMainCharacter.RemoveAllDisplayEquipment ();
		int lnEq = character.equipments.Length;
		for (int i = 0; i < lnEq; i++) {
			if (character.equipments [i].data != null) {
				characterMainCharacter.SetEquipment (character.equipments [i].data.item);
			}
		}

		float containerHeight = 368f;
		float heroCalculatedYPos = target.position.y;
		// Maps the stand point's height onto the scroll range: y 181.25 gives (181.25 + 2.75) /
		// 368 = 0.5. Heights below -2.75 clamp to 0 and above 365.25 to 1.
		float verticalNormalPos = (heroCalculatedYPos + 2.75f) / containerHeight;
		verticalNormalPos = Mathf.Clamp01 (verticalNormalPos);
		scrollView.verticalNormalizedPosition = verticalNormalPos;
	}

	/// <summary>
	/// Matches the chapter, then the level within it, and returns that level's playerPosition. It
	/// stops at the first matching chapter and returns null when nothing matches.
	/// </summary>
	Transform GetPlayerStandPosition(string worldID, string chapterID, string levelID){
		Transform target = null;
		for (int i = 0; i < mapList.Length; i++) {
			if (mapList[i].chapterData.chapterID == chapterID) {
				for (int j = 0; j < mapList[i].levelList.Length; j++) {
					if (mapList [i].levelList [j].levelData.levelID == levelID) {
						target = mapList[i].levelList [j].playerPosition;
						break;
					}
				}
				break;
			}
		}
		return target;
	}

	void FadeOutScreen(){
		if(BelviriaSceneCover.core != null)
			BelviriaSceneCover.core.FadeOut (0.5f, null);
	}

	/// <summary>
	/// Yields on the request, then gives it up to 5 more seconds of frames. Not finished, or
	/// finished with an error, counts as a failure.
	/// </summary>
	IEnumerator IELoadExternalLevelXML(string url){
		WWW loader = new WWW (url);
		yield return loader;
		
		float elapsedTime = 0;
		while (!loader.isDone) {
			elapsedTime += Time.deltaTime;
			
			if(elapsedTime >= 5){
				break;
			}
			yield return null;
		}

		if (!loader.isDone || !string.IsNullOrEmpty (loader.error)) {
			Debug.Log("Load Failed");

			BelviriaDialogController.core.RemoveAllDialog ();
		} else {
			Debug.Log("Load Success");
			Debug.Log(loader.text);

			BelviriaDialogController.core.RemoveAllDialog ();

			// On success the parsed XML becomes the level data. World data is then initialised,
			// SetFakeChapterData applied and player data loaded, in that order, before the scene
			// data is bound.
			BelviriaGameData.InitGameLevelData(loader.text);
			BelviriaUserData.GetSelectedPlayerData().InitWorldData();
			BelviriaUserData.GetSelectedPlayerData().SetFakeChapterData();
			BelviriaUserData.GetSelectedPlayerData().LoadPlayerData();

			UpdateChapterData ();
			InitializeParameters ();
		}

	}

	/// <summary>
	/// Binds chapter i of the current world to mapList[i]. Chapters with an empty ID are skipped,
	/// so that entry keeps what it had. The world needs at least mapList.Length chapters, and each
	/// levelList must be at least as long as its chapter's levelData.
	/// </summary>
	public void UpdateChapterData(){
		BelviriaSavePlayer savPlayer = BelviriaUserData.GetSelectedPlayerData ();
		int mapLn = mapList.Length;
		for (int i = 0; i < mapLn; i++) {
			BelviriaWorldData wd = BelviriaGameData.currentSelectedWorldData;
			BelviriaChapterData cd = wd.chapterData [i];
			if (!string.IsNullOrEmpty (cd.chapterID)) {
				BelviriaSavePlayer.ChapterSaveData csd = savPlayer.GetChapterSaveData (wd.worldID, cd.chapterID);

				mapList [i].worldData = wd;
				mapList [i].chapterData = cd;

				int levelLn = cd.levelData.Length;
				for (int j = 0; j < levelLn; j++) {
					mapList [i].levelList [j].SetData (cd.levelData [j]);
				}
			}
		}
	}

	#endregion

	#region delegate events
	/// <summary>
	/// Sets only the chapter and level; the world stays the one already selected. Tutorial04 is
	/// requested before the menu opens.
	/// </summary>
	public void SelectLevel(BelviriaMapLevelList levelList){
		BelviriaGameData.currentSelectedChapterData = levelList.mapList.chapterData;
		BelviriaGameData.currentSelectedLevelData = levelList.levelData;

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
		
		if(mapSelectMenu != null){
			BelviriaMenuEvents.core.ExecuteEvent ("Tutorial04");
			mapSelectMenu.Activate();
			mapSelectMenu.SetData(BelviriaGameData.currentSelectedWorldData, BelviriaGameData.currentSelectedChapterData, BelviriaGameData.currentSelectedLevelData);
		}
	}

	/// <summary>
	/// Stops the map loop and kills every running DOTween tween before loading the battle scene. It
	/// also empties the static list of active menus.
	/// </summary>
	public void MoveToBattleField(){
		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();

		Debug.Log ("Move To Gameplay " + BelviriaGameData.currentSelectedChapterData.chapterID + " - " + BelviriaGameData.currentSelectedLevelData.levelID);
		if (optimizeMapRoutine != null)
			StopCoroutine (optimizeMapRoutine);
		DOTween.KillAll ();
		BelviriaRootController.instance.LoadScene("BattleField2048", 3f);
		BelviriaMenu.activeMenus.Clear();
	}

	/// <summary>
	/// Stops the map loop before loading the Gameplay scene.
	/// </summary>
	public void Deactivate(){
		if(BelviriaResource.core != null)
			BelviriaResource.core.PlayCancelSFX ();
		if (optimizeMapRoutine != null)
			StopCoroutine (optimizeMapRoutine);
		BelviriaRootController.instance.LoadScene("Gameplay", 2f);
	}

	public void BackToVillage(){
		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();

		// Deactivate runs only if the player confirms.
		BelviriaDialogController.core.AddDialog (2, string.Empty, "Back to Village?", 2, Deactivate, null, "Ok", "Cancel");
	}
		
	/// <summary>
	/// Does nothing while the shop is already open or the input lock is up. The tab index comes
	/// from the buttons below: diamonds 0, gold 1, goods 2.
	/// </summary>
	public void OnPremiumShopBtnTriggered(int tabIndex){
		if (BelviriaMenuResourcesRef.core.IsMenuActive (BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop))
			return;

		if (!CanOpenMenu ())
			return;

		GameObject refMenu = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop);
		if (refMenu != null) {
			BelviriaPremiumShopMenu menu = refMenu.GetComponent<BelviriaPremiumShopMenu> ();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPremiumShop;
			menu.Activate (null, tabIndex);
		}

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	public void OnHeroesBtnTriggered(){
		if (!CanOpenMenu ())
			return;

		GameObject refMenu = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes);
		if (refMenu != null) {
			BelviriaHeroesMenu menu = refMenu.GetComponent<BelviriaHeroesMenu> ();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuHeroes;
			menu.Activate (null,string.Empty);
		}

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	public void OnPlayerProfileBtnTriggered(){
		if (!CanOpenMenu ())
			return;

		GameObject refMenu = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile);
		if (refMenu != null) {
			BelviriaPlayerProfileMenu menu = refMenu.GetComponent<BelviriaPlayerProfileMenu> ();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_MenuPlayerProfile;
			menu.Activate (null);
		}

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	public void OnBagBtnTriggered(){
		if (!CanOpenMenu ())
			return;

		GameObject refMenu = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_Inventory);
		if (refMenu != null) {
			BelviriaInventoryMenu menu = refMenu.GetComponent<BelviriaInventoryMenu> ();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_Inventory;
			menu.Activate (null, HGC.ItemCategory.All, HGC.ItemSubCategory.All);
		}

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	public void LevelUp(int level){
		if (!CanOpenMenu ())
			return;

		// Indexed at level - 1, so level must lie between 1 and the upgradeData count.
		BelviriaVillageUpgradeData upgradeData = SOGameDatabase.core.villageData.upgradeData [ level -1 ];
		
		GameObject refMenu = BelviriaMenuResourcesRef.core.ActivateMenu (BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog);
		if (refMenu != null) {
			BelviriaLevelUpMenu menu = refMenu.GetComponent<BelviriaLevelUpMenu> ();
			menu.IsLoadFromResource = true;
			menu.resourceMenuName = BelviriaMenuResourcesRef.MenuName.Canvas_LevelUpDialog;
			menu.Activate (level);
		}

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	/// <summary>
	/// The select sound is requested here and again inside OnPremiumShopBtnTriggered when the shop
	/// opens.
	/// </summary>
	public void OnMoreGoldBtnTriggered(){
		if (!CanOpenMenu ())
			return;

		OnPremiumShopBtnTriggered (1);

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	public void OnMoreDiamondBtnTriggered(){
		if (!CanOpenMenu ())
			return;

		OnPremiumShopBtnTriggered (0);

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	public void OnMoreGoodsBtnTriggered(){
		if (!CanOpenMenu ())
			return;

		OnPremiumShopBtnTriggered (2);

		if(BelviriaResource.core != null)
			BelviriaResource.core.PlaySelectSFX ();
	}

	/// <summary>
	/// The menu buttons check this first; it returns false while coverBlockOverlay is active.
	/// </summary>
	bool CanOpenMenu(){
		return !coverBlockOverlay.gameObject.activeSelf;
	}
	#endregion
}
