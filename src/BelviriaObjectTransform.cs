/*
 * Moves, scales and rotates this object from start values to target values over animTime seconds,
 * after an optional delay, driven from Update. SetPosition, SetScale and SetAngle store the
 * endpoints and switch each channel on. Animate sets the timing and an optional callback and
 * starts the run. On the last frame every active channel snaps to its target, the channels switch
 * off and the callback fires once, so each run needs its channels set again.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class BelviriaObjectTransform : BelviriaObject {
	public float animDelay = 3f;
	public float animTime = 1f;
	private float delayElapsed;
	private float animElapsed;

	[HideInInspector]
	public bool IsAnimating;

	public bool animatePosition;
	public bool animateScale;
	public bool animateAngle;

	private Vector3 startPosition;
	private Vector3 startScale;
	private Vector3 startAngle;

	private Vector3 targetPosition;
	private Vector3 targetScale;
	private Vector3 targetAngle;
	private Action finishCallback;

	void Update() {
		// This phase also runs without Animate: with the default animDelay of 3, animating starts
		// 3 seconds after the first Update.
		if (delayElapsed < animDelay) {
			delayElapsed += Time.deltaTime;

			if (delayElapsed >= animDelay) {
				IsAnimating = true;
				animElapsed = 0f;
			}
		}

		if (IsAnimating && animElapsed < animTime) {
			animElapsed += Time.deltaTime;

			// normalized can pass 1 on the last frame; Lerp clamps it, and the snap below uses the
			// exact targets anyway.
			float normalized = animElapsed / animTime;

			// These locals shadow the target fields of the same names; the this. prefix below
			// reads the stored endpoints.
			Vector3 targetPos = Vector3.zero;
			Vector3 targetScale = Vector3.zero;
			Vector3 targetAngle = Vector3.zero;

			// Position is in world space, scale is local, and angles are world Euler angles.
			if (animatePosition) {
				targetPos = Vector3.Lerp(this.startPosition, this.targetPosition, normalized);
			}

			if (animateScale) {
				targetScale = Vector3.Lerp(this.startScale, this.targetScale, normalized);
			}

			if (animateAngle) {
				// LerpAngle goes the shorter way round, so 350 to 10 degrees passes through 0
				// rather than 180.
				targetAngle.x = Mathf.LerpAngle(this.startAngle.x, this.targetAngle.x, normalized);
				targetAngle.y = Mathf.LerpAngle(this.startAngle.y, this.targetAngle.y, normalized);
				targetAngle.z = Mathf.LerpAngle(this.startAngle.z, this.targetAngle.z, normalized);
			}

			if (animElapsed >= animTime) {
				IsAnimating = false;

                if (animatePosition) {
                    targetPos = this.targetPosition;
                }

                if (animateScale) {
                    targetScale = this.targetScale;
                }

                if (animateAngle) {
                    targetAngle = this.targetAngle;
                }

			}

			// Flags are checked before they are cleared below, so the final values are applied too.
			if (animatePosition)
				this.transform.position = targetPos;
			
			if (animateScale)
				this.transform.localScale = targetScale;
			
			if (animateAngle)
				this.transform.eulerAngles = targetAngle;

			if (animElapsed >= animTime) {
                animatePosition = false;
                animateScale = false;
                animateAngle = false;
				if (finishCallback != null) 
				{
					// The callback runs after the final values are applied this frame.
					Action callback = finishCallback;
					// Clearing the field before the call lets the callback call Animate with a new
					// callback without that callback being wiped here.
					finishCallback = null;
					callback.Invoke();
				}
			}

		}
	}

	public void SetPosition(Vector3 start, Vector3 target) {
		this.animatePosition = true;
		this.startPosition = start;
		this.targetPosition = target;
	}

	public void SetScale(Vector3 start, Vector3 target) {
		this.animateScale = true;
		this.startScale = start;
		this.targetScale = target;
	}

	public void SetAngle(Vector3 start, Vector3 target) {
		this.animateAngle = true;
		this.startAngle = start;
		this.targetAngle = target;
	}

	public void Animate(float time, float delay = 0f, Action finishCallback = null) {
		animTime = time;
		animDelay = delay;
		delayElapsed = 0f;
		animElapsed = 0f;

		// With a delay, animating is held off by setting animElapsed to animTime; the delay phase
		// in Update releases it by setting animElapsed back to 0.
		if (animDelay > 0f) {
			animElapsed = animTime;
			IsAnimating = false;
		} else {
			// Without a delay, the delay phase is marked as done (0 of 0 elapsed), so Update
			// starts interpolating on the next frame.
			delayElapsed = animDelay;
			IsAnimating = true;
		}

		this.finishCallback = finishCallback;
	}
}
