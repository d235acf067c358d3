/*
 * Declares empty Start and Update methods and changes nothing at run time.
 */
using UnityEngine;

public class BelviriaObjectZSortingOrder : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
}
