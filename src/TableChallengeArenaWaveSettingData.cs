/*
 * Parses one tab-split row into a number (column 0) and the gold given for clearing that wave
 * (column 1). Any further columns are ignored.
 */
using System;

/// <summary>
/// One row of TableChallengeArenaWaveSetting (TableData/208_ChallengeArenaWaveSetting).
/// </summary>
public class TableChallengeArenaWaveSettingData
{
	protected int _no;
	protected int _waveClearRewardGold;

	public TableChallengeArenaWaveSettingData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_waveClearRewardGold = Convert.ToInt32(splitData[1]);
	}

	public int no { get { return _no; } }
	public int waveClearRewardGold { get { return _waveClearRewardGold; } }
}
