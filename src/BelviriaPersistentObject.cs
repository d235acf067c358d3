/*
 * Keeps this GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class BelviriaPersistentObject : BelviriaMonoBehaviour {
	void Awake () {
		DontDestroyOnLoad(this.gameObject);
	}
}
