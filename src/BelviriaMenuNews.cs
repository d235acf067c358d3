/*
 * News screen with tabs over one scroll view. Activate selects the first tab silently, and each
 * later tab change swaps the highlighted tab, reloads the list and plays a click sound. Item
 * clicks only play the select sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaMenuNews : BelviriaMenu
{
    public BelviriaNewsScrollView newsScrollView;

    public BelviriaTabListNews[] allTabs;

    private BelviriaTabListNews currentSelectedTab;

    private BelviriaTabListNews defaultTab;

    private bool playTabClickSound;

    public BelviriaMenuNews()
    { 
    }

    public override void Init()
    {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO)
    {
        base.Activate(lastActiveGO, true);
        playTabClickSound = false;
        defaultTab = allTabs[0];
        defaultTab.Selected();
        OnNewsTabSelected(defaultTab);
        newsScrollView.NormalizePosition();
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (currentSelectedTab != null)
            currentSelectedTab.Deselected();
        // Cleared so the next Activate can select the default tab without the same-tab check
        // stopping it.
        currentSelectedTab = null;
    }

    public void OnNewsTabSelected(BelviriaTabListNews selectedTab)
    {
        if (currentSelectedTab != null)
        {
            if (currentSelectedTab == selectedTab)
                return;

            currentSelectedTab.Deselected();
        }

        currentSelectedTab = selectedTab;
        currentSelectedTab.Selected();
        // LoadData takes no tab argument, so every tab reloads the same list.
        newsScrollView.LoadData();
        newsScrollView.NormalizePosition();

        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlayItemSelectSFX();
        }
        else
            playTabClickSound = true;
    }

    public void OnItemClick(BelviriaNewsCellViewData cellData)
    {
        var player = BelviriaUserData.GetSelectedPlayerData();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }
}
