/*
 * Loads the growth type sheet and overlays its three texts from a sheet for the current language.
 * Every lookup goes through GetRow, which reapplies the language first, so a language switch takes
 * effect on the next getter call without reloading the base sheet. The base sheet and the
 * localized sheet must carry the same row numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The growth types of the creatures: their texts.
/// </summary>
class TableCratureGrownUp : GSingleton<TableCratureGrownUp>
{
	private Language _localize;
	private Dictionary<int, TableCratureGrownUpData> _sheet = new Dictionary<int, TableCratureGrownUpData>();

	public TableCratureGrownUp()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/115_CratureGrownUp", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableCratureGrownUpData data = new TableCratureGrownUpData(splitData);
			_sheet.Add(data.no, data);
		}
		// The starting language is applied once the base rows exist, since the overlay writes into
		// them.
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static string GetDescription(int tableNo)
	{ return GetRow(tableNo).description; }

	public static string GetGrownUpType(int tableNo)
	{ return GetRow(tableNo).grownUpType; }

	public static string GetStatDistributionType(int tableNo)
	{ return GetRow(tableNo).statDistributionType; }

	private static TableCratureGrownUpData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// The reload runs after the missing-key log and before the lookup, so it also happens for
		// a number that then throws.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/115_CratureGrownUp_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		// Returns at once when no language is set or the texts already match it, so calling this
		// on every lookup loads the localized sheet only when the language changes.
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		// The file name ends with the enum member's name, so each Language member other than None
		// needs its own resource.
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/115_CratureGrownUp_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			List<string> localizeString = new List<string>(splitData);
			// Dropping column 0, the row number, makes index 0 the description, 1 the growth type
			// and 2 the stat distribution type.
			localizeString.RemoveAt(0);
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
