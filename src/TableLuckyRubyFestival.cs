/*
 * Loads the lucky ruby sheet when the singleton is constructed, keys the rows by number, and
 * answers GetAcquriedMaxRubyValue through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The lucky ruby tries: the most gems each one can win.
/// </summary>
class TableLuckyRubyFestival : GSingleton<TableLuckyRubyFestival>
{
	private Dictionary<int, TableLuckyRubyFestivalData> _sheet = new Dictionary<int, TableLuckyRubyFestivalData>();

	public TableLuckyRubyFestival()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/520_LuckyRubyFestival", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// Skips the header line, trims at '\r' and splits on tabs. Lines that split into a
			// single cell are ignored.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableLuckyRubyFestivalData data = new TableLuckyRubyFestivalData(splitData);
			// A duplicate row number throws ArgumentException here.
			_sheet.Add(data.no, data);
		}
	}

	public static int GetAcquriedMaxRubyValue(int tableNo)
	{ return GetRow(tableNo).acquriedMaxRubyValue; }

	private static TableLuckyRubyFestivalData GetRow(int tableNo)
	{
		// A missing number is logged and then throws KeyNotFoundException at the indexer.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
