/*
 * Parses one tab-split row of the init sheet into typed fields by fixed column position and
 * exposes them as read-only properties. Most columns are ints. Time, rate and multiplier columns
 * are floats or doubles read with the invariant culture. Two runs of columns are folded into lists
 * that drop "-1" cells. TableInitData builds one instance per data line and keys it by no; after
 * the constructor nothing writes the scalar fields, but the two lists are handed out by reference.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableInitData (TableData/101_InitData).
/// </summary>
public class TableInitDataData
{
	/// <summary>
	/// Column 0, the key TableInitData stores the row under.
	/// </summary>
	protected int _no;
	/// <summary>
	/// Column 1, the first float. All floats and doubles here are read with
	/// CultureInfo.InvariantCulture, so '.' is always the decimal separator.
	/// </summary>
	protected float _battleReadyTime;
	protected int _chTwTryCount;
	protected float _challengeArenaLimitTime;
	protected int _challengeArenaMaxWaveCount;
	protected int _comeBackRewardNo;
	/// <summary>
	/// Filled from columns 6 to 8. It is initialised here, so it is an empty list rather than null
	/// when all three cells are "-1".
	/// </summary>
	protected List<int> _connectSNSPopupActivateList = new List<int>();
	protected int _creatureBookFilterRarityMax;
	protected int _creatureBookMaxSlotCount;
	/// <summary>
	/// Filled from columns 11 to 14 with the same "-1" skipping; it is never null.
	/// </summary>
	protected List<int> _dealingForGradeList = new List<int>();
	protected float _defaultCriticalRate;
	protected float _defaultEnergyChargeAmount;
	protected int _endDungeonNo;
	protected int _endHardDungeonNo;
	protected int _enforceRateTableNo;
	protected int _eventGachaShopNo;
	protected int _freeCpGachaIndex;
	protected int _freeGemCreatureGachaIndex;
	protected int _freeGemItemGachaIndex;
	protected int _friendAccompanyCooldown;
	protected int _friendPresentResetTime;
	protected int _gameTipRenewalTime;
	/// <summary>
	/// A double, like _pvpSeasonTermSec, while the other cooldown fields are ints.
	/// </summary>
	protected double _guildEnforceRequestCooldown;
	protected int _guildEnforceRequestMaxCount;
	protected int _guildEnforceSupportMaxCount;
	protected int _guildMaxMember;
	protected int _guildShareCooldown;
	protected int _maxBuffCount;
	protected int _maxMixableRarity;
	protected int _monthlyRewardNo;
	protected int _openAdventRank;
	protected int _openChallengeArenaRank;
	protected int _openChallengeTowerRank;
	protected int _openPvpRank;
	protected int _openRecommandUserRank;
	protected int _openRuinsRank;
	/// <summary>
	/// Parsed with Convert.ToInt32 although the name says multiplier, so a sheet value such as 1.5
	/// fails with FormatException.
	/// </summary>
	protected int _pvpEnergyChargeMulti;
	protected double _pvpSeasonTermSec;
	protected int _raidKeyBronze;
	protected int _runeUnlockTranscendenceCount;
	protected int _startAdventWorldNo;
	protected int _startChallengeArenaRegionNo;
	protected int _startChallengeTowerRegionNo;
	protected int _startHardModeDungeonNo;
	protected int _startHardModeRegionNo;
	protected int _startHardModeWorldNo;
	protected int _startHellModeDungeonNo;
	protected int _startHellModeRegionNo;
	protected int _startHellModeWorldNo;
	protected int _startLeagueInfo;
	protected int _startRegion;
	protected int _startRuinsWorldNo;
	protected int _startTutorialRegionNo;
	protected int _startTutorialWorldNo;
	protected int _startUserRewardNo;
	protected int _startWorldNo;
	protected float _trancendElementalBonusExpMulti;
	protected int _turnLimitTime;
	protected int _tutorialDefaultRegionNo;
	protected int _tutorialMixNo;
	protected int _upgradeCreatureMaxCount;
	protected int _upgradeItemMaxCount;
	protected int _userGoldMaxLimit;

	/// <summary>
	/// Columns are read by absolute index, so the sheet layout is fixed: 68 columns numbered 0 to
	/// 67, with the two list runs in fixed slots between them. A shorter row throws
	/// IndexOutOfRangeException, and an empty or malformed numeric cell throws FormatException.
	/// Either one stops the whole table from loading. Extra columns after 67 are ignored.
	/// </summary>
	public TableInitDataData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// With the invariant culture, "0.5" parses as 0.5 even on a device whose locale uses a
		// comma as its decimal separator, where the culture-sensitive overload could read it
		// differently.
		_battleReadyTime = Convert.ToSingle(splitData[1], System.Globalization.CultureInfo.InvariantCulture);
		_chTwTryCount = Convert.ToInt32(splitData[2]);
		_challengeArenaLimitTime = Convert.ToSingle(splitData[3], System.Globalization.CultureInfo.InvariantCulture);
		_challengeArenaMaxWaveCount = Convert.ToInt32(splitData[4]);
		_comeBackRewardNo = Convert.ToInt32(splitData[5]);
		// Three fixed slots, columns 6, 7 and 8. Each cell that is not exactly "-1" is parsed and
		// appended in column order. For example, cells "2", "-1", "4" give [2, 4], and three "-1"
		// cells give an empty list. The check compares text, so " -1" is parsed and stored as -1,
		// while "-1.0" throws FormatException.
		for (int i = 6; i < 9; ++i)
		{
			if (splitData[i] != "-1") { _connectSNSPopupActivateList.Add(Convert.ToInt32(splitData[i])); }
		}
		// Scalar parsing resumes at column 9, right after the three list slots. The loop bounds
		// and this index must move together if the slot count changes.
		_creatureBookFilterRarityMax = Convert.ToInt32(splitData[9]);
		_creatureBookMaxSlotCount = Convert.ToInt32(splitData[10]);
		// Four fixed slots, columns 11 to 14, with the same "-1" rule: "10", "20", "-1", "-1" give
		// [10, 20]. Empty slots are dropped, so once a "-1" comes before a value, a list position
		// no longer matches the column it came from.
		for (int i = 11; i < 15; ++i)
		{
			if (splitData[i] != "-1") { _dealingForGradeList.Add(Convert.ToInt32(splitData[i])); }
		}
		// Resumes at column 15, just after the four list slots.
		_defaultCriticalRate = Convert.ToSingle(splitData[15], System.Globalization.CultureInfo.InvariantCulture);
		_defaultEnergyChargeAmount = Convert.ToSingle(splitData[16], System.Globalization.CultureInfo.InvariantCulture);
		// Plain int columns run from here to column 26. Each must be a whole number, or
		// FormatException stops the load.
		_endDungeonNo = Convert.ToInt32(splitData[17]);
		_endHardDungeonNo = Convert.ToInt32(splitData[18]);
		_enforceRateTableNo = Convert.ToInt32(splitData[19]);
		_eventGachaShopNo = Convert.ToInt32(splitData[20]);
		_freeCpGachaIndex = Convert.ToInt32(splitData[21]);
		_freeGemCreatureGachaIndex = Convert.ToInt32(splitData[22]);
		_freeGemItemGachaIndex = Convert.ToInt32(splitData[23]);
		_friendAccompanyCooldown = Convert.ToInt32(splitData[24]);
		_friendPresentResetTime = Convert.ToInt32(splitData[25]);
		_gameTipRenewalTime = Convert.ToInt32(splitData[26]);
		// Read as double, so this value keeps more precision than the float columns.
		_guildEnforceRequestCooldown = Convert.ToDouble(splitData[27], System.Globalization.CultureInfo.InvariantCulture);
		_guildEnforceRequestMaxCount = Convert.ToInt32(splitData[28]);
		_guildEnforceSupportMaxCount = Convert.ToInt32(splitData[29]);
		_guildMaxMember = Convert.ToInt32(splitData[30]);
		_guildShareCooldown = Convert.ToInt32(splitData[31]);
		_maxBuffCount = Convert.ToInt32(splitData[32]);
		_maxMixableRarity = Convert.ToInt32(splitData[33]);
		_monthlyRewardNo = Convert.ToInt32(splitData[34]);
		_openAdventRank = Convert.ToInt32(splitData[35]);
		_openChallengeArenaRank = Convert.ToInt32(splitData[36]);
		_openChallengeTowerRank = Convert.ToInt32(splitData[37]);
		_openPvpRank = Convert.ToInt32(splitData[38]);
		_openRecommandUserRank = Convert.ToInt32(splitData[39]);
		_openRuinsRank = Convert.ToInt32(splitData[40]);
		_pvpEnergyChargeMulti = Convert.ToInt32(splitData[41]);
		_pvpSeasonTermSec = Convert.ToDouble(splitData[42], System.Globalization.CultureInfo.InvariantCulture);
		_raidKeyBronze = Convert.ToInt32(splitData[43]);
		_runeUnlockTranscendenceCount = Convert.ToInt32(splitData[44]);
		_startAdventWorldNo = Convert.ToInt32(splitData[45]);
		_startChallengeArenaRegionNo = Convert.ToInt32(splitData[46]);
		_startChallengeTowerRegionNo = Convert.ToInt32(splitData[47]);
		_startHardModeDungeonNo = Convert.ToInt32(splitData[48]);
		_startHardModeRegionNo = Convert.ToInt32(splitData[49]);
		_startHardModeWorldNo = Convert.ToInt32(splitData[50]);
		_startHellModeDungeonNo = Convert.ToInt32(splitData[51]);
		_startHellModeRegionNo = Convert.ToInt32(splitData[52]);
		_startHellModeWorldNo = Convert.ToInt32(splitData[53]);
		_startLeagueInfo = Convert.ToInt32(splitData[54]);
		_startRegion = Convert.ToInt32(splitData[55]);
		_startRuinsWorldNo = Convert.ToInt32(splitData[56]);
		_startTutorialRegionNo = Convert.ToInt32(splitData[57]);
		_startTutorialWorldNo = Convert.ToInt32(splitData[58]);
		_startUserRewardNo = Convert.ToInt32(splitData[59]);
		_startWorldNo = Convert.ToInt32(splitData[60]);
		// The last float column; columns 62 to 67 after it are all ints.
		_trancendElementalBonusExpMulti = Convert.ToSingle(splitData[61], System.Globalization.CultureInfo.InvariantCulture);
		_turnLimitTime = Convert.ToInt32(splitData[62]);
		_tutorialDefaultRegionNo = Convert.ToInt32(splitData[63]);
		_tutorialMixNo = Convert.ToInt32(splitData[64]);
		_upgradeCreatureMaxCount = Convert.ToInt32(splitData[65]);
		_upgradeItemMaxCount = Convert.ToInt32(splitData[66]);
		// The last column read, so a row needs at least 68 fields.
		_userGoldMaxLimit = Convert.ToInt32(splitData[67]);
	}

	/// <summary>
	/// These are getters only, but the two List properties return the live lists, so a caller's Add
	/// or Remove alters this row for everyone.
	/// </summary>
	public int no { get { return _no; } }
	public float battleReadyTime { get { return _battleReadyTime; } }
	public int chTwTryCount { get { return _chTwTryCount; } }
	public float challengeArenaLimitTime { get { return _challengeArenaLimitTime; } }
	public int challengeArenaMaxWaveCount { get { return _challengeArenaMaxWaveCount; } }
	public int comeBackRewardNo { get { return _comeBackRewardNo; } }
	public List<int> connectSNSPopupActivateList { get { return _connectSNSPopupActivateList; } }
	public int creatureBookFilterRarityMax { get { return _creatureBookFilterRarityMax; } }
	public int creatureBookMaxSlotCount { get { return _creatureBookMaxSlotCount; } }
	public List<int> dealingForGradeList { get { return _dealingForGradeList; } }
	public float defaultCriticalRate { get { return _defaultCriticalRate; } }
	public float defaultEnergyChargeAmount { get { return _defaultEnergyChargeAmount; } }
	public int endDungeonNo { get { return _endDungeonNo; } }
	public int endHardDungeonNo { get { return _endHardDungeonNo; } }
	public int enforceRateTableNo { get { return _enforceRateTableNo; } }
	public int eventGachaShopNo { get { return _eventGachaShopNo; } }
	public int freeCpGachaIndex { get { return _freeCpGachaIndex; } }
	public int freeGemCreatureGachaIndex { get { return _freeGemCreatureGachaIndex; } }
	public int freeGemItemGachaIndex { get { return _freeGemItemGachaIndex; } }
	public int friendAccompanyCooldown { get { return _friendAccompanyCooldown; } }
	public int friendPresentResetTime { get { return _friendPresentResetTime; } }
	public int gameTipRenewalTime { get { return _gameTipRenewalTime; } }
	public double guildEnforceRequestCooldown { get { return _guildEnforceRequestCooldown; } }
	public int guildEnforceRequestMaxCount { get { return _guildEnforceRequestMaxCount; } }
	public int guildEnforceSupportMaxCount { get { return _guildEnforceSupportMaxCount; } }
	public int guildMaxMember { get { return _guildMaxMember; } }
	public int guildShareCooldown { get { return _guildShareCooldown; } }
	public int maxBuffCount { get { return _maxBuffCount; } }
	public int maxMixableRarity { get { return _maxMixableRarity; } }
	public int monthlyRewardNo { get { return _monthlyRewardNo; } }
	public int openAdventRank { get { return _openAdventRank; } }
	public int openChallengeArenaRank { get { return _openChallengeArenaRank; } }
	public int openChallengeTowerRank { get { return _openChallengeTowerRank; } }
	public int openPvpRank { get { return _openPvpRank; } }
	public int openRecommandUserRank { get { return _openRecommandUserRank; } }
	public int openRuinsRank { get { return _openRuinsRank; } }
	public int pvpEnergyChargeMulti { get { return _pvpEnergyChargeMulti; } }
	public double pvpSeasonTermSec { get { return _pvpSeasonTermSec; } }
	public int raidKeyBronze { get { return _raidKeyBronze; } }
	public int runeUnlockTranscendenceCount { get { return _runeUnlockTranscendenceCount; } }
	public int startAdventWorldNo { get { return _startAdventWorldNo; } }
	public int startChallengeArenaRegionNo { get { return _startChallengeArenaRegionNo; } }
	public int startChallengeTowerRegionNo { get { return _startChallengeTowerRegionNo; } }
	public int startHardModeDungeonNo { get { return _startHardModeDungeonNo; } }
	public int startHardModeRegionNo { get { return _startHardModeRegionNo; } }
	public int startHardModeWorldNo { get { return _startHardModeWorldNo; } }
	public int startHellModeDungeonNo { get { return _startHellModeDungeonNo; } }
	public int startHellModeRegionNo { get { return _startHellModeRegionNo; } }
	public int startHellModeWorldNo { get { return _startHellModeWorldNo; } }
	public int startLeagueInfo { get { return _startLeagueInfo; } }
	public int startRegion { get { return _startRegion; } }
	public int startRuinsWorldNo { get { return _startRuinsWorldNo; } }
	public int startTutorialRegionNo { get { return _startTutorialRegionNo; } }
	public int startTutorialWorldNo { get { return _startTutorialWorldNo; } }
	public int startUserRewardNo { get { return _startUserRewardNo; } }
	public int startWorldNo { get { return _startWorldNo; } }
	public float trancendElementalBonusExpMulti { get { return _trancendElementalBonusExpMulti; } }
	public int turnLimitTime { get { return _turnLimitTime; } }
	public int tutorialDefaultRegionNo { get { return _tutorialDefaultRegionNo; } }
	public int tutorialMixNo { get { return _tutorialMixNo; } }
	public int upgradeCreatureMaxCount { get { return _upgradeCreatureMaxCount; } }
	public int upgradeItemMaxCount { get { return _upgradeItemMaxCount; } }
	public int userGoldMaxLimit { get { return _userGoldMaxLimit; } }
}
