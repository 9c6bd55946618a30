/*
 * Shows the friend list in a removal mode, reached from the friend list's remove button. Each
 * opening wires the parts, keeps tab 0 selected, hides the scroll view and requests GET_FRIENDS.
 * The reply tags every entry with the CHEAT net type, fills the rows and shows the view 0.15
 * seconds later. Each row's end action fetches the list again, and the friend list button returns
 * to FriendsListViewer.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using static Util;

namespace Creatures
{
	public class FriendsRemoveListView : ListViewerBase
	{
		public enum ChildParts
		{
			FriendCount = 1,
			BtnFriendList,
			
			FriendRemoveListView = 999,
		}
		
		UILabel		m_FriendCount;
		UIScrollView	m_FriendRemoveListView;
		
		UIButton	m_FriendListBtn;
		
		/// <summary>
		/// Replaced by each GET_FRIENDS reply.
		/// </summary>
		List<FriendSimpleData> m_FriendListData = new List<FriendSimpleData>();
		
		public override void OnInitialize()
		{
			base.OnInitialize();
			
			SetSimpleInfoGap(93, 1);
		}
		
		public override void OpenView()
		{
			base.OpenView();
			Init();
		}
		
		public void Init()
		{
			// Must run before initOption, which reads m_FriendRemoveListView.
			initParts();
			
			initOption();
			
			initNetwork();
		}
		
		public void initOption()
		{
			ContentsViewBase._contentsFrame.OpenTabFrame(0, "Tab_MyFriend", "Tab_FindFriend", "Tab_ResponseFriend", "Tab_RequestFriend");
			ContentsViewBase._contentsFrame.SetTabdelegate(null, ContentsViewBase.GetView(ViewNo.FriendsFindListView).OpenView,
			                                               ContentsViewBase.GetView(ViewNo.FriendsResponseListView).OpenView,
			                                               ContentsViewBase.GetView(ViewNo.FriendsRequestListView).OpenView);
			
			// Kept hidden until FriendListViewOpen runs after the reply.
			m_FriendRemoveListView.gameObject.SetActive(false);
		}
		
		public void initParts()
		{
			m_FriendCount = GetPart<UILabel>(ChildParts.FriendCount);
			m_FriendRemoveListView = GetPart<UIScrollView>(ChildParts.FriendRemoveListView);
			
			m_FriendListBtn = GetPart<UIButton>(ChildParts.BtnFriendList);
			EventDelegate.Add(m_FriendListBtn.onClick, new EventDelegate.Callback(FriendListView));
		}
		
		public void FriendListView()
		{
			FriendsListViewer view = (FriendsListViewer)ContentsViewBase.GetView(ViewNo.FriendsListView);
			view.OpenView();
		}
		
		public void initNetwork()
		{
			SendGetFriend();
		}
		
		void SendGetFriend()
		{
			Debug.Log("ReMove SendGetFriend");
			
			Request requestMsg = new Request();
			
			requestMsg.serial = 1;
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_FRIENDS, requestMsg, ResponseGetFriend, true);
		}
		
		void ResponseGetFriend(Response msg)
		{
			Debug.Log("ReMove ResponseGetFriend");
			
			//friend_info_list
			m_FriendListData = StorageUser.instance.SetFriendList(msg.friend_info_list);
			
			//제거창 프로필 변경
			for(int i = 0; i < m_FriendListData.Count; ++i)
			{
				m_FriendListData[i].SetNetType(creatures.C2S_Command.CHEAT);
			}
			
			if(m_FriendCount != null)
			{
				// Counts the entries in this reply; unlike FriendsListViewer, it does not write
				// StorageUser.instance.friend_count.
				m_FriendCount.text = m_FriendListData.Count + "/30";
			}
			
			SetSimpleInfoFunc(RequestUserInfo);
			
			SetDataListWithRefresh<FriendSimpleData>(ResponsePacketType.FriendSimpleInfo, m_FriendListData);
			
			// After any row finishes its action, the whole list is fetched again through
			// SendGetFriend.
			for(int i = 0; i < _simpleInfoList.Count; ++i)
			{
				((FriendSimpleInfo)_simpleInfoList[i]).SetEndAction(SendGetFriend);
			}
			
			// Invoke finds FriendListViewOpen by name, so this string must follow any rename.
			Invoke("FriendListViewOpen", 0.15f);
		}
		
		void FriendListViewOpen()
		{
			m_FriendRemoveListView.gameObject.SetActive(true);
		}
	}
}
