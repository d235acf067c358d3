using System;
using UnityEngine;

/// <summary>
/// The XML data files of the game. Init runs once the game database is loaded and builds the
/// data the rest of the game reads: levels, player save, language and random talks.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/XML Asset")]
public class BelviriaXmlAsset : ScriptableObject
{
    public TextAsset gameLevelXML;

    /// <summary>
    /// Ordered like HinolanguageMgr.Languages (en, id, jp, cn, kr, ru, sp); missing languages fall
    /// back to the first.
    /// </summary>
    public TextAsset[] languageXML;

    public TextAsset randomTalkXML;

    public void Init()
    {
        BelviriaGameData.InitGameLevelData(gameLevelXML.text);

        // Builds the new-player data, then replaces it with the saved player if there is one.
        new BelviriaUserData().Init();
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.LoadPlayerData();

        if (HinolanguageMgr.core != null)
        {
            HinolanguageMgr.core.languageXML = languageXML;
            HinolanguageMgr.core.LoadXML();

            int language = Array.IndexOf(new string[] { "en", "id", "jp", "cn", "kr", "ru", "sp" }, player.currentLanguage);
            if (language < 0 || language >= languageXML.Length)
                language = 0;
            HinolanguageMgr.core.SetLanguage((HinolanguageMgr.Languages)language);
        }

        BelviriaRandomTalkMgr.InitData(randomTalkXML);
    }
}
