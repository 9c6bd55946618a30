/*
 * Maps each PvP map number to a dungeon number, loading the sheet once and looking rows up through
 * GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The PvP maps by map number: the dungeon each one is played in.
/// </summary>
class TableBattleFieldList : GSingleton<TableBattleFieldList>
{
	private Dictionary<int, TableBattleFieldListData> _sheet = new Dictionary<int, TableBattleFieldListData>();

	public TableBattleFieldList()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/207_BattleFieldList", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			// A line with at most one field, such as the empty piece after a final newline, is
			// skipped.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableBattleFieldListData data = new TableBattleFieldListData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Only the dungeon number is exposed. A missing map number logs and then throws from GetRow.
	/// </summary>
	public static int GetBattleFieldNo(int tableNo)
	{ return GetRow(tableNo).battleFieldNo; }

	private static TableBattleFieldListData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
