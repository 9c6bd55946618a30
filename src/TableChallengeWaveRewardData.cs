/*
 * Parses one tab-split wave reward row: number, weekday, wave value and a description, then three
 * slots each of item type, item number and amount. The description can later be replaced by a
 * localized one.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableChallengeWaveReward (TableData/508_ChallengeWaveReward).
/// </summary>
public class TableChallengeWaveRewardData
{
	protected int _no;
	protected int _weekday;
	protected int _arenaRankValue;
	protected string _waveRewardDescription;
	protected List<ItemType> _challengeArenaRewardTypeList = new List<ItemType>();
	protected List<int> _challengeArenaRewardNoList = new List<int>();
	protected List<int> _challengeArenaRewardAmountList = new List<int>();

	public TableChallengeWaveRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_weekday = Convert.ToInt32(splitData[1]);
		_arenaRankValue = Convert.ToInt32(splitData[2]);
		// The description is kept as the raw cell text, with no conversion.
		_waveRewardDescription = splitData[3];
		// Types are in columns 4 to 6, numbers in 7 to 9 and amounts in 10 to 12. A "-1" cell is
		// an empty slot and is dropped from its list, so the lists line up only where the empty
		// cells match.
		for (int i = 4; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _challengeArenaRewardTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 7; i < 10; ++i)
		{
			if (splitData[i] != "-1") { _challengeArenaRewardNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 10; i < 13; ++i)
		{
			if (splitData[i] != "-1") { _challengeArenaRewardAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public int weekday { get { return _weekday; } }
	public int arenaRankValue { get { return _arenaRankValue; } }
	public string waveRewardDescription { get { return _waveRewardDescription; } }
	public List<ItemType> challengeArenaRewardTypeList { get { return _challengeArenaRewardTypeList; } }
	public List<int> challengeArenaRewardNoList { get { return _challengeArenaRewardNoList; } }
	public List<int> challengeArenaRewardAmountList { get { return _challengeArenaRewardAmountList; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// Only the first localized text is used; it replaces the description, and any further
		// columns are ignored.
		_waveRewardDescription = localizeString[0];
	}
}
