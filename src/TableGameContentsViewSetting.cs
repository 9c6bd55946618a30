/*
 * Maps each view number to its help settings, parsed from a tab-separated table, and keeps the
 * help title and description in the current language. The constructor loads the base rows and then
 * the current language sheet. Each static getter goes through GetRow, which asks ReloadStringSheet
 * again, so a language switch since the last lookup replaces both texts before they are returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The views of the game, by ViewNo: whether the help button shows (1) and the help text.
/// </summary>
class TableGameContentsViewSetting : GSingleton<TableGameContentsViewSetting>
{
	/// <summary>
	/// Holds the language whose texts were last applied.
	/// </summary>
	private Language _localize;
	private Dictionary<int, TableGameContentsViewSettingData> _sheet = new Dictionary<int, TableGameContentsViewSettingData>();

	public TableGameContentsViewSetting()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/106_GameContentsViewSetting", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableGameContentsViewSettingData data = new TableGameContentsViewSettingData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	/// <summary>
	/// Returns the raw column 1 integer; comparing it with 1 is left to the caller.
	/// </summary>
	public static int GetGuideBtnActivate(int tableNo)
	{ return GetRow(tableNo).guideBtnActivate; }

	public static string GetGameGuideTitle(int tableNo)
	{ return GetRow(tableNo).gameGuideTitle; }

	public static string GetGameGuideDescription(int tableNo)
	{ return GetRow(tableNo).gameGuideDescription; }

	private static TableGameContentsViewSettingData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/106_GameContentsViewSetting_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		// Language.None and the language already applied both leave the texts as they are, so the
		// check made at every lookup costs only a comparison.
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/106_GameContentsViewSetting_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			// Drops the row number so that index 0 is the title and index 1 the description.
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
