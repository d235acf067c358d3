/*
 * Runs the HUD's energy recharge on one BelviriaTimeSync and is reachable from anywhere through
 * the static core set in Awake. Initialize reloads energy, refreshes the count and starts the
 * timer only while energy is below MAX_ENERGY. When the timer finishes it grants one energy; when
 * it is disabled it saves progress and re-arms Initialize for when it is enabled again.
 */
using UnityEngine;
using TMPro;

public class BelviriaEnergyTimeSync : MonoBehaviour
{
	public static BelviriaEnergyTimeSync core;

    public BelviriaTimeSync timeSync;

    public TextMeshProUGUI energyTimeText;
    public TextMeshProUGUI energyValueText;

    private void Awake()
    {
        core = this;
    }

    private void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        timeSync.DeInitialized();

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        playerData.LoadEnergy();

        UpdateEnergyDisplay();

        Debug.Log("Initialize Energy Timer : Energy : " + playerData.energy + "/" + BelviriaGameData.MAX_ENERGY);

        // At or above the cap no timer runs and the countdown text is cleared. A span of zero or
        // less grants the energy at once.
        if ((int)playerData.energy < BelviriaGameData.MAX_ENERGY)
        {
            timeSync.Initialize(playerData.energyRechargeElapsed, playerData.energyEncryptedDate, false, Initialize, DisableCallback, TickCallback, FinishCallback);

            float span = timeSync.CalculateElapsedBasedOnLastTimeDate();

            energyTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(span, true);

            if (span <= 0)
            {
                FinishCallback();
            }
            
        }
        else
        {
            energyTimeText.text = string.Empty;
        }
    }

    /// <summary>
    /// Colors the count: 1 is red, 2 or 3 yellow, any other value up to MAX_ENERGY (including 0)
    /// plain, and anything above the cap green, such as 12 of 10.
    /// </summary>
    public void UpdateEnergyDisplay()
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

        int energy = (int)playerData.energy;

        string energyText = string.Empty;

        if (energy == 1)
        {
            energyText = "<color=#FF0000FF>" + energy + "</color>/" + BelviriaGameData.MAX_ENERGY;
        }
        else if (energy > 1 && energy < 4)
        {
            energyText = "<color=#FFFF00FF>" + energy + "</color>/" + BelviriaGameData.MAX_ENERGY;
        }
        else if (energy <= BelviriaGameData.MAX_ENERGY)
        {
            energyText = energy + "/" + BelviriaGameData.MAX_ENERGY;
        }
        else if (energy > BelviriaGameData.MAX_ENERGY)
        {
            energyText = "<color=#00FF00FF>" + energy + "</color>/" + BelviriaGameData.MAX_ENERGY;
        }

        energyValueText.text = energyText;
    }

    /// <summary>
    /// Saves the elapsed recharge time before stopping, then sets Initialize as the enable callback
    /// so the timer resumes from save.
    /// </summary>
    public void DisableCallback()
    {
        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        playerData.SaveEnergy((float)timeSync.timeElapsed);

        timeSync.DeInitialized();
        timeSync.SetEnableCallback(Initialize);
    }

    public void TickCallback()
    {
        energyTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);

        // Re-attaches FinishCallback if the timer has lost it, so the recharge still grants energy
        // when it ends.
        if (timeSync.finishCallback == null)
        {
            timeSync.SetFinishCallback(FinishCallback);
        }
    }

    public void FinishCallback()
    {
        // Stops the timer and zeroes the saved elapsed time before granting one energy.
        timeSync.DeInitialized();

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        playerData.energyRechargeElapsed = 0f;
        playerData.GetEnergy(1);
        
    }
}
