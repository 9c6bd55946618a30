/*
 * Holds one event quest row: the number from column 0, the description from column 1 and the
 * numeric functionValue from column 2; only the description is later replaced by a localized text.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableEventQuest (TableData/193_EventQuest).
/// </summary>
public class TableEventQuestData
{
	protected int _no;
	protected string _description;
	protected int _functionValue;

	public TableEventQuestData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_description = splitData[1];
		_functionValue = Convert.ToInt32(splitData[2]);
	}

	public int no { get { return _no; } }
	public string description { get { return _description; } }
	public int functionValue { get { return _functionValue; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		_description = localizeString[0];
	}
}
