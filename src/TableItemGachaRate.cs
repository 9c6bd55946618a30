/*
 * Loads the item gacha sheet once, in the singleton's constructor, into a dictionary keyed by row
 * number, and answers lookups through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The item summons: the creature items each one can give.
/// </summary>
class TableItemGachaRate : GSingleton<TableItemGachaRate>
{
	private Dictionary<int, TableItemGachaRateData> _sheet = new Dictionary<int, TableItemGachaRateData>();

	public TableItemGachaRate()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/164_ItemGachaRate", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			// Blank lines, including the one after a trailing newline, give a single cell and are
			// skipped.
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableItemGachaRateData data = new TableItemGachaRateData(splitData);
			// A repeated row number makes Add throw ArgumentException.
			_sheet.Add(data.no, data);
		}
	}

	public static List<int> GetGetItemNoList(int tableNo)
	{ return GetRow(tableNo).getItemNoList; }

	private static TableItemGachaRateData GetRow(int tableNo)
	{
		// An unknown key is only logged, and the indexer below then throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
