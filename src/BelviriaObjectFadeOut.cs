/*
 * Shows a widget at full alpha for showDelay seconds after each enable, then fades it to zero over
 * fadeOutDelay seconds. After that it despawns, deactivates or destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class BelviriaObjectFadeOut : BelviriaObject {
	
	private float showElapsed;
	private float fadeOutElapsed;
	[HideInInspector] public bool IsShowing;
	private SpawnPool gamePool;

	public bool onlyDeactivate = true;
	public float showDelay = 3f;
	public float fadeOutDelay = 1f;

	public void OnEnable () {
		InitializeWidget ();
		Color finalColor = widget.color;
		finalColor.a = 1f;
		widget.color = finalColor;
		showElapsed = 0f;
		// Starting fadeOutElapsed at fadeOutDelay holds the fade idle until the show timer resets
		// it.
		fadeOutElapsed = fadeOutDelay;
		IsShowing = true;
	}

	// Update is called once per frame
	void Update () {

		// While the game is paused, neither timer advances.
		if (BelviriaGameState.gamePaused) {
			return;
		}

		// doing pre delay
		if (IsShowing && showElapsed < showDelay) {
			showElapsed += Time.deltaTime;
			if(showElapsed >= showDelay) {
				IsShowing = false;
				fadeOutElapsed = 0f;
			}
		}
		
		// doing fade out
		if (fadeOutElapsed < fadeOutDelay) {
			fadeOutElapsed += Time.deltaTime;
			// With fadeOutDelay 1 and 0.4 s elapsed, alpha is 0.6.
			float alpha = 1f - fadeOutElapsed / fadeOutDelay;
		
			// fade out finish
			if(fadeOutElapsed >= fadeOutDelay) {
				alpha = 0f;
				if(onlyDeactivate) {
					if(gamePool == null) gamePool = PoolManager.Pools ["Game"];
					// Pooled instances go back to the pool; any other object is only deactivated.
					if(gamePool.IsSpawned(this.transform))
						gamePool.Despawn(this.transform);
					else
						gameObject.SetActive(false);
				}
				else Destroy(gameObject);
			}
			
			// assign final color
			Color finalColor = widget.color;
			finalColor.a = alpha;
			widget.color = finalColor;
		}
	}
}
