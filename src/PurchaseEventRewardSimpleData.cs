/*
 * Holds one purchase-event reward row: its event type, reward number, whether it can be received,
 * and a copied list of rewards. Each of the three constructors takes one source shape: a value
 * with a description, a standard gem count, or response event rewards. All three copy item type,
 * value and sub value into _eventRewardList, and fields a constructor does not take keep their
 * defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using static creatures.Response;

namespace Creatures
{
	public class PurchaseEventRewardSimpleData : DataStructBase
	{
		public int _rewardNo;
		public int _rewardValue;
		public int _standardGemCount;
		public string _description;
		public bool _isEnableReceive;
		public List<PurchaseEventReward> _rewardDataList = new List<PurchaseEventReward>();
		public List<creatures.Response.EventReward> _rankRewardDataList = new List<creatures.Response.EventReward>();
		/// <summary>
		/// Inside this class EventReward means the nested struct, which hides the imported Response
		/// type of the same name, so the response type is written out in full on the line above.
		/// </summary>
		public List<EventReward> _eventRewardList = new List<EventReward>();
		public PurchaseEventType _eventType;

		/// <summary>
		/// A plain value copy of one reward, so later changes to the source list do not reach
		/// _eventRewardList.
		/// </summary>
		public struct EventReward
		{
			public int item_type;
			public int item_value;
			public int item_sub_value;

			public EventReward( int type, int value, int sub_value)
			{
				this.item_type = type;
				this.item_value = value;
				this.item_sub_value = sub_value;
			}
		}

		public PurchaseEventRewardSimpleData(PurchaseEventType eventType, int rewardNo, int value, string description, bool isEnableReceive, List<PurchaseEventReward> rewardList )
		{
			this._eventType = eventType;
			this._rewardNo = rewardNo;
			this._rewardValue = value;
			this._description = description;
			this._isEnableReceive = isEnableReceive;

			// A null or empty list leaves _eventRewardList empty instead of throwing.
			if( null != rewardList && 0 < rewardList.Count)
			{
				for (int i = 0; i < rewardList.Count; i++)
				{
					_eventRewardList.Add( new EventReward( rewardList[i].item_type, rewardList[i].item_value, rewardList[i].item_sub_value) );
				}
			}	
		}

		/// <summary>
		/// With this constructor _rewardValue stays 0 and _description stays null.
		/// </summary>
		public PurchaseEventRewardSimpleData(PurchaseEventType eventType, int rewardNo, int standardGemCount, bool isEnableReceive, List<PurchaseEventReward> rewardList )
		{
			this._eventType = eventType;
			this._rewardNo = rewardNo;
			this._standardGemCount = standardGemCount;
			this._isEnableReceive = isEnableReceive;

			if( null != rewardList && 0 < rewardList.Count)
			{
				for (int i = 0; i < rewardList.Count; i++)
				{
					_eventRewardList.Add( new EventReward( rewardList[i].item_type, rewardList[i].item_value, rewardList[i].item_sub_value) );
				}
			}	
		}

		/// <summary>
		/// Takes response event rewards, so only the type, number and receivable flag are set;
		/// value, gem count and description keep their defaults.
		/// </summary>
		public PurchaseEventRewardSimpleData(PurchaseEventType eventType, int rewardNo, bool isEnableReceive, List<creatures.Response.EventReward> rewardList )
		{
			this._eventType = eventType;
			this._rewardNo = rewardNo;
			this._isEnableReceive = isEnableReceive;

			if( null != rewardList && 0 < rewardList.Count)
			{
				for (int i = 0; i < rewardList.Count; i++)
				{
					_eventRewardList.Add( new EventReward( rewardList[i].item_type, rewardList[i].item_value, rewardList[i].item_sub_value) );
				}
			}	
		}
		

	}
}
