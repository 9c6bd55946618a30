/*
 * Loads the region sheet TableData/202_Region once into TableRegionData rows keyed by region
 * number and serves each column through static getters. Every getter goes through GetRow, which
 * first brings the localized region names in line with StringTableLoader's current language, so
 * names follow a language change without an explicit reload. The constructor parses the base file
 * and then applies the localized file. ReloadStringSheet only overwrites text in rows the
 * constructor already added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Regions of the worlds: their dungeons start at startDungeonNo and follow the linked dungeon
/// numbers.
/// </summary>
class TableRegion : GSingleton<TableRegion>
{
	/// <summary>
	/// Language whose localized texts are currently applied; ReloadStringSheet compares against it
	/// so the same localized file is not read twice in a row.
	/// </summary>
	private Language _localize;
	private Dictionary<int, TableRegionData> _sheet = new Dictionary<int, TableRegionData>();

	public TableRegion()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/202_Region", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Starts at 1 to skip the header row; each line has its '\r' cut off before the tab split,
		// and a line with at most one field, such as the empty string after a final newline, is
		// skipped.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableRegionData data = new TableRegionData(splitData);
			// Dictionary.Add throws ArgumentException if two rows share a region number.
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static TableRegionData GetData(int tableNo)
	{ return GetRow(tableNo); }

	public static Dictionary<int, TableRegionData> GetSheet()
	{
		// Applies the current language first, then returns the live dictionary itself, so anything
		// a caller changes in it is seen by every getter.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet;
	}

	public static string GetRegionName(int tableNo)
	{ return GetRow(tableNo).regionName; }

	public static RegionType GetType(int tableNo)
	{ return GetRow(tableNo).type; }

	public static int GetStartDungeonNo(int tableNo)
	{ return GetRow(tableNo).startDungeonNo; }

	public static int GetDungeonCount(int tableNo)
	{ return GetRow(tableNo).dungeonCount; }

	public static int GetLinkedRegionNo(int tableNo)
	{ return GetRow(tableNo).linkedRegionNo; }

	public static ElementalType GetElemental(int tableNo)
	{ return GetRow(tableNo).elemental; }

	public static int GetClearRewardGem(int tableNo)
	{ return GetRow(tableNo).clearRewardGem; }

	public static string GetBannerImg(int tableNo)
	{ return GetRow(tableNo).bannerImg; }

	private static TableRegionData GetRow(int tableNo)
	{
		// A missing key is only logged here; the indexer below then throws KeyNotFoundException,
		// so callers must pass a number that exists in the sheet.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/202_Region_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		// Set before the file is read, so if reading throws partway, this language still counts as
		// applied and later calls do not retry it.
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/202_Region_" + nation.ToString(), typeof(TextAsset));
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
			// Each localized row is matched by its number in column 0; a number that is not in the
			// base sheet makes the indexer throw KeyNotFoundException.
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
