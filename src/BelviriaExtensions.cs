using UnityEngine;
using DG.Tweening;

/// <summary>
/// Extension methods the game calls on components and game objects.
/// </summary>
public static class BelviriaExtensions {

	public static T GetOrAddComponent<T>(this Component component) where T : Component {
		T found = component.GetComponent<T>();
		if (found == null)
			found = component.gameObject.AddComponent<T>();
		return found;
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer) {
		gameObject.layer = layer;
		Transform t = gameObject.transform;
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetLayerRecursively(layer);
	}

	/// <summary>Whether DOTween has a running tween whose target is this component.</summary>
	public static bool IsTweening(this Component component) {
		return DOTween.IsTweening(component);
	}
}
