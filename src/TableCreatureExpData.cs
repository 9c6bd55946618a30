/*
 * Parses one exp row: column 0 is the key and columns 1-100 go into the exp list, skipping "-1".
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableCreatureExp (TableData/112_CreatureExp).
/// </summary>
public class TableCreatureExpData
{
	protected int _no;
	protected List<int> _nextLevelExpList = new List<int>();

	public TableCreatureExpData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// A row needs at least 101 columns or indexing throws. A "-1" anywhere is removed and
		// every later entry shifts down one place.
		for (int i = 1; i < 101; ++i)
		{
			if (splitData[i] != "-1") { _nextLevelExpList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> nextLevelExpList { get { return _nextLevelExpList; } }
}
