/*
 * Shakes a target transform around the local position it had at Awake, for shakeDelay seconds
 * after each call to Shake. With useDampingShake, a coroutine moves the target to a random offset
 * every frame and fades that offset out over the second half. Otherwise LateUpdate moves it every
 * shakeInDelay seconds to plus or minus a magnitude on each axis, choosing the sign with Unity's
 * random generator or a seeded System.Random. Both paths share shakeElapsed and put the target
 * back at its original position when time runs out.
 */
using System.Collections;
using UnityEngine;

public class BelviriaObjectShakeAdvance : MonoBehaviour {
	private bool isShaking;
	private float shakeElapsed;
	private Vector3 originalTargetPos;

	public bool useDampingShake;
	public bool usePerlinShake;

	public float shakeDelay = 0.4f;
	public float magnitude = 0.1f;

    private float curMagnitude;

    public bool useSeed;
    public bool verticalOnly;
    public bool horizontalOnly;

    public Transform target;
	public float shakeInDelay = 0.03f;
	private float shakeInElapsed;
	public int seed = 50;
    private System.Random pseudoRandom;

    void Awake () {
		// target must be assigned before Awake; the local position read here is the rest point
		// that every shake returns to.
		originalTargetPos = target.localPosition;
	}

	[ContextMenu("Shake !")]
	public void EditorShake() {
		Shake();
    }

    public void Shake(bool verticalOnly = false, bool horizontalOnly = false) {
        isShaking = true;
		shakeElapsed = 0f;
		// Starting the step timer at its limit makes the first step happen on the first LateUpdate
		// instead of after shakeInDelay seconds.
		shakeInElapsed = shakeInDelay;
        // The arguments replace the inspector values of the axis flags, so EditorShake, which
        // passes no arguments, always shakes both axes.
        this.verticalOnly = verticalOnly;
        this.horizontalOnly = horizontalOnly;

        curMagnitude = magnitude;

        if (useDampingShake) {
            StartCoroutine(DampingShake());
        }

        if (useSeed) {
            // A new generator with the same seed makes every shake repeat the same sequence of
            // directions.
            pseudoRandom = new System.Random(seed);
        }
    }

    void LateUpdate () 
    {
        if (isShaking && !useDampingShake) {
			Vector3 pos = originalTargetPos;

			if (shakeElapsed < shakeDelay)
            {
				shakeElapsed += Time.deltaTime;

				if (shakeInElapsed <= shakeInDelay) 
                {
					shakeInElapsed += Time.deltaTime;

					if (shakeInElapsed >= shakeInDelay) 
                    {
						shakeInElapsed = 0f;

                        // normalized runs from near 0 to 1 over the shake. The Perlin branch
                        // passes 2 - 2 * normalized, which falls from 2 to 0, and the plain branch
                        // uses normalized for decay.
                        float normalized = shakeElapsed / shakeDelay;

						if (usePerlinShake) {
							Vector2 perlinVec = SmoothRandom.GetVector2(2f - normalized * 2f);

                            float randomSeedX = 0f;
                            float randomSeedY = 0f;

                            if (!useSeed) {
							    randomSeedX = Random.Range(0, 101);
							    randomSeedY = Random.Range(0, 101);
                            } else {
                                randomSeedX = pseudoRandom.Next(0, 101);
                                randomSeedY = pseudoRandom.Next(0, 101);
                            }

                            // Unlike the plain branch, this branch leaves curMagnitude at its
                            // starting value for every step.
                            if (!verticalOnly) {
								pos.x = originalTargetPos.x + ((perlinVec.x * randomSeedX > 50f) ? curMagnitude : -curMagnitude);
							}

                            if (!horizontalOnly) {
							    pos.y = originalTargetPos.y + ((perlinVec.y * randomSeedY > 50f) ? curMagnitude : -curMagnitude);
                            }

							target.localPosition = pos;
						} else {
							
							float randomSeedX = 0f;
							float randomSeedY = 0f;

							if (!useSeed) {
								randomSeedX = Random.Range(0, 101);
								randomSeedY = Random.Range(0, 101);
							} else {
								randomSeedX = pseudoRandom.Next(0, 101);
								randomSeedY = pseudoRandom.Next(0, 101);
							}

                            if (!verticalOnly) {
								// Each axis lands at exactly plus or minus curMagnitude. Integer
								// draws run from 0 to 100, so 50 of the 101 values (51 to 100)
								// pick the positive side.
								pos.x = originalTargetPos.x + ((randomSeedX > 50f) ? curMagnitude : -curMagnitude);
                            }

                            if (!horizontalOnly) {
                                pos.y = originalTargetPos.y + ((randomSeedY > 50f) ? curMagnitude : -curMagnitude);
                            }

							// The reduced size applies from the next step: with magnitude 0.1 and
							// normalized 0.5, the following step moves 0.05.
							curMagnitude = magnitude * (1f - normalized);

                            target.localPosition = pos;
						}
					}
				}

				if (shakeElapsed >= shakeDelay)
                {
					// Between steps the target stays at its last offset; only the end of the shake
					// puts it back.
					isShaking = false;
                    target.localPosition = originalTargetPos;
				}
			}
		}    
	}

	 /// <summary>
	 /// Runs one step per frame and advances shakeElapsed itself, because LateUpdate skips its work
	 /// while useDampingShake is set.
	 /// </summary>
	 IEnumerator DampingShake() {
		while (shakeElapsed < shakeDelay)
		{
			shakeElapsed += Time.deltaTime;

			// damper stays 1 for the first half and then falls in a straight line: at 75%, 2 *
			// 0.75 - 1 = 0.5, which gives a damper of 0.5.
			float percentComplete = shakeElapsed / shakeDelay; 
			// as we get to 100% through, damper will become 0
			float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

			// Each axis gets a value between -0.5 and 0.5, scaled by magnitude and damper; this
			// mode does not read the axis flags or the seed.
			float x = Random.value * 1 - 0.5f;
			float y = Random.value * 1 - 0.5f;
			x *= magnitude * damper;
			y *= magnitude * damper;

			// Positions here are offsets around the original x and y.
			target.localPosition = new Vector3(originalTargetPos.x + x, originalTargetPos.y + y, originalTargetPos.z);

			yield return null;
		}

		target.localPosition = originalTargetPos;
	}
}
