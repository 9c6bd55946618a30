/*
 * Loads the challenge arena reward sheet into a dictionary keyed by row number and serves its
 * columns through static getters. GetTableCount gives the number of rows, but rows are reached by
 * number, not by position.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The challenge arena rank rewards: ranks from 507100001, then percentage bands from 507200001.
/// </summary>
class TableChallengeReward : GSingleton<TableChallengeReward>
{
	private Dictionary<int, TableChallengeRewardData> _sheet = new Dictionary<int, TableChallengeRewardData>();

	public TableChallengeReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/507_ChallengeReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableChallengeRewardData data = new TableChallengeRewardData(splitData);
			// Two rows with the same number make Add throw, which stops the load.
			_sheet.Add(data.no, data);
		}
	}

	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static RakingType GetArenaRankType(int tableNo)
	{ return GetRow(tableNo).arenaRankType; }

	public static int GetArenaRankValue(int tableNo)
	{ return GetRow(tableNo).arenaRankValue; }

	/// <summary>
	/// The list getters return the row's own lists, so a change made by a caller is seen by every
	/// later lookup.
	/// </summary>
	public static List<ItemType> GetChallengeArenaRewardTypeList(int tableNo)
	{ return GetRow(tableNo).challengeArenaRewardTypeList; }

	public static List<int> GetChallengeArenaRewardNoList(int tableNo)
	{ return GetRow(tableNo).challengeArenaRewardNoList; }

	public static List<int> GetChallengeArenaRewardAmountList(int tableNo)
	{ return GetRow(tableNo).challengeArenaRewardAmountList; }

	private static TableChallengeRewardData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// After the error log, a missing number still throws KeyNotFoundException here.
		return instance._sheet[tableNo];
	}
}
