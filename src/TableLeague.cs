/*
 * Loads the league sheet at construction into a dictionary keyed by row number. Each column is
 * exposed through a static getter that goes through GetRow. GetSheet hands out the live dictionary
 * itself, so a caller that changes it changes what every getter sees.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The PvP leagues: their icons, the ladder points to go up, the win bonus and the season-end
/// rewards.
/// </summary>
class TableLeague : GSingleton<TableLeague>
{
	private Dictionary<int, TableLeagueData> _sheet = new Dictionary<int, TableLeagueData>();

	public TableLeague()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/501_League", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header line is skipped, and '\r' is cut off before the line is split on tabs.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableLeagueData data = new TableLeagueData(splitData);
			// Add throws ArgumentException if two rows share a number.
			_sheet.Add(data.no, data);
		}
	}

	public static Dictionary<int, TableLeagueData> GetSheet()
	{ return instance._sheet; }

	public static string GetIconName(int tableNo)
	{ return GetRow(tableNo).iconName; }

	public static string GetIconTierName(int tableNo)
	{ return GetRow(tableNo).iconTierName; }

	public static string GetImgLeagueText(int tableNo)
	{ return GetRow(tableNo).imgLeagueText; }

	public static int GetLadderPointForPromotion(int tableNo)
	{ return GetRow(tableNo).ladderPointForPromotion; }

	public static int GetBonusRewardGold(int tableNo)
	{ return GetRow(tableNo).bonusRewardGold; }

	public static int GetBonusRewardCp(int tableNo)
	{ return GetRow(tableNo).bonusRewardCp; }

	public static int GetBattleFieldSkillLevel(int tableNo)
	{ return GetRow(tableNo).battleFieldSkillLevel; }

	/// <summary>
	/// order indexes the compacted reward list, so it counts only the slots that are not "-1". An
	/// order past the end throws ArgumentOutOfRangeException.
	/// </summary>
	public static ItemType GetSeasonCloseRewardTypeByOrder(int tableNo, int order)
	{ return GetRow(tableNo).seasonCloseRewardTypeList[order]; }

	public static int GetSeasonCloseRewardNoByOrder(int tableNo, int order)
	{ return GetRow(tableNo).seasonCloseRewardNoList[order]; }

	public static int GetSeasonCloseRewardAmountByOrder(int tableNo, int order)
	{ return GetRow(tableNo).seasonCloseRewardAmountList[order]; }

	private static TableLeagueData GetRow(int tableNo)
	{
		// A missing key is logged, and then the dictionary indexer throws KeyNotFoundException, so
		// callers never get a default row.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
