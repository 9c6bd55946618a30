/*
 * Holds one parsed main shop row: its number, up to six product numbers, and a description, which
 * is the only field localization replaces.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableShopMain (TableData/522_ShopMain).
/// </summary>
public class TableShopMainData
{
	protected int _no;
	protected List<int> _productNoList = new List<int>();
	protected string _shopDescription;

	public TableShopMainData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Columns 1 to 6 hold product numbers. Only cells that are exactly "-1" are skipped, and
		// the rest are packed together. For example, cells 5, -1 and 7 give [5, 7], so list
		// positions need not match column positions.
		for (int i = 1; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _productNoList.Add(Convert.ToInt32(splitData[i])); }
		}
		_shopDescription = splitData[7];
	}

	public int no { get { return _no; } }
	public List<int> productNoList { get { return _productNoList; } }
	public string shopDescription { get { return _shopDescription; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		_shopDescription = localizeString[0];
	}
}
