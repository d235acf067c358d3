/*
 * Each late update, moves this object to the target's position plus offset, optionally smoothed.
 * Non-UI objects move directly in world space. UI objects are converted through the cameras into
 * screen or canvas space. When mainTarget and uiGraphic are set, the graphic can be hidden if the
 * target is behind mainTarget or farther away than distanceToHide. Init prepares the cached rects
 * and cameras, sets the target and snaps to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaObjectFollowTarget : BelviriaMonoBehaviour {

	public GameObject target;
	public bool interpolate;
	public float interpolateSpeed = 6f;
	public Vector3 offset = Vector3.zero;
	public Camera uiObjectCamera;
	public Camera worldCamera;
    public bool IsUI;
    public bool IsUIInScreenSpaceCanvas;
	private RectTransform _targetRect;
	private RectTransform _thisRect;
	public Transform mainTarget;
	public MaskableGraphic uiGraphic;
	public bool optimizeVisibilityIn3D = false;
	public bool optimizeVisibilityInDistance2D = false;
	public bool optimizeVisibilityInDistance3D = false;
	public float distanceToHide = 0f;
	
	/// <summary>
	/// Only Init calls this. For UI it caches this rect and the parent canvas rect, and takes the
	/// canvas camera when no UI camera is set. worldCamera falls back to Camera.main.
	/// </summary>
	private void InitializeData() {
		if (IsUI) {
			_thisRect = transform as RectTransform;

			Canvas parentCanvas = base.gameObject.GetComponentInParent<Canvas>();
			if(parentCanvas != null) {
				_targetRect = parentCanvas.transform as RectTransform;
				if(uiObjectCamera == null)
					uiObjectCamera = parentCanvas.worldCamera;
			}
		}
		if (worldCamera == null)
			worldCamera = Camera.main;
	}
	
	protected virtual void LateUpdate () {
		UpdatePosition ();
	}

	protected void UpdatePosition () {
		
		if(target == null) return;
		Vector3 newPoint = target.transform.position + offset;
		
		if (IsUI) {
            // This mode uses the raw screen position from worldCamera and flattens z.
            if (!IsUIInScreenSpaceCanvas) {
				// 2D/3D Object Camera
				newPoint = worldCamera.WorldToScreenPoint (newPoint);
				newPoint.z = 0;
			}
			else {
				// Both rects are set only by InitializeData, so without Init and a parent canvas
				// this mode does nothing.
				if (_targetRect == null) return;
				if (_thisRect == null) return;
				// Projects the point to the screen, then back onto the canvas plane as seen by
				// uiObjectCamera; on a miss, the unconverted world point is used.
				Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint (worldCamera, newPoint);
				Vector3 result;
				if (RectTransformUtility.ScreenPointToWorldPointInRectangle (_targetRect, screenPoint, uiObjectCamera, out result))
					newPoint = result;
			}
		}
		
		if (!IsUI) {
			// The lerp factor is speed times deltaTime: at speed 6 and 60 fps, each frame closes
			// 10% of the remaining gap.
			if (interpolate) transform.position = Vector3.Lerp (transform.position, newPoint, interpolateSpeed * Time.deltaTime);
			else transform.position = newPoint;
		}
		else {
			if (interpolate) _thisRect.position = Vector3.Lerp(_thisRect.position, newPoint, interpolateSpeed * Time.deltaTime);
			else _thisRect.position = newPoint;
		}
		
		// Zeroes local z after the move so the element stays in its parent's plane.
		if (IsUI && !IsUIInScreenSpaceCanvas) {
			newPoint = transform.localPosition;
			newPoint.z = 0;
			transform.localPosition = newPoint;
		}
		
		// Hides the graphic if any enabled check trips; the checks combine.
		if(IsUI && mainTarget != null && uiGraphic != null) {
			bool optToHide = false;
			
			if(optimizeVisibilityIn3D) {
				Vector3 targetForward = mainTarget.TransformDirection (Vector3.forward);
				Vector3 targetToObject = target.transform.position - mainTarget.position;
				// A dot product below -0.2 means the target is behind mainTarget; because
				// targetToObject is not normalized, the margin shrinks as distance grows.
				if(Vector3.Dot(targetForward, targetToObject) < -0.2f) {
					optToHide = true;
				}
			}
			
			if(optimizeVisibilityInDistance2D) {
				// Compares only x and y, so with the default distanceToHide of 0, any offset hides
				// the graphic.
				float txDistance = Vector2.Distance(
					new Vector2(target.transform.position.x, target.transform.position.y),
					new Vector2(mainTarget.position.x, mainTarget.position.y));
				if(txDistance > distanceToHide) {
					optToHide = true;
				}
			}
			
			if(optimizeVisibilityInDistance3D) {
				float txDistance = Vector3.Distance(
					target.transform.position,
					mainTarget.position);
				if(txDistance > distanceToHide) {
					optToHide = true;
				}
			}
			
			if(optToHide) uiGraphic.enabled = false;
			else uiGraphic.enabled = true;
		}
	}
	
	/// <summary>
	/// Data is set before the target, then the object snaps at once so the first frame does not
	/// lerp from an old position.
	/// </summary>
	public virtual void Init (GameObject target, Vector3 offset) {
		InitializeData ();
		this.offset = offset;
		SetTarget (target);
		UpdateToTargetPosition ();
	}

	public void SetTarget (GameObject newTarget) {
		target = newTarget;
	}

	public void SetMainTarget (GameObject newTarget) {
		mainTarget = newTarget.transform;
	}
	
	public void UpdateToTargetPosition () {
		// Snaps in world space with no camera conversion, even for UI.
		transform.position = target.transform.position + offset;
	}
}
