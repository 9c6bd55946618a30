/*
 * Parses one drop row into its number, then ten item-type cells and ten amount cells, and drops
 * "-1" cells in both groups.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableItemDropRate (TableData/165_ItemDropRate).
/// </summary>
public class TableItemDropRateData
{
	protected int _no;
	protected List<ItemType> _getItemTypeList = new List<ItemType>();
	protected List<int> _getItemAmountList = new List<int>();

	public TableItemDropRateData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Types and amounts pair by list position only when the same slots are "-1" in both
		// groups. A row needs at least 21 cells.
		for (int i = 1; i < 11; ++i)
		{
			if (splitData[i] != "-1") { _getItemTypeList.Add((ItemType)Convert.ToInt32(splitData[i])); }
		}
		for (int i = 11; i < 21; ++i)
		{
			if (splitData[i] != "-1") { _getItemAmountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<ItemType> getItemTypeList { get { return _getItemTypeList; } }
	public List<int> getItemAmountList { get { return _getItemAmountList; } }
}
