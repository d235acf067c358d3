/*
 * Sends a batch of sprites from start points to UI targets. AddItem queues entries, and Spawn
 * walks the queue in a coroutine that takes one pooled item every spawnDelay seconds. Each item's
 * effect calls AnimFinish when it arrives, and AnimFinish returns the item to the pool, pops the
 * target's scale and spawns a finish particle at the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;

public class BelviriaObjectToUISpawner : MonoBehaviour {

	public class SpawnerItem {
		public Sprite itemSprite;
		public Transform start;
		public Transform target;
		public Transform targetMaxBound;
	}

	public List<SpawnerItem> spawnerItems = new List<SpawnerItem>();

	public float spawnDelay = 0.2f;
	public string poolName = "UI";

	private WaitForSeconds ieDelay;

	private SpawnPool objectPool;

	public float forceZPos = -1f;

	public void Start() {
		// The wait object is built once here, so changing spawnDelay after Start does not change
		// the spacing.
		ieDelay = new WaitForSeconds(spawnDelay);
		objectPool = PoolManager.Pools["UI"];
	}

	public void Clear() {
		spawnerItems.Clear();
	}

	public void AddItem(Sprite itemSprite, Transform start, Transform target, Transform targetMaxBound = null) {
		SpawnerItem spawnerItem = new SpawnerItem();
		spawnerItem.itemSprite = itemSprite;
		spawnerItem.start = start;
		spawnerItem.target = target;
		spawnerItem.targetMaxBound = targetMaxBound;
		spawnerItems.Add(spawnerItem);
	}

	public void Spawn() {
		StartCoroutine(IESpawnObjects());
	}

	IEnumerator IESpawnObjects() {
		int counter = 0;
		// The count is read once, and the list is cleared after the last item, so entries added
		// while a batch runs are dropped without being spawned.
		int objectLn = spawnerItems.Count;

		do {
			
			BelviriaObjectToUISpawnerItem _newObject = objectPool.Spawn(BelviriaGameResource.core.spawnerItemRoot.transform).GetComponent<BelviriaObjectToUISpawnerItem>();
			_newObject.item.sprite = spawnerItems[counter].itemSprite;

			BelviriaSoulStrikeEffect sEffect = _newObject.GetComponent<BelviriaSoulStrikeEffect>();

			Vector3 pos = spawnerItems[counter].start.position;
			// -1 means keep the start point's z; any other value replaces it.
			if (forceZPos != -1f) {
			    pos.z = forceZPos;
			}
			sEffect.transform.position = pos;
			sEffect.SetPositions(5f, -0.9f, spawnerItems[counter].target, spawnerItems[counter].targetMaxBound);
			sEffect.Animate(1.2f, 0f, AnimFinish);


			// One item per wait: with 3 items and 0.2 s spacing, the last item leaves 0.4 s after
			// the first.
			yield return ieDelay;
			counter += 1;

		} while (counter < objectLn);

		Clear();
	}

	public void AnimFinish(Transform objectTF, Transform targetTF) {
		// The IsSpawned check keeps the pool from despawning an item it no longer counts as
		// spawned.
		if (objectPool.IsSpawned(objectTF)) {
			objectPool.Despawn(objectTF);
		}

		AnimateTarget(targetTF);

		Transform finishParticle = objectPool.Spawn(BelviriaGameResource.core.objectToUIFinishParticle);
		finishParticle.position = targetTF.position;

	}

	private void AnimateTarget(Transform target) {
		// Killing the target's tweens first lets a repeated arrival restart the pop from the
		// current scale: up to 1.2 over 0.25 s, then back to 1 with a bounce over 0.5 s.
		DOTween.Kill(target);
		target.transform.DOScale(1.2f, 0.25f).OnComplete(delegate() {
			AnimateToNormal(target);
		});
	}

	private void AnimateToNormal(Transform target) {
		target.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
	}
}
