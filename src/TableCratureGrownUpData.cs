/*
 * Parses one tab-split growth row into its number and three texts, which ChangeLocalizeData can
 * later overwrite in the same order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableCratureGrownUp (TableData/115_CratureGrownUp).
/// </summary>
public class TableCratureGrownUpData
{
	protected int _no;
	protected string _description;
	protected string _grownUpType;
	protected string _statDistributionType;

	public TableCratureGrownUpData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_description = splitData[1];
		_grownUpType = splitData[2];
		_statDistributionType = splitData[3];
	}

	public int no { get { return _no; } }
	public string description { get { return _description; } }
	public string grownUpType { get { return _grownUpType; } }
	public string statDistributionType { get { return _statDistributionType; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// All three texts are replaced together, so a localized row needs at least three columns
		// after the number or this throws ArgumentOutOfRangeException.
		_description = localizeString[0];
		_grownUpType = localizeString[1];
		_statDistributionType = localizeString[2];
	}
}
