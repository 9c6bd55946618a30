/*
 * Shows the tower and arena challenge entry buttons and sets each button's state from server flags
 * and the player's rank. Opening the view first sends a new-mark list request. The reply copies
 * notification flags, gacha timers and play-time data into the StorageUser and UserSaveGameData
 * singletons, then OpenModeView runs the base open and sets the grayscale, lock, coming-soon and
 * new-icon states. A tower click checks the content switch and rank locally. An arena click asks
 * the server for arena info first and runs the same checks in the reply before opening the arena
 * view.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;

namespace Creatures
{
	public class ChallengeModeView : ContentsViewBase
	{
		/// <summary>
		/// These values are part indices passed to GetPart; after each explicit value the next
		/// members continue from it, so ChallengeTowerLock is 15 and ChallengeArenaComingSoon is
		/// 26.
		/// </summary>
		enum Parts
		{
			FixedGroup,
			ChallengeTowerButton = 14,
			ChallengeTowerLock,
			ChallengeTowerComingSoon,
			ChallengeArenaButton = 24,
			ChallengeArenaLock,
			ChallengeArenaComingSoon
		}
		
		/// <summary>
		/// Index of the new-mark child in each button's child list as returned by
		/// UI.GetUIChildList.
		/// </summary>
		enum NewIcon
		{
			NewIcon = 99
		}
		
		#region Data
		/// <summary>
		/// These fields are set once in OnInitialize and used without null checks by OpenModeView,
		/// so OnInitialize must run before the view is opened.
		/// </summary>
		UIButton _enterTowerButton;
		GameObject _newTowerIcon;
		GameObject _towerLock;
		GameObject _towerComingSoon;
		
		UIButton _enterArenaButton;
		GameObject _newArenaIcon;
		GameObject _arenaLock;
		GameObject _arenaComingSoon;
		#endregion
		
		public UIButton			enterTowerButton	{ get{ return  _enterTowerButton; } }
		public UIButton			enterArenaButton	{ get{ return  _enterArenaButton; } }
		
		#region Initialize
		public override void OnInitialize()
		{
			_enterTowerButton = GetPart<UIButton>(Parts.ChallengeTowerButton);
			
			// A click runs OpenTowerList, which repeats the checks behind the lock display, so a
			// locked button still answers with a popup.
			EventDelegate.Add(_enterTowerButton.onClick, OpenTowerList);
			// The button's child list must have an entry at index 99, or this indexing throws.
			_newTowerIcon = UI.GetUIChildList<GameObject>( _enterTowerButton.gameObject )[(int)NewIcon.NewIcon];
			
			_towerLock = GetPart<GameObject>(Parts.ChallengeTowerLock); 
			_towerComingSoon = GetPart<GameObject>(Parts.ChallengeTowerComingSoon); 
			
			
			_enterArenaButton = GetPart<UIButton>(Parts.ChallengeArenaButton);
			
			EventDelegate.Add(_enterArenaButton.onClick, OpenArenaView);
			_newArenaIcon = UI.GetUIChildList<GameObject>( _enterArenaButton.gameObject )[(int)NewIcon.NewIcon];
			_arenaLock = GetPart<GameObject>(Parts.ChallengeArenaLock); 
			_arenaComingSoon = GetPart<GameObject>(Parts.ChallengeArenaComingSoon); 
			
			Transform fixedGroup = GetPart<Transform>(Parts.FixedGroup);
		}
		#endregion
		
		/// <summary>
		/// The base OpenView is not called here; it runs from OpenModeView once ResponseNewMark
		/// arrives, so the buttons are set from fresh flags.
		/// </summary>
		public override void OpenView()
		{
			Request request = new Request{
				serial = 1
			};
			NetSingleton< GameNetHandler_Clone >.instance.Send(C2S_Command.GET_NEW_MARK_LIST, request, ResponseNewMark, false, NorreNor.EncryptionMode.kNone);
		}
		
		public void ResponseNewMark(Response msg)
		{
			GSingleton<StorageUser>.instance.mailCount = msg.new_mark_info.mail_count;
			List<int> advList = new List<int>();
			
			GSingleton<StorageUser>.instance.isNewAdventDungeonOpen = false;
			// Sets the advent flag if any server dungeon id is missing from the saved list. With
			// saved {3,5} and server {3,5,7}, the flag becomes true and the saved list becomes
			// {3,5,7}. With server {3}, nothing is missing, so the flag stays false and {3,5} is
			// kept.
			for(int i = 0;  i<msg.new_mark_info.advent_dungeon_list.Count;i++)
			{
				if(GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Contains(msg.new_mark_info.advent_dungeon_list[i])==false)
				{
					GSingleton<StorageUser>.instance.isNewAdventDungeonOpen = true;
				}
			}
			if(GSingleton<StorageUser>.instance.isNewAdventDungeonOpen)
			{
				GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Clear();
				
				for(int i = 0;  i<msg.new_mark_info.advent_dungeon_list.Count;i++)
				{
					GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Add(msg.new_mark_info.advent_dungeon_list[i]);
				}
			}
			GSingleton<StorageUser>.instance.isRaidOpen	= msg.new_mark_info.has_battling_raid;
			// The normal region is the default, hard replaces it once normal is cleared, and hell
			// replaces that once hard is cleared; the hard-clear check runs last, so it wins.
			int maxStoryIndex = GSingleton<StorageUser>.instance.lastNormalRegionNo;
			if(GSingleton<StorageUser>.instance.IsClearNormalDungeon())
			{
				maxStoryIndex = GSingleton<StorageUser>.instance.lastHardRegionNo;
			}
			if(GSingleton<StorageUser>.instance.IsClearHardDungeon())
			{
				maxStoryIndex = GSingleton<StorageUser>.instance.lastHellRegionNo;
			}
			
			// The saved index is updated at the same time, so the new-region flag is true only on
			// the first reply after the highest region changes.
			if(GSingleton<UserSaveGameData>.instance.newStoryRegionIndex != maxStoryIndex)
			{
				GSingleton<StorageUser>.instance.isNewStoryRegionOpen = true;
				GSingleton<UserSaveGameData>.instance.newStoryRegionIndex = maxStoryIndex;
			}
			else
			{
				GSingleton<StorageUser>.instance.isNewStoryRegionOpen = false;
			}
			
			GSingleton<StorageUser>.instance.isNewFriendResponse = msg.new_mark_info.has_response_friend;
			GSingleton<StorageUser>.instance.isNewAttainmentEvent = msg.new_mark_info.enable_purchase_event;
			GSingleton<StorageUser>.instance.isGetRewardEvent = msg.new_mark_info.has_receive_reward;
			GSingleton<StorageUser>.instance.isNewAttendanceEvent = msg.new_mark_info.enable_attendance_event;
			GSingleton<StorageUser>.instance.isGetRewardAttendanceEvent = msg.new_mark_info.has_receive_attendance_event_reward;
			GSingleton<StorageUser>.instance.isGetRewardVip = msg.new_mark_info.has_receive_vip_creature;
			GSingleton<StorageUser>.instance.freeGemGachaTime = msg.gem_free_gacha_remain_time;
			GSingleton<StorageUser>.instance.freeGemItemGachaTime = msg.gem_free_item_gacha_remain_time;
			GSingleton<StorageUser>.instance.freeCpGachaTime = msg.cp_free_gacha_remain_time;
			GSingleton<StorageUser>.instance.isHardShop			= msg.new_mark_info.enable_hard_mode_shop;
			// Any nonzero remaining count sets this to true.
			GSingleton<StorageUser>.instance.IsGetLuckyRubyCount = msg.new_mark_info.remain_lucky_ruby_count == 0 ? false : true;
			GSingleton<StorageUser>.instance.IsGetLuckyRubyEvent = msg.new_mark_info.enable_lucky_ruby_event;
			GSingleton<StorageUser>.instance.IsGetAdventShop		= msg.new_mark_info.enable_advent_shop;
			GSingleton<StorageUser>.instance.isChallengeArenaNotice = msg.new_mark_info.has_challenge_arena_notice;
			GSingleton<StorageUser>.instance.isChallengeArenaReward = msg.new_mark_info.has_challenge_arena_wave_reward;
			GSingleton<StorageUser>.instance.isChallengeTowerNotice = msg.new_mark_info.has_challenge_tower_notice;
			GSingleton<StorageUser>.instance.isMainShopBanner = msg.new_mark_info.enable_main_shop_banner;
			
			// The getNowPlayTime timer is reset and restarted, so time elapsed since this reply
			// can be added to the server play time.
			GSingleton<StorageUser>.instance.playTime = msg.play_time;
			GSingleton<StorageUser>.instance.getNowPlayTime.Reset ();
			GSingleton<StorageUser>.instance.getNowPlayTime.Start ();
			
			// The list is cleared before adding, so it matches this reply and does not grow across
			// openings.
			GSingleton<StorageUser>.instance.playTimeGetRewards.Clear ();
			GSingleton<StorageUser>.instance.playTimeGetRewards.AddRange (msg.receive_play_time_rewards);
			
			OpenModeView();
		}
		
		void OpenModeView()
		{
			base.OpenView();
			// Each mode has three states. If content is off, the button is grayscale, coming-soon
			// is shown and the icon is hidden. If content is on but rank is too low, the button is
			// grayscale, the lock is shown and the icon is hidden. If rank is high enough, the
			// button is in color and the icon follows the notice flags. With a required rank of
			// 10, a player at rank 10 is unlocked, because the test is <=.
			if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_tower)
			{
				_towerComingSoon.SetActive(false);
				if (TableInitData.GetOpenChallengeTowerRank(1) <= GSingleton<StorageUser>.instance.rank)
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterTowerButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", false);
					_towerLock.SetActive(false);
					if(GSingleton<StorageUser>.instance.isChallengeTowerNotice)
					{
						_newTowerIcon.SetActive(true);
					}
					else
					{
						_newTowerIcon.SetActive(false);
					}
				}
				else
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterTowerButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
					_towerLock.SetActive(true);
					_newTowerIcon.SetActive(false);
				}
			} 
			else
			{
				Util.ATLAS.ChangeAtlasGrayscale(_enterTowerButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
				_towerComingSoon.SetActive(true);
				_newTowerIcon.SetActive(false);
			}
			
			if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_arena)
			{
				_arenaComingSoon.SetActive(false);
				if (TableInitData.GetOpenChallengeArenaRank(1) <= GSingleton<StorageUser>.instance.rank)
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterArenaButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", false);
					_arenaLock.SetActive(false);
					// The arena icon also shows for a pending wave reward, while the tower icon
					// uses only its notice flag.
					if(GSingleton<StorageUser>.instance.isChallengeArenaNotice || GSingleton<StorageUser>.instance.isChallengeArenaReward)
					{
						_newArenaIcon.SetActive(true);
					}
					else
					{
						_newArenaIcon.SetActive(false);
					}
				}
				else
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterArenaButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
					_arenaLock.SetActive(true);
					_newArenaIcon.SetActive(false);
				}
			} 
			else
			{
				Util.ATLAS.ChangeAtlasGrayscale(_enterArenaButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
				_arenaComingSoon.SetActive(true);
				_newArenaIcon.SetActive(false);
			}
		}
		
		public void OpenTowerList()
		{
			if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_tower)
			{
				if (TableInitData.GetOpenChallengeTowerRank(1) > GSingleton<StorageUser>.instance.rank)
				{
					GlobalSystemPopup.OpenPopup ();
					// The required rank is passed to the localized LockContents text.
					GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", TableInitData.GetOpenChallengeTowerRank(1)), false);
					return;
				}
			}
			else
			{
				GlobalSystemPopup.OpenPopup ();
				GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				return;
			}
			
			ChallengeTowerListView challengeTowerListView = (ChallengeTowerListView)ContentsViewBase.GetView(ViewNo.ChallengeTowerListView);
			
			challengeTowerListView.OpenView();
		}
		
		public void OpenArenaView()
		{
			// No checks run before the request; it is sent even when the arena is off or locked,
			// and the reply performs the checks.
			Request request = new Request();
			request.serial = 1;
			NetSingleton< GameNetHandler_Clone >.instance.Send(C2S_Command.GET_CHALLENGE_ARENA_INFO, request, ResponseGetChallengeArenaInfo, true, NorreNor.EncryptionMode.kNone);
		}
		
		private void ResponseGetChallengeArenaInfo(Response msg)
		{
			// Arena data is stored before the checks, so it is kept even when a popup blocks
			// entry.
			GSingleton<StorageUser>.instance.SetChallengeArenaData(msg);
			
			if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_arena)
			{
				if (TableInitData.GetOpenChallengeArenaRank(1) > GSingleton<StorageUser>.instance.rank)
				{
					GlobalSystemPopup.OpenPopup ();
					GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", TableInitData.GetOpenChallengeArenaRank(1)), false);
					return;
				}
			}
			else
			{
				GlobalSystemPopup.OpenPopup ();
				GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				return;
			}
			
			// The arena's start region and that region's start dungeon are written to
			// StorageDungeon before the arena view is opened.
			GSingleton<StorageDungeon>.instance.currentRegionNo = TableInitData.GetStartChallengeArenaRegionNo(1);
			GSingleton<StorageDungeon>.instance.currentDungeonNo = TableRegion.GetStartDungeonNo(GSingleton<StorageDungeon>.instance.currentRegionNo);
			ChallengeArenaView challengeArenaView = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);
			
			challengeArenaView.OpenView();
		}
	}

}
