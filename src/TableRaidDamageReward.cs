/*
 * Loads the raid damage reward sheet into a dictionary keyed by row number, then overlays the
 * description texts for the current language. ReloadStringSheet stores the last loaded language in
 * _localize and reloads only when the new one differs and is not None. GetRow calls it on every
 * lookup, so a language switch takes effect on the next getter call without rebuilding the
 * singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The weekly raid damage rewards, a chain from 514100001 through linkedRewardNo (-1 at its end).
/// </summary>
class TableRaidDamageReward : GSingleton<TableRaidDamageReward>
{
	private Language _localize;
	private Dictionary<int, TableRaidDamageRewardData> _sheet = new Dictionary<int, TableRaidDamageRewardData>();

	public TableRaidDamageReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/514_RaidDamageReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header is skipped, '\r' is trimmed, and lines with one cell or none are ignored.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableRaidDamageRewardData data = new TableRaidDamageRewardData(splitData);
			_sheet.Add(data.no, data);
		}
		// Must run after the sheet is filled, because the localized file is applied to existing
		// rows by their number.
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static int GetLinkedRewardNo(int tableNo)
	{ return GetRow(tableNo).linkedRewardNo; }

	public static string GetRaidRankRewardDescription(int tableNo)
	{ return GetRow(tableNo).raidRankRewardDescription; }

	public static List<ItemType> GetItemTypeList(int tableNo)
	{ return GetRow(tableNo).itemTypeList; }

	public static List<int> GetDamageRankRewardNoList(int tableNo)
	{ return GetRow(tableNo).damageRankRewardNoList; }

	public static List<int> GetDamageRankRewardAmountList(int tableNo)
	{ return GetRow(tableNo).damageRankRewardAmountList; }

	private static TableRaidDamageRewardData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Runs even for an unknown key, so the logged error is followed by the reload and then by
		// a KeyNotFoundException.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/514_RaidDamageReward_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		// _localize is set before the file loads, so if loading throws, the language still counts
		// as loaded and a later call with it returns early.
		_localize = nation;
		// The file name is built from the enum name; for example, Language.English gives
		// TableDataLocalize/514_RaidDamageReward_English.
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/514_RaidDamageReward_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			// The first cell is the row number, and removing it leaves only the texts, in the
			// order ChangeLocalizeData reads them.
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			// A row number that is missing from the main sheet throws KeyNotFoundException.
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
