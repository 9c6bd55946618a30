/*
 * Loads the collection sheet into a dictionary keyed by entry number and answers per-entry lookups
 * through GetRow. GetTableCount returns how many entries were loaded. Because rows are keyed by
 * number, counting from 1 up to that count reaches every entry only when the numbers run without
 * gaps.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The creature book from 1: the creature of each entry, its place and whether it is shown (1), and
/// the values the book filters by.
/// </summary>
class TableCollectionList : GSingleton<TableCollectionList>
{
	private Dictionary<int, TableCollectionListData> _sheet = new Dictionary<int, TableCollectionListData>();

	public TableCollectionList()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/124_CollectionList", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableCollectionListData data = new TableCollectionListData(splitData);
			// A repeated entry number makes Add throw ArgumentException during the load.
			_sheet.Add(data.no, data);
		}
	}

	public static int GetTableCount()
	{ return instance._sheet.Count; }

	public static int GetCollectionCreatureNo(int tableNo)
	{ return GetRow(tableNo).collectionCreatureNo; }

	public static int GetCollectionSort(int tableNo)
	{ return GetRow(tableNo).collectionSort; }

	/// <summary>
	/// Returns the raw shown flag as an int; the comparison with 1 is left to the caller.
	/// </summary>
	public static int GetCollectionOnFunction(int tableNo)
	{ return GetRow(tableNo).collectionOnFunction; }

	/// <summary>
	/// The filter getters return the stored enum values, and a cell with no matching member still
	/// comes back as a cast number.
	/// </summary>
	public static ElementalType GetSortFilterElemental(int tableNo)
	{ return GetRow(tableNo).sortFilterElemental; }

	public static int GetSortFilterRarity(int tableNo)
	{ return GetRow(tableNo).sortFilterRarity; }

	public static CreatureGrade GetSortFilterGrade(int tableNo)
	{ return GetRow(tableNo).sortFilterGrade; }

	public static SortRace GetSortFilterRace(int tableNo)
	{ return GetRow(tableNo).sortFilterRace; }

	private static TableCollectionListData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// A bad number is logged, then the lookup throws.
		return instance._sheet[tableNo];
	}
}
