/*
 * Parses a two-cell row into the row number and the maximum ruby value. Both cells must be
 * integers, or Convert.ToInt32 throws FormatException.
 */
using System;

/// <summary>
/// One row of TableLuckyRubyFestival (TableData/520_LuckyRubyFestival).
/// </summary>
public class TableLuckyRubyFestivalData
{
	protected int _no;
	protected int _acquriedMaxRubyValue;

	public TableLuckyRubyFestivalData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_acquriedMaxRubyValue = Convert.ToInt32(splitData[1]);
	}

	public int no { get { return _no; } }
	public int acquriedMaxRubyValue { get { return _acquriedMaxRubyValue; } }
}
