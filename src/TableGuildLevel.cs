/*
 * Loads the guild level rows into a shared map keyed by level number and returns the member cap or
 * the gold cost for a given number.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The guild levels from 1: the member cap and the guild gold to change the representative ability.
/// </summary>
class TableGuildLevel : GSingleton<TableGuildLevel>
{
	private Dictionary<int, TableGuildLevelData> _sheet = new Dictionary<int, TableGuildLevelData>();

	public TableGuildLevel()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/511_GuildLevel", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableGuildLevelData data = new TableGuildLevelData(splitData);
			// A repeated number throws ArgumentException from Add.
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// The argument is a row number of the sheet; an unknown one throws KeyNotFoundException after
	/// the error log in GetRow.
	/// </summary>
	public static int GetMemberMaxCount(int tableNo)
	{ return GetRow(tableNo).memberMaxCount; }

	public static int GetGuildAbilityChangeGold(int tableNo)
	{ return GetRow(tableNo).guildAbilityChangeGold; }

	private static TableGuildLevelData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
