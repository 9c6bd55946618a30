using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The challenge arena wave sets: the gold paid when a wave of the set is cleared.
/// </summary>
class TableChallengeArenaWaveSetting : GSingleton<TableChallengeArenaWaveSetting>
{
	private Dictionary<int, TableChallengeArenaWaveSettingData> _sheet = new Dictionary<int, TableChallengeArenaWaveSettingData>();

	public TableChallengeArenaWaveSetting()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/208_ChallengeArenaWaveSetting", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableChallengeArenaWaveSettingData data = new TableChallengeArenaWaveSettingData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// The wave sets in table order: wave n of a run is set n.
	/// </summary>
	public static List<int> GetTableNoList()
	{ return new List<int>(instance._sheet.Keys); }

	public static int GetWaveClearRewardGold(int tableNo)
	{ return GetRow(tableNo).waveClearRewardGold; }

	private static TableChallengeArenaWaveSettingData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
