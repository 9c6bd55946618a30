/*
 * Parses one tab-split reward row: number, rank type and rank value, then three slots each of item
 * type, item number and amount.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableChallengeReward (TableData/507_ChallengeReward).
/// </summary>
public class TableChallengeRewardData
{
	protected int _no;
	protected RakingType _arenaRankType;
	protected int _arenaRankValue;
	protected List<ItemType> _challengeArenaRewardTypeList = new List<ItemType>();
	protected List<int> _challengeArenaRewardNoList = new List<int>();
	protected List<int> _challengeArenaRewardAmountList = new List<int>();

	public TableChallengeRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_arenaRankType = (RakingType)Convert.ToInt32(splitData[1]);
		_arenaRankValue = Convert.ToInt32(splitData[2]);
		// Columns 3 to 5 are the item types, 6 to 8 the item numbers and 9 to 11 the amounts. A
		// "-1" marks an empty slot and is left out.
		for (int i = 3; i < 6; ++i)
		{
			if (splitData[i] != "-1") { _challengeArenaRewardTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 6; i < 9; ++i)
		{
			if (splitData[i] != "-1") { _challengeArenaRewardNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		// The three lists are filled independently, so an item's type, number and amount share an
		// index only when their "-1" cells sit in the same slots. Example: types 1, 2, -1 with
		// numbers 10, 20, -1 give two rewards.
		for (int i = 9; i < 12; ++i)
		{
			if (splitData[i] != "-1") { _challengeArenaRewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public RakingType arenaRankType { get { return _arenaRankType; } }
	public int arenaRankValue { get { return _arenaRankValue; } }
	public List<ItemType> challengeArenaRewardTypeList { get { return _challengeArenaRewardTypeList; } }
	public List<int> challengeArenaRewardNoList { get { return _challengeArenaRewardNoList; } }
	public List<int> challengeArenaRewardAmountList { get { return _challengeArenaRewardAmountList; } }
}
