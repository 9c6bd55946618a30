/*
 * Parses one tab-split row of the area sheet into its number, its type and two lists of creature
 * numbers.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableArea (TableData/204_Area).
/// </summary>
public class TableAreaData
{
	protected int _no;
	protected AreaType _type;
	protected List<int> _creatureNoList = new List<int>();
	protected List<int> _creatureDropList = new List<int>();

	public TableAreaData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_type = (AreaType)Convert.ToInt32(splitData[1]);
		// Columns 2 to 6 hold up to five creatures and columns 7 to 9 up to three drops. A "-1"
		// cell is an empty slot and is not added. Example: drop cells 11, -1, 13 give [11, 13], so
		// order 1 is 13.
		for (int i = 2; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _creatureNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 7; i < 10; ++i)
		{
			if (splitData[i] != "-1") { _creatureDropList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public AreaType type { get { return _type; } }
	public List<int> creatureNoList { get { return _creatureNoList; } }
	public List<int> creatureDropList { get { return _creatureDropList; } }
}
