/*
 * Parses one upgrade row: column 0 is the key and column 1 the max tier, followed by two lists
 * read from fixed column ranges with "-1" slots dropped.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableCreatureUpgrade (TableData/114_CreatureUpgrade).
/// </summary>
public class TableCreatureUpgradeData
{
	protected int _no;
	protected int _maxUpgradeTier;
	protected List<int> _upgradeRateList = new List<int>();
	protected List<int> _upgradeCostGoldList = new List<int>();

	public TableCreatureUpgradeData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_maxUpgradeTier = Convert.ToInt32(splitData[1]);
		// Columns 2-7 give up to six rates and columns 8-12 up to five gold costs. Both lists are
		// compacted separately, so their lengths can differ.
		for (int i = 2; i < 8; ++i)
		{
			if (splitData[i] != "-1") { _upgradeRateList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 8; i < 13; ++i)
		{
			if (splitData[i] != "-1") { _upgradeCostGoldList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public int maxUpgradeTier { get { return _maxUpgradeTier; } }
	public List<int> upgradeRateList { get { return _upgradeRateList; } }
	public List<int> upgradeCostGoldList { get { return _upgradeCostGoldList; } }
}
