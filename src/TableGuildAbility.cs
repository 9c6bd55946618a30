/*
 * Parses the guild ability table into one shared map by number and exposes it both whole, through
 * GetSheet, and field by field through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The guild abilities: their kind and the skill behind them (a TableGuildAssistAbility number for
/// the assist and convenience kinds, a TableCreatureSkill number for the others).
/// </summary>
class TableGuildAbility : GSingleton<TableGuildAbility>
{
	private Dictionary<int, TableGuildAbilityData> _sheet = new Dictionary<int, TableGuildAbilityData>();

	public TableGuildAbility()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/512_GuildAbility", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableGuildAbilityData data = new TableGuildAbilityData(splitData);
			// Add rejects a repeated number with ArgumentException, which stops the load.
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Hands out the live dictionary, so callers can iterate over all abilities, but any change
	/// they make to it is seen by every lookup.
	/// </summary>
	public static Dictionary<int, TableGuildAbilityData> GetSheet()
	{ return instance._sheet; }

	public static GuildAbilityType GetAbilityType(int tableNo)
	{ return GetRow(tableNo).abilityType; }

	public static int GetGuildAbilityIndex(int tableNo)
	{ return GetRow(tableNo).guildAbilityIndex; }

	public static string GetAbilityicon(int tableNo)
	{ return GetRow(tableNo).abilityicon; }

	public static int GetOpenAbilityLevel(int tableNo)
	{ return GetRow(tableNo).openAbilityLevel; }

	/// <summary>
	/// An unknown number is logged and then throws KeyNotFoundException from the indexer.
	/// </summary>
	private static TableGuildAbilityData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
