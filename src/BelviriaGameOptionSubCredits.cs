/*
 * Auto-scrolls a credits scroll view from top to bottom. Activate shows the panel, snaps the view
 * to the top and restarts a per-frame coroutine, stopping any earlier one first. Deactivate only
 * stops that coroutine and leaves the panel active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BelviriaGameOptionSubCredits : MonoBehaviour
{
	public ScrollRect scrollRect;
	public float scrollSpeed = 1f;

	Coroutine autoScrollRoutine;

	public void Activate ()
	{
		gameObject.SetActive (true);
		scrollRect.normalizedPosition = new Vector2 (0f, 1f);
		if (autoScrollRoutine != null)
			StopCoroutine (autoScrollRoutine);
		autoScrollRoutine = StartCoroutine (IEAutoScroll ());
	}

	IEnumerator IEAutoScroll ()
	{
		while (true) {
			Vector2 normalizePosition = scrollRect.normalizedPosition;
			// Speed is in normalized units per second, so at 1 the view crosses the whole content
			// in about one second whatever its height.
			normalizePosition.y -= scrollSpeed * Time.deltaTime;

			// Clamps at the bottom; the loop keeps running and holds the view there until
			// Deactivate stops it.
			if (normalizePosition.y < 0f)
				normalizePosition.y = 0f;

			scrollRect.normalizedPosition = normalizePosition;
			yield return null;
		}


	}

	public void Deactivate ()
	{
		if (autoScrollRoutine != null) {
			StopCoroutine (autoScrollRoutine);
			autoScrollRoutine = null;
		}
	}
}
