/*
 * Holds one weekday event dungeon row parsed from five tab-split columns: the row number, the open
 * region, and the clear reward's item type, number and amount.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableWeeklyEventDungeonList (TableData/206_WeeklyEventDungeonList).
/// </summary>
public class TableWeeklyEventDungeonListData
{
	protected int _no;
	protected int _openRegion;
	protected ItemType _arenaClearRewardType;
	protected int _arenaClearRewardNo;
	protected int _arenaClearRewardAmount;

	public TableWeeklyEventDungeonListData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_openRegion = Convert.ToInt32(splitData[1]);
		// The reward type column is read as an integer and cast straight to ItemType, so a number
		// with no matching enum member is kept as it is.
		_arenaClearRewardType = (ItemType)Convert.ToInt32(splitData[2]);
		_arenaClearRewardNo = Convert.ToInt32(splitData[3]);
		_arenaClearRewardAmount = Convert.ToInt32(splitData[4]);
	}

	public int no { get { return _no; } }
	public int openRegion { get { return _openRegion; } }
	public ItemType arenaClearRewardType { get { return _arenaClearRewardType; } }
	public int arenaClearRewardNo { get { return _arenaClearRewardNo; } }
	public int arenaClearRewardAmount { get { return _arenaClearRewardAmount; } }
}
