/*
 * Parses one three-column row into a number, a name kept as the raw cell text and a leader
 * creature number, with no localization step.
 */
using System;

/// <summary>
/// One row of TableDummyFriend (TableData/209_DummyFriend).
/// </summary>
public class TableDummyFriendData
{
	protected int _no;
	protected string _name;
	protected int _leaderCreature;

	public TableDummyFriendData(string[] splitData)
	{
		// A row shorter than three columns throws IndexOutOfRangeException.
		_no = Convert.ToInt32(splitData[0]);
		_name = splitData[1];
		_leaderCreature = Convert.ToInt32(splitData[2]);
	}

	public int no { get { return _no; } }
	public string name { get { return _name; } }
	public int leaderCreature { get { return _leaderCreature; } }
}
