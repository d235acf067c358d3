/*
 * Shows and hides a UI element by tweening any chosen mix of anchored position, scale and
 * canvas-group alpha between hide and show values with DOTween. Show and Hide set IsShowing at
 * once and start a coroutine that keeps IsAnimating true for delay plus duration seconds. Hide
 * first kills the running tweens on the chosen channels and any running wait, so it can interrupt
 * a show.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BelviriaObjectUIShowAndHide : MonoBehaviour
{
    [Header("General Params")]
    public CanvasGroup canvasGroup;
    public RectTransform rectTransform;

    [Space(20)]
    public bool IsAnimating;
    public bool IsShowing;

    [Space(20)]
    public float showDelay;
    [Space(20)]
    public float hideDelay;

    [Header("Anchor Position Settings")]
    public bool animateAnchorPos;
    public Vector2 hideAnchorPos;
    public Vector2 showAnchorPos;

    [Header("Alpha Settings")]
    public bool animateAlpha;
    /// <summary>
    /// hideAlpha defaults to 0 and showAlpha to 1, so with alpha turned on the element fades fully
    /// in and out.
    /// </summary>
    public float hideAlpha;

    [Header("Scale Settings")]
    public bool animateScale;
    public float showDuration = 0.35f;
    public float hideDuration = 0.2f;
    public float showAlpha = 1f;
    /// <summary>
    /// Both scales default to one, so the scale animation changes nothing until the two values
    /// differ.
    /// </summary>
    public Vector3 hideScale = Vector3.one;
    public Vector3 showScale = Vector3.one;

    public void Show()
    {
        IsShowing = true;

        if (animateAnchorPos)
        {
            if (rectTransform != null)
            {
                rectTransform.DOAnchorPos(showAnchorPos, showDuration).SetDelay(showDelay);
            }
        }

        if (animateScale)
        {
            // Scale is tweened on this object's own transform, so this channel does not need
            // rectTransform to be assigned.
            transform.DOScale(showScale, showDuration).SetDelay(showDelay);
        }

        if (animateAlpha)
        {
            if (canvasGroup != null)
            {
                canvasGroup.DOFade( showAlpha, showDuration ).SetDelay(showDelay);
            }
        }

		// IsAnimating covers the delay plus the tween: 0 + 0.35 = 0.35 s with the defaults.
		StartCoroutine(IEWaitForAnimationDelay(showDuration + showDelay));
    }

    public void Hide()
    {
        IsShowing = false;

        // Only channels that are switched on are killed; a tween on a channel switched off since
        // Show keeps running.
        if (animateAnchorPos && rectTransform != null) rectTransform.DOKill();
        if (animateScale) transform.DOKill();
        if (animateAlpha && canvasGroup != null) canvasGroup.DOKill();

		if (animateAnchorPos)
		{
			if (rectTransform != null)
			{
				// Earlier tweens are killed above, so calling Hide during Show stops the show tweens.
				rectTransform.DOAnchorPos(hideAnchorPos, hideDuration).SetDelay(hideDelay);
			}
		}

		if (animateScale)
		{
			transform.DOScale(hideScale, hideDuration).SetDelay(hideDelay);
		}

        if (animateAlpha)
        {
            if (canvasGroup != null)
            {
                canvasGroup.DOFade(hideAlpha, hideDuration).SetDelay(hideDelay);
            }
        }

		// Stopping coroutines here keeps an earlier wait from clearing IsAnimating while this hide
		// is still running.
		StopAllCoroutines();
		StartCoroutine(IEWaitForAnimationDelay(hideDuration + hideDelay));
    }

	IEnumerator IEWaitForAnimationDelay(float delay)
	{
		IsAnimating = true;
		yield return new WaitForSeconds(delay);
		IsAnimating = false;
	}
}
