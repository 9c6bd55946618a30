/*
 * Holds one parsed transcendence exp row. Columns 1 to 10 are parsed as 64-bit values into a list,
 * and "-1" cells are skipped, so a row gives zero to ten amounts.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableTranscendenceExp (TableData/113_TranscendenceExp).
/// </summary>
public class TableTranscendenceExpData
{
	protected int _no;
	protected List<long> _nextTranscendenceLevelExpList = new List<long>();

	public TableTranscendenceExpData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		for (int i = 1; i < 11; ++i)
		{
			if (splitData[i] != "-1") { _nextTranscendenceLevelExpList.Add(Convert.ToInt64(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<long> nextTranscendenceLevelExpList { get { return _nextTranscendenceLevelExpList; } }
}
