/*
 * Parses one guild quest line of ten columns: the number, name, description, the quest function
 * and how many times it must be met, the reward kind, number and amount, the guild experience it
 * grants, and the contents view. Three of the integers are cast to enums without a range check.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableGuildQuest (TableData/194_GuildQuest).
/// </summary>
public class TableGuildQuestData
{
	protected int _no;
	protected string _name;
	protected string _description;
	protected GuildQuestFunction _questFunction;
	protected int _functionValue;
	protected ItemType _guildRewardType;
	protected int _rewardNo;
	protected int _rewardAmount;
	protected int _guildExpValue;
	protected ContentsType _contentsView;

	public TableGuildQuestData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_name = splitData[1];
		_description = splitData[2];
		_questFunction = (GuildQuestFunction)Convert.ToInt32(splitData[3]);
		_functionValue = Convert.ToInt32(splitData[4]);
		_guildRewardType = (ItemType)Convert.ToInt32(splitData[5]);
		_rewardNo = Convert.ToInt32(splitData[6]);
		_rewardAmount = Convert.ToInt32(splitData[7]);
		_guildExpValue = Convert.ToInt32(splitData[8]);
		_contentsView = (ContentsType)Convert.ToInt32(splitData[9]);
	}

	public int no { get { return _no; } }
	public string name { get { return _name; } }
	public string description { get { return _description; } }
	public GuildQuestFunction questFunction { get { return _questFunction; } }
	public int functionValue { get { return _functionValue; } }
	public ItemType guildRewardType { get { return _guildRewardType; } }
	public int rewardNo { get { return _rewardNo; } }
	public int rewardAmount { get { return _rewardAmount; } }
	public int guildExpValue { get { return _guildExpValue; } }
	public ContentsType contentsView { get { return _contentsView; } }

	/// <summary>
	/// Only the two texts change; every numeric field keeps what the base sheet held, and a list
	/// shorter than two entries throws.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_name = localizeString[0];
		_description = localizeString[1];
	}
}
