/*
 * Parses TableData/519_SpecialRouletteReward into rows keyed by roulette number. The table has no
 * localized texts, so GetRow reads the dictionary directly without a language reload. Callers get
 * the whole row through GetData for the wheel lists, or only the point cost through GetBuyPoint.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The special roulettes: the wheel (type, number, amount and points of each piece) and the reward
/// bought with buyPoint points.
/// </summary>
class TableSpecialRouletteReward : GSingleton<TableSpecialRouletteReward>
{
	private Dictionary<int, TableSpecialRouletteRewardData> _sheet = new Dictionary<int, TableSpecialRouletteRewardData>();

	public TableSpecialRouletteReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/519_SpecialRouletteReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// Skips the header at index 0 and blank lines; '\r' is stripped before splitting on
			// tabs.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableSpecialRouletteRewardData data = new TableSpecialRouletteRewardData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static TableSpecialRouletteRewardData GetData(int tableNo)
	{ return GetRow(tableNo); }

	public static int GetBuyPoint(int tableNo)
	{ return GetRow(tableNo).buyPoint; }

	private static TableSpecialRouletteRewardData GetRow(int tableNo)
	{
		// An unknown roulette number is only logged; the indexer then throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
