/*
 * Parses one play time reward row of six cells in fixed order: number, needed play time, reward
 * type, reward number, reward amount and image name.
 */
using System;
using Creatures;

/// <summary>
/// One row of TablePlayTimeReward (TableData/506_PlayTimeReward).
/// </summary>
public class TablePlayTimeRewardData
{
	protected int _no;
	protected int _needPlayTime;
	protected ItemType _playTimeRewardType;
	protected int _playTimeRewardNo;
	protected int _playTimeRewardAmount;
	protected string _rewardImage;

	/// <summary>
	/// Missing cells throw IndexOutOfRangeException, and non-numeric cells among the first five
	/// throw FormatException. The image name is stored as it is, so it may be empty.
	/// </summary>
	public TablePlayTimeRewardData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_needPlayTime = Convert.ToInt32(splitData[1]);
		_playTimeRewardType = (ItemType)Convert.ToInt32(splitData[2]);
		_playTimeRewardNo = Convert.ToInt32(splitData[3]);
		_playTimeRewardAmount = Convert.ToInt32(splitData[4]);
		_rewardImage = splitData[5];
	}

	public int no { get { return _no; } }
	public int needPlayTime { get { return _needPlayTime; } }
	public ItemType playTimeRewardType { get { return _playTimeRewardType; } }
	public int playTimeRewardNo { get { return _playTimeRewardNo; } }
	public int playTimeRewardAmount { get { return _playTimeRewardAmount; } }
	public string rewardImage { get { return _rewardImage; } }
}
