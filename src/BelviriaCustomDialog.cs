/*
 * Base for panels that pop in with an elastic scale from 0.2 to full size over 0.8 s, and toggle
 * an overlay too when showOverlay is set. Activate and Deactivate are virtual so subclasses can
 * extend them.
 */
using DG.Tweening;
using UnityEngine;

public class BelviriaCustomDialog : MonoBehaviour
{
    public GameObject overlay;
    public bool IsShowing;
    public Transform rootPanel;
    public bool showOverlay;

    public BelviriaMenuResourcesRef.MenuName resourceMenuName;
    public bool IsLoadFromResource;

    public virtual void Activate()
    {
        if (showOverlay)
            overlay.SetActive(true);

        IsShowing = true;
        rootPanel.localScale = new Vector3(0.2f, 0.2f, 1);
        gameObject.SetActive(true);
        rootPanel.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutElastic, 1.05f, 0f);
    }

    public virtual void Deactivate()
    {
        if (showOverlay)
            overlay.SetActive(false);
        IsShowing = false;
        // Stops an unfinished pop-in so it cannot keep scaling the panel after it is closed.
        rootPanel.DOKill();

        // Resource-loaded menus go back to BelviriaMenuResourcesRef instead of being deactivated.
        // The flag is reset, so each load must set it again.
        if (!IsLoadFromResource)
            gameObject.SetActive(false);
        else
        {
            IsLoadFromResource = false;
            BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
        }
            

    }
}
