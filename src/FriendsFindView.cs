/*
 * Drives the find-friend tab. Each OpenView rebuilds the tab frame and requests recommended
 * friends, and the search button sends a nickname search. Both responses store the returned list,
 * tag each entry, set the no-data texts when the list is empty, hand the list to the base list
 * viewer and show the scroll view 0.15 seconds later. m_Recommend_friend_request_count carries the
 * server's latest value into the next recommendation request, and OnInitialize must run first so
 * the parts and the search handler exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using creatures;
using NorreNor;

namespace Creatures
{
public class FriendsFindView : ListViewerBase
{
    /// <summary>
    /// Keys passed to GetPart.
    /// </summary>
    public enum ChildParts
    {
        FriendCount = 1,
        BtnSearch = 2,
        TxtSearch = 3,
        FriendFindListView = 999,

    }
    /// <summary>
    /// Indices into the children of the no-data object for its two text labels.
    /// </summary>
    public enum ServParts
    {
        label01 = 1,
        label02 = 2,
    }
    private UILabel m_FriendCount;
    
    private UIScrollView m_FriendFindListView;
    /// <summary>
    /// Starts at 0, is replaced by each response's value and is sent back with the next
    /// recommendation request.
    /// </summary>
    private int m_Recommend_friend_request_count;
	private UIButton m_BtnSearch;
	private UILabel m_TxtSearch;

    private UILocalize m_NodataTxt01;
    private UILocalize m_NodataTxt02;

    private List<FriendSimpleData> m_FriendListData = new List<FriendSimpleData>();
    public override void OnInitialize()
    {
        base.OnInitialize();
        SetSimpleInfoGap(93,1);
        initParts();

    }

    public override void OpenView()
    {
        base.OpenView();
        Init();
    }

    public override void CloseView()
    {
		// スクロールしきってないときは無理やりにかっくんかっくんする対策
		m_FriendFindListView.currentMomentum = Vector3.zero;

		base.CloseView();
	}

    /// <summary>
    /// The no-data labels are looked up only on the first open and reused by both responses.
    /// </summary>
    public void  Init()
    {
        initOption();
        initNetwork();
        if(null == m_NodataTxt01 || null == m_NodataTxt02)
        {
            m_NodataTxt01 = UI.GetUIChildList<UILocalize>(this._noData)[(int)ServParts.label01];
            m_NodataTxt02 = UI.GetUIChildList<UILocalize>(this._noData)[(int)ServParts.label02];
        }
    }

    public void initParts()
    {
        
        m_FriendCount = this.GetPart<UILabel>(ChildParts.FriendCount);
        m_FriendFindListView = this.GetPart<UIScrollView>(ChildParts.FriendFindListView);

        m_BtnSearch = this.GetPart<UIButton>(ChildParts.BtnSearch);
		// Registered once here, so each tap sends one search with the label's current text.
		EventDelegate.Add(m_BtnSearch.onClick, SendSearch);

		m_TxtSearch = this.GetPart<UILabel>(ChildParts.TxtSearch);
	}

	public void initOption()
    {
        // Tab 1 is this view and gets a null delegate; the other three open their own views.
        ContentsViewBase._contentsFrame.OpenTabFrame(1, new string[] { "Tab_MyFriend", "Tab_FindFriend" ,"Tab_ResponseFriend","Tab_RequestFriend" });
        ContentsViewBase._contentsFrame.SetTabdelegate(new EventDelegate.Callback[]
        {
            new EventDelegate.Callback( ContentsViewBase.GetView(ViewNo.FriendsListView).OpenView),
            null, //今のまま,
            new EventDelegate.Callback( ContentsViewBase.GetView(ViewNo.FriendsResponseListView).OpenView),
            new EventDelegate.Callback( ContentsViewBase.GetView(ViewNo.FriendsRequestListView).OpenView)
        });
     
        // The new icon goes on tab 2, the response list, only when a new friend response is
        // flagged; otherwise every new icon is hidden.
        if (GSingleton<StorageUser>.instance.isNewFriendResponse)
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
        SendGetFriendRecommendationList();
    }

    /// <summary>
    /// Invoked by name from both responses after a 0.15 second delay, so renaming it breaks that
    /// call.
    /// </summary>
    private void FriendRecommendationListViewOpen()
    {
        m_FriendFindListView.gameObject.SetActive(true);
    }

    #region Send
    //フレンド検索
    private void SendGetFriendRecommendationList()
    {
        Debug.Log("SendGetFriendRecommendationList");
        var request = new creatures.Request();

        request.recommend_friend_request_count = this.m_Recommend_friend_request_count;

        NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_RECOMMEND_FRIENDS, request, ResponseGetFriendRecommendationList, true, EncryptionMode.kNone);
    }
    
    #endregion Send

    #region Response
    /// <summary>
    /// フレンド検索
    /// </summary>
    /// <param name="msg"></param>
    private void ResponseGetFriendRecommendationList(creatures.Response msg)
    {
        // The stored list is replaced, not merged, and the count label shows friend_count over 30,
        // for example 12/30.
        this.m_FriendListData = GSingleton<StorageUser>.instance.SetFriendList(msg.friend_info_list);

        if(m_FriendCount != null)
        {
            m_FriendCount.text = (string.Empty + GSingleton<StorageUser>.instance.friend_count + "/30");
        }
        this.m_Recommend_friend_request_count = msg.recommend_friend_request_count;

        for (int index = 0; index < this.m_FriendListData.Count; ++index)
        {
            this.m_FriendListData[index].SetNetType(creatures.C2S_Command.GET_RECOMMEND_FRIENDS);
        }

        // Empty results switch the no-data texts to the recommendation messages; each key is set
        // before OnLocalize reapplies it.
        if (m_FriendListData.Count <= 0)
        {
            m_NodataTxt01.key = "NoList_SearchingFriendsMain";
            m_NodataTxt02.key = "NoList_SearchingFriendsDescription";

            m_NodataTxt01.OnLocalize();
            m_NodataTxt02.OnLocalize();
        }

        base.SetSimpleInfoFunc(new EventDelegate.Callback(this.RequestUserInfo));
        base.SetDataListWithRefresh<FriendSimpleData>(ListViewerBase.ResponsePacketType.FriendSimpleInfo, this.m_FriendListData);
        base.Invoke("FriendRecommendationListViewOpen", 0.15f);
    }
    #endregion Response

    #region Search
    private void SendSearch()
    {
        Debug.Log("SendSearch" + m_TxtSearch.text);
        var request = new creatures.Request();

		// The label's text is sent as it is, even when empty.
		request.search_friend_nickname = m_TxtSearch.text;

		NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.SEARCH_FRIEND, request, ResponseSearch, true, EncryptionMode.kNone);
    }

    /// <summary>
    /// Same steps as the recommendation response, except the friend count label is left alone and
    /// the empty-list texts speak of search history.
    /// </summary>
    private void ResponseSearch(creatures.Response msg)
    {
        Debug.Log("ResponseSearch" + m_TxtSearch.text);
		m_FriendListData = null;
		m_FriendListData = GSingleton<StorageUser>.instance.SetFriendList(msg.friend_info_list);

		this.m_Recommend_friend_request_count = msg.recommend_friend_request_count;

        for (int index = 0; index < this.m_FriendListData.Count; ++index)
        {
            this.m_FriendListData[index].SetNetType(creatures.C2S_Command.GET_RECOMMEND_FRIENDS);
        }

        if (m_FriendListData.Count <= 0)
        {
            m_NodataTxt01.key = "NotExistSearchHistory";
            m_NodataTxt01.OnLocalize();
            m_NodataTxt02.key = "NotExistSearchHistoryInfo";
            m_NodataTxt02.OnLocalize();
        }

        base.SetSimpleInfoFunc(new EventDelegate.Callback(this.RequestUserInfo));
        base.SetDataListWithRefresh<FriendSimpleData>(ListViewerBase.ResponsePacketType.FriendSimpleInfo, this.m_FriendListData);
        base.Invoke("FriendRecommendationListViewOpen", 0.15f);
    }
    #endregion Search


}
}
