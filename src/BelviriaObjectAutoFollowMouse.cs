/*
 * Moves this object to the mouse's world position, with z set to 0, on every physics step.
 */
using UnityEngine;

public class BelviriaObjectAutoFollowMouse : MonoBehaviour {

	void FixedUpdate () {
		Vector3 screenVector = Camera.main.ScreenToWorldPoint( Input.mousePosition );
		screenVector.z = 0;
		transform.position = screenVector;
	}
}
