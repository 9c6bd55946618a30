/*
 * Holds one parsed region row. The constructor reads nine tab-separated columns by fixed position,
 * and read-only properties expose them. Only the region name can change afterwards, through
 * ChangeLocalizeData when TableRegion applies a language file.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableRegion (TableData/202_Region).
/// </summary>
public class TableRegionData
{
	protected int _no;
	protected string _regionName;
	protected RegionType _type;
	protected int _startDungeonNo;
	protected int _dungeonCount;
	protected int _linkedRegionNo;
	protected ElementalType _elemental;
	protected int _clearRewardGem;
	protected string _bannerImg;

	/// <summary>
	/// Needs at least nine fields in this order; a shorter row throws IndexOutOfRangeException, and
	/// non-numeric text in a number column throws FormatException. RegionType and ElementalType are
	/// cast from their integers without a range check.
	/// </summary>
	public TableRegionData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_regionName = splitData[1];
		_type = (RegionType)Convert.ToInt32(splitData[2]);
		_startDungeonNo = Convert.ToInt32(splitData[3]);
		_dungeonCount = Convert.ToInt32(splitData[4]);
		_linkedRegionNo = Convert.ToInt32(splitData[5]);
		_elemental = (ElementalType)Convert.ToInt32(splitData[6]);
		_clearRewardGem = Convert.ToInt32(splitData[7]);
		_bannerImg = splitData[8];
	}

	public int no { get { return _no; } }
	public string regionName { get { return _regionName; } }
	public RegionType type { get { return _type; } }
	public int startDungeonNo { get { return _startDungeonNo; } }
	public int dungeonCount { get { return _dungeonCount; } }
	public int linkedRegionNo { get { return _linkedRegionNo; } }
	public ElementalType elemental { get { return _elemental; } }
	public int clearRewardGem { get { return _clearRewardGem; } }
	public string bannerImg { get { return _bannerImg; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// localizeString arrives with the row number already removed, so index 0 is the first text
		// column of the localized file.
		_regionName = localizeString[0];
	}
}
