/*
 * Parses one league row: three name cells and four number cells in fixed columns, then three
 * groups of four cells for season-close reward types, numbers and amounts, each dropping "-1"
 * cells. The three reward lists are read side by side by order, so they line up only when the same
 * slots are "-1" in all three.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableLeague (TableData/501_League).
/// </summary>
public class TableLeagueData
{
	protected int _no;
	protected string _iconName;
	protected string _iconTierName;
	protected string _imgLeagueText;
	protected int _ladderPointForPromotion;
	protected int _bonusRewardGold;
	protected int _bonusRewardCp;
	protected int _battleFieldSkillLevel;
	protected List<ItemType> _seasonCloseRewardTypeList = new List<ItemType>();
	protected List<int> _seasonCloseRewardNoList = new List<int>();
	protected List<int> _seasonCloseRewardAmountList = new List<int>();

	/// <summary>
	/// A row needs at least 20 cells. A shorter one throws IndexOutOfRangeException inside the
	/// loops.
	/// </summary>
	public TableLeagueData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_iconName = splitData[1];
		_iconTierName = splitData[2];
		_imgLeagueText = splitData[3];
		_ladderPointForPromotion = Convert.ToInt32(splitData[4]);
		_bonusRewardGold = Convert.ToInt32(splitData[5]);
		_bonusRewardCp = Convert.ToInt32(splitData[6]);
		_battleFieldSkillLevel = Convert.ToInt32(splitData[7]);
		// Example: type cells 1, 2, -1, -1 give a two-entry list, so orders 0 and 1 are valid and
		// order 2 throws.
		for (int i = 8; i < 12; ++i)
		{
			if (splitData[i] != "-1") { _seasonCloseRewardTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 12; i < 16; ++i)
		{
			if (splitData[i] != "-1") { _seasonCloseRewardNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 16; i < 20; ++i)
		{
			if (splitData[i] != "-1") { _seasonCloseRewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public string iconName { get { return _iconName; } }
	public string iconTierName { get { return _iconTierName; } }
	public string imgLeagueText { get { return _imgLeagueText; } }
	public int ladderPointForPromotion { get { return _ladderPointForPromotion; } }
	public int bonusRewardGold { get { return _bonusRewardGold; } }
	public int bonusRewardCp { get { return _bonusRewardCp; } }
	public int battleFieldSkillLevel { get { return _battleFieldSkillLevel; } }
	public List<ItemType> seasonCloseRewardTypeList { get { return _seasonCloseRewardTypeList; } }
	public List<int> seasonCloseRewardNoList { get { return _seasonCloseRewardNoList; } }
	public List<int> seasonCloseRewardAmountList { get { return _seasonCloseRewardAmountList; } }
}
