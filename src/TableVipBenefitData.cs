/*
 * Builds one VIP benefit row from a tab-split line and exposes each column through a read-only
 * property. Float columns are parsed with the invariant culture, so a decimal point reads the same
 * whatever the device locale. The three grade-bonus script columns go into a list, which the
 * owning table can later overwrite with localized text through ChangeLocalizeData.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableVipBenefit (TableData/105_VipBenefit).
/// </summary>
public class TableVipBenefitData
{
	protected int _no;
	protected float _vipRequirePoint;
	protected float _vipDungeonGoldBonus;
	protected float _vipAutoSpeedRate;
	protected string _vipSpeedDisplay;
	protected int _vipGemAttackChance;
	protected int _vipAttendDoubleBonus;
	protected int _vipMarketEnable;
	protected int _vipChTwCountAdd;
	protected int _vipChTwCountRecharge;
	protected int _vipLuckyRubyFestivalChallengeMaxCount;
	protected int _vipSweepTicketConsumeMaxCount;
	protected int _vipAchieveRewardCreature;
	protected List<string> _vipGradeBonusScriptList = new List<string>();

	/// <summary>
	/// Expects at least 16 columns in the fixed order shown. A shorter row throws
	/// IndexOutOfRangeException, and a non-numeric int or float column throws FormatException from
	/// Convert.
	/// </summary>
	public TableVipBenefitData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_vipRequirePoint = Convert.ToSingle(splitData[1], System.Globalization.CultureInfo.InvariantCulture);
		_vipDungeonGoldBonus = Convert.ToSingle(splitData[2], System.Globalization.CultureInfo.InvariantCulture);
		_vipAutoSpeedRate = Convert.ToSingle(splitData[3], System.Globalization.CultureInfo.InvariantCulture);
		_vipSpeedDisplay = splitData[4];
		_vipGemAttackChance = Convert.ToInt32(splitData[5]);
		_vipAttendDoubleBonus = Convert.ToInt32(splitData[6]);
		_vipMarketEnable = Convert.ToInt32(splitData[7]);
		_vipChTwCountAdd = Convert.ToInt32(splitData[8]);
		_vipChTwCountRecharge = Convert.ToInt32(splitData[9]);
		_vipLuckyRubyFestivalChallengeMaxCount = Convert.ToInt32(splitData[10]);
		_vipSweepTicketConsumeMaxCount = Convert.ToInt32(splitData[11]);
		_vipAchieveRewardCreature = Convert.ToInt32(splitData[12]);
		// Columns 13 to 15 hold up to three bonus scripts, and "-1" marks an empty slot. A row
		// with "a", "-1", "b" therefore yields the two-entry list "a", "b".
		for (int i = 13; i < 16; ++i)
		{
			if (splitData[i] != "-1") { _vipGradeBonusScriptList.Add(splitData[i]); }
		}
	}

	public int no { get { return _no; } }
	public float vipRequirePoint { get { return _vipRequirePoint; } }
	public float vipDungeonGoldBonus { get { return _vipDungeonGoldBonus; } }
	public float vipAutoSpeedRate { get { return _vipAutoSpeedRate; } }
	public string vipSpeedDisplay { get { return _vipSpeedDisplay; } }
	public int vipGemAttackChance { get { return _vipGemAttackChance; } }
	public int vipAttendDoubleBonus { get { return _vipAttendDoubleBonus; } }
	public int vipMarketEnable { get { return _vipMarketEnable; } }
	public int vipChTwCountAdd { get { return _vipChTwCountAdd; } }
	public int vipChTwCountRecharge { get { return _vipChTwCountRecharge; } }
	public int vipLuckyRubyFestivalChallengeMaxCount { get { return _vipLuckyRubyFestivalChallengeMaxCount; } }
	public int vipSweepTicketConsumeMaxCount { get { return _vipSweepTicketConsumeMaxCount; } }
	public int vipAchieveRewardCreature { get { return _vipAchieveRewardCreature; } }
	public List<string> vipGradeBonusScriptList { get { return _vipGradeBonusScriptList; } }

	/// <summary>
	/// Replaces the whole script list with the first three localized strings. Afterwards the list
	/// always has three entries, even where the constructor skipped "-1" slots. A list shorter than
	/// three throws from GetRange.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_vipGradeBonusScriptList = localizeString.GetRange(0, 3);
	}
}
