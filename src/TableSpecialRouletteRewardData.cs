/*
 * Holds one parsed special roulette: its point cost, the reward item, and four parallel lists
 * describing the wheel pieces. Each list is filled from its own block of ten columns, so a row
 * needs at least 44 fields.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableSpecialRouletteReward (TableData/519_SpecialRouletteReward).
/// </summary>
public class TableSpecialRouletteRewardData
{
	protected int _no;
	protected int _buyPoint;
	protected ItemType _rewardItem;
	protected int _rewardItemNo;
	protected List<ItemType> _rouletteItemTypeList = new List<ItemType>();
	protected List<int> _rouletteItemNoList = new List<int>();
	protected List<int> _rouletteItemAmountList = new List<int>();
	protected List<int> _rouletteItemPointList = new List<int>();

	public TableSpecialRouletteRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_buyPoint = Convert.ToInt32(splitData[1]);
		_rewardItem = (ItemType)Convert.ToInt32(splitData[2]);
		_rewardItemNo = Convert.ToInt32(splitData[3]);
		// Columns 4 to 13 are piece types, 14 to 23 numbers, 24 to 33 amounts and 34 to 43 points.
		// Each block drops its own "-1" cells, so piece k lines up across the four lists only when
		// the -1 cells sit at the same positions in every block. For example, three real pieces
		// followed by seven -1 cells in each block give four lists of three.
		for (int i = 4; i < 14; ++i)
		{
			if (splitData[i] != "-1") { _rouletteItemTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 14; i < 24; ++i)
		{
			if (splitData[i] != "-1") { _rouletteItemNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 24; i < 34; ++i)
		{
			if (splitData[i] != "-1") { _rouletteItemAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 34; i < 44; ++i)
		{
			if (splitData[i] != "-1") { _rouletteItemPointList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	/// <summary>
	/// Read-only properties only stop a caller from replacing a list; a caller can still change a
	/// list's contents, and that affects every later reader of this row.
	/// </summary>
	public int no { get { return _no; } }
	public int buyPoint { get { return _buyPoint; } }
	public ItemType rewardItem { get { return _rewardItem; } }
	public int rewardItemNo { get { return _rewardItemNo; } }
	public List<ItemType> rouletteItemTypeList { get { return _rouletteItemTypeList; } }
	public List<int> rouletteItemNoList { get { return _rouletteItemNoList; } }
	public List<int> rouletteItemAmountList { get { return _rouletteItemAmountList; } }
	public List<int> rouletteItemPointList { get { return _rouletteItemPointList; } }
}
