/*
 * Parses one raid damage reward row: number, next linked row number and description, then three
 * groups of three cells for item types, reward numbers and amounts, each dropping "-1" cells.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableRaidDamageReward (TableData/514_RaidDamageReward).
/// </summary>
public class TableRaidDamageRewardData
{
	protected int _no;
	protected int _linkedRewardNo;
	protected string _raidRankRewardDescription;
	protected List<ItemType> _itemTypeList = new List<ItemType>();
	protected List<int> _damageRankRewardNoList = new List<int>();
	protected List<int> _damageRankRewardAmountList = new List<int>();

	public TableRaidDamageRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// linkedRewardNo is kept as parsed, -1 included, so callers can test it to stop walking
		// the chain.
		_linkedRewardNo = Convert.ToInt32(splitData[1]);
		_raidRankRewardDescription = splitData[2];
		// Type, number and amount lists pair by position. For example, types 1, 2, -1 with numbers
		// 5, 6, -1 and amounts 100, 200, -1 give two rewards. A row needs at least 12 cells.
		for (int i = 3; i < 6; ++i)
		{
			if (splitData[i] != "-1") { _itemTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 6; i < 9; ++i)
		{
			if (splitData[i] != "-1") { _damageRankRewardNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 9; i < 12; ++i)
		{
			if (splitData[i] != "-1") { _damageRankRewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public int linkedRewardNo { get { return _linkedRewardNo; } }
	public string raidRankRewardDescription { get { return _raidRankRewardDescription; } }
	public List<ItemType> itemTypeList { get { return _itemTypeList; } }
	public List<int> damageRankRewardNoList { get { return _damageRankRewardNoList; } }
	public List<int> damageRankRewardAmountList { get { return _damageRankRewardAmountList; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// Only the first localized string is used, and it replaces the description.
		_raidRankRewardDescription = localizeString[0];
	}
}
