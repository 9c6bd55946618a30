/*
 * Parses one daily reward row of five cells: number, name, function value, reward type as
 * ItemType, and amount.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableLeagueDailyReward (TableData/502_LeagueDailyReward).
/// </summary>
public class TableLeagueDailyRewardData
{
	protected int _no;
	protected string _name;
	protected int _functionValue;
	protected ItemType _rewardType;
	protected int _rewardAmount;

	/// <summary>
	/// All five cells are required. A non-numeric cell throws FormatException from Convert.ToInt32,
	/// and the cast to ItemType accepts any integer, whether or not ItemType defines it.
	/// </summary>
	public TableLeagueDailyRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_name = splitData[1];
		_functionValue = Convert.ToInt32(splitData[2]);
		_rewardType = (ItemType)Convert.ToInt32(splitData[3]);
		_rewardAmount = Convert.ToInt32(splitData[4]);
	}

	public int no { get { return _no; } }
	public string name { get { return _name; } }
	public int functionValue { get { return _functionValue; } }
	public ItemType rewardType { get { return _rewardType; } }
	public int rewardAmount { get { return _rewardAmount; } }
}
