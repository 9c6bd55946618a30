/*
 * Holds one parsed retention item row: number, name and day count read from fixed columns. Only
 * the name is replaced when a language file is applied.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableRetentionItem (TableData/518_RetentionItem).
/// </summary>
public class TableRetentionItemData
{
	protected int _no;
	protected string _name;
	protected int _retentionDay;

	public TableRetentionItemData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_name = splitData[1];
		_retentionDay = Convert.ToInt32(splitData[2]);
	}

	public int no { get { return _no; } }
	public string name { get { return _name; } }
	public int retentionDay { get { return _retentionDay; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		_name = localizeString[0];
	}
}
