// Stand-in for the game's servers: a player's attendance, welcome days and play-time rewards.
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
