/*
 * Loads the attendance reward rows into a shared map and returns each row's count or reward lists
 * by row number.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The guild attendance rewards from 1: the members present and what each reward gives.
/// </summary>
class TableGuildAttendance : GSingleton<TableGuildAttendance>
{
	private Dictionary<int, TableGuildAttendanceData> _sheet = new Dictionary<int, TableGuildAttendanceData>();

	public TableGuildAttendance()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/517_GuildAttendance", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableGuildAttendanceData data = new TableGuildAttendanceData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Returns how many rows were loaded; it is not checked against the row numbers, so looping
	/// from 1 to this count assumes numbering without gaps.
	/// </summary>
	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static int GetAttendanceCount(int tableNo)
	{ return GetRow(tableNo).attendanceCount; }

	/// <summary>
	/// The list is the row's own, so changes made to it persist for later calls.
	/// </summary>
	public static List<ItemType> GetRewardTypeList(int tableNo)
	{ return GetRow(tableNo).rewardTypeList; }

	public static List<int> GetRewardAmountList(int tableNo)
	{ return GetRow(tableNo).rewardAmountList; }

	public static List<int> GetRewardIncreaseList(int tableNo)
	{ return GetRow(tableNo).rewardIncreaseList; }

	private static TableGuildAttendanceData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// An unknown number throws from the indexer after being logged.
		return instance._sheet[tableNo];
	}
}
