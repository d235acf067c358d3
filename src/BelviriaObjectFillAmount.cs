/*
 * Animates this Image's fillAmount from 0 to 1 over animDelay seconds, starting preDelay seconds
 * after each enable. It uses the same idle-timer scheme as the fade effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaObjectFillAmount : BelviriaObject {
	
	private float preElapsed;
	private float animElapsed;
	[HideInInspector] public bool IsDelaying;
	private Image image;

	public float preDelay = 3f;
	public float animDelay = 1f;

	public void OnEnable () {
		if (image == null)
			image = GetComponent<Image> ();
		image.fillAmount = 0f;
		preElapsed = 0f;
		if(preDelay > 0f) {
			// While animElapsed equals animDelay, no fill happens until the delay resets it to
			// zero.
			animElapsed = animDelay;
			IsDelaying = true;
		}
		else {
			animElapsed = 0f;
			IsDelaying = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (IsDelaying && preElapsed < preDelay) {
			preElapsed += Time.deltaTime;
			if(preElapsed >= preDelay) {
				IsDelaying = false;
				animElapsed = 0f;
			}
		}
		
		// doing anim
		if (animElapsed < animDelay) {
			animElapsed += Time.deltaTime;
			float valFiller = animElapsed / animDelay;
			if(animElapsed >= animDelay) {
				// Clamps here, so the last frame's overshoot never goes past a full fill.
				valFiller = 1f;
			}
			
			image.fillAmount = valFiller;
		}
	}

}
