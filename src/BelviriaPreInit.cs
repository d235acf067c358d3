/*
 * Copies inspector switches into static game settings in Awake and starts the video-ad service in
 * Start.
 */
using UnityEngine;

public class BelviriaPreInit : BelviriaMonoBehaviour
{
    [Header("Skip Settings")]
    public bool skipBranding = false;
    public bool skipMainMenu = false;
    public bool skipAllStory = false;

    [Header("Dev Settings")]
    public bool cheatON = false;
    public bool mouseUIInteration= false;
    public bool editorMode = false;
    public bool showMenuInPreinit;

    public bool showLogs = false;
    public float gameVersion;
    public string gameVersionCode;

    private void Awake()
    {
        BelviriaGameConfig.DeveloperMode = cheatON;
        BelviriaGameData.showLogs = showLogs;

        BelviriaGameData.GAME_VERSION = gameVersion;
        BelviriaGameData.GAME_VERSION_CODE = gameVersionCode;

        // Editor mode overrides showLogs and sets BelviriaGameData.cheatON, a separate flag from
        // the BelviriaGameConfig.DeveloperMode that cheatON controls.
        if (editorMode) {
            BelviriaGameData.showLogs = true;
            BelviriaGameData.cheatON = true;
        }
    }

    void Start()
    {
        BelviriaServiceVideoAds.core.Init();
    }
}
