/*
 * Loads the raid list sheet into a dictionary keyed by row number when the singleton is created,
 * and exposes each column through a static getter that goes through GetRow. The list getters
 * return the row's own List instances, so a change made by a caller stays in the sheet for later
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The guild raids: their region, cost, key creature, time limit and prefabs. The gem attack chance
/// is out of 10000; the reward lists run by damage grade.
/// </summary>
class TableRaidList : GSingleton<TableRaidList>
{
	private Dictionary<int, TableRaidListData> _sheet = new Dictionary<int, TableRaidListData>();

	public TableRaidList()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/510_RaidList", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header line is skipped, '\r' is trimmed, and single-cell lines are skipped.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableRaidListData data = new TableRaidListData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Shares its name with object.GetType but takes an int, so it is an overload and both stay
	/// callable.
	/// </summary>
	public static RaidType GetType(int tableNo)
	{ return GetRow(tableNo).type; }

	public static int GetRaidRegionNo(int tableNo)
	{ return GetRow(tableNo).raidRegionNo; }

	public static int GetRequireBp(int tableNo)
	{ return GetRow(tableNo).requireBp; }

	public static int GetKeyCreatureNo(int tableNo)
	{ return GetRow(tableNo).keyCreatureNo; }

	public static string GetKeyCreatureSlotIconName(int tableNo)
	{ return GetRow(tableNo).keyCreatureSlotIconName; }

	public static int GetPointExchangeCreatureNo(int tableNo)
	{ return GetRow(tableNo).pointExchangeCreatureNo; }

	/// <summary>
	/// The only getter backed by a float cell; every other numeric column is an integer.
	/// </summary>
	public static float GetRaidTimeLimit(int tableNo)
	{ return GetRow(tableNo).raidTimeLimit; }

	public static string GetRaidStonePrefabName(int tableNo)
	{ return GetRow(tableNo).raidStonePrefabName; }

	public static string GetRaidBackgroundPrefabName(int tableNo)
	{ return GetRow(tableNo).raidBackgroundPrefabName; }

	public static int GetGemAttackActiveRate(int tableNo)
	{ return GetRow(tableNo).gemAttackActiveRate; }

	public static int GetGemAttackIndex(int tableNo)
	{ return GetRow(tableNo).gemAttackIndex; }

	/// <summary>
	/// Slots marked "-1" in the sheet are absent, so the list holds zero to four moves.
	/// </summary>
	public static List<BossMove> GetBossMovePatternSlotList(int tableNo)
	{ return GetRow(tableNo).bossMovePatternSlotList; }

	/// <summary>
	/// Index i here pairs with index i of GetRewardPointCountList only when both groups leave the
	/// same slots empty.
	/// </summary>
	public static List<int> GetRewardBaseGpList(int tableNo)
	{ return GetRow(tableNo).rewardBaseGpList; }

	public static List<int> GetRewardPointCountList(int tableNo)
	{ return GetRow(tableNo).rewardPointCountList; }

	private static TableRaidListData GetRow(int tableNo)
	{
		// An unknown key is logged, and then the indexer throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
