/*
 * A set of RequestGameInfo subclasses that each send one fixed command to the game server and
 * write the reply into the GSingleton stores. Lists are cleared before they are refilled, so
 * receiving the same reply again replaces the data rather than appending to it. Some replies also
 * update saved data or SceneLoader flags that later requests and screens read.
 */
using System.Collections.Generic;

using UnityEngine;

using NorreNor;
using creatures;

namespace Creatures {
    /// <summary>
    /// 게임 시작 후에 한 번만 받아도 되는 요청.
    /// </summary>
	public class RequestCreatureList : RequestGameInfo {

        public RequestCreatureList(RequestGameInfoProcessor requestProcessor)
            : base(C2S_Command.GET_CREATURE_LIST, REQUEST_TARGET.GAME, requestProcessor) { }

        /// <summary>
        /// The whole reply is passed on, and StorageUser picks out the creature list itself.
        /// </summary>
        public override void CallbackFunc(Response msg) {
            GSingleton<StorageUser>.instance.SetCreatureList(msg);
        }
    }

	public class RequestItemList : RequestGameInfo {
        public RequestItemList(RequestGameInfoProcessor requestProcessor)
            : base(C2S_Command.GET_ITEM_LIST, REQUEST_TARGET.GAME, requestProcessor) { }

        public override void CallbackFunc(Response msg) {
            GSingleton<StorageUser>.instance.SetItemList(msg);
        }
    }

    public class RequsetEventRegions : RequestGameInfo {
        public RequsetEventRegions(RequestGameInfoProcessor requestProcessor) :
            base(C2S_Command.GET_EVENT_REGIONS, REQUEST_TARGET.GAME, requestProcessor) { }

        /// <summary>
        /// Rebuilds three lists: hot-time events, currently active event regions and PvP hot-time
        /// events. An empty list from the server leaves the matching store empty.
        /// </summary>
        public override void CallbackFunc(Response msg) {

            GSingleton<StorageDungeon>.instance.hotTimeEventList.Clear();
            for (int i = 0; i < msg.hottime_event_list.Count; ++i) {
                EventRegion eventInfo = new EventRegion();                    
                
                eventInfo.regionIndex = msg.hottime_event_list[i].region_index;                    
                eventInfo.apBonus = msg.hottime_event_list[i].action_point_bonus;
                eventInfo.expBonus = msg.hottime_event_list[i].exp_bonus;
                eventInfo.goldBonus = msg.hottime_event_list[i].gold_bonus;
                eventInfo.dropBonus = msg.hottime_event_list[i].drop_bonus;
                eventInfo.startTime = msg.hottime_event_list[i].start_time;
                eventInfo.endTime = msg.hottime_event_list[i].end_time;
                eventInfo.crystalBonus = msg.hottime_event_list[i].crystal_bonus;

                 GSingleton<StorageDungeon>.instance.hotTimeEventList.Add(eventInfo);
            }

            GSingleton<StorageDungeon>.instance.activeEventRegionList.Clear();
            for (int i = 0; i < msg.active_event_regions.Count; ++i) {
                EventRegion eventInfo = new EventRegion();

                eventInfo.regionIndex = msg.active_event_regions[i].region_index;
                eventInfo.apBonus = msg.active_event_regions[i].action_point_bonus;
                eventInfo.expBonus = msg.active_event_regions[i].exp_bonus;
                eventInfo.goldBonus = msg.active_event_regions[i].gold_bonus;
                eventInfo.dropBonus = msg.active_event_regions[i].drop_bonus;
                eventInfo.startTime = msg.active_event_regions[i].start_time;
                eventInfo.endTime = msg.active_event_regions[i].end_time;
                eventInfo.crystalBonus = msg.active_event_regions[i].crystal_bonus;

                GSingleton<StorageDungeon>.instance.activeEventRegionList.Add(eventInfo);
            }

            GSingleton<StorageDungeon>.instance.pvpHotTimeEventList.Clear();
            for (int i = 0; i < msg.pvp_event_list.Count; ++i) {
                PvPHotTimeEvent eventInfo = new PvPHotTimeEvent();

                eventInfo.ladderBonus = msg.pvp_event_list[i].ladder_bonus;
                eventInfo.goldBonus = msg.pvp_event_list[i].gold_bonus;
                eventInfo.cpBonus = msg.pvp_event_list[i].creature_point_bonus;
                eventInfo.bpBonus = msg.pvp_event_list[i].battle_point_bonus;
                // The PvP start and end times are explicitly cast to int for the PvPHotTimeEvent
                // fields.
                eventInfo.startTime = (int)msg.pvp_event_list[i].start_time;
                eventInfo.endTime = (int)msg.pvp_event_list[i].end_time;
                eventInfo.isActive = msg.pvp_event_list[i].active;

                GSingleton<StorageDungeon>.instance.pvpHotTimeEventList.Add(eventInfo);
            }

        }
    }

    public class RequsetNewMark : RequestGameInfo {

        public RequsetNewMark( RequestGameInfoProcessor requestProcessor ) : 
            base( C2S_Command.GET_NEW_MARK_LIST, REQUEST_TARGET.GAME, requestProcessor ) { }

        public override void CallbackFunc( Response msg ) {
            GSingleton<StorageUser>.instance.mailCount = msg.new_mark_info.mail_count;

            // The flag is set when any received dungeon id is missing from the saved list. With
            // saved {3,5} and received {3,5,7}, the id 7 sets it and the saved list becomes
            // {3,5,7}. With received {3} the flag stays false and the saved list is kept as {3,5}.
            GSingleton<StorageUser>.instance.isNewAdventDungeonOpen = false;
            for( int i = 0; i < msg.new_mark_info.advent_dungeon_list.Count; ++i ) {
                if( GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Contains( msg.new_mark_info.advent_dungeon_list[i] ) == false )
                    GSingleton<StorageUser>.instance.isNewAdventDungeonOpen = true;
            }
            if( GSingleton<StorageUser>.instance.isNewAdventDungeonOpen == true ) {
                GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Clear();
                for( int i = 0; i < msg.new_mark_info.advent_dungeon_list.Count; ++i ) {
                    GSingleton<UserSaveGameData>.instance.newAdventDungeonList.Add( msg.new_mark_info.advent_dungeon_list[i] );
                }
            }

            GSingleton<StorageUser>.instance.isRaidOpen = msg.new_mark_info.has_battling_raid;

            // Later checks win: the normal region is used until normal is cleared, then the hard
            // region, and the hell region once hard is cleared.
            int newStoryRegionIndex = GSingleton<StorageUser>.instance.lastNormalRegionNo;
            if( GSingleton<StorageUser>.instance.IsClearNormalDungeon() )
                newStoryRegionIndex = GSingleton<StorageUser>.instance.lastHardRegionNo;
            if( GSingleton<StorageUser>.instance.IsClearHardDungeon() )
                newStoryRegionIndex = GSingleton<StorageUser>.instance.lastHellRegionNo;

            // The saved index is updated as soon as it differs, so a new region is reported only
            // on the first reply after the change.
            if( GSingleton<UserSaveGameData>.instance.newStoryRegionIndex != newStoryRegionIndex ) {
                GSingleton<StorageUser>.instance.isNewStoryRegionOpen = true;
                GSingleton<UserSaveGameData>.instance.newStoryRegionIndex = newStoryRegionIndex;
            } else
                GSingleton<StorageUser>.instance.isNewStoryRegionOpen = false;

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
            // Any nonzero remaining count sets the flag.
            GSingleton<StorageUser>.instance.IsGetLuckyRubyCount = msg.new_mark_info.remain_lucky_ruby_count == 0 ? false : true;
            GSingleton<StorageUser>.instance.IsGetLuckyRubyEvent = msg.new_mark_info.enable_lucky_ruby_event;
            GSingleton<StorageUser>.instance.IsGetAdventShop = msg.new_mark_info.enable_advent_shop;       
            GSingleton<StorageUser>.instance.isChallengeArenaNotice = msg.new_mark_info.has_challenge_arena_notice;
            GSingleton<StorageUser>.instance.isChallengeArenaReward = msg.new_mark_info.has_challenge_arena_wave_reward;
            GSingleton<StorageUser>.instance.isChallengeTowerNotice = msg.new_mark_info.has_challenge_tower_notice;
            GSingleton<StorageUser>.instance.isMainShopBanner = msg.new_mark_info.enable_main_shop_banner;
            GSingleton<StorageUser>.instance.playTime = msg.play_time;
            // Restarts the timer from zero when the server's play_time arrives, so local elapsed
            // time is measured from this reply.
            GSingleton<StorageUser>.instance.getNowPlayTime.Reset();
            GSingleton<StorageUser>.instance.getNowPlayTime.Start();
            GSingleton<StorageUser>.instance.playTimeGetRewards.Clear();
            GSingleton<StorageUser>.instance.playTimeGetRewards.AddRange(msg.receive_play_time_rewards);
        }
    }

    public class RequestContentsOnOff : RequestGameInfo {
        public RequestContentsOnOff(RequestGameInfoProcessor requestProcessor)
            : base(C2S_Command.GET_CONTENTS_CONTROL, REQUEST_TARGET.GAME, requestProcessor) { }
        
        public override void CallbackFunc( Response msg ) {
            GSingleton<StorageUser>.instance.contentsOnOff.SetContentsOnOff( msg.contents_control );
            // Marks the one-time request as done; RequestGameInfo then skips later
            // GET_CONTENTS_CONTROL requests that have a processor.
            SceneLoader._isOneTimeRequest = true;
        }
    }

    public class RequestCreatureCollection : RequestGameInfo {
        public RequestCreatureCollection(RequestGameInfoProcessor requestProcessor) 
            : base(C2S_Command.GET_CREATURE_BOOK, REQUEST_TARGET.GAME, requestProcessor) { }

        /// <summary>
        /// Keeps the raw book list and also builds the derived creatureBookData from it.
        /// </summary>
        public override void CallbackFunc(Response msg) {
            GSingleton<StorageUser>.instance.creatureBookList = msg.creature_book;
            GSingleton<StorageUser>.instance.creatureBookData.SetCreatureBookData(msg.creature_book); // creatureBookListInfo
        }
    }

	public class RequestAttainmentPackage : RequestGameInfo {
		public RequestAttainmentPackage(RequestGameInfoProcessor requestProcessor)
			: base(C2S_Command.GET_ACHIEVE_PACKAGE, REQUEST_TARGET.GAME, requestProcessor) { }

		/// <summary>
		/// Writes the creature book from this reply exactly as RequestCreatureCollection does.
		/// </summary>
		public override void CallbackFunc(Response msg) {
            GSingleton<StorageUser>.instance.creatureBookList = msg.creature_book;
            GSingleton<StorageUser>.instance.creatureBookData.SetCreatureBookData(msg.creature_book); // creatureBookListInfo
            GSingleton<StorageUser>.instance.rankupPackageDataList.Clear();
			GSingleton<StorageUser>.instance.adventurePackageDataList.Clear();
			for (int i = 0; i < msg.buy_package_info.Count; ++i)
			{
				// Type 1 goes to the rankup list and type 2 to the adventure list; any other type
				// is dropped.
				if (msg.buy_package_info[i].package_type == 1)
				{
					GSingleton<StorageUser>.instance.rankupPackageDataList.Add(msg.buy_package_info[i]);
				}
				else if (msg.buy_package_info[i].package_type == 2)
				{
					GSingleton<StorageUser>.instance.adventurePackageDataList.Add(msg.buy_package_info[i]);
				}
			}
			// These buy flags are only ever set to true here. A true value stays when a later
			// reply brings non-empty lists.
			if (GSingleton<StorageUser>.instance.rankupPackageDataList.Count == 0)
			{
				GSingleton<StorageUser>.instance.isHaveToBuyRankupPackage = true;
			}
			if (GSingleton<StorageUser>.instance.adventurePackageDataList.Count == 0)
			{
				GSingleton<StorageUser>.instance.isHaveToBuyAdventurPackage = true;
			}

            // Outside the editor, the PG platform starts the LoginBoxSDK user login after the
            // package data is stored.
            if( Application.isEditor == false && CreaturesConfig.MarketPlatform == MarketPlatform.PG )
                LoginBoxSDK.instance.UserLogin();
        }
    }
}
