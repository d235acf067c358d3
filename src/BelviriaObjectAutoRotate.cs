/*
 * Spins this object each frame around one chosen axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class BelviriaObjectAutoRotate : BelviriaObject {

	public float rotationSpeed = 0f;
	public enum RotateDirection {
		Y_DIRECTION = 0,
		X_DIRECTION = 1,
		Z_DIRECTION = 2
	};
	public RotateDirection rotationDirection;

	void LateUpdate () {

		Vector3 newRotation = transform.eulerAngles;

		// X uses Rotate, which turns in local space, and then rereads the angles; Y and Z add
		// straight onto the world Euler angles.
		if(rotationDirection == RotateDirection.X_DIRECTION){
			transform.Rotate(Time.deltaTime * rotationSpeed, 0f, 0f);
			newRotation = transform.eulerAngles;
		}
		else if(rotationDirection == RotateDirection.Y_DIRECTION){
			newRotation.y += Time.deltaTime * rotationSpeed;
		}
		else if(rotationDirection == RotateDirection.Z_DIRECTION){
			newRotation.z += Time.deltaTime * rotationSpeed;
		}

		transform.eulerAngles = newRotation;
	}
}
