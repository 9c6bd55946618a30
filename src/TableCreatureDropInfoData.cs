/*
 * Parses one tab-split row: column 0 is the key, columns 1-3 are the worlds and columns 4-6 are
 * the regions, with "-1" marking an empty slot.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableCreatureDropInfo (TableData/117_CreatureDropInfo).
/// </summary>
public class TableCreatureDropInfoData
{
	protected int _no;
	protected List<int> _dropWorldList = new List<int>();
	protected List<int> _dropRegionList = new List<int>();

	public TableCreatureDropInfoData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Slots equal to "-1" are dropped, so both lists are compacted: "7 2 -1 -1 5 -1 6" gives
		// no 7, worlds [2], regions [5, 6].
		for (int i = 1; i < 4; ++i)
		{
			if (splitData[i] != "-1") { _dropWorldList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 4; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _dropRegionList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> dropWorldList { get { return _dropWorldList; } }
	public List<int> dropRegionList { get { return _dropRegionList; } }
}
