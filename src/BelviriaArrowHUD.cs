/*
 * Shows and hides an arrow that follows a target through the inherited SetTarget. IsShowing keeps
 * a repeated Show from reapplying the panel offset and a repeated Hide from toggling the object.
 */
using UnityEngine;

public class BelviriaArrowHUD : BelviriaObjectFollowTarget
{
    public bool IsShowing = false;
    public Transform panel;

    public void Show(GameObject target, Vector3 panelOffset)
    {
        if (IsShowing == false)
        {
            IsShowing = true;
            panel.transform.localPosition = panelOffset;

            this.gameObject.SetActive(true);
        }
        // This check runs even while the arrow is already showing, so a visible arrow can switch
        // targets without being hidden first.
        if (this.target != target)
        {
            SetTarget(target);
        }
    }

    public void Hide()
    {
        if (IsShowing == true)
        {
            IsShowing = false;
            this.gameObject.SetActive(false);
        }
    }
}
