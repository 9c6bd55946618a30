/*
 * Loads the exp table once, in the singleton's constructor, into a dictionary keyed by row number.
 * It returns one entry of a row's exp list by position, and every lookup goes through GetRow on
 * the instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The creature exp tables: the exp from each level to the next, level 1 first.
/// </summary>
class TableCreatureExp : GSingleton<TableCreatureExp>
{
	private Dictionary<int, TableCreatureExpData> _sheet = new Dictionary<int, TableCreatureExpData>();

	public TableCreatureExp()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/112_CreatureExp", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// The header line is skipped, '\r' is trimmed and the line is tab-split. Blank lines
			// are skipped, and a repeated row number makes Add throw.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableCreatureExpData data = new TableCreatureExpData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// order indexes the compacted list, so order 0 is the first column that is not "-1". An order
	/// at or past Count throws ArgumentOutOfRangeException.
	/// </summary>
	public static int GetNextLevelExpByOrder(int tableNo, int order)
	{ return GetRow(tableNo).nextLevelExpList[order]; }

	private static TableCreatureExpData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// A missing row is logged, then the indexer throws KeyNotFoundException.
		return instance._sheet[tableNo];
	}
}
