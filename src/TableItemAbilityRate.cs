/*
 * Loads the ability-rate sheet into rows keyed by number, then overlays each row's texts from a
 * per-language file. The constructor parses TableData/163_ItemAbilityRate and applies the current
 * language. Every later lookup through GetRow first re-applies the current language, so a language
 * switch takes effect on the next read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The random options a creature item can roll: the abilities, their icons ("None" for no icon),
/// tooltips and grades.
/// </summary>
class TableItemAbilityRate : GSingleton<TableItemAbilityRate>
{
	/// <summary>
	/// The language whose texts are loaded. It starts at the enum's default value and lets
	/// ReloadStringSheet skip repeated loads.
	/// </summary>
	private Language _localize;
	private Dictionary<int, TableItemAbilityRateData> _sheet = new Dictionary<int, TableItemAbilityRateData>();

	public TableItemAbilityRate()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/163_ItemAbilityRate", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableItemAbilityRateData data = new TableItemAbilityRateData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static List<int> GetCreatureItemOptionList(int tableNo)
	{ return GetRow(tableNo).creatureItemOptionList; }

	/// <summary>
	/// order indexes the row's list directly, so a value outside the list throws rather than
	/// returning a fallback.
	/// </summary>
	public static string GetCreatureItemIconInfoByOrder(int tableNo, int order)
	{ return GetRow(tableNo).creatureItemIconInfoList[order]; }

	public static string GetCreatureItemOptionToolTipByOrder(int tableNo, int order)
	{ return GetRow(tableNo).creatureItemOptionToolTipList[order]; }

	public static GradeType GetCreatureItemOptionGradeByOrder(int tableNo, int order)
	{ return GetRow(tableNo).creatureItemOptionGradeList[order]; }

	private static TableItemAbilityRateData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Runs even when the key check above failed. When the language has not changed, the early
		// return keeps it cheap.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/163_ItemAbilityRate_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		// Recorded before the file is read. If loading or a row update throws, later calls with
		// the same language return early and do not retry.
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/163_ItemAbilityRate_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			// Column 0 is the row number used to find the row; the remaining columns are passed on
			// in order. A number missing from the base sheet makes the indexer throw
			// KeyNotFoundException.
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
