/*
 * Loads the play tips by number and keeps their text in the current language. As in the other
 * localized tables, the constructor applies the current language once and every tip lookup calls
 * ReloadStringSheet first, which reloads only when the language differs from _localize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The game play tips from 1.
/// </summary>
class TableGamePlayTip : GSingleton<TableGamePlayTip>
{
	private Language _localize;
	private Dictionary<int, TableGamePlayTipData> _sheet = new Dictionary<int, TableGamePlayTipData>();

	public TableGamePlayTip()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/107_GamePlayTip", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableGamePlayTipData data = new TableGamePlayTipData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	/// <summary>
	/// Counts the loaded rows; it does not check that their numbers run without gaps, so a caller
	/// picking a number by this count relies on the sheet for that.
	/// </summary>
	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static string GetGameTipDescription(int tableNo)
	{ return GetRow(tableNo).gameTipDescription; }

	private static TableGamePlayTipData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Reloads before the lookup returns, so the tip text matches a language chosen after the
		// last call.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet[tableNo];
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/107_GamePlayTip_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/107_GamePlayTip_" + nation.ToString(), typeof(TextAsset));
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
