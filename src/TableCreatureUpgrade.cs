using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Reinforcing, by the rarity of the creature reinforced: the highest reinforce tier, the success
/// rate in percent by the rarity of the material (rarity 1 first) and the gold of each tier (tier 0
/// first).
/// </summary>
class TableCreatureUpgrade : GSingleton<TableCreatureUpgrade>
{
	private Dictionary<int, TableCreatureUpgradeData> _sheet = new Dictionary<int, TableCreatureUpgradeData>();

	public TableCreatureUpgrade()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/114_CreatureUpgrade", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableCreatureUpgradeData data = new TableCreatureUpgradeData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static int GetMaxUpgradeTier(int tableNo)
	{ return GetRow(tableNo).maxUpgradeTier; }

	public static int GetUpgradeRateByOrder(int tableNo, int order)
	{ return GetRow(tableNo).upgradeRateList[order]; }

	public static int GetUpgradeCostGoldByOrder(int tableNo, int order)
	{ return GetRow(tableNo).upgradeCostGoldList[order]; }

	private static TableCreatureUpgradeData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
