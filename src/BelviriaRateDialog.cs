/*
 * The rating prompt. Activate can hide the "later" button; when it does, the options menu is also
 * hidden until Deactivate restores it, which relies on the stored withLaterButton. RateUs opens
 * the store page, raises the global rated flag, marks and saves the player as rated, and logs it.
 * RemindMe only logs. Every choice closes the dialog.
 */
using UnityEngine;

public class BelviriaRateDialog : BelviriaCustomDialog
{
    public GameObject laterBtn;
    public bool withLaterButton;

    public BelviriaGameOptionsMenu menuOptions;

    public BelviriaSavePlayer savePlayerData;

    public void Activate(bool withLaterButton = true)
    {
        base.Activate();
        this.withLaterButton = withLaterButton;
        // The player captured here is the one that the rate and decline handlers update.
        savePlayerData = BelviriaUserData.GetSelectedPlayerData();
        laterBtn.SetActive(withLaterButton);
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        if (!withLaterButton)
            menuOptions.gameObject.SetActive(false);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
        if (!withLaterButton)
            menuOptions.gameObject.SetActive(true);
    }

    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.dradatec.fs");
        Debug.Log("RATED button pressed");
        // The global flag is set even when no player data is loaded.
        BelviriaGameData.rateButtonTriggered = true;

        if (savePlayerData != null)
        {
            savePlayerData.alreadyRated = true;
            savePlayerData.SaveCustomAnalytics();
            savePlayerData.Save();
        }

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("RateGame_Rated", "-");

        Deactivate();
    }

    public void RateRemindMe()
    {

        Debug.Log("REMIND button pressed");

        if (BelviriaServiceAnalytics.core != null)
            BelviriaServiceAnalytics.core.Log("RateGame_RemindMe", "-");

        Deactivate();
    }

    public void RateNever()
    {
        Debug.Log("DECLINED button pressed");
        // Declining marks the player as rated, and logs the decline, only when opened from
        // gameplay with a player loaded. Otherwise the prompt can appear again.
        if (BelviriaGameData.fromGameplay && savePlayerData != null)
        {
            savePlayerData.alreadyRated = true;
            savePlayerData.SaveCustomAnalytics(); savePlayerData.Save();

            if (BelviriaServiceAnalytics.core != null)
                BelviriaServiceAnalytics.core.Log("RateGame_Declined", "-");
        }

        Deactivate();
    }
}
