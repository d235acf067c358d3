using UnityEngine;

/// <summary>
/// Marks a menu canvas whose scaler BelviriaMainController.UpdateMenuCanvasScaler walks over
/// (inactiveMenuCanvasScaler); nothing reads or sets a member of it.
/// </summary>
public class BelviriaDynamicCanvasScaler : BelviriaMonoBehaviour {
}
