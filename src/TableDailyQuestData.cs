/*
 * Holds one daily quest row parsed from nine tab-split columns. ChangeLocalizeData can later
 * replace its name and description with localized texts.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableDailyQuest (TableData/192_DailyQuest).
/// </summary>
public class TableDailyQuestData
{
	protected int _no;
	protected string _name;
	protected string _description;
	protected DailyQuestFunction _questFunction;
	protected int _functionValue;
	protected ItemType _rewardType;
	protected int _rewardNo;
	protected int _rewardAmount;
	protected ContentsType _contentsView;

	public TableDailyQuestData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_name = splitData[1];
		_description = splitData[2];
		// Enum casts do no range check: a number not defined in DailyQuestFunction, ItemType or
		// ContentsType is stored as it is. The same applies to the two casts below.
		_questFunction = (DailyQuestFunction)Convert.ToInt32(splitData[3]);
		_functionValue = Convert.ToInt32(splitData[4]);
		_rewardType = (ItemType)Convert.ToInt32(splitData[5]);
		_rewardNo = Convert.ToInt32(splitData[6]);
		_rewardAmount = Convert.ToInt32(splitData[7]);
		_contentsView = (ContentsType)Convert.ToInt32(splitData[8]);
	}

	public int no { get { return _no; } }
	public string name { get { return _name; } }
	public string description { get { return _description; } }
	public DailyQuestFunction questFunction { get { return _questFunction; } }
	public int functionValue { get { return _functionValue; } }
	public ItemType rewardType { get { return _rewardType; } }
	public int rewardNo { get { return _rewardNo; } }
	public int rewardAmount { get { return _rewardAmount; } }
	public ContentsType contentsView { get { return _contentsView; } }

	/// <summary>
	/// Overwrites only name and description, taking the first two entries. A list with fewer than
	/// two entries throws ArgumentOutOfRangeException, and extra entries are ignored.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_name = localizeString[0];
		_description = localizeString[1];
	}
}
