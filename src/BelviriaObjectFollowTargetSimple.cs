/*
 * Each late update, moves this object to target's position plus offset, either snapping or lerping
 * at interpolateSpeed; it does nothing while target is null.
 */
using UnityEngine;

public class BelviriaObjectFollowTargetSimple : MonoBehaviour {

	public GameObject target;
	public bool interpolate;
	public float interpolateSpeed = 6f;
	public Vector3 offset = Vector3.zero;

	public void SetTarget (GameObject target) {
		this.target = target;
	}

	void LateUpdate () {
		
		if(target == null) return;
		Vector3 newPoint = target.transform.position + offset;

		if (interpolate)
			transform.position = Vector3.Lerp (transform.position, newPoint, interpolateSpeed * Time.deltaTime);
		else 
			transform.position = newPoint;
	}
}
