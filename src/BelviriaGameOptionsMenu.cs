/*
 * Options screen with four tabbed sub-panels, plus shortcuts to the leaderboard, achievement,
 * quest and saved-game views. Activate selects the first tab silently. Each later tab change hides
 * the panel shown before, activates and shows the one matching the tab's index, and plays a click
 * sound. Deactivate clears the selection so the next Activate can select the default tab again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaGameOptionsMenu : BelviriaMenu
{
    /// <summary>
    /// Tab index values compared against BelviriaTabListGameOption.index to pick the sub-panel.
    /// </summary>
    public const int GENERAL = 0;
    public const int INFO = 1;
    public const int SOCIAL = 2;
    public const int CREDITS = 3;

    public BelviriaTabListGameOption[] allTabs;

    private BelviriaTabListGameOption currentSelectedTab;

    private BelviriaTabListGameOption defaultTab;

    public BelviriaGameOptionSubGeneral generalOption;

    public BelviriaGameOptionSubCredits creditsOption;

    public BelviriaGameOptionSubInfo infoOption;

    public BelviriaGameOptionSubSocial socialOption;

    /// <summary>
    /// Panel currently shown; it is hidden before the next one is activated.
    /// </summary>
    public GameObject currentActiveOption;

    /// <summary>
    /// False right after Activate so the default tab's programmatic selection makes no sound; the
    /// first selection sets it to true.
    /// </summary>
    private bool playTabClickSound;

    public BelviriaGameOptionsMenu()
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
        OnGameOptionTabSelected(defaultTab);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (currentSelectedTab != null)
            currentSelectedTab.Deselected();
        // Cleared so the same-tab check in OnGameOptionTabSelected does not block selecting the
        // default tab on the next Activate.
        currentSelectedTab = null;
    }

    public void OnGameOptionTabSelected(BelviriaTabListGameOption selectedTab)
    {
        if (currentSelectedTab != null)
        {
            // Clicking the tab that is already shown does nothing, not even the sound.
            if (currentSelectedTab == selectedTab)
                return;

            currentSelectedTab.Deselected();
        }

        currentSelectedTab = selectedTab;
        currentSelectedTab.Selected();

        // Null on the very first selection, because no panel has been shown yet.
        if (currentActiveOption != null)
            currentActiveOption.SetActive(false);

        if (selectedTab.index == GENERAL)
        {
            currentActiveOption = generalOption.gameObject;
            generalOption.Activate();
        }
        else if (selectedTab.index == INFO)
        {
            currentActiveOption = infoOption.gameObject;
            infoOption.Activate();
        }
        else if (selectedTab.index == SOCIAL)
        {
            currentActiveOption = socialOption.gameObject;
            socialOption.Activate();
        }
        else if (selectedTab.index == CREDITS)
        {
            currentActiveOption = creditsOption.gameObject;
            creditsOption.Activate();
        }

        currentActiveOption.SetActive(true);

        if (playTabClickSound)
        {
            if (BelviriaResource.core != null)
                BelviriaResource.core.PlayItemSelectSFX();
        }
        else
            playTabClickSound = true;
    }

    /// <summary>
    /// Each of these shortcuts plays the select sound, opens the service's view and logs an
    /// analytics event under the "Debug" category.
    /// </summary>
    public void OpenLeaderboard()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        BelviriaServiceCenter.core.ShowLeaderBoard();

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("Debug_OpenLeaderboard", "Debug");
    }

    public void OpenAchievement()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        BelviriaServiceCenter.core.ShowAchievement();

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("Debug_OpenAchievement", "Debug");
    }

    public void OpenQuest()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        BelviriaServiceQuestsAndEvents.core.ShowAllQuests();

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("Debug_OpenQuest", "Debug");
    }

    public void OpenSavedGames()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        BelviriaServiceSavedGames.core.ShowSavedGamesUI(5, false);

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("Debug_OpenSavedGames", "Debug");
    }
}
