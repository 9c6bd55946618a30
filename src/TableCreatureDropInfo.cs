/*
 * Loads the tab-separated drop table into a dictionary keyed by row number once, in the
 * singleton's constructor. The static getters then read each creature's world and region lists
 * from that dictionary through GetRow on the instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Where the creatures drop: the worlds and the regions.
/// </summary>
class TableCreatureDropInfo : GSingleton<TableCreatureDropInfo>
{
	private Dictionary<int, TableCreatureDropInfoData> _sheet = new Dictionary<int, TableCreatureDropInfoData>();

	public TableCreatureDropInfo()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/117_CreatureDropInfo", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Starting at 1 skips the header line. Each line is cut at '\r' so CRLF files parse, then
		// split on tabs. A blank line (one field or fewer) is skipped, and a repeated row number
		// makes Add throw ArgumentException.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableCreatureDropInfoData data = new TableCreatureDropInfoData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static List<int> GetDropWorldList(int tableNo)
	{ return GetRow(tableNo).dropWorldList; }

	public static List<int> GetDropRegionList(int tableNo)
	{ return GetRow(tableNo).dropRegionList; }

	private static TableCreatureDropInfoData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		// An unknown number is logged first, then this indexer throws KeyNotFoundException.
		return instance._sheet[tableNo];
	}
}
