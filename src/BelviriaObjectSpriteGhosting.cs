/*
 * Every animDelay seconds, spawns ghostObject from the pool named by poolName and places it at the
 * target's position and rotation.
 */
using UnityEngine;
using PathologicalGames;

public class BelviriaObjectSpriteGhosting : MonoBehaviour {
	public Transform target;
	public Transform ghostObject;
	private SpawnPool gamePool;

	public float animDelay = 0.2f;
	public string poolName = "Battle";
	private float elapsed;

	void Awake() {
		// The pool is looked up once here, so poolName must be set before Awake.
		gamePool = PoolManager.Pools[poolName];
	}

	void LateUpdate() {
		elapsed += Time.deltaTime;

		if (elapsed >= animDelay) {
			elapsed = 0f;

			Transform newObject = gamePool.Spawn(ghostObject);
			newObject.transform.position = target.position;
			newObject.eulerAngles = target.eulerAngles;
		}
	}
}
