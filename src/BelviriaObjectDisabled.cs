/*
 * From each enable it counts showDelay seconds and then hides the object. If the "Game" pool
 * spawned it, it is despawned; otherwise it is deactivated, or destroyed when onlyDeactivate is
 * false.
 */
using UnityEngine;
using PathologicalGames;

public class BelviriaObjectDisabled : BelviriaObject {
	
	private float showElapsed;
	[HideInInspector] public bool IsShowing;
	private SpawnPool gamePool;

	public bool onlyDeactivate = true;
	public float showDelay = 3f;

	public void OnEnable () {
		showElapsed = 0f;
		IsShowing = true;
	}

	public void Deactivate() {
		IsShowing = false;

		if (onlyDeactivate) {
			// The pool is looked up on first use and then cached.
			if(gamePool == null) gamePool = PoolManager.Pools ["Game"];
			if(gamePool.IsSpawned(this.transform))
				gamePool.Despawn(this.transform);
			else
				gameObject.SetActive(false);
		}
		else Destroy(gameObject);
	}

	// Update is called once per frame
	void Update () {
		// Deactivate clears IsShowing, so the timer fires only once per enable.
		if (IsShowing && showElapsed < showDelay) {
			showElapsed += Time.deltaTime;
			if(showElapsed >= showDelay) Deactivate();
		}
	}
}
