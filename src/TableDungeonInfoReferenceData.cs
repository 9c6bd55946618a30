/*
 * Turns one split line into a dungeon number and three lists of up to five numbers each, reading
 * columns 1 to 5, 6 to 10 and 11 to 15 and leaving out every cell that is exactly "-1".
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableDungeonInfoReference (TableData/205_DungeonInfoReference).
/// </summary>
public class TableDungeonInfoReferenceData
{
	protected int _no;
	protected List<int> _dungeonAppearList = new List<int>();
	protected List<int> _dungeonDropList = new List<int>();
	protected List<int> _dungeonDropTypeList = new List<int>();

	public TableDungeonInfoReferenceData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Empty slots are dropped rather than kept, so a drop and its type share an index only
		// when both column groups leave the same slots at -1.
		for (int i = 1; i < 6; ++i)
		{
			if (splitData[i] != "-1") { _dungeonAppearList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 6; i < 11; ++i)
		{
			if (splitData[i] != "-1") { _dungeonDropList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 11; i < 16; ++i)
		{
			if (splitData[i] != "-1") { _dungeonDropTypeList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> dungeonAppearList { get { return _dungeonAppearList; } }
	public List<int> dungeonDropList { get { return _dungeonDropList; } }
	public List<int> dungeonDropTypeList { get { return _dungeonDropTypeList; } }
}
