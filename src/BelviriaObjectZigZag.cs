/*
 * Swings this object back and forth along one axis as a sine wave around the position it had at
 * Start, in world or local space, optionally after a delay. SetDelay only matters if it is called
 * before Start, which either starts the motion at once or schedules Animate through Invoke.
 */
using UnityEngine;

public class BelviriaObjectZigZag : BelviriaObject {
	public enum ZigZagDirection {
		Y_DIRECTION = 0,
		X_DIRECTION = 1,
		Z_DIRECTION = 2
	}

	public float zigZagSpeed;
	public float zigZagThreshold;
	public ZigZagDirection zigzagDirection;
	public bool localPosition;

	private float elapsed;
	private Vector3 startPosition;
	private float delay;
	private bool IsAnimating;

	public void SetDelay(float delay) {
		this.delay = delay;
	}

	void Start () {
		if (!localPosition) {
			startPosition = transform.position;
		} else {
			startPosition = transform.localPosition;
		}

		elapsed = 0f;

		if (delay > 0f) {
			IsAnimating = false;
			// Invoke finds Animate by its name, so renaming that method stops delayed starts from
			// working.
			Invoke("Animate", delay);
		} else {
			IsAnimating = true;
		}
	}

	void Animate() {
		IsAnimating = true;
	}

	void Update () {
		if (!IsAnimating) return;

		// elapsed is in radians, so a speed of 3.14 gives one full swing every 2 seconds;
		// zigZagThreshold is the distance on either side of the start.
		elapsed += Time.deltaTime * zigZagSpeed;
		Vector3 newPos = Vector3.zero;
		if (!localPosition) {
			// The current position is read every frame, so the other two axes keep whatever values
			// other code gives them.
			newPos = transform.position;
		} else {
			newPos = transform.localPosition;
		}
		
		if (zigzagDirection == ZigZagDirection.X_DIRECTION) {
			newPos.x = startPosition.x + (Mathf.Sin(elapsed) * zigZagThreshold);
		} else if (zigzagDirection == ZigZagDirection.Y_DIRECTION) {
			newPos.y = startPosition.y + (Mathf.Sin(elapsed) * zigZagThreshold);
		} else if (zigzagDirection == ZigZagDirection.Z_DIRECTION) {
			newPos.z = startPosition.z + (Mathf.Sin(elapsed) * zigZagThreshold);
		}

		if (!localPosition) {
			transform.position = newPos;
		} else {
			transform.localPosition = newPos;
		}
		
	}
}
