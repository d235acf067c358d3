/*
 * Loads localized text. LoadXML parses every TextAsset and must run before SetLanguage.
 * SetLanguage picks the parsed file at the enum's index and rebuilds a dictionary: each Texts
 * element's id names a category holding its Text id and value pairs, with %br% turned into
 * newlines. GetTranslateFromID scans a category, GLOBAL by default. It returns the value,
 * lowercased on request. It returns the id plus _ERROR_0 before any language is set, and plus
 * _ERROR_1 when the id is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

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
	/// Short codes listed in the same order as Languages.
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

	public void LoadXML()
	{
		totalData = languageXML.Length;
		xmlData = new BelviriaXML[totalData];
		for (int i = 0; i < totalData; i++)
		{
			xmlData[i] = new BelviriaXML(languageXML[i]);
		}
	}

	private void InitLanguageData(Languages langID)
	{
		if (langDatas != null)
		{
			langDatas.Clear();
		}
		langDatas = new Dictionary<string, LanguageData[]>();
		// languageXML must be ordered like Languages; too few files makes this index throw.
		BelviriaXML langXml = xmlData[(int)langID];
		int textsCount = langXml.GetElementLength("Texts");
		for (int i = 0; i < textsCount; i++)
		{
			BelviriaXMLNode textsNode = new BelviriaXMLNode(langXml.GetElementsByTagName("Texts")[i]);
			string categoryId = textsNode.GetAttributes("id");
			int nodesLength = textsNode.GetNodesLength("Text");
			LanguageData[] categoryTexts = new LanguageData[nodesLength];
			for (int j = 0; j < nodesLength; j++)
			{
				BelviriaXMLNode textNode = new BelviriaXMLNode(textsNode.SelectNodes("Text")[j]);
				categoryTexts[j] = default(LanguageData);
				categoryTexts[j].id = textNode.GetAttributes("id");
				categoryTexts[j].value = textNode.GetAttributes("value");
				categoryTexts[j].value = categoryTexts[j].value.Replace("%br%", "\n");
				textNode.Destroy();
				textNode = null;
			}
			// A repeated category id makes Dictionary.Add throw.
			langDatas.Add(categoryId, categoryTexts);
			textsNode.Destroy();
			textsNode = null;
		}
		if (BelviriaGameData.showLogs)
		{
			Debug.Log("Language Data Initialized !!");
		}
	}

	/// <summary>
	/// This overload takes a bool as its second argument, so a call like ("x", true) lowercases
	/// from GLOBAL instead of treating true as a category.
	/// </summary>
	public string GetTranslateFromID(string id, bool toLower)
	{
		return GetTranslateFromID(id, "GLOBAL", toLower);
	}

	public string GetTranslateFromID(string id, string category = "GLOBAL", bool toLower = false)
	{
		if (langDatas == null)
		{
			return id + "_ERROR_0";
		}
		// An unknown category makes the dictionary indexer throw KeyNotFoundException.
		LanguageData[] categoryTexts = langDatas[category];
		int i = 0;
		for (int textCount = categoryTexts.Length; i < textCount; i++)
		{
			LanguageData languageData = categoryTexts[i];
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
