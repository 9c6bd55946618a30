/*
 * Holds one guild level row as three integers read from columns 0 to 2: the number, the member cap
 * and the gold amount.
 */
using System;

/// <summary>
/// One row of TableGuildLevel (TableData/511_GuildLevel).
/// </summary>
public class TableGuildLevelData
{
	protected int _no;
	protected int _memberMaxCount;
	protected int _guildAbilityChangeGold;

	public TableGuildLevelData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_memberMaxCount = Convert.ToInt32(splitData[1]);
		_guildAbilityChangeGold = Convert.ToInt32(splitData[2]);
	}

	public int no { get { return _no; } }
	public int memberMaxCount { get { return _memberMaxCount; } }
	public int guildAbilityChangeGold { get { return _guildAbilityChangeGold; } }
}
