/*
 * Parses one direction row: column 0 is the key, followed by up to eight counts.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableDirection (TableData/120_Direction).
/// </summary>
public class TableDirectionData
{
	protected int _no;
	protected List<int> _attackDirectionCountList = new List<int>();

	public TableDirectionData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Columns 1-8 are read and "-1" slots dropped, so the list holds between zero and eight
		// entries.
		for (int i = 1; i < 9; ++i)
		{
			if (splitData[i] != "-1") { _attackDirectionCountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> attackDirectionCountList { get { return _attackDirectionCountList; } }
}
