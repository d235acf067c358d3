/*
 * A health bar that follows a target with the base show-delay behaviour. UpdateHP sets the fill
 * from the current/max ratio, shows the bar while HP is positive and hides it at zero or below. It
 * also colors the bar red, yellow or green by fixed thresholds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaHPBar : BelviriaObjectFollowWithShowDelay
{
    public Image bg;
    public Image hpBar;

    public override void Init(GameObject target, Vector3 offset)
    {
        base.Init(target, offset);
        hpBar.fillAmount = 1f;
        SetActive(false);
    }

    private Color32 greenHP = new Color32(0, 255, 23, 255);
    private Color32 yellowHP = new Color32(220, 244, 0, 255);
    private Color32 redHP = new Color32(255, 0, 0, 255);

    public void UpdateHP(int curHP, int maxHP)
    {
        // A maxHP of zero gives Infinity or NaN here, not an exception, because the division is
        // done in floats.
        float ratio = (float)curHP / (float)maxHP;

        hpBar.fillAmount = ratio;

        if (IsActive == false && curHP > 0)
        {
            SetActive(true);
        }

        if (curHP <= 0)
        {
            SetActive(false);
            return;
        }

        //change color
        if (ratio <= 0.2f)
        {
            // A ratio of 0.2 or below is red and 0.4 or below is yellow. For example, 30 of 100 HP
            // gives 0.3, which turns yellow.
            if (hpBar.color != redHP)
            {
                hpBar.color = redHP;
            }
        }
        else if (ratio <= 0.4f)
        {
            if (hpBar.color != yellowHP)
            {
                hpBar.color = yellowHP;
            }
        }
        else
        {
            if (hpBar.color != greenHP)
            {
                hpBar.color = greenHP;
            }
        }
        // Resets the inherited showElapsed counter on every update that leaves HP above zero.
        showElapsed = 0f;
    }
}
