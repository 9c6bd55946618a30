/*
 * Holds one parsed user rank row read from seven fixed columns: nextExp, maxAp, maxBp,
 * startTutorial, unlockContents and maxCost, after the rank number.
 */
using System;
using Creatures;

/// <summary>
/// One row of TableUserRank (TableData/104_UserRank).
/// </summary>
public class TableUserRankData
{
	protected int _no;
	protected int _nextExp;
	protected int _maxAp;
	protected int _maxBp;
	protected GameTutorial _startTutorial;
	protected GameContents _unlockContents;
	protected int _maxCost;

	/// <summary>
	/// GameTutorial and GameContents are cast from integers without range checks. Non-numeric text
	/// in any of the seven columns throws FormatException, and a shorter row throws
	/// IndexOutOfRangeException.
	/// </summary>
	public TableUserRankData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_nextExp = Convert.ToInt32(splitData[1]);
		_maxAp = Convert.ToInt32(splitData[2]);
		_maxBp = Convert.ToInt32(splitData[3]);
		_startTutorial = (GameTutorial)Convert.ToInt32(splitData[4]);
		_unlockContents = (GameContents)Convert.ToInt32(splitData[5]);
		_maxCost = Convert.ToInt32(splitData[6]);
	}

	public int no { get { return _no; } }
	public int nextExp { get { return _nextExp; } }
	public int maxAp { get { return _maxAp; } }
	public int maxBp { get { return _maxBp; } }
	public GameTutorial startTutorial { get { return _startTutorial; } }
	public GameContents unlockContents { get { return _unlockContents; } }
	public int maxCost { get { return _maxCost; } }
}
