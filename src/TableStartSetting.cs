using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The start of a new account, in its one row (number 1): the starter creatures to choose from and
/// the creatures given as reinforcing material.
/// </summary>
class TableStartSetting : GSingleton<TableStartSetting>
{
	private Dictionary<int, TableStartSettingData> _sheet = new Dictionary<int, TableStartSettingData>();

	public TableStartSetting()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/103_StartSetting", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableStartSettingData data = new TableStartSettingData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static List<int> GetEnforceCreatureNoList(int tableNo)
	{ return GetRow(tableNo).enforceCreatureNoList; }

	/// <summary>
	/// A new list of the starter creatures, so a caller may add to it.
	/// </summary>
	public static List<int> GetSelectCreatureNoList(int tableNo)
	{
		return new List<int>(GetRow(tableNo).selectCreatureNoList);
	}

	private static TableStartSettingData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
