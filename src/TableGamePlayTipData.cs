/*
 * Holds one tip row, number and text; ChangeLocalizeData overwrites the text with the first entry
 * of a localized row whose number column was already removed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableGamePlayTip (TableData/107_GamePlayTip).
/// </summary>
public class TableGamePlayTipData
{
	protected int _no;
	protected string _gameTipDescription;

	public TableGamePlayTipData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_gameTipDescription = splitData[1];
	}

	public int no { get { return _no; } }
	public string gameTipDescription { get { return _gameTipDescription; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		_gameTipDescription = localizeString[0];
	}
}
