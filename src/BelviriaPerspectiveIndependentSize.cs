using UnityEngine;

public class BelviriaPerspectiveIndependentSize : BelviriaMonoBehaviour {
	public Camera cam;
	void Awake() {
        CalculateScale();
        //only need to call it once when the scene begins.
        enabled = false;
    }

    /// <summary>
    /// Lets the scale be recalculated from the Inspector without entering play mode.
    /// </summary>
    [ContextMenu("Calculate Scale")]
    public void CalculateScale()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
        float fovRad = cam.fieldOfView;

        // calculate frustum height at scale 1
        // we can use offset because the canvas is attached to camera
        float height = 2.0f * Mathf.Tan(fovRad / 2 * Mathf.Deg2Rad);
        // Scale shrinks with distance, e.g. a 60 degree FOV gives a height of about 1.155, so z of
        // 1.155 gives scale 0.5.
        float curScale = height / (height + transform.position.z);
        transform.localScale = new Vector3(curScale, curScale, curScale);
    }
}
