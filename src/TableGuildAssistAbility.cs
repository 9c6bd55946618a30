/*
 * Loads the assist ability rows into a shared map and returns each field by number through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The assist and convenience guild abilities: what they change, by ratio per mille at level 1 plus
/// increaseRatio per level.
/// </summary>
class TableGuildAssistAbility : GSingleton<TableGuildAssistAbility>
{
	private Dictionary<int, TableGuildAssistAbilityData> _sheet = new Dictionary<int, TableGuildAssistAbilityData>();

	public TableGuildAssistAbility()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/513_GuildAssistAbility", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableGuildAssistAbilityData data = new TableGuildAssistAbilityData(splitData);
			// Each number may occur once; a repeat throws from Add.
			_sheet.Add(data.no, data);
		}
	}

	public static SubAbilityType GetSkillSecondaryType(int tableNo)
	{ return GetRow(tableNo).skillSecondaryType; }

	/// <summary>
	/// Returns the stored level 1 value; no level scaling happens here, and combining it with
	/// GetIncreaseRatio is left to the caller.
	/// </summary>
	public static int GetRatio(int tableNo)
	{ return GetRow(tableNo).ratio; }

	public static int GetIncreaseRatio(int tableNo)
	{ return GetRow(tableNo).increaseRatio; }

	private static TableGuildAssistAbilityData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// Throws KeyNotFoundException after the log when the number is unknown.
		return instance._sheet[tableNo];
	}
}
