/*
 * Shows the event dungeon menu with its Advent and Ruins entry buttons. OpenView does not show the
 * view itself: it first asks the server for the new-mark list. ResponseNewMark then copies the
 * returned flags, timers and play-time data into StorageUser and UserSaveGameData, and only after
 * that does OpenModeView call base.OpenView and set each button's lock, coming-soon and new-icon
 * state. The button handlers repeat the content switch and rank checks. Advent then fetches its
 * region list from the server before opening the world map, while Ruins opens the world map
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using NorreNor;
using ReadyOnlyTables;
using static Util;

namespace Creatures
{
	public class EventDungeonModeView : ContentsViewBase
	{
		/// <summary>
		/// Implicit members count up from the explicit ones: AdventLock is 15, AdventComingSoon 16,
		/// RuinsLock 25 and RuinsComingSoon 26.
		/// </summary>
		private enum Parts
		{
			FixedGroup					= 0,
			AdventDungeonButton			= 14	,
			AdventLock							,
			AdventComingSoon					,
			RuinsDungeonButton			= 24	,
			RuinsLock							,
			RuinsComingSoon						,
		}

		private enum NewIcon
		{
			/// <summary>
			/// Key of the new icon in each entry button's own child list.
			/// </summary>
			NewIcon = 99,
		}

		private UIButton _enterAdventButton;
		private GameObject _newAdventIcon;
		private GameObject _adventLock;
		private GameObject _adventComingSoon;

		private UIButton _enterRuinsButton;
		private GameObject _newRuinsIcon;
		private GameObject _ruinsLock;
	    private GameObject _ruinsComingSoon;

		public override void OnInitialize()
		{
			_enterAdventButton = GetPart<UIButton>(Parts.AdventDungeonButton);
			// Button clicks go to OpenAdventDungeonList and OpenRuinsDungeonList, which run their
			// own checks before opening anything.
			EventDelegate.Add(_enterAdventButton.onClick, OpenAdventDungeonList);
			_newAdventIcon = UI.GetUIChildList<GameObject>(_enterAdventButton.gameObject)[(int)NewIcon.NewIcon];
			_adventLock = GetPart<GameObject>(Parts.AdventLock);
			_adventComingSoon = GetPart<GameObject>(Parts.AdventComingSoon);

			_enterRuinsButton = GetPart<UIButton>(Parts.RuinsDungeonButton);
			EventDelegate.Add(_enterRuinsButton.onClick, OpenRuinsDungeonList);
			_newRuinsIcon = UI.GetUIChildList<GameObject>(_enterRuinsButton.gameObject)[(int)NewIcon.NewIcon];
			_ruinsLock = GetPart<GameObject>(Parts.RuinsLock);
			_ruinsComingSoon = GetPart<GameObject>(Parts.RuinsComingSoon);

			Transform fixedTransform = GetPart<Transform>(Parts.FixedGroup);
		}		

		public override void OpenView()
		{
			creatures.Request request = new creatures.Request();
			request.serial = 1;
			// ResponseNewMark is the callback, and the view appears only after it runs.
			NetSingleton<GameNetHandler_Clone>.instance.Send(C2S_Command.GET_NEW_MARK_LIST, request, ResponseNewMark, false, EncryptionMode.kNone);
		}

		public void ResponseNewMark(Response msg)
		{
			GSingleton<StorageUser>.instance.mailCount = msg.new_mark_info.mail_count;
			List<int> newOpenDungeon = new List<int>();
			GSingleton<StorageUser>.instance.isNewAdventDungeonOpen = false;
			// 이미 본 오픈 던전 리스트에 안 들어있으면
			// 새 던전을 연 던젼 리스트에 추가한다.
			for (int i = 0; i < msg.new_mark_info.advent_dungeon_list.Count; ++i)
			{
				// isNewAdventDungeonOpen becomes true if any Advent dungeon from the server is
				// missing from the saved list.
				if(GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Contains(msg.new_mark_info.advent_dungeon_list[i]) == false)
				{
					GSingleton<StorageUser>.instance.isNewAdventDungeonOpen = true;
				}
			}

			// The saved list is replaced only when something new was found. For example, saved [5,
			// 7] and server [5, 7, 9] set the flag and save [5, 7, 9], so the same reply next time
			// leaves the flag false.
			if(GSingleton<StorageUser>.instance.isNewAdventDungeonOpen == true)
			{
				GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Clear();
				for (int i = 0; i < msg.new_mark_info.advent_dungeon_list.Count; ++i)
				{
					GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Add(msg.new_mark_info.advent_dungeon_list[i]);
				}
			}

			GSingleton<StorageUser>.instance.isRaidOpen = msg.new_mark_info.has_battling_raid;
			// The later checks override the earlier ones: a cleared Normal mode moves to the Hard
			// region number, and a cleared Hard mode moves on to Hell.
			int lastRegionNo = GSingleton<StorageUser>.instance.lastNormalRegionNo;
			if(GSingleton<StorageUser>.instance.IsClearNormalDungeon())
			{
				lastRegionNo = GSingleton<StorageUser>.instance.lastHardRegionNo;
			}

			if(GSingleton<StorageUser>.instance.IsClearHardDungeon())
			{
				lastRegionNo = GSingleton<StorageUser>.instance.lastHellRegionNo;
			}

			// The story-region new mark is raised once per change of that region number, since the
			// new number is saved straight away.
			if(GSingleton<UserSaveGameData>.instance.newStoryRegionIndex != lastRegionNo)
			{
				GSingleton<StorageUser>.instance.isNewStoryRegionOpen = true;
				GSingleton<UserSaveGameData>.instance.newStoryRegionIndex = lastRegionNo;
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

			GSingleton<StorageUser>.instance.isHardShop = msg.new_mark_info.enable_hard_mode_shop;

			// Any non-zero remaining lucky ruby count sets the flag.
			GSingleton<StorageUser>.instance.IsGetLuckyRubyCount = (0 == msg.new_mark_info.remain_lucky_ruby_count ? false : true);
			GSingleton<StorageUser>.instance.IsGetLuckyRubyEvent = msg.new_mark_info.enable_lucky_ruby_event;
			GSingleton<StorageUser>.instance.IsGetAdventShop = msg.new_mark_info.enable_advent_shop;

			GSingleton<StorageUser>.instance.isChallengeArenaNotice = msg.new_mark_info.has_challenge_arena_notice;
			GSingleton<StorageUser>.instance.isChallengeArenaReward = msg.new_mark_info.has_challenge_arena_wave_reward;
			GSingleton<StorageUser>.instance.isChallengeTowerNotice = msg.new_mark_info.has_challenge_tower_notice;

			GSingleton<StorageUser>.instance.isMainShopBanner = msg.new_mark_info.enable_main_shop_banner;

			GSingleton<StorageUser>.instance.playTime = msg.play_time;

			// Reset comes before Start so that getNowPlayTime counts from this response, alongside
			// the playTime value just stored.
			GSingleton<StorageUser>.instance.getNowPlayTime.Reset();
			GSingleton<StorageUser>.instance.getNowPlayTime.Start();

			GSingleton<StorageUser>.instance.playTimeGetRewards.Clear();
			// Earlier entries are cleared so the list holds only this response's rewards.
			GSingleton<StorageUser>.instance.playTimeGetRewards.AddRange(msg.receive_play_time_rewards);

			// Shown only here, once all the values above are set, so the button states read the
			// fresh flags.
			OpenModeView();
		}

		private void OpenModeView()
		{
			base.OpenView();

			// Advent button: with the content switched off it is grayed and shows coming soon.
			// With the content on but rank below GetOpenAdventRank(1), it is grayed and shows the
			// lock. Otherwise it is in color and its new icon follows isNewAdventDungeonOpen.
			if(GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Advent == true)
			{
				_adventComingSoon.SetActive(false);

				if(TableInitData.GetOpenAdventRank(1) <= GSingleton<StorageUser>.instance.rank)
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterAdventButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", false);
					_adventLock.SetActive(false);

					if(GSingleton<StorageUser>.instance.isNewAdventDungeonOpen == true)
					{
						_newAdventIcon.SetActive(true); 
					}
					else
					{
						_newAdventIcon.SetActive(false);
					}
				}
				else
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterAdventButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
					_adventLock.SetActive(true);
					_newAdventIcon.SetActive(false);
				}
			}
			else
			{
				Util.ATLAS.ChangeAtlasGrayscale(_enterAdventButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
				_adventComingSoon.SetActive(true);
				_newAdventIcon.SetActive(false);
			}

			// Ruins follows the same rules with its own switch and open rank, but has no
			// new-dungeon flag.
			if(GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Ruins == true)
			{
				_ruinsComingSoon.SetActive(false);

				if(TableInitData.GetOpenRuinsRank(1) <= GSingleton<StorageUser>.instance.rank)
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterRuinsButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", false);
					_ruinsLock.SetActive(false);
				}
				else
				{
					Util.ATLAS.ChangeAtlasGrayscale(_enterRuinsButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
					_ruinsLock.SetActive(true);
				}
			}
			else
			{
				Util.ATLAS.ChangeAtlasGrayscale(_enterRuinsButton.GetComponent<UISprite>(), "UI/UIGrayscaleAtlas/", true);
				_ruinsComingSoon.SetActive(true);
			}

			// The Ruins new icon is hidden in every case.
			_newRuinsIcon.SetActive(false);
		}

		public void OpenAdventDungeonList()
		{
			if(GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Advent == true)
			{
				// The gate compares against unlockAdventRank, while the popup text shows the rank
				// from GetOpenAdventRank(1).
				if(GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockAdventRank)
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", TableInitData.GetOpenAdventRank(1)), false);
					return;
				}
			}
			else
			{
				// Content switched off shows coming soon and stops before any request is sent.
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				return;
			}

			RequestAdventList();
		}

		public void RequestAdventList()
		{
			creatures.Request request = new creatures.Request();
			request.event_dungeon_type = 3;
			// The reply goes to ResponseGetAdventDungeonList.
			SendGameServer(C2S_Command.GET_EVENT_DUNGEON_LIST, request, ResponseGetAdventDungeonList, false);
		}
		public void ResponseGetAdventDungeonList(Response msg)
		{
			// An empty reply leaves adventRegionList as it was and only shows a caution popup.
			if(msg.event_dungeon_list.Count <= 0)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_Caution", "Cont_NoRegion", false);
			}
			else
			{
				// The stored Advent region list is rebuilt from each entry's id, end, start and
				// remaining time before the world map opens on the table's first Advent world.
				GSingleton<StorageUser>.instance.adventRegionList.Clear();
				for (int i = 0; msg.event_dungeon_list.Count > i; ++i)
				{
					RegionSimpleData regionSimpleData = new RegionSimpleData(msg.event_dungeon_list[i].region_data_id, msg.event_dungeon_list[i].end_time, msg.event_dungeon_list[i].start_time, msg.event_dungeon_list[i].remain_time);
					GSingleton<StorageUser>.instance.adventRegionList.Add(regionSimpleData);
				}

				WorldMapView worldMapView = (WorldMapView)GetView(ViewNo.WorldMapView);
				worldMapView.OpenView();
				worldMapView.SetWorldMap(TableInitData.GetStartAdventWorldNo(1));
			}
		}

		public void OpenRuinsDungeonList()
		{
			if(GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Ruins == true)
			{
				if(GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockRuinsRank)
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", TableInitData.GetOpenRuinsRank(1)), false);
					return;
				}
			}
			else
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				return;
			}

			// Ruins makes no server request; the world map opens at the table's first Ruins world
			// as soon as the checks pass.
			WorldMapView worldMapView = (WorldMapView)GetView(ViewNo.WorldMapView);
			worldMapView.OpenView();
			worldMapView.SetWorldMap(TableInitData.GetStartRuinsWorldNo(1));		
		}
	}
}
