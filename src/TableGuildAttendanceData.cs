/*
 * Parses one attendance row: the number, the members needed, then three reward slots spread over
 * three column groups, with types in columns 2 to 4, amounts in 5 to 7 and increases in 8 to 10.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableGuildAttendance (TableData/517_GuildAttendance).
/// </summary>
public class TableGuildAttendanceData
{
	protected int _no;
	protected int _attendanceCount;
	protected List<ItemType> _rewardTypeList = new List<ItemType>();
	protected List<int> _rewardAmountList = new List<int>();
	protected List<int> _rewardIncreaseList = new List<int>();

	public TableGuildAttendanceData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_attendanceCount = Convert.ToInt32(splitData[1]);
		// A cell of exactly "-1" marks an empty slot and is skipped, so with slots 1 and 3 filled
		// each list has two entries and slot 3 moves to index 1.
		for (int i = 2; i < 5; ++i)
		{
			if (splitData[i] != "-1") { _rewardTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 5; i < 8; ++i)
		{
			if (splitData[i] != "-1") { _rewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 8; i < 11; ++i)
		{
			if (splitData[i] != "-1") { _rewardIncreaseList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public int attendanceCount { get { return _attendanceCount; } }
	public List<ItemType> rewardTypeList { get { return _rewardTypeList; } }
	public List<int> rewardAmountList { get { return _rewardAmountList; } }
	public List<int> rewardIncreaseList { get { return _rewardIncreaseList; } }
}
