/*
 * Loads the tab-separated sheet TableData/102_InitCost once into a dictionary keyed by each row's
 * first column, and answers lookups through static getters. The constructor runs when GSingleton
 * first builds the instance and turns every data line into a TableInitCostData. Each static Get
 * method then goes through GetRow on that shared instance and returns one column of the row.
 * Nothing writes to the rows after loading, so every getter reads the same values.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The prices and shop products the game starts from, in its one row (number 1). Most columns hold
/// the TableShop number of the product bought; battleCostBp, cooldownBaseTime (seconds) and
/// dummyFriendJoinGold are amounts.
/// </summary>
class TableInitCost : GSingleton<TableInitCost>
{
	/// <summary>
	/// Keyed by TableInitCostData.no and filled only by the constructor. If the sheet has two rows
	/// with the same number, Add throws ArgumentException and the load fails.
	/// </summary>
	private Dictionary<int, TableInitCostData> _sheet = new Dictionary<int, TableInitCostData>();

	public TableInitCost()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/102_InitCost", typeof(TextAsset));
		// Splitting on '\n' alone leaves a trailing '\r' on CRLF lines; the loop cuts it off
		// below.
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// Keeps the text before the first '\r', then splits on tabs. For example, the line
			// "1\t5\t0..." becomes ["1","5","0",...].
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			// An empty line, such as the one after a final newline, splits into one empty field
			// and is skipped. A line with a single column is skipped as well.
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableInitCostData data = new TableInitCostData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Every Get method does a fresh dictionary lookup through GetRow, with no caching. Calling one
	/// in a loop costs one hash lookup per call.
	/// </summary>
	public static int GetBattleCostBp(int tableNo)
	{ return GetRow(tableNo).battleCostBp; }

	public static int GetChTwTryCountRecharge(int tableNo)
	{ return GetRow(tableNo).chTwTryCountRecharge; }

	public static int GetContinueGachaGem(int tableNo)
	{ return GetRow(tableNo).continueGachaGem; }

	public static int GetContinueItemGachaGem(int tableNo)
	{ return GetRow(tableNo).continueItemGachaGem; }

	public static int GetContinuePlayGem(int tableNo)
	{ return GetRow(tableNo).continuePlayGem; }

	public static int GetCooldownBaseTime(int tableNo)
	{ return GetRow(tableNo).cooldownBaseTime; }

	public static int GetCpStreakCreatureGachaItemNo(int tableNo)
	{ return GetRow(tableNo).cpStreakCreatureGachaItemNo; }

	public static int GetCpStreakGachaItemNo(int tableNo)
	{ return GetRow(tableNo).cpStreakGachaItemNo; }

	public static int GetDummyFriendJoinGold(int tableNo)
	{ return GetRow(tableNo).dummyFriendJoinGold; }

	public static int GetFriendJoinCoolTimeReset(int tableNo)
	{ return GetRow(tableNo).friendJoinCoolTimeReset; }

	public static int GetGlobalAdventurePackageNo(int tableNo)
	{ return GetRow(tableNo).globalAdventurePackageNo; }

	public static int GetGlobalGrownUpPackageNo(int tableNo)
	{ return GetRow(tableNo).globalGrownUpPackageNo; }

	public static int GetGlobalMonthlyTicketItemNo(int tableNo)
	{ return GetRow(tableNo).globalMonthlyTicketItemNo; }

	public static int GetGuildNameChangeGem(int tableNo)
	{ return GetRow(tableNo).guildNameChangeGem; }

	public static int GetKorGoogleAdventurePackageNo(int tableNo)
	{ return GetRow(tableNo).korGoogleAdventurePackageNo; }

	public static int GetKorGoogleGrownUpPackageNo(int tableNo)
	{ return GetRow(tableNo).korGoogleGrownUpPackageNo; }

	public static int GetKorGoogleMonthlyTicketItemNo(int tableNo)
	{ return GetRow(tableNo).korGoogleMonthlyTicketItemNo; }

	public static int GetKorIOSMonthlyTicketItemNo(int tableNo)
	{ return GetRow(tableNo).korIOSMonthlyTicketItemNo; }

	public static int GetLuckyRubyFestivalItemFirstIndex(int tableNo)
	{ return GetRow(tableNo).luckyRubyFestivalItemFirstIndex; }

	public static int GetOneStoreAdventurePackageNo(int tableNo)
	{ return GetRow(tableNo).oneStoreAdventurePackageNo; }

	public static int GetOneStoreGrownupPackageNo(int tableNo)
	{ return GetRow(tableNo).oneStoreGrownupPackageNo; }

	public static int GetOneStoreMonthlyTicketItemNo(int tableNo)
	{ return GetRow(tableNo).oneStoreMonthlyTicketItemNo; }

	public static int GetPgAdventurePackageNo(int tableNo)
	{ return GetRow(tableNo).pgAdventurePackageNo; }

	public static int GetPgGrownUpPackageNo(int tableNo)
	{ return GetRow(tableNo).pgGrownUpPackageNo; }

	public static int GetRaidLastAttackGem(int tableNo)
	{ return GetRow(tableNo).raidLastAttackGem; }

	public static int GetRetrySpecialRoulette(int tableNo)
	{ return GetRow(tableNo).retrySpecialRoulette; }

	public static int GetSmsPurchaseItemNo(int tableNo)
	{ return GetRow(tableNo).smsPurchaseItemNo; }

	public static int GetUseRouletteFree(int tableNo)
	{ return GetRow(tableNo).useRouletteFree; }

	public static int GetUseRouletteGem(int tableNo)
	{ return GetRow(tableNo).useRouletteGem; }

	public static int GetUseSpecialRouletteGem(int tableNo)
	{ return GetRow(tableNo).useSpecialRouletteGem; }

	public static int GetVipRefreshGem(int tableNo)
	{ return GetRow(tableNo).vipRefreshGem; }

	/// <summary>
	/// An unknown number is logged first, but the indexer below still runs. A missing key therefore
	/// throws KeyNotFoundException to the caller instead of returning a default row.
	/// </summary>
	private static TableInitCostData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
