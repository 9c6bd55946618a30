/*
 * Loads the skill range sheet into a dictionary keyed by row number when the singleton is
 * constructed, and returns the whole value and the eight direction tile counts through GetRow.
 * Each getter reads one cell; nothing here checks whole against the tile counts.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The ranges of the skills: the whole field (whole 1) or how many tiles reach in each direction.
/// </summary>
class TableRange : GSingleton<TableRange>
{
	private Dictionary<int, TableRangeData> _sheet = new Dictionary<int, TableRangeData>();

	public TableRange()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/119_Range", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// Skips the header, trims '\r', splits on tabs and ignores lines with one cell or
			// none.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableRangeData data = new TableRangeData(splitData);
			// A repeated row number throws ArgumentException from Add.
			_sheet.Add(data.no, data);
		}
	}

	public static int GetWhole(int tableNo)
	{ return GetRow(tableNo).whole; }

	public static int GetTileLT(int tableNo)
	{ return GetRow(tableNo).tileLT; }

	public static int GetTileT(int tableNo)
	{ return GetRow(tableNo).tileT; }

	public static int GetTileRT(int tableNo)
	{ return GetRow(tableNo).tileRT; }

	public static int GetTileL(int tableNo)
	{ return GetRow(tableNo).tileL; }

	public static int GetTileR(int tableNo)
	{ return GetRow(tableNo).tileR; }

	public static int GetTileLB(int tableNo)
	{ return GetRow(tableNo).tileLB; }

	public static int GetTileB(int tableNo)
	{ return GetRow(tableNo).tileB; }

	public static int GetTileRB(int tableNo)
	{ return GetRow(tableNo).tileRB; }

	private static TableRangeData GetRow(int tableNo)
	{
		// Logs an invalid number, and then the indexer throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
