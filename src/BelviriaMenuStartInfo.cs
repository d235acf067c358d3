/*
 * Mission intro dialog. SetMissionObject must be called before the idle phase: it makes the given
 * object follow missionObjectParent, scales it in, and writes the objective text and count.
 * Activate hides the gameplay UI's mission icon and count, places the panel off-screen to the
 * left, and slides it in after 0.5 s. After a pause the mission object flies to
 * missionObjectUITarget and is despawned with an effect, and the gameplay mission icon reappears.
 * The panel then slides out to the right, the callback runs, and the dialog deactivates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;

public class BelviriaMenuStartInfo : BelviriaCustomDialog

{
	/// <summary>
	/// Pooled object passed to SetMissionObject; IEIdle despawns it back to the Battle pool.
	/// </summary>
	Transform currentMissionObject;

	public Transform missionObjectParent;
	public TMPro.TextMeshProUGUI missionObjectiveCountText;
	public TMPro.TextMeshProUGUI missionDescription;
	public CanvasGroup canvasGroup;
	[Space]
	public Transform midPanel;

	public Action finishCallback;

	SpawnPool battlePool;

	[Header("Effects")]
	public Transform missionObjectUITarget;
	public AudioClip missionTileLaunchSfx;
	public AudioClip missionTileLaunchFinishSfx;
	public Transform tileCombineEffect;

	public void Activate (Action callback)
	{
		gameObject.SetActive (true);
		battlePool = PoolManager.Pools ["Battle"];
		finishCallback = callback;

		canvasGroup.alpha = 0f;
		// Starts 650 units left of centre; Animate slides it to zero, and IEIdle later slides it
		// to 650 on the right.
		midPanel.localPosition = new Vector3 (-650f, 0f, 0f);

		Belviria2048Manager.core.gameplayUI.currentMissionObject.gameObject.SetActive (false);
		Belviria2048Manager.core.gameplayUI.missionObjectiveCountText.gameObject.SetActive (false);

		// Invoked by method name, so the string must match the Animate method.
		Invoke ("Animate", 0.5f);
	}

	void Animate ()
	{
		canvasGroup.DOFade (1f, 0.3f);
		midPanel.DOLocalMove (Vector3.zero, 0.6f).SetEase (Ease.OutBack).OnComplete (Idle);

	}
	
	public void Idle ()
	{
		StartCoroutine (IEIdle ());
	}

	IEnumerator IEIdle ()
	{
		// Timeline after the panel arrives: a 1.5 s wait, then 1 s of flight before the despawn,
		// then a 1 s hold, then a 0.6 s exit.
		yield return new WaitForSeconds (1.5f);

		// Removing the follower releases the object from missionObjectParent so the move tween
		// controls it.
		Destroy (currentMissionObject.GetComponent<BelviriaObjectFollowTargetSimple> ());
		BelviriaResource.core.PlaySE (missionTileLaunchSfx);
		currentMissionObject.localScale = Vector3.one;
		Vector3 targetPos = missionObjectUITarget.position;
		// Keeps the object's own z, so only x and y move toward the target.
		targetPos.z = currentMissionObject.position.z;
		currentMissionObject.DOMove (targetPos, 1.2f).SetEase (Ease.InOutQuad);
		// Two yoyo loops of 0.6 s each grow the object to 1.5 and shrink it back to 1.
		currentMissionObject.DOScale (new Vector3 (1.5f, 1.5f, 1.5f), 0.6f).SetLoops (2, LoopType.Yoyo);
		missionObjectiveCountText.gameObject.SetActive (false);

		yield return new WaitForSeconds (1f);

		// Set back to the Default layer before returning to the pool, undoing the UI layer applied
		// in SetMissionObject.
		currentMissionObject.gameObject.SetLayerRecursively (LayerMask.NameToLayer ("Default"));
		PoolManager.Pools ["Battle"].Despawn(currentMissionObject);
		BelviriaResource.core.PlaySE (missionTileLaunchFinishSfx);

		Transform vfx = battlePool.Spawn(tileCombineEffect);
		vfx.position = missionObjectUITarget.position;

		Belviria2048Manager.core.gameplayUI.currentMissionObject.gameObject.SetActive (true);
		Belviria2048Manager.core.gameplayUI.missionObjectiveCountText.gameObject.SetActive (true);

		yield return new WaitForSeconds (1f);

		canvasGroup.DOFade (0f, 0.6f);
		midPanel.DOLocalMove (new Vector3 (650f, 0f, 0f), 0.6f).SetEase (Ease.InBack).OnComplete (Finish);
	}

	

	void Finish ()
	{
		// The callback runs before Deactivate.
		if (finishCallback != null)
			finishCallback ();

		Deactivate ();
	}

	public void SetMissionObject(Transform _obj, int count, HGC.GoalType goalType, HGC.LevelObstacle obstacleType = HGC.LevelObstacle.None)
	{
		currentMissionObject = _obj;

		// Moved to the UI layer while it is shown on the dialog.
		currentMissionObject.gameObject.SetLayerRecursively (LayerMask.NameToLayer ("UI"));

		BelviriaObjectFollowTargetSimple objFollower = currentMissionObject.GetOrAddComponent<BelviriaObjectFollowTargetSimple>();
		objFollower.SetTarget (missionObjectParent.gameObject);

		// Starts at zero scale and grows to 0.8 over 0.3 s.
		currentMissionObject.localScale = Vector3.zero;
		currentMissionObject.DOScale (new Vector3 (0.8f, 0.8f, 0.8f), 0.3f);

		// Example: CollectTiles with a tile whose TileValue is 64 and a count of 3 reads "Collect
		// 64-Tile 3 time(s)". A goal type with no matching branch leaves the previous text.
		if (goalType == HGC.GoalType.CollectTiles) {
			// CollectSomeTiles and GatherResource need _obj to carry a Belviria2048Tile component.
			missionDescription.text = "Collect " + _obj.GetComponent<Belviria2048Tile> ().TileValue + "-Tile " + count + " time(s)";
		} else if (goalType == HGC.GoalType.CollectDiamonds) {
			missionDescription.text = "Collect Any Diamond Tiles " + count + " time(s)";
		} else if (goalType == HGC.GoalType.GatherResource) {
			missionDescription.text = "Gather Resource " + _obj.GetComponent<Belviria2048Tile> ().TileValue + " " + count + " time(s)";
		} else if (goalType == HGC.GoalType.DefeatBoss) {
			missionDescription.text = "Defeat the Boss!";
		} else if (goalType == HGC.GoalType.Obstacles) {
			// Uses the obstacle enum's name as the displayed word.
			missionDescription.text = "Destroy " + obstacleType.ToString () + " " + count + " time(s)";
		}

		UpdateObjectivesRemaining (count);
	}

	public void UpdateObjectivesRemaining (int count)
	{
		// Negative counts are shown as x0.
		if (count < 0)
			count = 0;

		missionObjectiveCountText.text = "x" + count;
	}
}
