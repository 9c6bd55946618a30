/*
 * Loads the text input limits once into a dictionary keyed by row number and gives the maximum and
 * minimum of a row through GetRow.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The byte length each kind of text input (ChatType) may have.
/// </summary>
class TableChatCharacterLimit : GSingleton<TableChatCharacterLimit>
{
	private Dictionary<int, TableChatCharacterLimitData> _sheet = new Dictionary<int, TableChatCharacterLimitData>();

	public TableChatCharacterLimit()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/109_ChatCharacterLimit", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Lines after the header are split on tabs, and a line of one field or fewer is skipped.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableChatCharacterLimitData data = new TableChatCharacterLimitData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// The limit is returned as stored, with no check that the minimum is below the maximum.
	/// </summary>
	public static int GetInputCharacterMax(int tableNo)
	{ return GetRow(tableNo).inputCharacterMax; }

	public static int GetInputCharacterMin(int tableNo)
	{ return GetRow(tableNo).inputCharacterMin; }

	private static TableChatCharacterLimitData GetRow(int tableNo)
	{
		// A missing row is reported in the log and then throws at the lookup.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
