/*
 * Parses TableData/113_TranscendenceExp into rows keyed by table number, each holding a list of
 * exp amounts, and returns one amount by table number and position. It has no localization step.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The transcendence exp tables: the exp from each transcendence level to the next, level 0 first.
/// </summary>
class TableTranscendenceExp : GSingleton<TableTranscendenceExp>
{
	private Dictionary<int, TableTranscendenceExpData> _sheet = new Dictionary<int, TableTranscendenceExpData>();

	public TableTranscendenceExp()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/113_TranscendenceExp", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableTranscendenceExpData data = new TableTranscendenceExpData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// order indexes the packed list, so order 0 is the first cell that is not "-1". An order that
	/// is negative, or at or past the list's count, throws ArgumentOutOfRangeException.
	/// </summary>
	public static long GetNextTranscendenceLevelExpByOrder(int tableNo, int order)
	{ return GetRow(tableNo).nextTranscendenceLevelExpList[order]; }

	private static TableTranscendenceExpData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			// An unknown table number is only logged; the indexer below then throws
			// KeyNotFoundException.
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
