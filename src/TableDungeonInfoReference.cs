/*
 * Builds one shared map from dungeon number to row by parsing a tab-separated text asset at
 * construction, then answers the static list lookups through GetRow on that shared instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// What each dungeon shows before entry, by dungeon number: the creatures met and the drops (drop
/// type 0 a creature, 1 an item).
/// </summary>
class TableDungeonInfoReference : GSingleton<TableDungeonInfoReference>
{
	private Dictionary<int, TableDungeonInfoReferenceData> _sheet = new Dictionary<int, TableDungeonInfoReferenceData>();

	public TableDungeonInfoReference()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/205_DungeonInfoReference", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Row 0 is the header and is skipped; each later line loses its trailing carriage return
		// before the tab split, and a line giving one field or fewer, such as the blank after a
		// final newline, is ignored.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableDungeonInfoReferenceData data = new TableDungeonInfoReferenceData(splitData);
			// Add throws ArgumentException on a repeated dungeon number, so each number may appear
			// once.
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Returns the row's own list, not a copy, so a caller that edits it changes what every later
	/// lookup sees.
	/// </summary>
	public static List<int> GetDungeonAppearList(int tableNo)
	{ return GetRow(tableNo).dungeonAppearList; }

	public static List<int> GetDungeonDropList(int tableNo)
	{ return GetRow(tableNo).dungeonDropList; }

	public static List<int> GetDungeonDropTypeList(int tableNo)
	{ return GetRow(tableNo).dungeonDropTypeList; }

	private static TableDungeonInfoReferenceData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// GetRow only logs an unknown number; the indexer then still runs and throws
		// KeyNotFoundException.
		return instance._sheet[tableNo];
	}
}
