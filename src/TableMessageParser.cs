using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The system messages of mail and chat, by MessageParsingType: sender, title and the text, whose
/// {_Word_} marks take the tab-separated words of a message in the order of valueList.
/// </summary>
class TableMessageParser : GSingleton<TableMessageParser>
{
	private Language _localize;
	private Dictionary<int, TableMessageParserData> _sheet = new Dictionary<int, TableMessageParserData>();

	public TableMessageParser()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/181_MessageParser", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableMessageParserData data = new TableMessageParserData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static ChatMessageType GetChatMessageType(int tableNo)
	{ return GetRow(tableNo).chatMessageType; }

	public static string GetFromNickName(int tableNo)
	{ return GetRow(tableNo).fromNickName; }

	public static string GetTitle(int tableNo)
	{ return GetRow(tableNo).title; }

	public static string GetContents(int tableNo)
	{ return GetRow(tableNo).contents; }

	public static List<WordParsingType> GetValueList(int tableNo)
	{ return GetRow(tableNo).valueList; }

	/// <summary>
	/// The message text with the words of parsingString (tab-separated) put in for its {_Word_} marks.
	/// </summary>
	public static string GetParsingMessage(int tableNo, string parsingString)
	{
		TableMessageParserData data = GetRow(tableNo);
		string message = data.contents;
		string[] words = parsingString.Split('\t');
		for (int i = 0; i < data.valueList.Count && i < words.Length; ++i)
		{
			message = message.Replace("{_" + data.valueList[i] + "_}", words[i]);
		}
		return message;
	}

	private static TableMessageParserData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/181_MessageParser_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/181_MessageParser_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
