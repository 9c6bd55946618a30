using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Reinforcing, by the reinforce tier reached (from 0): the creature needed as extra material (-1
/// for none) and the multiplier of the success rate.
/// </summary>
class TableFomulaReference : GSingleton<TableFomulaReference>
{
	private Dictionary<int, TableFomulaReferenceData> _sheet = new Dictionary<int, TableFomulaReferenceData>();

	public TableFomulaReference()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/122_FomulaReference", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableFomulaReferenceData data = new TableFomulaReferenceData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static int GetUpgradeMaterialNo(int tableNo)
	{ return GetRow(tableNo).upgradeMaterialNo; }

	public static int GetUpgradeMulti(int tableNo)
	{ return GetRow(tableNo).upgradeMulti; }

	private static TableFomulaReferenceData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
