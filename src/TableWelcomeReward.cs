/*
 * Loads the welcome reward table into a dictionary keyed by row no, then overlays the reward names
 * from the current language's localization file. The base rows must load first, because
 * ReloadStringSheet finds each localized row by its number in that dictionary. GetSheet re-checks
 * the language on every call, so callers always see names in the selected language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The welcome rewards of a new user, one row a day (userWelcomeTier), four rewards each.
/// </summary>
class TableWelcomeReward : GSingleton<TableWelcomeReward>
{
	private Language _localize;
	private Dictionary<int, TableWelcomeRewardData> _sheet = new Dictionary<int, TableWelcomeRewardData>();

	public TableWelcomeReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/505_WelcomeReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableWelcomeRewardData data = new TableWelcomeRewardData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static Dictionary<int, TableWelcomeRewardData> GetSheet()
	{
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet;
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/505_WelcomeReward_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		// The localization file is reloaded only when the language differs from the one last
		// applied. Repeated GetSheet calls therefore cost a single comparison.
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/505_WelcomeReward_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			// The first column is the row number. Removing it leaves the localized texts starting
			// at index 0, which is where ChangeLocalizeData reads them. A number absent from the
			// base table throws KeyNotFoundException.
			List<string> localizeString = new List<string>(splitData);
			localizeString.RemoveAt(0);
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
