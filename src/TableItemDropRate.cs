using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The pieces of the basic roulette wheels: the item type of each piece and its amount (the
/// creature number for a creature piece, the shop number for a ticket piece).
/// </summary>
class TableItemDropRate : GSingleton<TableItemDropRate>
{
	private Dictionary<int, TableItemDropRateData> _sheet = new Dictionary<int, TableItemDropRateData>();

	public TableItemDropRate()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/165_ItemDropRate", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableItemDropRateData data = new TableItemDropRateData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static TableItemDropRateData GetData(int tableNo)
	{ return GetRow(tableNo); }

	private static TableItemDropRateData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
