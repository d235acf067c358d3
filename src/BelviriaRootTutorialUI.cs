/*
 * Exposes the tutorial hand pointer and overlay through a static core set in Awake.
 */
using UnityEngine;

public class BelviriaRootTutorialUI : MonoBehaviour
{
	public static BelviriaRootTutorialUI core;

	public Transform handPointer;
	public CanvasGroup overlay;

	void Awake ()
	{
		core = this;
	}
}
