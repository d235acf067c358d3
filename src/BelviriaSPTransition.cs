/*
 * Plays the splash-style transition around scene changes. Awake publishes the instance through the
 * static core field, and FadeIn drops the title in from off-screen, optionally together with a
 * loading panel. FadeOut sends the title back up, fades everything out and deactivates it. Both
 * fades store their callback in one shared field, which is fired once when the chosen tween
 * completes. StartLoading separately runs a coroutine that fills the loading bar in random steps,
 * then calls its own callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaSPTransition : BelviriaMonoBehaviour {
	
	/// <summary>
	/// Holds whichever instance ran Awake last; a later instance overwrites it.
	/// </summary>
	public static BelviriaSPTransition 		core;

	public Image						background,
										gameTitle,
										loadingBG,
										loadingBar;

	public CanvasGroup					loadingGO;
	/// <summary>
	/// Shared by FadeIn and FadeOut, so starting one fade before the other completes replaces the
	/// pending callback.
	/// </summary>
	private Action						callback;

	private void Awake() {
		core = this;
	}

	public void FadeIn(bool showLoading = false, Action callback = null){
		var duration = 0.55f;
		this.callback = callback;

		gameTitle.color = Color.white;
		gameTitle.gameObject.SetActive(true);

		if(showLoading){
			background.gameObject.SetActive(true);
			background.color = new Color(background.color.r, background.color.g, background.color.b, 1);
			loadingGO.alpha = 1;
			loadingGO.transform.localScale   = new Vector3(0, 1, 1);
			loadingGO.gameObject.SetActive(true);
			// With the loading panel shown, this tween ends at 0.3 + 0.55 = 0.85s and is the only
			// one wired to FadeInComplete; the title tween below has no OnComplete, so the
			// callback fires once.
			loadingGO.transform.DOScaleX(1, duration).SetDelay(0.3f)
			.SetEase(Ease.OutBack).OnComplete(FadeInComplete);
		} else {
			loadingGO.gameObject.SetActive(false);
		}

		// Both fade-ins start the title at y = 828 and end at y = 50 without the panel or y = 115
		// above it.
		gameTitle.rectTransform.anchoredPosition 	= new Vector2(0, 828);
		
		if(!showLoading){
			gameTitle.rectTransform.DOAnchorPosY(50, duration).SetEase(Ease.OutBack).OnComplete(FadeInComplete);
		} else {
			gameTitle.rectTransform.DOAnchorPosY(115, duration).SetEase(Ease.OutBack);
		}
		// The squash starts at 0.55 - 0.33 = 0.22s and lasts 0.2s, then BackScaleToNormal restores
		// scale 1 over 0.15s.
		gameTitle.rectTransform.DOScale(new Vector3(1.2f, 0.6f, 1), 0.2f).SetDelay(duration - 0.33f)
		.OnComplete(BackScaleToNormal);
	}

	public void FadeOut(Action callback = null){
		var duration = 0.5f;
		this.callback = callback;

		gameTitle.color = Color.white;
		gameTitle.rectTransform.DOAnchorPosY(828, duration).SetEase(Ease.InBack);
		gameTitle.DOFade(0, duration).SetDelay(duration - 0.2f);
		gameTitle.rectTransform.DOScale(new Vector3(1.2f, 0.6f, 1), 0.25f).OnComplete(BackScaleToNormal);

		if(loadingGO.gameObject.activeSelf) loadingGO.DOFade(0, 0.3f);
		// Without an active background there is no tween to hook, so Invoke calls FadeOutComplete
		// by name after the same 0.7s.
		if(background.gameObject.activeSelf) background.DOFade(0, duration + 0.2f).OnComplete(FadeOutComplete);
		else Invoke("FadeOutComplete", duration + 0.2f);
	}

	private void BackScaleToNormal(){
		gameTitle.rectTransform.DOScale(1, 0.15f);
	}

	public void FadeInComplete(){
		if(callback != null) callback();
	}

	/// <summary>
	/// Deactivates all three parts before the callback, so the next FadeIn starts from a hidden
	/// state.
	/// </summary>
	public void FadeOutComplete(){
		background.gameObject.SetActive(false);
		gameTitle.gameObject.SetActive(false);
		loadingGO.gameObject.SetActive(false);
		if(callback != null) callback();
	}

	public void StartLoading(Action _callback){
		StartCoroutine(IEStartLoading(_callback));
	}

	private IEnumerator IEStartLoading(Action _callback){
		yield return new WaitForSeconds(0.2f);

		// Each pass kills any unfinished fill tween so two never run on the bar, tweens toward the
		// current fill plus 0.05–0.1 over 0.2s, and waits 0.2–0.5s. A bar already at 1 skips the
		// loop and only waits 1.2s in total.
		while (loadingBar.fillAmount < 1) {
			var randFill = UnityEngine.Random.Range(0.05f, 0.1f);
			if(DOTween.IsTweening(loadingBar)){
				DOTween.Kill(loadingBar);
			}
			loadingBar.DOFillAmount(loadingBar.fillAmount + randFill, 0.2f);
			if(loadingBar.fillAmount > 1) loadingBar.fillAmount = 1;
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.5f));
		}

		yield return new WaitForSeconds(1);

		if(_callback != null) _callback();
	}
}
