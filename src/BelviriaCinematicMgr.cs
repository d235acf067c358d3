/*
 * Slides two letterbox bars with DOTween. Show activates the panel and tweens both anchors to
 * their show positions over one second with OutQuint easing. Hide tweens them to their hide
 * positions. HideComplete then deactivates the panel and snaps both bars exactly to their hide
 * positions. `core` points at the last instance that ran Awake.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCinematicMgr : BelviriaMonoBehaviour
{
	public static BelviriaCinematicMgr core;

	public GameObject panel;

	public Image cinematicUp;

	public Image cinematicDown;

	public Action callback;

	public Vector2 cinematicUpShowPos = Vector3.zero;

	public Vector2 cinematicDownShowPos = Vector3.zero;

	public Vector2 cinematicUpHidePos = Vector3.zero;

	public Vector2 cinematicDownHidePos = Vector3.zero;
	
	private void Awake()
	{
		core = this;
	}

	public void Show()
	{
		panel.SetActive(true);
		Vector2 upShowPos = new Vector2(cinematicUpShowPos.x, cinematicUpShowPos.y);
		Vector2 downShowPos = new Vector2(cinematicDownShowPos.x, cinematicDownShowPos.y);
		cinematicUp.rectTransform.DOAnchorPos(upShowPos, 1f).SetEase(Ease.OutQuint);
		cinematicDown.rectTransform.DOAnchorPos(downShowPos, 1f).SetEase(Ease.OutQuint);
	}

	public void Hide()
	{
		Vector2 upHidePos = new Vector2(cinematicUpHidePos.x, cinematicUpHidePos.y);
		Vector2 downHidePos = new Vector2(cinematicDownHidePos.x, cinematicDownHidePos.y);
		cinematicUp.rectTransform.DOAnchorPos(upHidePos, 1f).SetEase(Ease.OutQuint);
		// Only the lower tween carries OnComplete. Both tweens share the same duration and easing,
		// so the upper bar has also arrived when HideComplete runs.
		cinematicDown.rectTransform.DOAnchorPos(downHidePos, 1f).SetEase(Ease.OutQuint).OnComplete(HideComplete);
	}

	private void HideComplete()
	{
		panel.SetActive(false);
		cinematicUp.rectTransform.anchoredPosition = cinematicUpHidePos;
		cinematicDown.rectTransform.anchoredPosition = cinematicDownHidePos;
	}
}
