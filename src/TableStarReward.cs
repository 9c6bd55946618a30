using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The star rewards of the worlds: the stars needed for each tier and the reward; the tiers of one
/// world follow each other and are linked by linkedRewardNo.
/// </summary>
class TableStarReward : GSingleton<TableStarReward>
{
	private Dictionary<int, TableStarRewardData> _sheet = new Dictionary<int, TableStarRewardData>();

	public TableStarReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/195_StarReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableStarRewardData data = new TableStarRewardData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static StarRewardFunction GetQuestFunction(int tableNo)
	{ return GetRow(tableNo).questFunction; }

	public static int GetFunctionValue(int tableNo)
	{ return GetRow(tableNo).functionValue; }

	public static int GetLinkedRewardNo(int tableNo)
	{ return GetRow(tableNo).linkedRewardNo; }

	public static ItemType GetRewardType(int tableNo)
	{ return GetRow(tableNo).rewardType; }

	public static int GetRewardAmount(int tableNo)
	{ return GetRow(tableNo).rewardAmount; }

	private static TableStarRewardData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
