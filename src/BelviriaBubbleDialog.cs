/*
 * Shows a speech bubble that follows a target object. Show links the canvas to the main camera if
 * it has no camera, fills in translated text and pops the bubble open with a bounce, and
 * Deactivate stops that tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBubbleDialog : MonoBehaviour
{
    public Text dialogText;

    public Transform contTransform;

    public BelviriaObjectFollowTarget followTarget;

    public Canvas canvas;

    public void Show(string textID, GameObject target)
    {
        // A world-space canvas needs a camera, so the main camera is used if none is set.
        if (canvas.worldCamera == null)
        {
            canvas.worldCamera = Camera.main;
        }
        followTarget.SetTarget(target);
        dialogText.text = HinolanguageMgr.core.GetTranslateFromID(textID, "RANDOM_TALK");
        // Scale starts at zero on x and y and grows to 1 over 0.5 seconds. z stays at 1
        // throughout.
        contTransform.localScale = new Vector3(0f, 0f, 1f);
        contTransform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBounce);
    }

    public void Deactivate()
    {
        contTransform.DOKill();
    }
}
