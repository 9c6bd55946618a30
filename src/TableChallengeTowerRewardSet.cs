/*
 * Loads the challenge tower reward sets into a dictionary by set number and reads single rewards
 * out of them by set and position.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The challenge tower reward sets: the reward of each floor, floor 1 first.
/// </summary>
class TableChallengeTowerRewardSet : GSingleton<TableChallengeTowerRewardSet>
{
	private Dictionary<int, TableChallengeTowerRewardSetData> _sheet = new Dictionary<int, TableChallengeTowerRewardSetData>();

	public TableChallengeTowerRewardSet()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/509_ChallengeTowerRewardSet", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableChallengeTowerRewardSetData data = new TableChallengeTowerRewardSetData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// order is a zero-based index into the list built from the row, so floor 1 is order 0. An
	/// order beyond the filled slots throws ArgumentOutOfRangeException.
	/// </summary>
	public static ItemType GetChTwItemTypeByOrder(int tableNo, int order)
	{ return GetRow(tableNo).chTwItemTypeList[order]; }

	public static int GetChTwItemNoByOrder(int tableNo, int order)
	{ return GetRow(tableNo).chTwItemNoList[order]; }

	public static int GetChTwItemAmountByOrder(int tableNo, int order)
	{ return GetRow(tableNo).chTwItemAmountList[order]; }

	private static TableChallengeTowerRewardSetData GetRow(int tableNo)
	{
		// The check only logs; the indexer after it throws for a number that is not in the sheet.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
