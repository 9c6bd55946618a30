/*
 * Shows a guild raid reward popup with three tabs: per-user damage rewards, weekly damage rewards
 * and raid ranking rewards. Each tab handler stores the chosen type, highlights its button, resets
 * the scroll and switches which group UI is visible. The weekly tab and the ranking tab each build
 * a list by walking a chain of linked reward numbers through a table. OpenPopup replays the
 * handler for the remembered tab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	public class GuildRaidRewardPopup : ListPopupBase
	{
		UIButton _btnUserDamageReward;
		UIButton _btnWeeklyDamageReward;
		UIButton _btnRaidRankingReward;
	
		UserDamageRewardGroupUI _userDamageRewardGroupUI;
		WeeklyDamageRewardGroupUI _weeklyDamageRewardGroupUI;
		RaidRankingRewardGrouUI _raidRankingRewardGrouUI;
		/// <summary>
		/// Starts as USER_DAMAGE because that is the enum's zero value, so the first open shows
		/// that tab.
		/// </summary>
		RAID_REWARDTYPE _rewardType;
		RaidData _curRaidData;

		/// <summary>
		/// Buttons are added in RAID_REWARDTYPE order (0, 1, 2), so the reward type can serve as
		/// the highlight index.
		/// </summary>
		List<UISprite> _sprEnableBtnList = new List<UISprite>();

		public override void OnInitialize()
		{
			base.OnInitialize();
			base.SetSimpleInfoGap( 80, 1 );//1줄에 표시되는 슬롯 숫자
	
			//Btns
			_btnUserDamageReward = this.GetPart<UIButton>( (int)Parts.Btn_UserDamageReward );
			EventDelegate.Add( _btnUserDamageReward.onClick, OnClick_OpenUserDamageReward );
			_sprEnableBtnList.Add( UI.GetUIChildList<UISprite>( _btnUserDamageReward.gameObject )[0] );

			_btnWeeklyDamageReward = this.GetPart<UIButton>( (int)Parts.Btn_WeeklyDamageReward );
			EventDelegate.Add( _btnWeeklyDamageReward.onClick, OnClick_OpenWeeklyDamageReward );
			_sprEnableBtnList.Add( UI.GetUIChildList<UISprite>( _btnWeeklyDamageReward.gameObject )[0] );

			_btnRaidRankingReward = this.GetPart<UIButton>( (int)Parts.Btn_RaidRankingReward );
			EventDelegate.Add( _btnRaidRankingReward.onClick, OnClick_OpenRaidRankingReward );
			_sprEnableBtnList.Add( UI.GetUIChildList<UISprite>( _btnRaidRankingReward.gameObject )[0] );

			//Raid Reward Group UI
			_userDamageRewardGroupUI = this.GetPart<GameObject>( (int)Parts.UserDamageRewardUIGroup ).AddComponent<UserDamageRewardGroupUI>();
			_weeklyDamageRewardGroupUI = this.GetPart<GameObject>( (int)Parts.WeeklyDamageRewardViewUIGroup ).AddComponent<WeeklyDamageRewardGroupUI>();
			_raidRankingRewardGrouUI = GetPart<GameObject>( (int)Parts.RaidRankingRewardViewUIGroup ).AddComponent<RaidRankingRewardGrouUI>();
		}

		public override void OpenPopup( bool isIndependent )
		{
			base.OpenPopup(isIndependent);
			
			// Calling the stored tab's handler makes the popup reopen on the last tab with its
			// content rebuilt.
			switch( _rewardType )
			{
				case RAID_REWARDTYPE.USER_DAMAGE :		OnClick_OpenUserDamageReward();		break;
				case RAID_REWARDTYPE.WEEK_DAMAGE :		OnClick_OpenWeeklyDamageReward();	break;
				case RAID_REWARDTYPE.RAID_RANKING :		OnClick_OpenRaidRankingReward();	break;
			}
		}

		/// <summary>
		/// Keeps the given raid data, then opens the popup as not independent.
		/// </summary>
		public void OpenRaidRewardPopup( RaidData curRaidData )
		{
			_curRaidData = curRaidData;
			OpenPopup( false );
		}

		void OnClick_OpenUserDamageReward()
		{
			_rewardType = RAID_REWARDTYPE.USER_DAMAGE;
			Util.NGUI.SetTabSpriteState( ref _sprEnableBtnList, (int)_rewardType );

			if (scrollView != null)
				scrollView.ResetPosition();

			_userDamageRewardGroupUI.OpenUI();
			_weeklyDamageRewardGroupUI.CloseUI();
			_raidRankingRewardGrouUI.CloseUI();
			// The user damage tab shows its rows through its own group UI, so the shared list view
			// is hidden.
			_simpleViewParent.SetActive( false );
		}
		
		void OnClick_OpenWeeklyDamageReward()
		{
			_rewardType = RAID_REWARDTYPE.WEEK_DAMAGE;
			Util.NGUI.SetTabSpriteState( ref _sprEnableBtnList, (int)_rewardType );

			if( scrollView != null )
				scrollView.ResetPosition();

			_userDamageRewardGroupUI.CloseUI();
			_weeklyDamageRewardGroupUI.OpenUI();
			_raidRankingRewardGrouUI.CloseUI();
			_simpleViewParent.SetActive( true );

			List<GuildRaidRewardWeeklyData> list = new List<GuildRaidRewardWeeklyData>();

			// Starts from a fixed first reward number and follows each entry's link. A link of -1
			// ends the chain; otherwise the loop stops after GetTableCount entries, which bounds
			// it even if the links loop back.
			int rewardNo = 514100001;
			for( int i=0; i<TableRaidDamageReward.GetTableCount(); i++ )
			{
				GuildRaidRewardWeeklyData data = new GuildRaidRewardWeeklyData( rewardNo );
				list.Add( data );

				rewardNo = TableRaidDamageReward.GetLinkedRewardNo( rewardNo );
				if( rewardNo == -1 )
					break;
			}

			// Replaces the list contents and refreshes the view with the collected rows.
			this.SetDataListWithRefresh<GuildRaidRewardWeeklyData>( ListPopupType.GuildRaidRewardWeeklySimpleInfo, list );
		}

		void OnClick_OpenRaidRankingReward()
		{
			_rewardType = RAID_REWARDTYPE.RAID_RANKING;
			Util.NGUI.SetTabSpriteState( ref _sprEnableBtnList, (int)_rewardType );

			if( scrollView != null )
				scrollView.ResetPosition();

			_userDamageRewardGroupUI.CloseUI();
			_weeklyDamageRewardGroupUI.CloseUI();
			_raidRankingRewardGrouUI.OpenUI();
			_simpleViewParent.SetActive( true );

			List<GuildRaidRewardRankingData> list = new List<GuildRaidRewardRankingData>();

			// Follows the same chain walk as the weekly tab, using the guild ranking reward table
			// and its own starting number.
			int rewardNo = 515100001;
			for( int i = 0; i < TableGuildRaidRankingReward.GetTableCount(); i++ )
			{
				GuildRaidRewardRankingData data = new GuildRaidRewardRankingData( rewardNo );
				list.Add( data );

				rewardNo = TableGuildRaidRankingReward.GetLinkedRewardNo( rewardNo );
				if( rewardNo == -1 )
					break;
			}

			this.SetDataListWithRefresh<GuildRaidRewardRankingData>( ListPopupType.GuildRaidRewardRankingSimpleInfo, list );
		}

		enum Parts
		{
			/// <summary>
			/// Part indexes start at 1 here, and they must match the popup's part setup.
			/// </summary>
			Btn_UserDamageReward		= 1,
			Btn_WeeklyDamageReward		= 2,
			Btn_RaidRankingReward		= 3,

			UserDamageRewardUIGroup			= 4,
			WeeklyDamageRewardViewUIGroup	= 5,
			RaidRankingRewardViewUIGroup	= 6,
		}

		/// <summary>
		/// The values 0 to 2 are the highlight indexes, so they must follow the button order.
		/// </summary>
		public enum RAID_REWARDTYPE
		{
			USER_DAMAGE = 0,
			WEEK_DAMAGE,
			RAID_RANKING,
		}


	}
}//end of namespace
