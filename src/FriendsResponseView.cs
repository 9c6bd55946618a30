/*
 * Lists the friend requests waiting for the player's answer, as the third friend tab. Parts are
 * wired once in OnInitialize, and each OpenView selects tab 2 and requests
 * GET_RESPONSE_FRIEND_LIST. The reply tags the entries, fills the rows and sets each row's end
 * action to refetch; when nothing is pending, it also clears the shared new-response flag.
 * Cancel-all sends ALL_DELETE_RESPONSE_LIST and then reloads, and the scroll view is activated
 * 0.15 seconds after each reply.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using static Util;

namespace Creatures
{
	public class FriendsResponseView : ListViewerBase
	{
		/// <summary>
		/// GetPart keys: FriendCount is 1, AllCancle is 2 and FriendResponseListView is 999.
		/// </summary>
		public enum ChildParts
		{
			FriendCount = 1,
			AllCancle,
			
			FriendResponseListView = 999,
		}
		
		UILabel					m_FriendCount;
		UIScrollView	m_FriendResponseListView;
		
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
			m_FriendResponseListView.currentMomentum = Vector3.zero;
			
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
			m_FriendResponseListView = GetPart<UIScrollView>(ChildParts.FriendResponseListView);
			
			m_BtnAllCalcle = GetPart<UIButton>(ChildParts.AllCancle);
			EventDelegate.Add(m_BtnAllCalcle.onClick, new EventDelegate.Callback(SendAllCancle));
		}
		
		public void initOption()
		{
			// Tab 2 is this view, so the third delegate is null.
			ContentsViewBase._contentsFrame.OpenTabFrame(2, "Tab_MyFriend", "Tab_FindFriend", "Tab_ResponseFriend", "Tab_RequestFriend");
			ContentsViewBase._contentsFrame.SetTabdelegate(ContentsViewBase.GetView(ViewNo.FriendsListView).OpenView,
			                                               ContentsViewBase.GetView(ViewNo.FriendsFindListView).OpenView, 
			                                               null,
			                                               ContentsViewBase.GetView(ViewNo.FriendsRequestListView).OpenView);
			
			if(StorageUser.instance.isNewFriendResponse == true)
			{
				ContentsViewBase._contentsFrame.ShowNewIcon(2);
			}
			else
			{
				ContentsViewBase._contentsFrame.AllHideNewIcon();
			}
		}
		
		public void initNetwork()
		{
			SendGetFriendResponseList();
		}
		
		void FriendResponseListViewOpen()
		{
			m_FriendResponseListView.gameObject.SetActive(true);
		}
		
		void SendGetFriendResponseList()
		{
			Debug.Log("SendGetFriendResponseList");
			
			Request requestMsg = new Request();
			
			requestMsg.serial = 1;
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_RESPONSE_FRIEND_LIST, requestMsg, ResponseGetFriendResponseList, true);
		}
		
		void ResponseGetFriendResponseList(Response msg)
		{
			Debug.Log("ResponseGetFriendResponseList");
			
			//friend_info_list
			m_FriendListData = StorageUser.instance.SetFriendList(msg.friend_info_list);
			
			if(m_FriendCount != null)
			{
				// Shows the stored friend_count, not the number of pending responses.
				m_FriendCount.text = StorageUser.instance.friend_count + "/30";
			}
			
			//수락대기목록 프로필 갱신
			for(int i = 0; i < m_FriendListData.Count; ++i)
			{
				m_FriendListData[i].SetNetType(creatures.C2S_Command.GET_RESPONSE_FRIEND_LIST);
			}
			
			SetSimpleInfoFunc(RequestUserInfo);
			
			// Each resulting row is then given SendGetFriendResponseList as its end action, so
			// answering one entry reloads the list.
			SetDataListWithRefresh<FriendSimpleData>(ResponsePacketType.FriendSimpleInfo, m_FriendListData);
			
			//수락대기 목록 취소
			for(int i = 0; i < _simpleInfoList.Count; ++i)
			{
				((FriendSimpleInfo)_simpleInfoList[i]).SetEndAction(SendGetFriendResponseList);
			}
			
			// An empty list clears isNewFriendResponse, so the other friend tabs stop showing the
			// new icon the next time they open.
			if(0 >= m_FriendListData.Count)
			{
				StorageUser.instance.isNewFriendResponse = false;
				ContentsViewBase._contentsFrame.AllHideNewIcon();
			}
			
			// Invoke finds FriendResponseListViewOpen by name, so this string must match the
			// method.
			Invoke("FriendResponseListViewOpen", 0.15f);
		}
		
		void SendAllCancle()
		{
			Debug.Log("SendAllCancle");
			
			Request requestMsg = new Request();
			
			requestMsg.serial = 1;
			
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.ALL_DELETE_RESPONSE_LIST, requestMsg, ResponseAllCancle, true);
		}
		
		void ResponseAllCancle(Response msg)
		{
			Debug.Log("ResponseAllCancle");
			
			// Fetches the list again after the server handles cancel-all.
			SendGetFriendResponseList();
		}
	}
}
