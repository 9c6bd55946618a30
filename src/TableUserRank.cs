using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The user ranks from 1: the exp to the next rank (0 at the last), the AP and BP caps, the team
/// cost cap, and the tutorial and menu each rank opens.
/// </summary>
class TableUserRank : GSingleton<TableUserRank>
{
	private Dictionary<int, TableUserRankData> _sheet = new Dictionary<int, TableUserRankData>();

	public TableUserRank()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/104_UserRank", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableUserRankData data = new TableUserRankData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static int GetNextExp(int tableNo)
	{ return GetRow(tableNo).nextExp; }

	public static int GetMaxAp(int tableNo)
	{ return GetRow(tableNo).maxAp; }

	public static int GetMaxBp(int tableNo)
	{ return GetRow(tableNo).maxBp; }

	/// <summary>
	/// The most a team may cost at this rank (the sum of its creatures' costs).
	/// </summary>
	public static int GetMaxCost(int tableNo)
	{ return GetRow(tableNo).maxCost; }

	public static GameTutorial GetStartTutorial(int tableNo)
	{ return GetRow(tableNo).startTutorial; }

	public static GameContents GetUnlockContents(int tableNo)
	{ return GetRow(tableNo).unlockContents; }

	private static TableUserRankData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
