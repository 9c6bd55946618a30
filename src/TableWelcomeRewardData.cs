/*
 * Parses one welcome reward row: its number, its welcome tier, a name that localization can
 * replace, and up to four rewards spread over three parallel column groups.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableWelcomeReward (TableData/505_WelcomeReward).
/// </summary>
public class TableWelcomeRewardData
{
	protected int _no;
	protected int _userWelcomeTier;
	protected string _welcomeRewardName;
	protected List<ItemType> _welcomeItemTypeList = new List<ItemType>();
	protected List<int> _welcomeRewardNoList = new List<int>();
	protected List<int> _welcomeRewardAmountList = new List<int>();

	public TableWelcomeRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_userWelcomeTier = Convert.ToInt32(splitData[1]);
		_welcomeRewardName = splitData[2];
		// Columns 3 to 6 hold item types, 7 to 10 reward numbers and 11 to 14 amounts. Each "-1"
		// is skipped, so the three lists stay index-aligned only when the same slots are empty in
		// every group.
		for (int i = 3; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _welcomeItemTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 7; i < 11; ++i)
		{
			if (splitData[i] != "-1") { _welcomeRewardNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 11; i < 15; ++i)
		{
			if (splitData[i] != "-1") { _welcomeRewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public int userWelcomeTier { get { return _userWelcomeTier; } }
	public string welcomeRewardName { get { return _welcomeRewardName; } }
	public List<ItemType> welcomeItemTypeList { get { return _welcomeItemTypeList; } }
	public List<int> welcomeRewardNoList { get { return _welcomeRewardNoList; } }
	public List<int> welcomeRewardAmountList { get { return _welcomeRewardAmountList; } }

	/// <summary>
	/// Only the name changes here. localizeString[0] is the column right after the row number in
	/// the localization file.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_welcomeRewardName = localizeString[0];
	}
}
