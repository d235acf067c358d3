/*
 * Keeps this object lined up with a target every LateUpdate, in one of two directions. Without
 * reverseTarget, this object's world position follows a UI target's RectTransform. With
 * reverseTarget, this object's own RectTransform anchors follow a world-space target projected
 * through Camera.main. Init sets the target and the x and y of the offset.
 */
using UnityEngine;

public class BelviriaObjectFollowUI : BelviriaMonoBehaviour {
	public GameObject target;
	public bool reverseTarget;
	public bool interpolate;
	public Vector3 offset = Vector3.zero;
	public float interpolateSpeed = 6f;
	protected virtual void LateUpdate () {
		UpdatePosition();
	}
	protected void UpdatePosition() {
		// Returns early with no target or when this object is inactive; activeSelf does not look
		// at whether the parents are active.
		if (target == null || !gameObject.activeSelf) return;

        if (!reverseTarget) {
            RectTransform targetRect = target.GetComponent<RectTransform>();

            Vector3 screenPos = new Vector3(targetRect.anchorMin.x, targetRect.anchorMin.y, 0f);
            Vector3 worldPos = Camera.main.ViewportToWorldPoint(screenPos);

            worldPos.z = 0f;

            // The target's anchoredPosition is treated as a screen point, and z is then flattened
            // so the result lies on the z = 0 plane before the offset is added.
            worldPos = Camera.main.ScreenToWorldPoint(targetRect.anchoredPosition);
            worldPos.z = 0f;

            transform.position = worldPos + offset;
        } else {
			// Setting both anchors to one viewport point pins the rect to it; for example, a
			// target at the screen centre gives anchors of (0.5, 0.5).
			Vector2 pos = Camera.main.WorldToViewportPoint(target.transform.position + offset);
			RectTransform rt = GetComponent<RectTransform>();
			rt.anchorMin = pos;
			rt.anchorMax = pos;
		}
	}
	public virtual void Init(GameObject target, Vector3 offset) {
		this.target = target;
        // Only x and y are copied, so the offset's z keeps its inspector value.
        this.offset.x = offset.x;
        this.offset.y = offset.y;
	}
}
