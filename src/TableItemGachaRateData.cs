/*
 * Parses one gacha row into its number and up to five item numbers, dropping "-1" cells, so the
 * list holds zero to five entries.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableItemGachaRate (TableData/164_ItemGachaRate).
/// </summary>
public class TableItemGachaRateData
{
	protected int _no;
	protected List<int> _getItemNoList = new List<int>();

	public TableItemGachaRateData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		for (int i = 1; i < 6; ++i)
		{
			if (splitData[i] != "-1") { _getItemNoList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> getItemNoList { get { return _getItemNoList; } }
}
