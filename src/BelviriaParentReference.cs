/*
 * Holds a single public Transform reference and has no logic of its own.
 */
using UnityEngine;

public class BelviriaParentReference : MonoBehaviour {

    public Transform parentTransform;
}
