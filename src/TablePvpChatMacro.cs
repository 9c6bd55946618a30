using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The PvP chat macros by number: a text, an image or an animation. The description is the text,
/// the sprite or the animation prefix; the info is the text or sprite the macro list shows.
/// </summary>
class TablePvpChatMacro : GSingleton<TablePvpChatMacro>
{
	private Language _localize;
	private Dictionary<int, TablePvpChatMacroData> _sheet = new Dictionary<int, TablePvpChatMacroData>();

	public TablePvpChatMacro()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/503_PvpChatMacro", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TablePvpChatMacroData data = new TablePvpChatMacroData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static PvpMacroType GetPvpMacroType(int tableNo)
	{ return GetRow(tableNo).pvpMacroType; }

	public static string GetChatMacroDescription(int tableNo)
	{ return GetRow(tableNo).chatMacroDescription; }

	public static string GetChatMacroInfo(int tableNo)
	{ return GetRow(tableNo).chatMacroInfo; }

	private static TablePvpChatMacroData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/503_PvpChatMacro_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/503_PvpChatMacro_" + nation.ToString(), typeof(TextAsset));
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
