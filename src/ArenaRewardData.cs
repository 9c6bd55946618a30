/*
 * Holds one reward entry: a rank, a ranking type, a display category, and three lists that
 * describe the rewards item by item. A new instance starts with rank -1, RakingType.None and empty
 * lists; simpleInfoType keeps its default, ArenaReward.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public class ArenaRewardData : DataStructBase
	{
		public enum SimpleInfoRewardType
		{
			ArenaReward,
			GuildAttendeanceReward,
		}
		
		private SimpleInfoRewardType _simpleInfoType;
		private int _rank;
		private RakingType _type;
		
		/// <summary>
		/// The three lists are separate objects, so keeping entry i of each describing the same
		/// reward is up to whoever fills them.
		/// </summary>
		private List<ItemType> _rewardType = new List<ItemType>();				// 보상타입값
		private List<int> _rewardNoList = new List<int>();				// 보상Index값
		private List<int> _rewardAmount = new List<int>();				// 수령횟수

		public ArenaRewardData()
		{
			_rank = -1;
			_type = RakingType.None;
			
			_rewardType.Clear();
			_rewardNoList.Clear();
			_rewardAmount.Clear();
		}
		
		public SimpleInfoRewardType simpleInfoType
		{
			get { return _simpleInfoType; }
			set { _simpleInfoType = value; }
		}
		
		public int rank
		{
			get { return _rank; }
			set { _rank = value; }
		}
		
		public RakingType type
		{
			get { return _type; }
			set { _type = value; }
		}
		
		
		/// <summary>
		/// The list setters store the caller's list itself, so later changes the caller makes to
		/// that list show up here.
		/// </summary>
		public List<ItemType> rewardType
		{
			get
			{
				return _rewardType;
			}
			set
			{
				_rewardType = value;
			}
		}
		
		public List<int> rewardNoList
		{
			get
			{
				return _rewardNoList;
			}
			set
			{
				_rewardNoList = value;
			}
		}
		
		public List<int> rewardAmount
		{
			get
			{
				return _rewardAmount;
			}
			set
			{
				_rewardAmount = value;
			}
		}
	}


}
