/*
 * Parses one message template row: number, chat message type, sender name, title and contents,
 * then up to four word-parsing types with "-1" cells dropped. ChangeLocalizeData later overwrites
 * the three text fields with localized strings.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableMessageParser (TableData/181_MessageParser).
/// </summary>
public class TableMessageParserData
{
	protected int _no;
	protected ChatMessageType _chatMessageType;
	protected string _fromNickName;
	protected string _title;
	protected string _contents;
	protected List<WordParsingType> _valueList = new List<WordParsingType>();

	public TableMessageParserData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_chatMessageType = (ChatMessageType)Convert.ToInt32(splitData[1]);
		_fromNickName = splitData[2];
		_title = splitData[3];
		_contents = splitData[4];
		// valueList keeps only the filled slots, in column order, so it holds zero to four
		// entries. A row needs at least 9 cells.
		for (int i = 5; i < 9; ++i)
		{
			if (splitData[i] != "-1") { _valueList.Add((WordParsingType)Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public ChatMessageType chatMessageType { get { return _chatMessageType; } }
	public string fromNickName { get { return _fromNickName; } }
	public string title { get { return _title; } }
	public string contents { get { return _contents; } }
	public List<WordParsingType> valueList { get { return _valueList; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// Expects at least three strings, in sender, title, contents order. Fewer throws
		// ArgumentOutOfRangeException, and extra strings are ignored.
		_fromNickName = localizeString[0];
		_title = localizeString[1];
		_contents = localizeString[2];
	}
}
