/*
 * Shows a guild raid ranking popup with four tabs: this week's and last week's personal damage
 * contribution, and this week's and last week's guild raid ranking. A tab click stores the tab in
 * _tabType, moves the tab highlight and sends a server request for that tab. The response handler
 * fills a sorted list and a panel for the player's own row or guild row. OnInitialize must run
 * first, since it caches the buttons, highlight sprites and sub-panels that every later step uses.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Creatures
{
	public class GuildRaidRankingPopup : ListPopupBase
	{
		UIButton _btnCurContribution;
		UIButton _btnPreContribution;
		UIButton _btnCurRaidRanking;
		UIButton _btnPreRaidRanking;
		GameObject _noData_GObj;
	
		MyContributionRankingGroupUI		_myContributionRankingGroupUI;
		MyGuildRaidRakingGroupUI			_myGuildRaidRankingGroupUI;

		/// <summary>
		/// Holds one highlight sprite per tab button, added in TABTYPE order so a TABTYPE value can
		/// be passed to SetTabSpriteState as the index.
		/// </summary>
		List<UISprite> _sprEnableBtnList = new List<UISprite>();

		/// <summary>
		/// Starts as NONE to mean no tab has been chosen yet; afterwards it keeps the last tab, so
		/// the popup reopens on it.
		/// </summary>
		TABTYPE _tabType = TABTYPE.NONE;

		public override void OnInitialize()
		{
			base.OnInitialize();
			base.SetSimpleInfoGap( 80, 1 );//1줄에 표시되는 슬롯 숫자
	
			EventDelegate onlickCallback = null;

			//Raid Ranking Btns
			_btnCurContribution = GetPart<UIButton>( (int)Parts.Btn_CurContribution );
			// Each button gets its own EventDelegate, because the preset parameter is stored on
			// the delegate object; sharing one object would leave every button holding the last
			// tab value. The target method is bound by its name string, so renaming
			// OpenOnClick_TabButton breaks all four buttons.
			onlickCallback = new EventDelegate( this, "OpenOnClick_TabButton" );
			onlickCallback.parameters[0].value = TABTYPE.CUR_CONTRIBUTE;
			EventDelegate.Add( _btnCurContribution.onClick, onlickCallback );
			
			_btnPreContribution = GetPart<UIButton>( (int)Parts.Btn_PreContribution );
			onlickCallback = new EventDelegate( this, "OpenOnClick_TabButton" );
			onlickCallback.parameters[0].value = TABTYPE.PRE_CONTRIBUTE;
			EventDelegate.Add( _btnPreContribution.onClick, onlickCallback );
			
			_btnCurRaidRanking = GetPart<UIButton>( (int)Parts.Btn_CurRaidRanking );
			onlickCallback = new EventDelegate( this, "OpenOnClick_TabButton" );
			onlickCallback.parameters[0].value = TABTYPE.CUR_RAIDRANKING;
			EventDelegate.Add( _btnCurRaidRanking.onClick, onlickCallback );
			
			_btnPreRaidRanking = GetPart<UIButton>( (int)Parts.Btn_PreRaidRanking );
			onlickCallback = new EventDelegate( this, "OpenOnClick_TabButton" );
			onlickCallback.parameters[0].value = TABTYPE.PRE_RAIDRANKING;
			EventDelegate.Add( _btnPreRaidRanking.onClick, onlickCallback );
			
			// These must be added in the order CurContribution, PreContribution, CurRaidRanking,
			// PreRaidRanking, which matches TABTYPE values 0 to 3.
			_sprEnableBtnList.Add( UI.GetUIChildList<UISprite>( _btnCurContribution.gameObject )[0] );
			_sprEnableBtnList.Add( UI.GetUIChildList<UISprite>( _btnPreContribution.gameObject )[0] );
			_sprEnableBtnList.Add( UI.GetUIChildList<UISprite>( _btnCurRaidRanking.gameObject )[0] );
			_sprEnableBtnList.Add( UI.GetUIChildList<UISprite>( _btnPreRaidRanking.gameObject )[0] );

			//Raid Ranking Group UI
			_myContributionRankingGroupUI = GetPart<GameObject>( (int)Parts.MyContributionRankingGroupUI ).AddComponent<MyContributionRankingGroupUI>();
			_myGuildRaidRankingGroupUI = GetPart<GameObject>( (int)Parts.MyGuildRaidRankingGroupUI ).AddComponent<MyGuildRaidRakingGroupUI>();
			_noData_GObj = GetPart<GameObject>( (int)Parts.NOData );
		}

		public override void OpenPopup( bool isIndependent = true )
		{
			base.OpenPopup(isIndependent);
			// Reapplies the highlight for the remembered tab whenever the popup opens.
			Util.NGUI.SetTabSpriteState( ref _sprEnableBtnList, (int)_tabType );
		}

		/// <summary>
		/// 길드 레이드 팝업 열기
		/// </summary>
		public void OpenGuildRaidRankingPopup()
		{
			// On the first open the current-week contribution tab is the default; later opens go
			// back to the tab used last.
			if( _tabType == TABTYPE.NONE )
				_tabType = TABTYPE.CUR_CONTRIBUTE;

			OpenOnClick_TabButton( _tabType );
		}

		void OpenOnClick_TabButton(TABTYPE tabtype)
		{
			_tabType = tabtype;           

			Util.NGUI.SetTabSpriteState( ref _sprEnableBtnList, (int)_tabType );


			// Resets the scroll position so the next list starts from the top rather than the old
			// offset.
			if( scrollView != null )
				scrollView.ResetPosition();

			// Nothing is drawn here; the list is filled only when the server response arrives.
			RequestGuildRaidRankingData();
		}

		/// <summary>
		/// 길드 레이드 랭킹 정보 요청
		/// </summary>
		public void RequestGuildRaidRankingData()
		{
			creatures.Request req = new creatures.Request();
			req.serial = 1;

			// NONE matches no case, so no request is sent for it. Both contribution tabs use
			// ResponseUserRaidRanking, and both raid ranking tabs use ResponseGuildRaidRanking.
			switch( _tabType )
			{
				case TABTYPE.CUR_CONTRIBUTE:	SendGameServer( creatures.C2S_Command.GET_USER_RAID_RANKING, req, ResponseUserRaidRanking ); break;
				case TABTYPE.PRE_CONTRIBUTE:	SendGameServer( creatures.C2S_Command.GET_PREV_USER_RAID_RANKING, req, ResponseUserRaidRanking ); break;
				case TABTYPE.CUR_RAIDRANKING:	SendGameServer( creatures.C2S_Command.GET_GUILD_RAID_RANKING, req, ResponseGuildRaidRanking ); break;
				case TABTYPE.PRE_RAIDRANKING:	SendGameServer( creatures.C2S_Command.GET_PREV_GUILD_RAID_RANKING, req, ResponseGuildRaidRanking ); break;
			}
		}

		/// <summary>
		/// 유저 레이드 랭킹 데이터 받기
		/// </summary>
		void ResponseUserRaidRanking( creatures.Response msg )
		{
			// The popup opens only after the data arrives, and it opens as not independent.
			if (!isOpen)
				OpenPopup( false );

			// When the list is empty, both own-rank panels and the list are hidden and the no-data
			// object is shown instead.
			if( msg.user_raid_rank_list.Count == 0 )
			{
				_myContributionRankingGroupUI.CloseUI();
				_myGuildRaidRankingGroupUI.CloseUI();
				_noData_GObj.gameObject.SetActive(true);
				_simpleViewParent.SetActive(false);
				return;
			}
			
			_noData_GObj.gameObject.SetActive(false);
			_simpleViewParent.SetActive(true);

			bool isMyUserRank = false;

			List<GuildRaidRankingContributionData> listData = new List<GuildRaidRankingContributionData>();
			for( int i=0; i<msg.user_raid_rank_list.Count; ++i )
			{
				// The player's row is found by comparing nicknames. If several rows match, each
				// match overwrites the panel, so the last one is shown.
				if (GSingleton<StorageUser>.instance.nickName.Equals(msg.user_raid_rank_list[i].nickname))
				{
					isMyUserRank = true;
					// The flag is true only on the current-week contribution tab, and it picks
					// which tip text the panel shows.
					_myContributionRankingGroupUI.SetMyRaidRankingData(msg.user_raid_rank_list[i], (_tabType == (int)TABTYPE.CUR_CONTRIBUTE) ? true : false);					
				}

				listData.Add(new GuildRaidRankingContributionData(msg.user_raid_rank_list[i]));
			}

			if (isMyUserRank == false)
			{
				_myContributionRankingGroupUI.SetDefaultMyRaidRankingData((_tabType == (int)TABTYPE.CUR_CONTRIBUTE) ? true : false);
			}

			// Sorts rows by ascending _ranking, so rank 1 comes first.
			listData.Sort(new UserRankingSort());
			
			this.SetDataListWithRefresh<GuildRaidRankingContributionData>(ListPopupType.GuildRaidRankingContributionSimpleInfo, listData);

			_myContributionRankingGroupUI.OpenUI();
			_myGuildRaidRankingGroupUI.CloseUI();
		}

		class UserRankingSort : IComparer<GuildRaidRankingContributionData>
		{
			public UserRankingSort() { }

			/// <summary>
			/// Orders by ascending _ranking and treats equal values as equal. For example, rankings
			/// 3, 1, 2 sort to 1, 2, 3.
			/// </summary>
			public int Compare(GuildRaidRankingContributionData x, GuildRaidRankingContributionData y)
			{
				if (x._ranking > y._ranking)
				{
					return 1;
				}
				else if (x._ranking < y._ranking)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// 길드 레이드 랭킹 데이터 받기
		/// </summary>
		void ResponseGuildRaidRanking( creatures.Response msg )
		{
			if (!isOpen)
				OpenPopup( false );

			if( msg.guild_raid_rank_list.Count == 0 )
			{
				_myContributionRankingGroupUI.CloseUI();
				_myGuildRaidRankingGroupUI.CloseUI();
				_noData_GObj.gameObject.SetActive(true);
				_simpleViewParent.SetActive(false);
				return;
			}

			_noData_GObj.gameObject.SetActive(false);
			_simpleViewParent.SetActive(true);

			bool isMyGuild = false;

			List<GuildRaidRankingData> listData = new List<GuildRaidRankingData>();
			
			for( int i=0; i<msg.guild_raid_rank_list.Count; ++i )
			{
				// The player's guild is found by comparing its name with guildData.name.
				if (GSingleton<StorageUser>.instance.guildData.name.Equals(msg.guild_raid_rank_list[i].guild_name))
				{
					isMyGuild = true;
					_myGuildRaidRankingGroupUI.SetMyGuildRaidRankingData(msg.guild_raid_rank_list[i]);
				}

				// Each row also receives msg.my_ranking from the same response.
				listData.Add(new GuildRaidRankingData(msg.guild_raid_rank_list[i], msg.my_ranking));
			}

			if (isMyGuild == false)
			{
				_myGuildRaidRankingGroupUI.SetDefultMyGuildRaidRankingData();
			}

			listData.Sort(new GuildRankingSort());

			this.SetDataListWithRefresh<GuildRaidRankingData>( ListPopupType.GuildRaidRankingSimpleInfo, listData );

			// Swaps panels so only the guild panel is visible for the guild ranking tabs.
			_myContributionRankingGroupUI.CloseUI();
			_myGuildRaidRankingGroupUI.OpenUI();
		}

		class GuildRankingSort : IComparer<GuildRaidRankingData>
		{
			public GuildRankingSort() { }

			public int Compare(GuildRaidRankingData x, GuildRaidRankingData y)
			{
				if (x._ranking > y._ranking)
				{
					return 1;
				}
				else if (x._ranking < y._ranking)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// These implicit values 0 to 6 are the indexes passed to GetPart, so their order must
		/// match the popup's part setup.
		/// </summary>
		enum Parts
		{
			Btn_CurContribution,
			Btn_PreContribution,
			Btn_CurRaidRanking,
			Btn_PreRaidRanking,

			MyContributionRankingGroupUI,
			MyGuildRaidRankingGroupUI,
			NOData,
		}

		/// <summary>
		/// Values 0 to 3 double as indexes into _sprEnableBtnList, so their order must match the
		/// button order. NONE is 4 and is used only as the unset marker.
		/// </summary>
		enum TABTYPE
		{
			CUR_CONTRIBUTE,
			PRE_CONTRIBUTE,
			CUR_RAIDRANKING,
			PRE_RAIDRANKING,
			NONE,
		}
	}
}//end of namespace
