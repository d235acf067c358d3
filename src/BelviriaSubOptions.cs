/*
 * Animated options drawer. ShowMenus toggles it, sliding each button to its own show position with
 * staggered delays while the arrow rotates and the background fades in. HideMenus reverses this in
 * the opposite order. IsAnimating blocks new show requests until the arrow tween completes, and
 * the completion callbacks also switch raycast blocking on the canvas group. Exit asks for
 * confirmation before quitting the application.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Audio;
using DG.Tweening;

public class BelviriaSubOptions : MonoBehaviour {
    public Vector2 hidePositions;
    /// <summary>
    /// Holds one show position per entry of allRectTransforms, matched by index, so both arrays
    /// need the same length.
    /// </summary>
    public Vector2[] showPositions;
    public RectTransform[] allRectTransforms;
    public Image optionsOverlay;
    public RectTransform rootButton;
    public RectTransform arrow;
    public AudioMixer audioMixer;
    public bool IsAnimating;
    public bool IsShowing;
	public Image bg;
	public float bgHideAlpha;
	public float bgShowAlpha = 0.9f;
	public CanvasGroup cg;

    public void InitMenus() {
        IsShowing = false;
    }

    public void ShowMenus() {
        if (IsAnimating) {
            return;
        }

        // A tap while the drawer is open closes it instead.
        if (IsShowing) {
            HideMenus();
            return;
        }

        IsAnimating = true;
        IsShowing = true;
        if (arrow.IsTweening()) {
            arrow.DOKill();
        }
        arrow.DORotate(new Vector3(0, 0, 180), 0.5f, RotateMode.FastBeyond360 ).OnComplete(MenuShowComplete);
        int itemCount = allRectTransforms.Length;
        for (int i = 0; i < itemCount; i++) {
            if (allRectTransforms[i].IsTweening()) {
                allRectTransforms[i].DOKill();
            }
            // Each button is delayed by i * 0.1 seconds; with three buttons they start at 0, 0.1
            // and 0.2 seconds.
            allRectTransforms[i].DOAnchorPos(showPositions[i], 0.3f).SetDelay(i * 0.1f).SetEase(Ease.OutBack);
        }

		if (bg.IsTweening()) {
			bg.DOKill();
		}

		bg.DOFade(bgShowAlpha,  0.5f);
		bg.raycastTarget = true;

        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void HideMenus() {
        // Running tweens are killed before new ones start, so hiding takes over from a show in
        // progress.
        if (!IsShowing) {
            return;
        }
        IsAnimating = true;
        IsShowing = false;
        if (arrow.IsTweening()) {
            arrow.DOKill();
        }
        arrow.DORotate(new Vector3(0, 0, 0), 0.5f, RotateMode.FastBeyond360 ).OnComplete(MenuHideComplete);
        int itemCount = allRectTransforms.Length;
        for (int i = itemCount - 1; i >= 0; i--) {
            if (allRectTransforms[i].IsTweening()) {
                allRectTransforms[i].DOKill();
            }
            // The delays are reversed: the last button starts at 0 and the first at (count - 1) *
            // 0.1 seconds.
            allRectTransforms[i].DOAnchorPos(hidePositions, 0.3f).SetDelay((itemCount - i - 1) * 0.1f).SetEase(Ease.InBack);
        }

		if (bg.IsTweening()) {
			bg.DOKill();
		}
		// Raycasts are turned off before the fade so the background stops catching taps
		// immediately.
		bg.raycastTarget = false;
		bg.DOFade(bgHideAlpha,  0.5f);
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }

    public void OnExitTriggered() {
        if (BelviriaResource.core != null) {
            BelviriaResource.core.PlaySelectSFX();
        }
        BelviriaDialogController.core.AddDialog(BelviriaDialog.CONFIRM, "Exit Confirmation", "Are you sure want to exit?", BelviriaDialog.TWO_BUTTON, ExitComplete, null, "Ok", "Cancel");
    }

    private void ExitComplete() {
        Application.Quit();
    }

    private void MenuShowComplete() {
        IsAnimating = false;
        cg.blocksRaycasts = true;
    }

    private void MenuHideComplete() {
        IsAnimating = false;
        cg.blocksRaycasts = false;
    }
}
