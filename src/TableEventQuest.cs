/*
 * Loads the event quest rows by number, then overlays their descriptions from a per-language
 * sheet. The constructor parses the base table and applies the current language once. Every GetRow
 * call asks ReloadStringSheet again, and the cached _localize makes that a no-op until the
 * language changes, so texts follow a language switch without the base table being parsed again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The event quest tiers: the count each tier needs.
/// </summary>
class TableEventQuest : GSingleton<TableEventQuest>
{
	/// <summary>
	/// Language whose texts are in the rows now; it is compared before each reload.
	/// </summary>
	private Language _localize;
	private Dictionary<int, TableEventQuestData> _sheet = new Dictionary<int, TableEventQuestData>();

	public TableEventQuest()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/193_EventQuest", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableEventQuestData data = new TableEventQuestData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static string GetDescription(int tableNo)
	{ return GetRow(tableNo).description; }

	public static int GetFunctionValue(int tableNo)
	{ return GetRow(tableNo).functionValue; }

	private static TableEventQuestData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Runs before the row is read, so the description returned is in the current language.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/193_EventQuest_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/193_EventQuest_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			// Column 0 names the row to update and is removed, leaving the texts in the order
			// ChangeLocalizeData reads them.
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			// A row number that is not in the base sheet throws here.
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
