/*
 * Loads TableData/105_VipBenefit into TableVipBenefitData rows keyed by VIP level and serves each
 * perk through static getters. GetRow applies StringTableLoader's current language before every
 * read, so localized texts follow language changes. ReloadStringSheet loads a localized file only
 * when the language is not None and differs from the one last applied. GetTableCount reports how
 * many levels are loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The VIP levels from 0: the points needed and the perks of each level.
/// </summary>
class TableVipBenefit : GSingleton<TableVipBenefit>
{
	/// <summary>
	/// Last language applied; lets the reload done before every read return immediately while the
	/// language is unchanged.
	/// </summary>
	private Language _localize;
	private Dictionary<int, TableVipBenefitData> _sheet = new Dictionary<int, TableVipBenefitData>();

	public TableVipBenefit()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/105_VipBenefit", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Skips the header row and blank lines; each line loses its '\r' before splitting on tabs.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableVipBenefitData data = new TableVipBenefitData(splitData);
			// A duplicated level number makes Dictionary.Add throw ArgumentException.
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	/// <summary>
	/// Counts rows, not the highest key. With levels 0 to 9 and no gaps it returns 10, so the top
	/// level is the count minus one.
	/// </summary>
	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static float GetVipRequirePoint(int tableNo)
	{ return GetRow(tableNo).vipRequirePoint; }

	public static float GetVipDungeonGoldBonus(int tableNo)
	{ return GetRow(tableNo).vipDungeonGoldBonus; }

	public static float GetVipAutoSpeedRate(int tableNo)
	{ return GetRow(tableNo).vipAutoSpeedRate; }

	public static string GetVipSpeedDisplay(int tableNo)
	{ return GetRow(tableNo).vipSpeedDisplay; }

	public static int GetVipGemAttackChance(int tableNo)
	{ return GetRow(tableNo).vipGemAttackChance; }

	public static int GetVipAttendDoubleBonus(int tableNo)
	{ return GetRow(tableNo).vipAttendDoubleBonus; }

	public static int GetVipMarketEnable(int tableNo)
	{ return GetRow(tableNo).vipMarketEnable; }

	public static int GetVipChTwCountAdd(int tableNo)
	{ return GetRow(tableNo).vipChTwCountAdd; }

	public static int GetVipChTwCountRecharge(int tableNo)
	{ return GetRow(tableNo).vipChTwCountRecharge; }

	public static int GetVipLuckyRubyFestivalChallengeMaxCount(int tableNo)
	{ return GetRow(tableNo).vipLuckyRubyFestivalChallengeMaxCount; }

	public static int GetVipSweepTicketConsumeMaxCount(int tableNo)
	{ return GetRow(tableNo).vipSweepTicketConsumeMaxCount; }

	public static int GetVipAchieveRewardCreature(int tableNo)
	{ return GetRow(tableNo).vipAchieveRewardCreature; }

	public static List<string> GetVipGradeBonusScriptList(int tableNo)
	{ return GetRow(tableNo).vipGradeBonusScriptList; }

	private static TableVipBenefitData GetRow(int tableNo)
	{
		// A missing level is only logged; the indexer below then throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/105_VipBenefit_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		// Recorded before the file is read, so a load that throws partway is not retried for the
		// same language.
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/105_VipBenefit_" + nation.ToString(), typeof(TextAsset));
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
			// Localized rows are matched by their level in column 0, which RemoveAt(0) drops from
			// localizeString first; a level missing from the base sheet throws
			// KeyNotFoundException.
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
