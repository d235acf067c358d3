/*
 * Each late update, keeps this camera matched to target. It copies position and rotation unless
 * isChild is set, and copies field of view or orthographic size depending on this camera's own
 * projection mode.
 */
using UnityEngine;

public class BelviriaObjectFollowCamera : BelviriaMonoBehaviour {

	public Camera target;
	public bool isChild = false;
	public bool followRotation = false;
	public bool followPosition = false;
	public bool followFOV = false;
	private Camera cam;

	void Awake () {
		cam = GetComponent<Camera> ();
	}

	void LateUpdate () {
		if(target != null) {
			// When isChild is set, only the lens setting is copied.
			if(!isChild) {
				if(followPosition) {
					this.transform.position = target.transform.position;
				}
				if(followRotation) {
					this.transform.rotation = target.transform.rotation;
				}
			}
			if(followFOV) {
				if(!cam.orthographic) {
					if(cam.fieldOfView != target.fieldOfView) cam.fieldOfView = target.fieldOfView;
				}
				else {
					if(cam.orthographicSize != target.orthographicSize) cam.orthographicSize = target.orthographicSize;
				}
			}
		}
	}
}
