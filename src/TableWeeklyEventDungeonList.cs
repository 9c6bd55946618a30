/*
 * Loads the weekly event dungeon table once, when the singleton is first built, into a dictionary
 * keyed by each row's no. Static getters then read the reward columns of a single row through
 * GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The weekday event dungeons (1 to 7): the region open that day and its clear reward.
/// </summary>
class TableWeeklyEventDungeonList : GSingleton<TableWeeklyEventDungeonList>
{
	private Dictionary<int, TableWeeklyEventDungeonListData> _sheet = new Dictionary<int, TableWeeklyEventDungeonListData>();

	public TableWeeklyEventDungeonList()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/206_WeeklyEventDungeonList", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Starts at 1 to skip the header line. Each line has its trailing carriage return cut
		// before it is split on tabs, and a line with one field or fewer, such as an empty last
		// line, is skipped.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableWeeklyEventDungeonListData data = new TableWeeklyEventDungeonListData(splitData);
			// A duplicate no throws ArgumentException from Dictionary.Add and stops the load.
			_sheet.Add(data.no, data);
		}
	}

	public static Dictionary<int, TableWeeklyEventDungeonListData> GetSheet()
	{ return instance._sheet; }

	public static ItemType GetArenaClearRewardType(int tableNo)
	{ return GetRow(tableNo).arenaClearRewardType; }

	public static int GetArenaClearRewardNo(int tableNo)
	{ return GetRow(tableNo).arenaClearRewardNo; }

	public static int GetArenaClearRewardAmount(int tableNo)
	{ return GetRow(tableNo).arenaClearRewardAmount; }

	private static TableWeeklyEventDungeonListData GetRow(int tableNo)
	{
		// An unknown key is logged, and the dictionary indexer on the following line then throws
		// KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
