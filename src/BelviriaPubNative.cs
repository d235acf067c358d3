/*
 * A MonoBehaviour with no members of its own, so attaching it adds only the base component.
 */
using UnityEngine;
using ANMiniJSON;

public class BelviriaPubNative:MonoBehaviour {
}
