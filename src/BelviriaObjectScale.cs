/*
 * Sets this object's local scale once, at Start, to scale plus offset.
 */
using UnityEngine;

public class BelviriaObjectScale : BelviriaMonoBehaviour {
	public Vector3 scale = Vector3.one;
	public Vector3 offset = Vector3.zero;
	public bool IsShadow;

	// Use this for initialization
	void Start () {
		transform.localScale = scale + offset;
	}
}
