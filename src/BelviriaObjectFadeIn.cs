/*
 * Fades a widget's alpha from 0 to 1 over fadeInDelay seconds, starting preDelay seconds after
 * each enable. It can then destroy the object or hide it. OnEnable sets the starting alpha and
 * timers, and Update advances them.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class BelviriaObjectFadeIn : BelviriaObject {
	
	private float preElapsed;
	private float fadeInElapsed;
	[HideInInspector] public bool IsDelaying;
	private SpawnPool gamePool;

	public bool deactivateAfterFinish = false;
	public bool destroyAfterFinish = false;
	public float preDelay = 3f;
	public float fadeInDelay = 1f;

	public void OnEnable () {
		InitializeWidget ();
		Color finalColor = widget.color;
		finalColor.a = 0f;
		widget.color = finalColor;
		preElapsed = 0f;
		// Setting fadeInElapsed to fadeInDelay keeps the fade branch idle until the delay ends and
		// resets it to zero.
		if(preDelay > 0f) {
			fadeInElapsed = fadeInDelay;
			IsDelaying = true;
		}
		else {
			fadeInElapsed = 0f;
			IsDelaying = false;
		}
	}
	
	// Update is called once per frame
	void Update () {

		// doing pre delay
		if (IsDelaying && preElapsed < preDelay) {
			preElapsed += Time.deltaTime;
			if(preElapsed >= preDelay) {
				IsDelaying = false;
				fadeInElapsed = 0f;
			}
		}
		
		// doing fade in
		if (fadeInElapsed < fadeInDelay) {
			fadeInElapsed += Time.deltaTime;
			// With fadeInDelay 1 and 0.25 s elapsed, alpha is 0.25.
			float alpha = fadeInElapsed / fadeInDelay;

			// fade in finish
			if(fadeInElapsed >= fadeInDelay) {
				alpha = 1f;
				// Destroy wins over deactivation; the final alpha below is still written this
				// frame.
				if(destroyAfterFinish) Destroy(gameObject);
				else if(deactivateAfterFinish) {
					if(gamePool == null) gamePool = PoolManager.Pools ["Game"];
					if(gamePool.IsSpawned(this.transform))
						gamePool.Despawn(this.transform);
					else
						gameObject.SetActive(false);
				}
			}
			
			// assign final color
			Color finalColor = widget.color;
			finalColor.a = alpha;
			widget.color = finalColor;
		}
	}
}
