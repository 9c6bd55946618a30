/*
 * Parses one PvP chat macro row into number, macro type, description and info text.
 * ChangeLocalizeData swaps in a localized description.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TablePvpChatMacro (TableData/503_PvpChatMacro).
/// </summary>
public class TablePvpChatMacroData
{
	protected int _no;
	protected PvpMacroType _pvpMacroType;
	protected string _chatMacroDescription;
	protected string _chatMacroInfo;

	public TablePvpChatMacroData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_pvpMacroType = (PvpMacroType)Convert.ToInt32(splitData[1]);
		_chatMacroDescription = splitData[2];
		_chatMacroInfo = splitData[3];
	}

	public int no { get { return _no; } }
	public PvpMacroType pvpMacroType { get { return _pvpMacroType; } }
	public string chatMacroDescription { get { return _chatMacroDescription; } }
	public string chatMacroInfo { get { return _chatMacroInfo; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// Only the description is localized; the info text keeps its sheet value. An empty list
		// throws ArgumentOutOfRangeException.
		_chatMacroDescription = localizeString[0];
	}
}
