/*
 * Shows a name, title and guild label above a target and follows it through the inherited
 * SetTarget. Unlike the arrow HUD, Show always retargets and reapplies the panel offset, even when
 * already showing. Hide deactivates the object only if it is currently showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaCharacterHUD : BelviriaObjectFollowTarget
{
    public Text playerName;
    public Text titleName;
    public Text guildName;
    public bool IsShowing = false;
    public Transform panel;

    public void Show(GameObject target, Vector3 panelOffset)
    {
        IsShowing = true;
        SetTarget(target);
        panel.transform.localPosition = panelOffset;

        if (this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if (IsShowing == true)
        {
            // The target is dropped on hide, so the next Show has to pass a target again.
            target = null;
            IsShowing = false;

            if (this.gameObject.activeSelf == true)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void SetCharacterName(string name)
    {
        playerName.text = name;
    }

    public void SetTitleName(string titleName)
    {
        this.titleName.text = titleName;
    }

    public void SetGuildName(string guildName)
    {
        this.guildName.text = guildName;
    }
}
