/*
 * Parses one tab-split row: column 0 is the map number and column 1 the dungeon number. Extra
 * columns are ignored.
 */
using System;

/// <summary>
/// One row of TableBattleFieldList (TableData/207_BattleFieldList).
/// </summary>
public class TableBattleFieldListData
{
	protected int _no;
	protected int _battleFieldNo;

	public TableBattleFieldListData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_battleFieldNo = Convert.ToInt32(splitData[1]);
	}

	public int no { get { return _no; } }
	public int battleFieldNo { get { return _battleFieldNo; } }
}
