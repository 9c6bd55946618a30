/*
 * Holds one parsed start setting row: a number and two lists of creature numbers, each filled from
 * three columns.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableStartSetting (TableData/103_StartSetting).
/// </summary>
public class TableStartSettingData
{
	protected int _no;
	protected List<int> _selectCreatureNoList = new List<int>();
	protected List<int> _enforceCreatureNoList = new List<int>();

	public TableStartSettingData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Columns 1 to 3 feed selectCreatureNoList and 4 to 6 feed enforceCreatureNoList. "-1"
		// cells are left out, so either list can hold zero to three numbers, and a row needs at
		// least seven fields.
		for (int i = 1; i < 4; ++i)
		{
			if (splitData[i] != "-1") { _selectCreatureNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 4; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _enforceCreatureNoList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> selectCreatureNoList { get { return _selectCreatureNoList; } }
	public List<int> enforceCreatureNoList { get { return _enforceCreatureNoList; } }
}
