/*
 * Holds one parsed row of the cost sheet as 32 integers, read by fixed column position and exposed
 * through read-only properties. TableInitCost passes in the tab-split fields of a line and keys
 * the row by no. The fields are set only in the constructor and have no setters, so a row never
 * changes after loading.
 */
using System;

/// <summary>
/// One row of TableInitCost (TableData/102_InitCost).
/// </summary>
public class TableInitCostData
{
	/// <summary>
	/// Column 0, the row number TableInitCost uses as its dictionary key. The other fields follow
	/// the sheet's columns 1 to 31, in the order declared.
	/// </summary>
	protected int _no;
	protected int _battleCostBp;
	protected int _chTwTryCountRecharge;
	protected int _continueGachaGem;
	protected int _continueItemGachaGem;
	protected int _continuePlayGem;
	/// <summary>
	/// Parsed as a whole number, so a fractional sheet value such as 1.5 fails the load instead of
	/// being rounded.
	/// </summary>
	protected int _cooldownBaseTime;
	protected int _cpStreakCreatureGachaItemNo;
	protected int _cpStreakGachaItemNo;
	protected int _dummyFriendJoinGold;
	protected int _friendJoinCoolTimeReset;
	protected int _globalAdventurePackageNo;
	protected int _globalGrownUpPackageNo;
	protected int _globalMonthlyTicketItemNo;
	protected int _guildNameChangeGem;
	protected int _korGoogleAdventurePackageNo;
	protected int _korGoogleGrownUpPackageNo;
	protected int _korGoogleMonthlyTicketItemNo;
	protected int _korIOSMonthlyTicketItemNo;
	protected int _luckyRubyFestivalItemFirstIndex;
	protected int _oneStoreAdventurePackageNo;
	protected int _oneStoreGrownupPackageNo;
	protected int _oneStoreMonthlyTicketItemNo;
	protected int _pgAdventurePackageNo;
	protected int _pgGrownUpPackageNo;
	protected int _raidLastAttackGem;
	protected int _retrySpecialRoulette;
	protected int _smsPurchaseItemNo;
	protected int _useRouletteFree;
	protected int _useRouletteGem;
	protected int _useSpecialRouletteGem;
	protected int _vipRefreshGem;

	/// <summary>
	/// Reads columns strictly by index, so the sheet's column order must match this list. Inserting
	/// or moving a column silently shifts every later value, as long as the cells are still
	/// integers. A row with fewer than 32 fields throws IndexOutOfRangeException. An empty or
	/// non-numeric cell throws FormatException, and a value beyond the int range throws
	/// OverflowException. Any of these aborts the whole table load.
	/// </summary>
	public TableInitCostData(string[] splitData)
	{
		// Convert.ToInt32 accepts a leading sign and surrounding whitespace, so "-1" and " 3" both
		// parse, while "3.0" does not.
		_no = Convert.ToInt32(splitData[0]);
		_battleCostBp = Convert.ToInt32(splitData[1]);
		_chTwTryCountRecharge = Convert.ToInt32(splitData[2]);
		_continueGachaGem = Convert.ToInt32(splitData[3]);
		_continueItemGachaGem = Convert.ToInt32(splitData[4]);
		_continuePlayGem = Convert.ToInt32(splitData[5]);
		_cooldownBaseTime = Convert.ToInt32(splitData[6]);
		_cpStreakCreatureGachaItemNo = Convert.ToInt32(splitData[7]);
		_cpStreakGachaItemNo = Convert.ToInt32(splitData[8]);
		_dummyFriendJoinGold = Convert.ToInt32(splitData[9]);
		_friendJoinCoolTimeReset = Convert.ToInt32(splitData[10]);
		_globalAdventurePackageNo = Convert.ToInt32(splitData[11]);
		_globalGrownUpPackageNo = Convert.ToInt32(splitData[12]);
		_globalMonthlyTicketItemNo = Convert.ToInt32(splitData[13]);
		_guildNameChangeGem = Convert.ToInt32(splitData[14]);
		_korGoogleAdventurePackageNo = Convert.ToInt32(splitData[15]);
		_korGoogleGrownUpPackageNo = Convert.ToInt32(splitData[16]);
		_korGoogleMonthlyTicketItemNo = Convert.ToInt32(splitData[17]);
		_korIOSMonthlyTicketItemNo = Convert.ToInt32(splitData[18]);
		// Every value is stored as given; nothing here checks that a referenced product or index
		// exists in another table.
		_luckyRubyFestivalItemFirstIndex = Convert.ToInt32(splitData[19]);
		_oneStoreAdventurePackageNo = Convert.ToInt32(splitData[20]);
		_oneStoreGrownupPackageNo = Convert.ToInt32(splitData[21]);
		_oneStoreMonthlyTicketItemNo = Convert.ToInt32(splitData[22]);
		_pgAdventurePackageNo = Convert.ToInt32(splitData[23]);
		_pgGrownUpPackageNo = Convert.ToInt32(splitData[24]);
		_raidLastAttackGem = Convert.ToInt32(splitData[25]);
		_retrySpecialRoulette = Convert.ToInt32(splitData[26]);
		_smsPurchaseItemNo = Convert.ToInt32(splitData[27]);
		_useRouletteFree = Convert.ToInt32(splitData[28]);
		_useRouletteGem = Convert.ToInt32(splitData[29]);
		_useSpecialRouletteGem = Convert.ToInt32(splitData[30]);
		// The last column read. Any columns after index 31 are ignored, so appending columns to
		// the sheet does not disturb this parser.
		_vipRefreshGem = Convert.ToInt32(splitData[31]);
	}

	/// <summary>
	/// These are getters only: callers going through TableInitCost can read a loaded row but never
	/// change it.
	/// </summary>
	public int no { get { return _no; } }
	public int battleCostBp { get { return _battleCostBp; } }
	public int chTwTryCountRecharge { get { return _chTwTryCountRecharge; } }
	public int continueGachaGem { get { return _continueGachaGem; } }
	public int continueItemGachaGem { get { return _continueItemGachaGem; } }
	public int continuePlayGem { get { return _continuePlayGem; } }
	public int cooldownBaseTime { get { return _cooldownBaseTime; } }
	public int cpStreakCreatureGachaItemNo { get { return _cpStreakCreatureGachaItemNo; } }
	public int cpStreakGachaItemNo { get { return _cpStreakGachaItemNo; } }
	public int dummyFriendJoinGold { get { return _dummyFriendJoinGold; } }
	public int friendJoinCoolTimeReset { get { return _friendJoinCoolTimeReset; } }
	public int globalAdventurePackageNo { get { return _globalAdventurePackageNo; } }
	public int globalGrownUpPackageNo { get { return _globalGrownUpPackageNo; } }
	public int globalMonthlyTicketItemNo { get { return _globalMonthlyTicketItemNo; } }
	public int guildNameChangeGem { get { return _guildNameChangeGem; } }
	public int korGoogleAdventurePackageNo { get { return _korGoogleAdventurePackageNo; } }
	public int korGoogleGrownUpPackageNo { get { return _korGoogleGrownUpPackageNo; } }
	public int korGoogleMonthlyTicketItemNo { get { return _korGoogleMonthlyTicketItemNo; } }
	public int korIOSMonthlyTicketItemNo { get { return _korIOSMonthlyTicketItemNo; } }
	public int luckyRubyFestivalItemFirstIndex { get { return _luckyRubyFestivalItemFirstIndex; } }
	public int oneStoreAdventurePackageNo { get { return _oneStoreAdventurePackageNo; } }
	public int oneStoreGrownupPackageNo { get { return _oneStoreGrownupPackageNo; } }
	public int oneStoreMonthlyTicketItemNo { get { return _oneStoreMonthlyTicketItemNo; } }
	public int pgAdventurePackageNo { get { return _pgAdventurePackageNo; } }
	public int pgGrownUpPackageNo { get { return _pgGrownUpPackageNo; } }
	public int raidLastAttackGem { get { return _raidLastAttackGem; } }
	public int retrySpecialRoulette { get { return _retrySpecialRoulette; } }
	public int smsPurchaseItemNo { get { return _smsPurchaseItemNo; } }
	public int useRouletteFree { get { return _useRouletteFree; } }
	public int useRouletteGem { get { return _useRouletteGem; } }
	public int useSpecialRouletteGem { get { return _useSpecialRouletteGem; } }
	public int vipRefreshGem { get { return _vipRefreshGem; } }
}
