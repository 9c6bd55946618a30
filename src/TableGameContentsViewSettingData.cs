/*
 * Holds one view setting row: the number, the help button flag as an integer, and the help title
 * and description as raw strings.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableGameContentsViewSetting (TableData/106_GameContentsViewSetting).
/// </summary>
public class TableGameContentsViewSettingData
{
	protected int _no;
	protected int _guideBtnActivate;
	protected string _gameGuideTitle;
	protected string _gameGuideDescription;

	public TableGameContentsViewSettingData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_guideBtnActivate = Convert.ToInt32(splitData[1]);
		_gameGuideTitle = splitData[2];
		_gameGuideDescription = splitData[3];
	}

	public int no { get { return _no; } }
	public int guideBtnActivate { get { return _guideBtnActivate; } }
	public string gameGuideTitle { get { return _gameGuideTitle; } }
	public string gameGuideDescription { get { return _gameGuideDescription; } }

	/// <summary>
	/// Replaces both texts together; the list needs at least two entries or the indexer throws.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_gameGuideTitle = localizeString[0];
		_gameGuideDescription = localizeString[1];
	}
}
