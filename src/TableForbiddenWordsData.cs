/*
 * Holds one forbidden word row: its number from column 0 and the word itself, kept exactly as
 * written, from column 1.
 */
using System;

/// <summary>
/// One row of TableForbiddenWords (TableData/108_ForbiddenWords).
/// </summary>
public class TableForbiddenWordsData
{
	protected int _no;
	protected string _word;

	public TableForbiddenWordsData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_word = splitData[1];
	}

	public int no { get { return _no; } }
	public string word { get { return _word; } }
}
