/*
 * Loads the weekday wave reward sheet, then overlays its description text from a sheet for the
 * current language. GetSheet hands out the whole dictionary once the texts match the current
 * language, so callers iterate the rows directly instead of asking by number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The challenge arena wave rewards of each weekday (1 to 7): the waves to clear and the reward.
/// </summary>
class TableChallengeWaveReward : GSingleton<TableChallengeWaveReward>
{
	private Language _localize;
	private Dictionary<int, TableChallengeWaveRewardData> _sheet = new Dictionary<int, TableChallengeWaveRewardData>();

	public TableChallengeWaveReward()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/508_ChallengeWaveReward", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableChallengeWaveRewardData data = new TableChallengeWaveRewardData(splitData);
			_sheet.Add(data.no, data);
		}
		// The first overlay is applied at load so the rows start out with the current language's
		// text.
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static Dictionary<int, TableChallengeWaveRewardData> GetSheet()
	{
		// Reloading here keeps the texts current after a language switch, and it does nothing when
		// the language is unchanged.
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet;
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/508_ChallengeWaveReward_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		// Language.None and the language already applied both leave the texts as they are, so
		// repeated calls do no loading.
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		// The language is recorded before loading, so a load that throws part way is not retried
		// for the same language.
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/508_ChallengeWaveReward_" + nation.ToString(), typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			List<string> localizeString = new List<string>(splitData);
			// Column 0 is the row number, and removing it leaves the texts starting at index 0. A
			// number absent from the base sheet throws KeyNotFoundException.
			localizeString.RemoveAt(0);
			_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
		}
	}
}
