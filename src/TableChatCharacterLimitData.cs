/*
 * Parses one tab-split row: column 0 is the number, column 1 the maximum input length and column 2
 * the minimum, so the maximum comes before the minimum.
 */
using System;

/// <summary>
/// One row of TableChatCharacterLimit (TableData/109_ChatCharacterLimit).
/// </summary>
public class TableChatCharacterLimitData
{
	protected int _no;
	protected int _inputCharacterMax;
	protected int _inputCharacterMin;

	public TableChatCharacterLimitData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_inputCharacterMax = Convert.ToInt32(splitData[1]);
		_inputCharacterMin = Convert.ToInt32(splitData[2]);
	}

	public int no { get { return _no; } }
	public int inputCharacterMax { get { return _inputCharacterMax; } }
	public int inputCharacterMin { get { return _inputCharacterMin; } }
}
