/*
 * Base for widget effects: caches this object's Image, or its Text if there is no Image, in
 * widget.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaObject : BelviriaMonoBehaviour
{
	protected MaskableGraphic widget;

	protected void InitializeWidget () {
		if (widget == null) widget = GetComponent<Image> ();
		if (widget == null) widget = GetComponent<Text> ();
	}

}
