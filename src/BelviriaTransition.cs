using System;
using UnityEngine;

/// <summary>
/// The custom scene transition: the title drop of BelviriaSPTransition over its background, with
/// the scene cover's FadeIn/FadeOut(duration, onFinish) shape. The title tweens keep their own
/// timing, so duration is not used; onFinish runs when they end.
/// </summary>
public class BelviriaTransition : BelviriaSPTransition {

	/// <summary>The instance BelviriaSPTransition.Awake published, when it is a BelviriaTransition.</summary>
	public static new BelviriaTransition core {
		get { return BelviriaSPTransition.core as BelviriaTransition; }
	}

	/// <summary>
	/// Shows the background at full alpha first (an earlier FadeOut left it clear), so the screen is
	/// covered while the title drops in.
	/// </summary>
	public void FadeIn(float duration, Action onFinish = null) {
		Color c = background.color;
		c.a = 1f;
		background.color = c;
		background.gameObject.SetActive(true);
		FadeIn(false, onFinish);
	}

	public void FadeOut(float duration, Action onFinish = null) {
		FadeOut(onFinish);
	}
}
