/*
 * Turns this object to match a target, which defaults to the main camera. Without interpolation it
 * copies the target's rotation every LateUpdate; with interpolation it slerps toward facing the
 * target's position. OnlyOnceUpdate turns the component off after its first LateUpdate.
 */
using UnityEngine;

public class BelviriaObjectLookAtObject : MonoBehaviour {
    public GameObject target;
    public bool reverseScale;
    public bool inversePos;
    public bool interpolate;
    public bool OnlyOnceUpdate;
    public float interpolateSpeed = 6f;
    public bool defaultMainCamera = true;

    void Awake() {
        if (reverseScale) {
            Vector3 currScale = transform.localScale;
            // Negating x mirrors the object horizontally, once, in Awake.
            currScale.x *= -1;
            transform.localScale = currScale;
        }

        if (target == null && defaultMainCamera) {
            target = Camera.main.gameObject;
        }
    }

    void OnEnable() {
        if (transform.rotation != target.transform.rotation)
            transform.rotation = target.transform.rotation;
    }

    void LateUpdate () {
        if (!interpolate) {
            transform.rotation = target.transform.rotation;
        } else {
            // The slerp factor is speed times frame time, so at 6 and 1/60 s each frame covers 10%
            // of the remaining angle.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.transform.position - transform.position), interpolateSpeed * Time.deltaTime);
        }

        if (OnlyOnceUpdate) {
            enabled = false;
        }
    }
}
