/*
 * Loads random-talk entries from an XML asset into one static array. Each entry has a personality,
 * a mode and a list of text ids. Lookups scan that array for the first entry matching both values
 * and return either the whole entry or one of its text ids chosen at random. InitData must run
 * first, since both lookups read the array it builds.
 */
using UnityEngine;

public class BelviriaRandomTalkMgr
{
    static BelviriaRandomTalkData[] allTalkData;

    /// <summary>
    /// allTalkData collects the talks of every GameRandomTalks element in the file.
    /// </summary>
    public static void InitData(TextAsset data)
    {
        BelviriaXML xml = new BelviriaXML(data);

        int gameTalkLen = xml.GetElementLength("GameRandomTalks");
        // Reset to empty so a later InitData replaces earlier data instead of adding to it.
        allTalkData = new BelviriaRandomTalkData[0];
        for (int a = 0; a < gameTalkLen; a++)
        {
            BelviriaXMLNode xmlNode = new BelviriaXMLNode(xml.GetElementsByTagName("GameRandomTalks")[a]);
            int talkLen = xmlNode.GetNodesLength("RandomTalk");
            // offset is the number of entries already stored. For example, 3 talks in the first
            // element and 2 in the second fill indices 0-2, then 3-4.
            int offset = allTalkData.Length;
            System.Array.Resize(ref allTalkData, offset + talkLen);
            for (int b = 0; b < talkLen; b++)
            {
                BelviriaXMLNode rndXMLNode = new BelviriaXMLNode(xmlNode.SelectNodes("RandomTalk")[b]);
                BelviriaRandomTalkData rndData = new BelviriaRandomTalkData();
                // The attribute text must parse as an HGC.Personality value; Enum.Parse throws
                // otherwise. The mode attribute below has the same rule for HGC.RandomTalkMode.
                rndData.personalityID = (int)System.Enum.Parse(typeof(HGC.Personality), rndXMLNode.GetAttributes("personalityID"));
                rndData.mode = (int)System.Enum.Parse(typeof(HGC.RandomTalkMode), rndXMLNode.GetAttributes("mode"));

                int textLen = rndXMLNode.GetNodesLength("Text");
                rndData.textIDs = new string[textLen];
                for (int c = 0; c < textLen; c++)
                {
                    BelviriaXMLNode textXMLNode = new BelviriaXMLNode(rndXMLNode.SelectNodes("Text")[c]);
                    rndData.textIDs[c] = textXMLNode.GetAttributes("id");
                    textXMLNode.Destroy();
                    textXMLNode = null;
                }

                allTalkData[offset + b] = rndData;
                rndXMLNode.Destroy();
                rndXMLNode = null;
            }
            xmlNode.Destroy();
            xmlNode = null;
        }
    }

    public static BelviriaRandomTalkData GetRandomTalkData(int personalityID, int mode)
    {
        int len = allTalkData.Length;
        for (int a = 0; a < len; a++)
        {
            // The first match wins. With no match, a new default entry is returned instead of
            // null.
            if (allTalkData[a].personalityID == personalityID && allTalkData[a].mode == mode)
            {
                return allTalkData[a];
            }
        }
        return new BelviriaRandomTalkData();
    }

    public static string GetRandomTalkDataText(int personalityID, int mode)
    {
        int len = allTalkData.Length;
        if (personalityID == 99 && mode == 0)
        {
            int rnd = Random.Range(0, 101);
            if (rnd <= 50)
            {
                personalityID = 99;
            }
        }
        for (int a = 0; a < len; a++)
        {
            if (allTalkData[a].personalityID == personalityID && allTalkData[a].mode == mode)
            {
                // Random.Range with int bounds excludes the maximum, so any index from 0 to
                // Length-1 can be picked.
                return allTalkData[a].textIDs[Random.Range(0, allTalkData[a].textIDs.Length)];
            }
        }
        // No entry matched this personality and mode.
        return string.Empty;
    }
}
