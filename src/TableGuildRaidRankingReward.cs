/*
 * Loads the raid ranking reward rows into a shared map. A caller walks the reward chain by asking
 * GetLinkedRewardNo for the next number until it gets -1, reading the rank kind, value and reward
 * lists of each row along the way.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The guild raid ranking rewards, a chain from 515100001 through linkedRewardNo (-1 at its end).
/// The value is a rank for Rank rows and a percentage times 100 for Cumulate rows.
/// </summary>
class TableGuildRaidRankingReward : GSingleton<TableGuildRaidRankingReward>
{
	private Dictionary<int, TableGuildRaidRankingRewardData> _sheet = new Dictionary<int, TableGuildRaidRankingRewardData>();

	public TableGuildRaidRankingReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/515_GuildRaidRankingReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableGuildRaidRankingRewardData data = new TableGuildRaidRankingRewardData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Counts the rows loaded, not the links; it matches the chain length only when every row is on
	/// the chain.
	/// </summary>
	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static int GetLinkedRewardNo(int tableNo)
	{ return GetRow(tableNo).linkedRewardNo; }

	public static RakingType GetRaidRankType(int tableNo)
	{ return GetRow(tableNo).raidRankType; }

	/// <summary>
	/// Returns the raw integer; for a Cumulate row 1000 reads as 10 percent, and for a Rank row it
	/// is the rank itself.
	/// </summary>
	public static int GetRaidRankValue(int tableNo)
	{ return GetRow(tableNo).raidRankValue; }

	public static List<ItemType> GetItemTypeList(int tableNo)
	{ return GetRow(tableNo).itemTypeList; }

	public static List<int> GetRaidRankRewardNoList(int tableNo)
	{ return GetRow(tableNo).raidRankRewardNoList; }

	public static List<int> GetRaidRewardAmountList(int tableNo)
	{ return GetRow(tableNo).raidRewardAmountList; }

	private static TableGuildRaidRankingRewardData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Passing the -1 end marker here throws KeyNotFoundException, so a walk must stop before
		// looking it up.
		return instance._sheet[tableNo];
	}
}
