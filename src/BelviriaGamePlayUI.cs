/*
 * Runs the in-game HUD: it shows moves left, the mission objective count and an animated score,
 * and it places pooled objects in the mission slot and in the next-tile preview slot. Both slot
 * setters fetch the "Battle" spawn pool lazily and then despawn the object they replace.
 * AnimateToMissionParent flies a tile to the mission slot and then runs a callback once.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using PathologicalGames;

public class BelviriaGamePlayUI : MonoBehaviour {
  public TextMeshProUGUI moveLeftText;
  public TextMeshProUGUI missionObjectiveCountText;
  public TextMeshProUGUI scoreText;

  public Transform missionObjectParent;
  public Transform nextObjectParent;
  public Transform currentMissionObject;
  private Transform currentNextObject;

  private SpawnPool battlePool;
  private System.Action animToMissionParentCallback;
  private float curScoreValue;

  /// <summary>
  /// Looks up the pool only on first use, so each caller must run this before touching battlePool.
  /// </summary>
  private void InitPool() {
    if(battlePool == null) {
      battlePool = PoolManager.Pools["Battle"];
    }
  }

  public void UpdateMoveText(int move) {
    // Negative counts show as 0.
    if(move < 0) {
      move = 0;
    }
    moveLeftText.text = move.ToString();
  }

  public void SetMissionObject(Transform _obj, int count) {
    InitPool();

    if(currentMissionObject != null) {
      // Only an object that the pool still reports as spawned is despawned; any other object is
      // left where it is.
      if(battlePool.IsSpawned(currentMissionObject)) {
        battlePool.Despawn(currentMissionObject);
      }
    } 

    currentMissionObject = _obj;
    currentMissionObject.position = missionObjectParent.position;
    // Starts at zero scale so the new object grows to 0.8 over 0.3 seconds.
    currentMissionObject.localScale = Vector3.zero;
    currentMissionObject.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f);
    UpdateObjectivesRemaining(count);
  }    

  public void SetScore(int score) {
    // Tweens from the value currently shown, which every step writes back, so a call made
    // mid-tween continues from there. For example, going from 100 to 500 counts up over 1 second.
    DOVirtual.Float(curScoreValue, score, 1f, delegate(float value) {
      curScoreValue = value;
      scoreText.text = Mathf.RoundToInt(value).ToString();
      scoreText.ConvertToMoneyFormat();
    }).SetEase(Ease.OutQuint);
  }

  public void UpdateObjectivesRemaining(int count) {
    if(count < 0) count = 0;
    missionObjectiveCountText.text = "x" + count;
  }

  public void SetNextTileObject(Belviria2048Tile tile) {
    InitPool();

    if(currentNextObject != null) {
      if(battlePool.IsSpawned(currentNextObject)) {
        battlePool.Despawn(currentNextObject);
      }
    } 
    currentNextObject = tile.transform;
    currentNextObject.position = nextObjectParent.position;
    currentNextObject.localScale = Vector3.zero;
    currentNextObject.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f);
  }

  public void AnimateToMissionParent(Transform tileTransform, System.Action animCallback = null) {
    // There is a single callback slot, so a second call made before the first move ends replaces
    // the pending callback.
    animToMissionParentCallback = animCallback;
    float delayTime = 1.5f;
    Vector3 targetScale = new Vector3(1.15f, 1.15f, 1.15f);

    Vector3 newPos = missionObjectParent.position;

    // Stops tweens on this transform, such as the grow-in scale, so they don't fight the new move
    // and scale.
    DOTween.Kill(tileTransform);
    tileTransform.DOMove(newPos, delayTime).SetEase(Ease.InCirc).OnComplete(AnimationMissionParentFinish);
    // Two yoyo loops of 0.75 seconds grow the tile to 1.15 and back within the 1.5 second move.
    tileTransform.DOScale(targetScale, delayTime * 0.5f).SetLoops(2, LoopType.Yoyo);
  }

  void AnimationMissionParentFinish() {
    if(animToMissionParentCallback != null) {
      animToMissionParentCallback();
      // Cleared after running so the callback fires only once.
      animToMissionParentCallback = null;
    }
  }
}
