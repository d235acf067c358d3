/*
 * Jitters this object's local position around its Awake position for shakeDuration seconds,
 * picking a new random offset of up to shakePower every shakeDelay seconds. Play resets both
 * timers and the position and sets IsShaking. Update does the work and returns the object to its
 * start when time runs out, restarting at once if repeatLoop is set. playOnAwake starts a shake
 * from Awake.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaObjectShake : BelviriaObject 
{
	public ShakeDirection shakeDirection;
	private float shakeDurationElapsed;
	private float shakeDelayElapsed;
	public float shakePower = 0.03f;
	public float shakeDuration = 1f;
	public float shakeDelay = 0.04f;

	public bool ignoreZ = true;
	public bool playOnAwake;
	public bool repeatLoop;

	[HideInInspector]
	public bool IsShaking;

	private Vector3 startPosition;
	private Vector3 shakePosition;

	public enum ShakeDirection {
		SHAKE_XY = 0,
		SHAKE_X = 1,
		SHAKE_Y = 2
	}

	void Awake() 
	{
		startPosition = transform.localPosition;

		// With ignoreZ the recorded z becomes 0, and the whole position is written back every
		// frame, so the object's local z is held at 0 while it shakes.
		if (ignoreZ) 
			startPosition.z = 0f;

		shakePosition = startPosition;

		if (playOnAwake) 
			Play();
	}

	public void Play() 
	{
		shakeDelayElapsed = 0f;
		shakeDurationElapsed = 0f;

		transform.localPosition = startPosition;
		shakePosition = startPosition;

		IsShaking = true;
	}

	void Update () 
	{
		if (IsShaking && shakeDurationElapsed < shakeDuration) 
		{	
			shakeDurationElapsed += Time.deltaTime;
		
			// The delay timer goes back to 0 after each pick, so with shakeDelay 0.04 and a 1
			// second duration about 25 positions are chosen; between picks the last one is applied
			// again each frame.
			if (shakeDelayElapsed <= shakeDelay) 
			{
				shakeDelayElapsed += Time.deltaTime;

				if (shakeDelayElapsed >= shakeDelay) 
				{
					shakeDelayElapsed = 0f;

					float newX = startPosition.x;
					float newY = startPosition.y;

					// A single-axis shake keeps the other axis at its start value.
					if (shakeDirection == ShakeDirection.SHAKE_X) 
					{
						newX = startPosition.x + Random.Range (-shakePower, shakePower);
					} else if (shakeDirection == ShakeDirection.SHAKE_Y) 
					{
						newY = startPosition.y + Random.Range(-shakePower, shakePower);
					} else 
					{
						newX = startPosition.x + Random.Range (-shakePower, shakePower);
						newY = startPosition.y + Random.Range(-shakePower, shakePower);
					}

					shakePosition.x = newX;
					shakePosition.y = newY;
				}
			}

			// When time runs out the stored position returns to the start, so the write below puts
			// the object back where it began.
			if (shakeDurationElapsed >= shakeDuration) 
			{
				IsShaking = false;
				shakePosition.x = startPosition.x;
				shakePosition.y = startPosition.y;

				if (repeatLoop) 
					Play();
			}

			transform.localPosition = shakePosition;
		}
	}
}
