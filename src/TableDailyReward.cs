/*
 * Loads the attendance reward table once, in the singleton's constructor, into a dictionary keyed
 * by row number. Callers get a whole row or its retention day through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The attendance calendars: the days of the calendar and the reward of each day.
/// </summary>
class TableDailyReward : GSingleton<TableDailyReward>
{
	private Dictionary<int, TableDailyRewardData> _sheet = new Dictionary<int, TableDailyRewardData>();

	public TableDailyReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/504_DailyReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header line is skipped, '\r' is trimmed and the line is tab-split. A blank line
			// is skipped, and a repeated row number makes Add throw.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableDailyRewardData data = new TableDailyRewardData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static TableDailyRewardData GetData(int tableNo)
	{ return GetRow(tableNo); }

	public static int GetRetentionDay(int tableNo)
	{ return GetRow(tableNo).retentionDay; }

	private static TableDailyRewardData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// A missing row is logged, then the indexer throws KeyNotFoundException.
		return instance._sheet[tableNo];
	}
}
