/*
 * Parses TableData/518_RetentionItem into rows keyed by number and serves each item's name and day
 * count through static getters. GetRow reapplies StringTableLoader's current language before every
 * read. As a result, GetName returns the text of the language active at call time, and the first
 * read after a language change loads the new localized file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The rewards paid over days (monthly box, new user and returning user rewards): their name and
/// days.
/// </summary>
class TableRetentionItem : GSingleton<TableRetentionItem>
{
	private Language _localize;
	private Dictionary<int, TableRetentionItemData> _sheet = new Dictionary<int, TableRetentionItemData>();

	public TableRetentionItem()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/518_RetentionItem", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Row 0 is the header; '\r' is stripped before splitting on tabs, and lines with one field
		// or fewer, such as a trailing empty line, are skipped.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableRetentionItemData data = new TableRetentionItemData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static string GetName(int tableNo)
	{ return GetRow(tableNo).name; }

	public static int GetRetentionDay(int tableNo)
	{ return GetRow(tableNo).retentionDay; }

	private static TableRetentionItemData GetRow(int tableNo)
	{
		// An unknown number is only logged; the indexer below still throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/518_RetentionItem_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		// Returns without work for Language.None or when this language's texts are already
		// applied, so the per-read call from GetRow costs only a comparison.
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/518_RetentionItem_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			// Rows are matched by the number in column 0 after that column is dropped from
			// localizeString, so the name is localizeString[0].
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
