using UnityEngine;
using ANMiniJSON;
using GoogleMobileAds.Api;

/// <summary>
/// Empty component; it has no fields or behaviour.
/// </summary>
public class BelviriaPubNative:MonoBehaviour {
}
