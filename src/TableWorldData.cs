/*
 * Parses one world row of nine tab-split columns: number, name, world type, first region number
 * and region count, two linked world numbers, a star reward number and a prefab folder name. Only
 * the name can change afterwards, through localization.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableWorld (TableData/203_World).
/// </summary>
public class TableWorldData
{
	protected int _no;
	protected string _worldName;
	protected WorldType _type;
	protected int _startRegionNo;
	protected int _regionCount;
	protected int _linkedWorldNo;
	protected int _linkedToggleWorld;
	protected int _gainStarRewardNo;
	protected string _worldPrefabFolderName;

	public TableWorldData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_worldName = splitData[1];
		// The type column is cast from an integer to WorldType with no range check, so an
		// unmatched number is kept as it is.
		_type = (WorldType)Convert.ToInt32(splitData[2]);
		_startRegionNo = Convert.ToInt32(splitData[3]);
		_regionCount = Convert.ToInt32(splitData[4]);
		_linkedWorldNo = Convert.ToInt32(splitData[5]);
		_linkedToggleWorld = Convert.ToInt32(splitData[6]);
		_gainStarRewardNo = Convert.ToInt32(splitData[7]);
		_worldPrefabFolderName = splitData[8];
	}

	public int no { get { return _no; } }
	public string worldName { get { return _worldName; } }
	public WorldType type { get { return _type; } }
	public int startRegionNo { get { return _startRegionNo; } }
	public int regionCount { get { return _regionCount; } }
	public int linkedWorldNo { get { return _linkedWorldNo; } }
	public int linkedToggleWorld { get { return _linkedToggleWorld; } }
	public int gainStarRewardNo { get { return _gainStarRewardNo; } }
	public string worldPrefabFolderName { get { return _worldPrefabFolderName; } }

	/// <summary>
	/// Takes the first localized string, which is the column right after the row number in the
	/// localization file.
	/// </summary>
	public void ChangeLocalizeData(List<string> localizeString)
	{
		_worldName = localizeString[0];
	}
}
