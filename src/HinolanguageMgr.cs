using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the translation table for one language at a time; SetLanguage must run after LoadXML, or
/// lookups return the id with an error suffix.
/// </summary>
public class HinolanguageMgr : MonoBehaviour
{
	public enum Languages
	{
		ENGLISH,
		INDONESIAN,
		JAPAN,
		CHINA,
		KOREAN,
		RUSSIAN,
		SPANISH
	}

	private struct LanguageData
	{
		public string id;

		public string value;
	}

	/// <summary>
	/// Parallel to Languages by position; the order must match the enum.
	/// </summary>
	private string[] languageID = new string[7] { "en", "id", "jp", "cn", "kr", "ru", "sp" };

	private Dictionary<string, LanguageData[]> langDatas;

	public TextAsset[] languageXML;

	private BelviriaXML[] xmlData;

	private Languages curLanguageID;

	private int totalData;

	public static HinolanguageMgr core;

	private void Awake()
	{
		core = this;
	}

	/// <summary>
	/// languageXML must be ordered like the Languages enum, since InitLanguageData indexes xmlData
	/// by the enum value.
	/// </summary>
	public void LoadXML()
	{
		totalData = languageXML.Length;
		xmlData = new BelviriaXML[totalData];
		for (int i = 0; i < totalData; i++)
		{
			xmlData[i] = new BelviriaXML(languageXML[i]);
		}
	}

	/// <summary>
	/// Rebuilds the whole table from the XML for langID; each Texts element becomes one category
	/// keyed by its id attribute.
	/// </summary>
	private void InitLanguageData(Languages langID)
	{
		if (langDatas != null)
		{
			langDatas.Clear();
		}
		langDatas = new Dictionary<string, LanguageData[]>();
		BelviriaXML belviriaXML = xmlData[(int)langID];
		int num = belviriaXML.GetElementLength("Texts");
		for (int i = 0; i < num; i++)
		{
			BelviriaXMLNode belviriaXMLNode = new BelviriaXMLNode(belviriaXML.GetElementsByTagName("Texts")[i]);
			string attributes = belviriaXMLNode.GetAttributes("id");
			int nodesLength = belviriaXMLNode.GetNodesLength("Text");
			LanguageData[] array = new LanguageData[nodesLength];
			for (int j = 0; j < nodesLength; j++)
			{
				BelviriaXMLNode belviriaXMLNode2 = new BelviriaXMLNode(belviriaXMLNode.SelectNodes("Text")[j]);
				string attributes2 = belviriaXMLNode2.GetAttributes("id");
				array[j] = default(LanguageData);
				array[j].id = belviriaXMLNode2.GetAttributes("id");
				array[j].value = belviriaXMLNode2.GetAttributes("value");
				// The XML marks line breaks as %br%, which is turned into a real newline here.
				array[j].value = array[j].value.Replace("%br%", "\n");
				belviriaXMLNode2.Destroy();
				belviriaXMLNode2 = null;
			}
			// Dictionary.Add throws if two Texts elements share the same id.
			langDatas.Add(attributes, array);
			belviriaXMLNode.Destroy();
			belviriaXMLNode = null;
		}
		if (BelviriaGameData.showLogs)
		{
			Debug.Log("Language Data Initialized !!");
		}
	}

	public string GetTranslateFromID(string id, bool toLower)
	{
		return GetTranslateFromID(id, "GLOBAL", toLower);
	}

	/// <summary>
	/// Does a linear search within the category; an unknown category throws KeyNotFoundException
	/// instead of returning an error string.
	/// </summary>
	public string GetTranslateFromID(string id, string category = "GLOBAL", bool toLower = false)
	{
		if (langDatas == null)
		{
			// Suffix _ERROR_0 means no language has been set yet; _ERROR_1 below means the id is
			// missing from the category.
			return id + "_ERROR_0";
		}
		LanguageData[] array = langDatas[category];
		int i = 0;
		for (int num = array.Length; i < num; i++)
		{
			LanguageData languageData = array[i];
			if (languageData.id == id)
			{
				if (toLower)
				{
					return languageData.value.ToLower();
				}
				return languageData.value;
			}
		}
		return id + "_ERROR_1";
	}

	public void SetLanguage(Languages languageID)
	{
		curLanguageID = languageID;
		InitLanguageData(curLanguageID);
	}
}
