// Stand-in for the game's servers: a player's attendance, welcome days, play-time rewards, finished tutorials and hot times.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// Attendance rewards received so far; today's calendar slot; whether this day's first login
        /// was the last GET_MY_INFO.
        /// </summary>
        public int attendanceCount;
        public int attendanceSlot;
        public bool todayFirstLogin;
        /// <summary>
        /// The 506_PlayTimeReward rows already claimed.
        /// </summary>
        public readonly List<int> receivedPlayTimeRewards = new List<int>();
        /// <summary>
        /// The tutorials (TutorialNo) the player has finished, on whatever device.
        /// </summary>
        public readonly List<int> clearedTutorials = new List<int>();
        /// <summary>
        /// The hot times the servers run for the player: daily hours (start_time to end_time) of a
        /// region's (0: every region's) bonuses, and of PvP's; those of the stand-in's table
        /// HotTime, one row a hot time: eventType 1 a region's (regionIndex), 2 PvP's, from
        /// startTime to endTime (hours), the bonuses in percent.
        /// </summary>
        public readonly List<creatures.Response.EventRegion> hotTimeEvents = TableFile.Get("HotTime").rows.FindAll(row => row.Int("eventType") == 1).ConvertAll(row => new creatures.Response.EventRegion
        {
            region_index = row.Int("regionIndex"), start_time = row.Int("startTime"), end_time = row.Int("endTime"), action_point_bonus = row.Int("actionPointBonus"),
            exp_bonus = row.Int("expBonus"), gold_bonus = row.Int("goldBonus"), drop_bonus = row.Int("dropBonus"), crystal_bonus = row.Int("crystalBonus"),
        });
        public readonly List<creatures.Response.PvpEvent> pvpHotTimeEvents = TableFile.Get("HotTime").rows.FindAll(row => row.Int("eventType") == 2).ConvertAll(row => new creatures.Response.PvpEvent
        {
            start_time = row.Int("startTime"), end_time = row.Int("endTime"), ladder_bonus = row.Int("ladderBonus"), gold_bonus = row.Int("goldBonus"),
            creature_point_bonus = row.Int("creaturePointBonus"), battle_point_bonus = row.Int("battlePointBonus"),
        });

        DateTime _lastLoginDay;

        /// <summary>
        /// The attendance calendar every player follows: the first row of 504_DailyReward.
        /// </summary>
        public static TableRow AttendanceCalendar()
        {
            return TableFile.Get("504_DailyReward").rows[0];
        }

        /// <summary>
        /// The first login of a (UTC) day gives the day's attendance reward and, while the account is
        /// new, the welcome reward of its day (505_WelcomeReward).
        /// </summary>
        public void Attend()
        {
            DateTime today = DateTime.UtcNow.Date;
            todayFirstLogin = _lastLoginDay != today;
            if (!todayFirstLogin)
                return;
            _lastLoginDay = today;

            TableRow calendar = AttendanceCalendar();
            attendanceSlot = attendanceCount % calendar.Int("retentionDay");
            GiveReward(calendar.IntAt("dailyRewardList", attendanceSlot), calendar.IntAt("dailyRewardIndexList", attendanceSlot), calendar.IntAt("dailyRewardAmountList", attendanceSlot));
            attendanceCount++;

            TableRow welcome = TableFile.Get("505_WelcomeReward").rows.Find(row => row.Int("userWelcomeTier") == WelcomeRewardDay());
            for (int i = 0; welcome != null && i < welcome.Ints("welcomeItemTypeList").Count; i++)
                GiveReward(welcome.IntAt("welcomeItemTypeList", i), welcome.IntAt("welcomeRewardNoList", i), welcome.IntAt("welcomeRewardAmountList", i));
        }

        /// <summary>
        /// The account's day counted from 1, while 505_WelcomeReward has a row for it; -1 after.
        /// </summary>
        public int WelcomeRewardDay()
        {
            int day = (DateTime.UtcNow.Date - createdTime.Date).Days + 1;
            return TableFile.Get("505_WelcomeReward").rows.Exists(row => row.Int("userWelcomeTier") == day) ? day : -1;
        }
    }
}
