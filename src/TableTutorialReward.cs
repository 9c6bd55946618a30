/*
 * Parses TableData/210_TutorialReward into rows keyed by tutorial number and returns each
 * tutorial's list of reward numbers. It has no localization step.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The creatures given by the tutorials, by tutorial number.
/// </summary>
class TableTutorialReward : GSingleton<TableTutorialReward>
{
	private Dictionary<int, TableTutorialRewardData> _sheet = new Dictionary<int, TableTutorialRewardData>();

	public TableTutorialReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/210_TutorialReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableTutorialRewardData data = new TableTutorialRewardData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Checks for the key without logging, so callers can test a tutorial number first.
	/// GetRewardNoList logs an error and then throws KeyNotFoundException when the number is
	/// missing.
	/// </summary>
	public static bool IsHaveReward(int tableNo)
	{ return instance._sheet.ContainsKey(tableNo); }

	public static List<int> GetRewardNoList(int tableNo)
	{ return GetRow(tableNo).rewardNoList; }

	private static TableTutorialRewardData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
