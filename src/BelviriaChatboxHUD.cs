/*
 * A speech box that follows a target with the base class's show delay. Init blanks and hides it,
 * and ShowText sets the text and activates the box only if it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaChatboxHUD : BelviriaObjectFollowWithShowDelay
{
    public Image bg;
    public Text text;

    public override void Init(GameObject target, Vector3 offset)
    {
        base.Init(target, offset);
        text.text = string.Empty;
        SetActive(false);
    }

    public void ShowText(string text)
    {
        this.text.text = text;

        if (IsActive == false)
        {
            SetActive(true);
        }
    }
}
