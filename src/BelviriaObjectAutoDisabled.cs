using UnityEngine;

public class BelviriaObjectAutoDisabled : MonoBehaviour {

	public bool forceDisable = false;

	// Use this for initialization
	void Awake () {

	}
}
