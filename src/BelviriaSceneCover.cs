using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Full-screen cover that scenes fade between. FadeIn covers the screen (alpha to 1), FadeOut
/// uncovers it (alpha to 0); the callback runs when the fade ends, so scene loads can start from it.
/// </summary>
public class BelviriaSceneCover : BelviriaMonoBehaviour {

	public static BelviriaSceneCover core;

	public Image coverImage;

	private void Awake() {
		core = this;
	}

	/// <summary>Covers the screen at once.</summary>
	public void Show() {
		SetAlpha(1f);
	}

	/// <summary>Uncovers the screen at once.</summary>
	public void Hide() {
		SetAlpha(0f);
	}

	public void FadeIn(float duration, Action onFinish = null) {
		Fade(1f, duration, onFinish);
	}

	public void FadeOut(float duration, Action onFinish = null) {
		Fade(0f, duration, onFinish);
	}

	/// <summary>
	/// A new fade replaces one still running, so the cover never ends on a stale alpha. The image
	/// stays enabled while it shows anything and is turned off once fully clear.
	/// </summary>
	private void Fade(float alpha, float duration, Action onFinish) {
		DOTween.Kill(coverImage);
		coverImage.enabled = true;
		coverImage.DOFade(alpha, duration).OnComplete(() => {
			coverImage.enabled = alpha > 0f;
			if (onFinish != null) onFinish();
		});
	}

	private void SetAlpha(float alpha) {
		DOTween.Kill(coverImage);
		Color c = coverImage.color;
		c.a = alpha;
		coverImage.color = c;
		coverImage.enabled = alpha > 0f;
	}
}
