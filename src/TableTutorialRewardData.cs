/*
 * Holds one parsed tutorial reward row: the number and up to three reward numbers from columns 1
 * to 3, with "-1" cells left out of rewardNoList.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One row of TableTutorialReward (TableData/210_TutorialReward).
/// </summary>
public class TableTutorialRewardData
{
	protected int _no;
	protected List<int> _rewardNoList = new List<int>();

	public TableTutorialRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		for (int i = 1; i < 4; ++i)
		{
			if (splitData[i] != "-1") { _rewardNoList.Add(Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> rewardNoList { get { return _rewardNoList; } }
}
