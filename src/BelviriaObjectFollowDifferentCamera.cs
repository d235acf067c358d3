/*
 * Places this object at target's position minus the followed camera's x and y, at a fixed z of 5.
 */
using UnityEngine;

public class BelviriaObjectFollowDifferentCamera : MonoBehaviour {

	public Camera objectCamera;
	public Camera cameraToFollow;
	public Transform target;
	
	void LateUpdate () {
		
		Vector3 newLoc = target.transform.position;
		newLoc.x -= cameraToFollow.transform.position.x;
		newLoc.y -= cameraToFollow.transform.position.y;
		newLoc.z = 5f;

		transform.position = newLoc;
	}
}
