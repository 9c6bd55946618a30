/*
 * Holds one parsed star reward row from seven fixed columns: the condition (questFunction with
 * functionValue), a linked reward number, and the reward given as type, number and amount.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableStarReward (TableData/195_StarReward).
/// </summary>
public class TableStarRewardData
{
	protected int _no;
	protected StarRewardFunction _questFunction;
	protected int _functionValue;
	protected int _linkedRewardNo;
	protected ItemType _rewardType;
	protected int _rewardNo;
	protected int _rewardAmount;

	/// <summary>
	/// Needs at least seven fields. StarRewardFunction and ItemType are cast from integers without
	/// checking that the value is defined, and any non-numeric cell throws FormatException.
	/// </summary>
	public TableStarRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_questFunction = (StarRewardFunction)Convert.ToInt32(splitData[1]);
		_functionValue = Convert.ToInt32(splitData[2]);
		_linkedRewardNo = Convert.ToInt32(splitData[3]);
		_rewardType = (ItemType)Convert.ToInt32(splitData[4]);
		_rewardNo = Convert.ToInt32(splitData[5]);
		_rewardAmount = Convert.ToInt32(splitData[6]);
	}

	public int no { get { return _no; } }
	public StarRewardFunction questFunction { get { return _questFunction; } }
	public int functionValue { get { return _functionValue; } }
	public int linkedRewardNo { get { return _linkedRewardNo; } }
	public ItemType rewardType { get { return _rewardType; } }
	public int rewardNo { get { return _rewardNo; } }
	public int rewardAmount { get { return _rewardAmount; } }
}
