/*
 * Parses one calendar row: the key, the retention day, then three parallel slot ranges for item
 * types, item numbers and amounts.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableDailyReward (TableData/504_DailyReward).
/// </summary>
public class TableDailyRewardData
{
	protected int _no;
	protected int _retentionDay;
	protected List<ItemType> _dailyRewardList = new List<ItemType>();
	protected List<int> _dailyRewardIndexList = new List<int>();
	protected List<int> _dailyRewardAmountList = new List<int>();

	public TableDailyRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_retentionDay = Convert.ToInt32(splitData[1]);
		// Each list has seven slots: types in columns 2-8, numbers in 9-15 and amounts in 16-22.
		// Each list is compacted on its own, so entry k of the three lists belongs together only
		// while the "-1" slots line up. Types "3, -1, 5" with numbers "10, 11, 12" give [3, 5] and
		// [10, 11, 12].
		for (int i = 2; i < 9; ++i)
		{
			if (splitData[i] != "-1") { _dailyRewardList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 9; i < 16; ++i)
		{
			if (splitData[i] != "-1") { _dailyRewardIndexList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 16; i < 23; ++i)
		{
			if (splitData[i] != "-1") { _dailyRewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public int retentionDay { get { return _retentionDay; } }
	public List<ItemType> dailyRewardList { get { return _dailyRewardList; } }
	public List<int> dailyRewardIndexList { get { return _dailyRewardIndexList; } }
	public List<int> dailyRewardAmountList { get { return _dailyRewardAmountList; } }
}
