/*
 * Parses one raid ranking reward row: the number, the next number on the chain, the rank kind and
 * value, then up to three rewards whose kinds, reward numbers and amounts lie in columns 4 to 6, 7
 * to 9 and 10 to 12.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableGuildRaidRankingReward (TableData/515_GuildRaidRankingReward).
/// </summary>
public class TableGuildRaidRankingRewardData
{
	protected int _no;
	protected int _linkedRewardNo;
	protected RakingType _raidRankType;
	protected int _raidRankValue;
	protected List<ItemType> _itemTypeList = new List<ItemType>();
	protected List<int> _raidRankRewardNoList = new List<int>();
	protected List<int> _raidRewardAmountList = new List<int>();

	public TableGuildRaidRankingRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_linkedRewardNo = Convert.ToInt32(splitData[1]);
		_raidRankType = (RakingType)Convert.ToInt32(splitData[2]);
		_raidRankValue = Convert.ToInt32(splitData[3]);
		// Cells of exactly "-1" are skipped, so each list holds only the filled slots, and entries
		// pair up by index only when all three groups leave the same slots empty.
		for (int i = 4; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _itemTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 7; i < 10; ++i)
		{
			if (splitData[i] != "-1") { _raidRankRewardNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 10; i < 13; ++i)
		{
			if (splitData[i] != "-1") { _raidRewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public int linkedRewardNo { get { return _linkedRewardNo; } }
	public RakingType raidRankType { get { return _raidRankType; } }
	public int raidRankValue { get { return _raidRankValue; } }
	public List<ItemType> itemTypeList { get { return _itemTypeList; } }
	public List<int> raidRankRewardNoList { get { return _raidRankRewardNoList; } }
	public List<int> raidRewardAmountList { get { return _raidRewardAmountList; } }
}
