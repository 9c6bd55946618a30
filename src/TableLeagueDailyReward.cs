/*
 * Loads the daily league reward sheet into a dictionary keyed by row number when the singleton is
 * built. GetSheet returns that dictionary for iteration, and GetFunctionValue reads one row
 * through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The daily PvP rewards by tier: the wins needed (functionValue, shown as name) and the reward.
/// </summary>
class TableLeagueDailyReward : GSingleton<TableLeagueDailyReward>
{
	private Dictionary<int, TableLeagueDailyRewardData> _sheet = new Dictionary<int, TableLeagueDailyRewardData>();

	public TableLeagueDailyReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/502_LeagueDailyReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// Only the text before '\r' is split, which drops the carriage return of CRLF files.
			// Lines with at most one cell are skipped.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableLeagueDailyRewardData data = new TableLeagueDailyRewardData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static Dictionary<int, TableLeagueDailyRewardData> GetSheet()
	{ return instance._sheet; }

	public static int GetFunctionValue(int tableNo)
	{ return GetRow(tableNo).functionValue; }

	private static TableLeagueDailyRewardData GetRow(int tableNo)
	{
		// Logs an unknown number but still indexes, so the lookup throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
