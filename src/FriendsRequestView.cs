/*
 * Lists the friend requests the player has sent, as the fourth friend tab. Parts and the
 * cancel-all handler are wired once in OnInitialize, and each OpenView selects tab 3 and requests
 * GET_REQUEST_FRIEND_LIST. The reply tags the entries with that command, fills the rows, gives
 * each row an end action that refetches the list, and shows the scroll view 0.15 seconds later.
 * Cancel-all sends ALL_DELETE_REQUEST_LIST and reloads the list once its reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using static Util;

namespace Creatures
{
	public class FriendsRequestView : ListViewerBase
	{
		/// <summary>
		/// GetPart keys: FriendCount is 1, AllCancle is 2 and FriendRequestListView is 999.
		/// </summary>
		public enum ChildParts
		{
			FriendCount = 1,
			AllCancle,
			
			FriendRequestListView = 999,
		}
		
		UILabel					m_FriendCount;
		UIScrollView	m_FriendRequestListView;
		
		UIButton		m_BtnAllCalcle;
		
		List<FriendSimpleData> m_FriendListData = new List<FriendSimpleData>();
		
		public override void OnInitialize()
		{
			base.OnInitialize();
			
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
			// Stops leftover scroll motion before the view closes.
			m_FriendRequestListView.currentMomentum = Vector3.zero;
			
			base.CloseView();
		}
		
		public void Init()
		{
			initOption();
			initNetwork();
		}
		
		public void initParts()
		{
			m_FriendCount = GetPart<UILabel>(ChildParts.FriendCount);
			m_FriendRequestListView = GetPart<UIScrollView>(ChildParts.FriendRequestListView);
			
			m_BtnAllCalcle = GetPart<UIButton>(ChildParts.AllCancle);
			EventDelegate.Add(m_BtnAllCalcle.onClick, new EventDelegate.Callback(SendAllCancle));
		}
		
		public void initOption()
		{
			// Tab 3 is this view, so the fourth delegate is null.
			ContentsViewBase._contentsFrame.OpenTabFrame(3, "Tab_MyFriend", "Tab_FindFriend", "Tab_ResponseFriend", "Tab_RequestFriend");
			ContentsViewBase._contentsFrame.SetTabdelegate(ContentsViewBase.GetView(ViewNo.FriendsListView).OpenView,
			                                               ContentsViewBase.GetView(ViewNo.FriendsFindListView).OpenView, 
			                                               ContentsViewBase.GetView(ViewNo.FriendsResponseListView).OpenView,
			                                               null);
			
			if(StorageUser.instance.isNewFriendResponse == true)
			{
				// The new icon tracks pending responses and is shown on tab index 2 even while
				// this tab is open.
				ContentsViewBase._contentsFrame.ShowNewIcon(2);
			}
			else
			{
				ContentsViewBase._contentsFrame.AllHideNewIcon();
			}
		}
		
		public void initNetwork()
		{
			SendGetFriendRequestList();
		}
		
		void FriendRequestListViewOpen()
		{
			m_FriendRequestListView.gameObject.SetActive(true);
		}
		
		void SendGetFriendRequestList()
		{
			Debug.Log("SendGetFriendRequestList");
			
			Request requestMsg = new Request();
			
			requestMsg.serial = 1;
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_REQUEST_FRIEND_LIST, requestMsg, ResponseGetFriendRequestList, true);
		}
		
		void ResponseGetFriendRequestList(Response msg)
		{	
			//친구 신청한 명단
			m_FriendListData = StorageUser.instance.SetFriendList(msg.friend_info_list);
			
			if(m_FriendCount != null)
			{
				// Shows the stored friend_count, not the number of requests in this list.
				m_FriendCount.text = StorageUser.instance.friend_count + "/30";
			}
			
			// 요청 보낸 사람 리스트 갱신
			for(int i = 0; i < m_FriendListData.Count; ++i)
			{
				m_FriendListData[i].SetNetType(creatures.C2S_Command.GET_REQUEST_FRIEND_LIST);
			}
			
			SetSimpleInfoFunc(RequestUserInfo);
			
			// The loop after this casts each row to FriendSimpleInfo and sets
			// SendGetFriendRequestList as its end action, so any change to a row reloads the list.
			SetDataListWithRefresh<FriendSimpleData>(ResponsePacketType.FriendSimpleInfo, m_FriendListData);
			
			//내가 요청한 친구목록 취소
			for(int i = 0; i < _simpleInfoList.Count; ++i)
			{
				((FriendSimpleInfo)_simpleInfoList[i]).SetEndAction(SendGetFriendRequestList);
			}
			
			// Invoke uses the method name, so keep this string in step with
			// FriendRequestListViewOpen.
			Invoke("FriendRequestListViewOpen", 0.15f);
		}
		
		void SendAllCancle()
		{
			Debug.Log("SendAllCancle");
			
			Request requestMsg = new Request();
			
			requestMsg.serial = 1;
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.ALL_DELETE_REQUEST_LIST, requestMsg, RequestAllCancle, true);
		}
		
		void RequestAllCancle(Response msg)
		{
			Debug.Log("RequestAllCancle");
			
			// Reloads the list once the server has handled the cancel-all request.
			SendGetFriendRequestList();
		}
	}
}
