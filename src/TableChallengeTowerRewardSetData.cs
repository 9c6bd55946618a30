/*
 * Parses one tab-split reward set row. Column 0 is the set number, followed by five slots each for
 * item type, item number and amount.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableChallengeTowerRewardSet (TableData/509_ChallengeTowerRewardSet).
/// </summary>
public class TableChallengeTowerRewardSetData
{
	protected int _no;
	protected List<ItemType> _chTwItemTypeList = new List<ItemType>();
	protected List<int> _chTwItemNoList = new List<int>();
	protected List<int> _chTwItemAmountList = new List<int>();

	public TableChallengeTowerRewardSetData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Types come from columns 1 to 5, numbers from 6 to 10 and amounts from 11 to 15. A "-1"
		// cell is skipped, so a set with three filled slots yields lists of three, and order 3 or
		// 4 is out of range.
		for (int i = 1; i < 6; ++i)
		{
			if (splitData[i] != "-1") { _chTwItemTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 6; i < 11; ++i)
		{
			if (splitData[i] != "-1") { _chTwItemNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 11; i < 16; ++i)
		{
			if (splitData[i] != "-1") { _chTwItemAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<ItemType> chTwItemTypeList { get { return _chTwItemTypeList; } }
	public List<int> chTwItemNoList { get { return _chTwItemNoList; } }
	public List<int> chTwItemAmountList { get { return _chTwItemAmountList; } }
}
