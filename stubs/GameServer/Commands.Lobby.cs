// Stand-in for the game's servers: the lobby's commands (play-time rewards, hot times) and the lobby and story parts of my info and the new marks.
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Commands
    {
        /// <summary>
        /// GET_MY_INFO's attendance, welcome days, story progress with its stars, the goods, and the
        /// inventory sizes.
        /// </summary>
        void SetLobbyAndStoryInfo(Account account, Response.MyInfo info)
        {
            info.attendance_data_id = Account.AttendanceCalendar().no;
            info.attendance_days = account.attendanceSlot;
            info.today_first_login = account.todayFirstLogin;
            info.welcome_reward_days = account.WelcomeRewardDay();
            info.clear_tutorial = new List<int>(account.clearedTutorials);

            info.dungeon_progress_index = account.OpenProgress(RegionType.Normal);
            info.hard_progress_index = account.OpenProgress(RegionType.Hard);
            info.hell_progress_index = account.OpenProgress(RegionType.Hell);
            info.star_progress = account.StarProgress();
            info.star_dungeon_ids = new List<int>(account.dungeonStars.Keys);
            info.star_count = new List<int>(account.dungeonStars.Values);

            info.crystal = account.crystal;
            info.token = account.token;
            info.advent_point = account.adventPoint;
            info.sweep_ticket = account.sweepTicket;
            info.inventory_size = account.creatureInventorySize;
            info.item_inventory_size_weapon = account.itemInventorySizes[0];
            info.item_inventory_size_protection = account.itemInventorySizes[1];
            info.item_inventory_size_accessory = account.itemInventorySizes[2];
            info.item_inventory_size_rune = account.itemInventorySizes[3];
        }

        /// <summary>
        /// GET_NEW_MARK_LIST's open advent regions and claimed play-time rewards.
        /// </summary>
        void SetLobbyNewMarks(Account account, Response response)
        {
            response.new_mark_info.advent_dungeon_list = EventDungeons(RegionType.Advent).ConvertAll(region => region.region_data_id);
            response.receive_play_time_rewards.AddRange(account.receivedPlayTimeRewards);
        }

        /// <summary>
        /// GET_EVENT_REGIONS's hot times: all of the account's, those of this hour also as the
        /// active regions; a PvP hot time is active in its hours.
        /// </summary>
        void SetHotTimeEvents(Account account, Response response)
        {
            int hour = System.DateTime.Now.Hour;
            response.hottime_event_list.AddRange(account.hotTimeEvents);
            response.active_event_regions.AddRange(account.hotTimeEvents.FindAll(hotTime => hotTime.start_time <= hour && hour < hotTime.end_time));
            foreach (Response.PvpEvent hotTime in account.pvpHotTimeEvents)
            {
                hotTime.active = hotTime.start_time <= hour && hour < hotTime.end_time;
                response.pvp_event_list.Add(hotTime);
            }
        }

        [Command(C2S_Command.GET_PLAY_TIME_INFO)]
        void GetPlayTimeInfo(Session session, Request request, Response response)
        {
            response.play_time = session.account.PlayTimeSeconds();
            response.receive_play_time_rewards.AddRange(session.account.receivedPlayTimeRewards);
        }

        /// <summary>
        /// Claims the 506_PlayTimeReward row receive_reward_index once the play time reaches its
        /// needPlayTime.
        /// </summary>
        [Command(C2S_Command.RECEIVE_PLAY_TIME_REWARD)]
        void ReceivePlayTimeReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow row = TableFile.Get("506_PlayTimeReward").Find(request.receive_reward_index);
            if (row == null)
                response.error_code = (int)ErrorCode.kInvalidIndex;
            else if (account.receivedPlayTimeRewards.Contains(row.no))
                response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else if (account.PlayTimeSeconds() < row.Int("needPlayTime"))
                response.error_code = (int)ErrorCode.kNotAchieve;
            else
            {
                account.receivedPlayTimeRewards.Add(row.no);
                response.rewards = account.GiveReward(row.Int("playTimeRewardType"), row.Int("playTimeRewardNo"), row.Int("playTimeRewardAmount"));
                account.SetGoods(response);
            }
        }
    }
}
