/*
 * Loads the gain table into a dictionary keyed by creature row number in its constructor, and
 * answers, for each way of gaining, the one int stored for it. Every static getter reads the same
 * TableCreatureGainData row through GetRow, so an unknown number fails the same way for all of
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// How the creatures can be gained besides drops: 0 where a way does not apply; gainEvolve and
/// gainTowerReward hold the creature or the tower reward it comes from.
/// </summary>
class TableCreatureGain : GSingleton<TableCreatureGain>
{
	private Dictionary<int, TableCreatureGainData> _sheet = new Dictionary<int, TableCreatureGainData>();

	public TableCreatureGain()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/118_CreatureGain", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header line is skipped, each line is trimmed at '\r' and split on tabs, and
			// blank lines are skipped. A repeated row number makes Add throw ArgumentException.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableCreatureGainData data = new TableCreatureGainData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Each getter returns the row's raw int without any check or conversion, so interpreting 0 is
	/// left to the caller.
	/// </summary>
	public static int GetGainGacha(int tableNo)
	{ return GetRow(tableNo).gainGacha; }

	public static int GetGainCpGacha(int tableNo)
	{ return GetRow(tableNo).gainCpGacha; }

	public static int GetGainEventGacha(int tableNo)
	{ return GetRow(tableNo).gainEventGacha; }

	public static int GetGainBuyInVipShop(int tableNo)
	{ return GetRow(tableNo).gainBuyInVipShop; }

	public static int GetGainBuyInGuildShop(int tableNo)
	{ return GetRow(tableNo).gainBuyInGuildShop; }

	public static int GetGainBuyInEventShop(int tableNo)
	{ return GetRow(tableNo).gainBuyInEventShop; }

	public static int GetGainEvolve(int tableNo)
	{ return GetRow(tableNo).gainEvolve; }

	public static int GetGainTowerReward(int tableNo)
	{ return GetRow(tableNo).gainTowerReward; }

	public static int GetGainFusion(int tableNo)
	{ return GetRow(tableNo).gainFusion; }

	public static int GetGainRaidReward(int tableNo)
	{ return GetRow(tableNo).gainRaidReward; }

	public static int GetGainBuyInHardShop(int tableNo)
	{ return GetRow(tableNo).gainBuyInHardShop; }

	public static int GetGainSpecialRoulette(int tableNo)
	{ return GetRow(tableNo).gainSpecialRoulette; }

	public static int GetGainMixRecipe(int tableNo)
	{ return GetRow(tableNo).gainMixRecipe; }

	private static TableCreatureGainData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// A missing number is logged, then the dictionary indexer throws KeyNotFoundException, so
		// every getter above fails in this one place.
		return instance._sheet[tableNo];
	}
}
