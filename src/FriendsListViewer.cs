/*
 * Shows the player's friend list as the first of four friend tabs. Each time the view opens, it
 * sets up the tab frame and asks the server for the friends. The reply fills the list rows, the
 * count label and the state of the all-gift button. Widgets and click handlers are looked up once
 * in OnInitialize, while OpenView runs Init again on every opening, and the scroll view is
 * switched on 0.15 seconds after a reply arrives. Tapping a row's battle control checks inventory
 * space and then sends a friendly match request, whose reply opens the search popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using creatures;
using static Util;

namespace Creatures
{
	public class FriendsListViewer : ListViewerBase
	{
		/// <summary>
		/// Keys passed to GetPart to find each child widget: FriendCount is 1, RemoveButton is 2,
		/// AllGiftButton is 3 and FriendListView is 999.
		/// </summary>
		public enum ChildParts
		{
			FriendCount = 1,
			RemoveButton,
			AllGiftButton,
			
			FriendListView = 999,
		}
		
		UILabel		m_FriendCount;
		UIScrollView	m_FriendListView;
		
		UIButton	m_AllGift;
		UIButton	m_RemoveFriend;
		
		
		/// <summary>
		/// Replaced by each GET_FRIENDS reply; ResponseAllGift edits these same entries in place.
		/// </summary>
		List<FriendSimpleData> m_FriendListData = new List<FriendSimpleData>();
		
		void Update()
		{
		}
		
		/// <summary>
		/// Sends one SWEEP_DUNGEON request for a fixed dungeon id in the current region;
		/// ResponseTestNet does nothing with the reply.
		/// </summary>
		public void SendTestNet()
		{
			Request requestMsg = new Request();
			
			requestMsg.sweep_dungeon_info = new Request.SweepDungeon();
			requestMsg.sweep_dungeon_info.dungeon_id = 201000007;
			requestMsg.sweep_dungeon_info.dungeon_type = 1;
			requestMsg.sweep_dungeon_info.region_id = StorageDungeon.instance.currentRegionNo;
			requestMsg.sweep_dungeon_info.sweep_count = 1;
			requestMsg.sweep_dungeon_info.world_id = 0;
			
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.SWEEP_DUNGEON, requestMsg, ResponseTestNet, true);
		}
		
		public void ResponseTestNet(Response msg)
		{
		}
		
		public override void OnInitialize()
		{
			base.OnInitialize();
			
			// Parts and click handlers are wired here rather than in OpenView, so reopening the
			// view does not add the handlers a second time.
			SetSimpleInfoGap(93, 1);
			
			initParts();
		}
		
		public override void OpenView()
		{
			base.OpenView();
			Init();
		}
		
		public override void CloseView()
		{
			// Stops any leftover scroll motion so the list is not still drifting when the view is
			// shown again.
			m_FriendListView.currentMomentum = Vector3.zero;
			
			base.CloseView();
		}
		
		public void Init()
		{
			initOption();
			initNetwork();
		}
		
		public void initOption()
		{
			// Tab 0 is selected, and its delegate below is null because this view is that tab; the
			// other three tabs open their own views.
			ContentsViewBase._contentsFrame.OpenTabFrame(0, "Tab_MyFriend", "Tab_FindFriend", "Tab_ResponseFriend", "Tab_RequestFriend");
			ContentsViewBase._contentsFrame.SetTabdelegate(null, ContentsViewBase.GetView(ViewNo.FriendsFindListView).OpenView,
			                                               ContentsViewBase.GetView(ViewNo.FriendsResponseListView).OpenView,
			                                               ContentsViewBase.GetView(ViewNo.FriendsRequestListView).OpenView);
			
			
			if(StorageUser.instance.isNewFriendResponse == true)
			{
				// Index 2 is the third tab, the pending-responses tab.
				ContentsViewBase._contentsFrame.ShowNewIcon(2);
			}
			else
			{
				ContentsViewBase._contentsFrame.AllHideNewIcon();
			}
		}
		
		public void initParts()
		{
			m_FriendCount = GetPart<UILabel>(ChildParts.FriendCount);
			m_FriendListView = GetPart<UIScrollView>(ChildParts.FriendListView);
			
			m_AllGift = GetPart<UIButton>(ChildParts.AllGiftButton);
			EventDelegate.Add(m_AllGift.onClick, new EventDelegate.Callback(SendAllGift));
			
			m_RemoveFriend = GetPart<UIButton>(ChildParts.RemoveButton);
			EventDelegate.Add(m_RemoveFriend.onClick, new EventDelegate.Callback(RemoveView));
		}
		
		public void initNetwork()
		{
			SendGetFriend();
		}
		
		void SendGetFriend()
		{
			Debug.Log("SendGetFriend");
			
			Request requestMsg = new Request();
			
			requestMsg.serial = 1;
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_FRIENDS, requestMsg, ResponseGetFriend, true);
		}
		
		void ResponseGetFriend(Response msg)
		{
			Debug.Log("ResponseGetFriend");
			
			//friend_info_list
			m_FriendListData = StorageUser.instance.SetFriendList(msg.friend_info_list);
			
			// Set when at least one friend can receive a gift, meaning its presentTime is zero or
			// below, or has reached the reset time from the table. For example, a presentTime of 0
			// alone is enough to enable the button.
			bool isGiveGift = false;
			
			for(int i = 0; i < m_FriendListData.Count; ++i)
			{
				m_FriendListData[i].SetNetType(creatures.C2S_Command.GET_FRIENDS);
				
				if(m_FriendListData[i].presentTime >= TableInitData.GetFriendPresentResetTime(1) || m_FriendListData[i].presentTime <= 0)
				{
					isGiveGift = true;
				}
			}
			
			if(m_FriendCount != null)
			{
				// The shared friend_count is written only when the label exists, and the gift
				// check below reads that value.
				StorageUser.instance.friend_count = m_FriendListData.Count;
				m_FriendCount.text = StorageUser.instance.friend_count + "/30";
			}
			
			SetSimpleInfoFunc(RequestUserInfo);
			
			// Builds the row widgets into _simpleInfoList from the data; the loop after it casts
			// each row to FriendSimpleInfo and gives it RequestFriendBattle as its battle
			// callback.
			SetDataListWithRefresh<FriendSimpleData>(ResponsePacketType.FriendSimpleInfo, m_FriendListData);
			
			//친구 도전
			for(int i = 0; i < _simpleInfoList.Count; ++i)
			{
				((FriendSimpleInfo)_simpleInfoList[i]).SetBattle(RequestFriendBattle);
			}
			
			if(isGiveGift && StorageUser.instance.friend_count > 0)
			{
				m_AllGift.normalSprite = "btn_small_yellow";
				m_AllGift.enabled = true;
			}
			else
			{
				m_AllGift.normalSprite = "btn_small_disable_01";
				m_AllGift.enabled = false;
			}
			
			// Invoke finds the method by its name, so renaming FriendListViewOpen without changing
			// this string stops the list from ever appearing.
			Invoke("FriendListViewOpen", 0.15f);
		}
		
		void FriendListViewOpen()
		{
			m_FriendListView.gameObject.SetActive(true);
		}
		
		void SendAllGift()
		{
			Debug.Log("SendAllGift");
			
			Request requestMsg = new Request();
			requestMsg.serial = 1;
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.ALL_PRESENT_FRIEND, requestMsg, ResponseAllGift, true);
		}
		
		void ResponseAllGift(Response msg)
		{
			Debug.Log("ResponseAllGift");
			// With no friends, the reply changes nothing and no popup opens.
			if(StorageUser.instance.friend_count <= 0)
				return;
			
			for(int i = 0; i < m_FriendListData.Count; ++i)
			{
				// A value of 1 makes the "zero or below" test false for every friend, so only the
				// reset-time test can make them giftable again on the next fetch.
				m_FriendListData[i].presentTime = 1;
			}
			
			for(int i = 0; i < _simpleInfoList.Count; ++i)
			{
				((FriendSimpleInfo)_simpleInfoList[i]).SingleGift_Disable();
			}
			
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_SendPresent", "Cont_SendPresent", false);
		}
		
		void RemoveView()
		{
			FriendsRemoveListView view = (FriendsRemoveListView)ContentsViewBase.GetView(ViewNo.FriendsRemoveListView);
			view.OpenView();
		}
		
		public void RequestFriendBattle(int _id)
		{
			// A full inventory blocks the battle: the popup's confirm button leads to
			// EnterCreatureInven, and no match request is sent.
			if(StorageUser.instance.IsInvenOver() == true)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_OverInven", "Cont_OverInven", true);
				
				GlobalSystemPopup.SetConfirmationFunc(EnterCreatureInven);
				
				return;
			}
			
			SendRequestMatchCheck(_id);
		}
		
		void SearchBattle()
		{
			SearchPopup popup = PopupBase.GetPopup(PopupUINo.SearchPopup).GetComponent<SearchPopup>();
			
			popup.OpenPopupWithFriendMatchCheck();
			popup.SetSearchPopup("Title_WiatFriendBattle", "Cont_WiatFriendBattle01");
		}
		
		void SendRequestMatchCheck(int _id)
		{
			Request requestMsg = new Request();
			requestMsg.user_id = _id;
			requestMsg.friendly_match = true;
			requestMsg.tutorial_match = false;
			
			// Goes through SendGameServer instead of the GameNetHandler_Clone singleton used by
			// the other requests in this view.
			SendGameServer(C2S_Command.REQUEST_MATCH, requestMsg, ResponseRequestMatchCheck, false);
		}
		
		void ResponseRequestMatchCheck(Response msg)
		{
			// The search popup opens for any reply; the response content is not checked.
			SearchBattle();
		}
		
	    IEnumerator FaceBookLoginCoroutine()
	    {
			yield return null;
		}
	}
}
