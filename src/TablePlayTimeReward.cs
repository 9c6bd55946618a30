/*
 * Loads the play time reward sheet into a dictionary keyed by row number when the singleton is
 * constructed. GetSheet returns the live dictionary for walking all rewards, and each Get method
 * reads one column of one row through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The play time rewards: the seconds played that each one needs and the reward.
/// </summary>
class TablePlayTimeReward : GSingleton<TablePlayTimeReward>
{
	private Dictionary<int, TablePlayTimeRewardData> _sheet = new Dictionary<int, TablePlayTimeRewardData>();

	public TablePlayTimeReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/506_PlayTimeReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// Skips the header and cuts each line at '\r' before the tab split, so CRLF files
			// parse the same as LF files.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			// Empty lines split into one cell and are skipped.
			if (splitData.Length <= 1)
			{
				continue;
			}
			TablePlayTimeRewardData data = new TablePlayTimeRewardData(splitData);
			// Add throws ArgumentException on a repeated row number.
			_sheet.Add(data.no, data);
		}
	}

	public static Dictionary<int, TablePlayTimeRewardData> GetSheet()
	{ return instance._sheet; }

	public static int GetNeedPlayTime(int tableNo)
	{ return GetRow(tableNo).needPlayTime; }

	public static ItemType GetPlayTimeRewardType(int tableNo)
	{ return GetRow(tableNo).playTimeRewardType; }

	public static int GetPlayTimeRewardNo(int tableNo)
	{ return GetRow(tableNo).playTimeRewardNo; }

	public static int GetPlayTimeRewardAmount(int tableNo)
	{ return GetRow(tableNo).playTimeRewardAmount; }

	public static string GetRewardImage(int tableNo)
	{ return GetRow(tableNo).rewardImage; }

	private static TablePlayTimeRewardData GetRow(int tableNo)
	{
		// Logs the bad number, but the indexer still throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
