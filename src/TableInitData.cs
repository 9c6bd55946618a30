/*
 * Loads the tab-separated sheet TableData/101_InitData once into a dictionary of TableInitDataData
 * rows keyed by each row's first column, and serves each column through a static getter. The
 * constructor runs when GSingleton first creates the instance. Every getter then routes through
 * GetRow, which reads that shared instance. Besides ints, the getters hand out floats, doubles and
 * two lists, each typed exactly as TableInitDataData parsed it.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The values the game starts from, in its one row (number 1): where the worlds and modes start,
/// the ranks that open the contents, limits, cooldowns in seconds and the first rewards.
/// </summary>
class TableInitData : GSingleton<TableInitData>
{
	/// <summary>
	/// Built once by the constructor and only read afterwards. Duplicate row numbers make Add throw
	/// ArgumentException during loading.
	/// </summary>
	private Dictionary<int, TableInitDataData> _sheet = new Dictionary<int, TableInitDataData>();

	public TableInitData()
	{
		// If the loader returns null, the cast passes it through and reading .text below throws
		// NullReferenceException.
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/101_InitData", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// Keeps only the text before the first '\r', so CRLF and LF files split into the same
			// tab-separated fields.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			// A blank line splits into a single empty field and is skipped. This also covers the
			// empty string after a file's final newline.
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableInitDataData data = new TableInitDataData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Float getters such as this one return values parsed with the invariant culture, so a sheet
	/// value of 1.5 reads as 1.5 on any device locale.
	/// </summary>
	public static float GetBattleReadyTime(int tableNo)
	{ return GetRow(tableNo).battleReadyTime; }

	public static int GetChTwTryCount(int tableNo)
	{ return GetRow(tableNo).chTwTryCount; }

	public static float GetChallengeArenaLimitTime(int tableNo)
	{ return GetRow(tableNo).challengeArenaLimitTime; }

	public static int GetChallengeArenaMaxWaveCount(int tableNo)
	{ return GetRow(tableNo).challengeArenaMaxWaveCount; }

	public static int GetComeBackRewardNo(int tableNo)
	{ return GetRow(tableNo).comeBackRewardNo; }

	/// <summary>
	/// Returns the row's own List instance, not a copy. A caller that adds or removes items changes
	/// what every later caller sees for that row.
	/// </summary>
	public static List<int> GetConnectSNSPopupActivateList(int tableNo)
	{ return GetRow(tableNo).connectSNSPopupActivateList; }

	public static int GetCreatureBookFilterRarityMax(int tableNo)
	{ return GetRow(tableNo).creatureBookFilterRarityMax; }

	public static int GetCreatureBookMaxSlotCount(int tableNo)
	{ return GetRow(tableNo).creatureBookMaxSlotCount; }

	/// <summary>
	/// This is the same shared List the row holds, so treat it as read-only.
	/// </summary>
	public static List<int> GetDealingForGradeList(int tableNo)
	{ return GetRow(tableNo).dealingForGradeList; }

	public static float GetDefaultCriticalRate(int tableNo)
	{ return GetRow(tableNo).defaultCriticalRate; }

	public static float GetDefaultEnergyChargeAmount(int tableNo)
	{ return GetRow(tableNo).defaultEnergyChargeAmount; }

	public static int GetEndDungeonNo(int tableNo)
	{ return GetRow(tableNo).endDungeonNo; }

	public static int GetEndHardDungeonNo(int tableNo)
	{ return GetRow(tableNo).endHardDungeonNo; }

	public static int GetEnforceRateTableNo(int tableNo)
	{ return GetRow(tableNo).enforceRateTableNo; }

	public static int GetEventGachaShopNo(int tableNo)
	{ return GetRow(tableNo).eventGachaShopNo; }

	public static int GetFreeCpGachaIndex(int tableNo)
	{ return GetRow(tableNo).freeCpGachaIndex; }

	public static int GetFreeGemCreatureGachaIndex(int tableNo)
	{ return GetRow(tableNo).freeGemCreatureGachaIndex; }

	public static int GetFreeGemItemGachaIndex(int tableNo)
	{ return GetRow(tableNo).freeGemItemGachaIndex; }

	public static int GetFriendAccompanyCooldown(int tableNo)
	{ return GetRow(tableNo).friendAccompanyCooldown; }

	public static int GetFriendPresentResetTime(int tableNo)
	{ return GetRow(tableNo).friendPresentResetTime; }

	public static int GetGameTipRenewalTime(int tableNo)
	{ return GetRow(tableNo).gameTipRenewalTime; }

	public static double GetGuildEnforceRequestCooldown(int tableNo)
	{ return GetRow(tableNo).guildEnforceRequestCooldown; }

	public static int GetGuildEnforceRequestMaxCount(int tableNo)
	{ return GetRow(tableNo).guildEnforceRequestMaxCount; }

	public static int GetGuildEnforceSupportMaxCount(int tableNo)
	{ return GetRow(tableNo).guildEnforceSupportMaxCount; }

	public static int GetGuildMaxMember(int tableNo)
	{ return GetRow(tableNo).guildMaxMember; }

	public static int GetGuildShareCooldown(int tableNo)
	{ return GetRow(tableNo).guildShareCooldown; }

	public static int GetMaxBuffCount(int tableNo)
	{ return GetRow(tableNo).maxBuffCount; }

	public static int GetMaxMixableRarity(int tableNo)
	{ return GetRow(tableNo).maxMixableRarity; }

	public static int GetMonthlyRewardNo(int tableNo)
	{ return GetRow(tableNo).monthlyRewardNo; }

	public static int GetOpenAdventRank(int tableNo)
	{ return GetRow(tableNo).openAdventRank; }

	public static int GetOpenChallengeArenaRank(int tableNo)
	{ return GetRow(tableNo).openChallengeArenaRank; }

	public static int GetOpenChallengeTowerRank(int tableNo)
	{ return GetRow(tableNo).openChallengeTowerRank; }

	public static int GetOpenPvpRank(int tableNo)
	{ return GetRow(tableNo).openPvpRank; }

	public static int GetOpenRecommandUserRank(int tableNo)
	{ return GetRow(tableNo).openRecommandUserRank; }

	public static int GetOpenRuinsRank(int tableNo)
	{ return GetRow(tableNo).openRuinsRank; }

	public static int GetPVPEnergyChargeMulti(int tableNo)
	{ return GetRow(tableNo).pvpEnergyChargeMulti; }

	public static double GetPvpSeasonTermSec(int tableNo)
	{ return GetRow(tableNo).pvpSeasonTermSec; }

	public static int GetRaidKeyBronze(int tableNo)
	{ return GetRow(tableNo).raidKeyBronze; }

	public static int GetRuneUnlockTranscendenceCount(int tableNo)
	{ return GetRow(tableNo).runeUnlockTranscendenceCount; }

	public static int GetStartAdventWorldNo(int tableNo)
	{ return GetRow(tableNo).startAdventWorldNo; }

	public static int GetStartChallengeArenaRegionNo(int tableNo)
	{ return GetRow(tableNo).startChallengeArenaRegionNo; }

	public static int GetStartChallengeTowerRegionNo(int tableNo)
	{ return GetRow(tableNo).startChallengeTowerRegionNo; }

	public static int GetStartHardModeDungeonNo(int tableNo)
	{ return GetRow(tableNo).startHardModeDungeonNo; }

	public static int GetStartHardModeRegionNo(int tableNo)
	{ return GetRow(tableNo).startHardModeRegionNo; }

	public static int GetStartHardModeWorldNo(int tableNo)
	{ return GetRow(tableNo).startHardModeWorldNo; }

	public static int GetStartHellModeDungeonNo(int tableNo)
	{ return GetRow(tableNo).startHellModeDungeonNo; }

	public static int GetStartHellModeRegionNo(int tableNo)
	{ return GetRow(tableNo).startHellModeRegionNo; }

	public static int GetStartHellModeWorldNo(int tableNo)
	{ return GetRow(tableNo).startHellModeWorldNo; }

	public static int GetStartLeagueInfo(int tableNo)
	{ return GetRow(tableNo).startLeagueInfo; }

	public static int GetStartRegion(int tableNo)
	{ return GetRow(tableNo).startRegion; }

	public static int GetStartRuinsWorldNo(int tableNo)
	{ return GetRow(tableNo).startRuinsWorldNo; }

	public static int GetStartTutorialRegionNo(int tableNo)
	{ return GetRow(tableNo).startTutorialRegionNo; }

	public static int GetStartTutorialWorldNo(int tableNo)
	{ return GetRow(tableNo).startTutorialWorldNo; }

	public static int GetStartUserRewardNo(int tableNo)
	{ return GetRow(tableNo).startUserRewardNo; }

	public static int GetStartWorldNo(int tableNo)
	{ return GetRow(tableNo).startWorldNo; }

	public static float GetTrancendElementalBonusExpMulti(int tableNo)
	{ return GetRow(tableNo).trancendElementalBonusExpMulti; }

	/// <summary>
	/// An int column, unlike the float time columns battleReadyTime and challengeArenaLimitTime.
	/// </summary>
	public static int GetTurnLimitTime(int tableNo)
	{ return GetRow(tableNo).turnLimitTime; }

	public static int GetTutorialDefaultRegionNo(int tableNo)
	{ return GetRow(tableNo).tutorialDefaultRegionNo; }

	public static int GetTutorialMixNo(int tableNo)
	{ return GetRow(tableNo).tutorialMixNo; }

	public static int GetUpgradeCreatureMaxCount(int tableNo)
	{ return GetRow(tableNo).upgradeCreatureMaxCount; }

	public static int GetUpgradeItemMaxCount(int tableNo)
	{ return GetRow(tableNo).upgradeItemMaxCount; }

	/// <summary>
	/// Read as Int32, so the sheet value must not exceed 2147483647 or the load throws
	/// OverflowException.
	/// </summary>
	public static int GetUserGoldMaxLimit(int tableNo)
	{ return GetRow(tableNo).userGoldMaxLimit; }

	/// <summary>
	/// A missing number is logged, then the indexer on the next line throws KeyNotFoundException.
	/// The log entry comes before the exception rather than replacing it.
	/// </summary>
	private static TableInitDataData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
