/*
 * Loads the area sheet once into a dictionary keyed by area number and answers lookups through
 * static getters that all go through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Areas of the dungeons: the creatures met there and the creatures they may drop.
/// </summary>
class TableArea : GSingleton<TableArea>
{
	private Dictionary<int, TableAreaData> _sheet = new Dictionary<int, TableAreaData>();

	public TableArea()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/204_Area", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableAreaData data = new TableAreaData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static AreaType GetType(int tableNo)
	{ return GetRow(tableNo).type; }

	public static List<int> GetCreatureNoList(int tableNo)
	{ return GetRow(tableNo).creatureNoList; }

	/// <summary>
	/// order indexes the list that is left after the -1 cells are dropped, so an order past its end
	/// throws.
	/// </summary>
	public static int GetCreatureDropNoByOrder(int tableNo, int order)
	{ return GetRow(tableNo).creatureDropList[order]; }

	private static TableAreaData GetRow(int tableNo)
	{
		// A missing number is only logged here; the indexer below then throws
		// KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
