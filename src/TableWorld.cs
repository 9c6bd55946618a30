/*
 * Loads the world table into a dictionary keyed by world no and keeps world names in step with the
 * selected language. Every static getter goes through GetRow, which re-applies the current
 * language before reading, so a language switch is picked up on the next lookup. ReloadStringSheet
 * reloads only when the language differs from the one last applied. It needs the base rows already
 * loaded, since it updates them by number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Worlds of the world map: their regions run from startRegionNo for regionCount numbers.
/// </summary>
class TableWorld : GSingleton<TableWorld>
{
	private Language _localize;
	private Dictionary<int, TableWorldData> _sheet = new Dictionary<int, TableWorldData>();

	public TableWorld()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/203_World", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableWorldData data = new TableWorldData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static Dictionary<int, TableWorldData> GetSheet()
	{
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet;
	}

	public static string GetWorldName(int tableNo)
	{ return GetRow(tableNo).worldName; }

	public static WorldType GetType(int tableNo)
	{ return GetRow(tableNo).type; }

	public static int GetStartRegionNo(int tableNo)
	{ return GetRow(tableNo).startRegionNo; }

	public static int GetRegionCount(int tableNo)
	{ return GetRow(tableNo).regionCount; }

	public static int GetLinkedWorldNo(int tableNo)
	{ return GetRow(tableNo).linkedWorldNo; }

	public static int GetLinkedToggleWorld(int tableNo)
	{ return GetRow(tableNo).linkedToggleWorld; }

	public static int GetGainStarRewardNo(int tableNo)
	{ return GetRow(tableNo).gainStarRewardNo; }

	public static string GetWorldPrefabFolderName(int tableNo)
	{ return GetRow(tableNo).worldPrefabFolderName; }

	private static TableWorldData GetRow(int tableNo)
	{
		// An unknown key is logged, and the indexer below then throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Re-checks the language on every lookup. After the first call for a given language this
		// costs one comparison.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/203_World_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/203_World_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			// Drops the row number so the localized world name sits at index 0 for
			// ChangeLocalizeData. A number missing from the base table throws
			// KeyNotFoundException.
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
