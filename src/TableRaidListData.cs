/*
 * Parses one raid row of at least 24 cells: twelve fixed columns from number to gem attack index,
 * then three groups of four for boss move slots, base reward points and reward point counts, each
 * dropping "-1" cells.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableRaidList (TableData/510_RaidList).
/// </summary>
public class TableRaidListData
{
	protected int _no;
	protected RaidType _type;
	protected int _raidRegionNo;
	protected int _requireBp;
	protected int _keyCreatureNo;
	protected string _keyCreatureSlotIconName;
	protected int _pointExchangeCreatureNo;
	protected float _raidTimeLimit;
	protected string _raidStonePrefabName;
	protected string _raidBackgroundPrefabName;
	protected int _gemAttackActiveRate;
	protected int _gemAttackIndex;
	protected List<BossMove> _bossMovePatternSlotList = new List<BossMove>();
	protected List<int> _rewardBaseGpList = new List<int>();
	protected List<int> _rewardPointCountList = new List<int>();

	public TableRaidListData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// The cast to RaidType accepts any integer, whether or not the enum defines it.
		_type = (RaidType)Convert.ToInt32(splitData[1]);
		_raidRegionNo = Convert.ToInt32(splitData[2]);
		_requireBp = Convert.ToInt32(splitData[3]);
		_keyCreatureNo = Convert.ToInt32(splitData[4]);
		_keyCreatureSlotIconName = splitData[5];
		_pointExchangeCreatureNo = Convert.ToInt32(splitData[6]);
		// Convert.ToSingle parses with the current culture's number format, so the decimal
		// separator in the cell must match that culture.
		_raidTimeLimit = Convert.ToSingle(splitData[7]);
		_raidStonePrefabName = splitData[8];
		_raidBackgroundPrefabName = splitData[9];
		// Stored as the raw integer; for example, a cell of 2500 is kept as 2500, not scaled to a
		// fraction.
		_gemAttackActiveRate = Convert.ToInt32(splitData[10]);
		_gemAttackIndex = Convert.ToInt32(splitData[11]);
		// Boss moves are kept in slot order with empty slots removed; for example, cells 3, -1, 5,
		// -1 give two moves.
		for (int i = 12; i < 16; ++i)
		{
			if (splitData[i] != "-1") { _bossMovePatternSlotList.Add((BossMove)Convert.ToInt32(splitData[i])); }
		}
		// Base points and point counts pair by index only when the same slots are "-1" in both
		// groups.
		for (int i = 16; i < 20; ++i)
		{
			if (splitData[i] != "-1") { _rewardBaseGpList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 20; i < 24; ++i)
		{
			if (splitData[i] != "-1") { _rewardPointCountList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public RaidType type { get { return _type; } }
	public int raidRegionNo { get { return _raidRegionNo; } }
	public int requireBp { get { return _requireBp; } }
	public int keyCreatureNo { get { return _keyCreatureNo; } }
	public string keyCreatureSlotIconName { get { return _keyCreatureSlotIconName; } }
	public int pointExchangeCreatureNo { get { return _pointExchangeCreatureNo; } }
	public float raidTimeLimit { get { return _raidTimeLimit; } }
	public string raidStonePrefabName { get { return _raidStonePrefabName; } }
	public string raidBackgroundPrefabName { get { return _raidBackgroundPrefabName; } }
	public int gemAttackActiveRate { get { return _gemAttackActiveRate; } }
	public int gemAttackIndex { get { return _gemAttackIndex; } }
	public List<BossMove> bossMovePatternSlotList { get { return _bossMovePatternSlotList; } }
	public List<int> rewardBaseGpList { get { return _rewardBaseGpList; } }
	public List<int> rewardPointCountList { get { return _rewardPointCountList; } }
}
