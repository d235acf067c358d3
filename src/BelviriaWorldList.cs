/*
 * Holds a public world ID string for a world list entry.
 */
using UnityEngine;

public class BelviriaWorldList : MonoBehaviour {
    public string worldID;
}
