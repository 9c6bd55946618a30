// Stand-in for the game's servers: a player's shop timers, VIP and roulette state.
using System;
using System.Collections.Generic;

using Creatures;
using creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// The tables give no wait between free draws; a day is taken.
        /// </summary>
        public static readonly TimeSpan FreeGachaCooldown = TimeSpan.FromDays(1);

        /// <summary>
        /// When the free creature, item and CP draws are ready again (past: ready now).
        /// </summary>
        public DateTime freeGemGachaTime;
        public DateTime freeGemItemGachaTime;
        public DateTime freeCpGachaTime;
        /// <summary>
        /// VIP points come with real-money purchases only, which the stand-in refuses: they stay 0.
        /// </summary>
        public int vipPoint;
        public readonly HashSet<int> receivedVipCreatureGrades = new HashSet<int>();
        /// <summary>
        /// VIP shop products bought since the last VIP refresh.
        /// </summary>
        public readonly HashSet<int> soldVipProducts = new HashSet<int>();
        /// <summary>
        /// The first-draw products bought (Commands.FirstDrawProducts), each once.
        /// </summary>
        public readonly HashSet<int> boughtFirstDraws = new HashSet<int>();
        public DateTime lastDailyRoulette = DateTime.MinValue;
        /// <summary>
        /// Set by a special-roulette slot that grants one free spin more.
        /// </summary>
        public bool freeSpecialRoulette;
        /// <summary>
        /// The last Lucky Ruby product bought in this round of the festival (0: none).
        /// </summary>
        public int luckyRubyLastBuyIndex;
        public DateTime luckyRubyRound;
        public int luckyRubyBuyCount;
        /// <summary>
        /// The real-money products of the store transactions opened (GET_PURCHASE_INFO), in order.
        /// </summary>
        public readonly List<int> openPurchases = new List<int>();
        /// <summary>
        /// The first-purchase event runs until the account's first real-money purchase, which the
        /// store stand-ins leave unpaid: no account has made one.
        /// </summary>
        public bool isBeforeFirstPurchase = true;
        /// <summary>
        /// The milestone packages bought (package_type 1 rank-up, 2 adventure) and the
        /// 526_AchievePackage rows received of each. Packages sell for real money only: the store
        /// stand-ins leave them unbought, so only a test puts one here.
        /// </summary>
        /// <summary>
        /// Gems paid, by the day (UTC); the rows of the purchase events received.
        /// </summary>
        public readonly Dictionary<DateTime, int> gemsPaidByDay = new Dictionary<DateTime, int>();
        public readonly HashSet<int> receivedEventRewards = new HashSet<int>();
        public readonly Dictionary<int, List<int>> achievePackages = new Dictionary<int, List<int>>();

        public void CountGemsPaid(int amount)
        {
            int paid;
            gemsPaidByDay.TryGetValue(DateTime.UtcNow.Date, out paid);
            gemsPaidByDay[DateTime.UtcNow.Date] = paid + amount;
        }

        /// <summary>
        /// What a package's milestones measure: the rank (type 1) or the stars won (type 2).
        /// </summary>
        public int AchieveValue(int packageType)
        {
            int stars = 0;
            foreach (int dungeon in dungeonStars.Values) stars += dungeon;
            return packageType == 1 ? rank : stars;
        }

        /// <summary>
        /// The highest grade of 105_VipBenefit whose vipRequirePoint the account's points reach.
        /// </summary>
        public int VipGrade()
        {
            int grade = 0;
            foreach (TableRow row in TableFile.Get("105_VipBenefit").rows)
                if (row.Int("vipRequirePoint") <= vipPoint && grade < row.no) grade = row.no;
            return grade;
        }

        /// <summary>
        /// Seconds until each free draw is ready again (0: ready).
        /// </summary>
        public void SetFreeGachaTimes(Response response)
        {
            response.gem_free_gacha_remain_time = SecondsUntil(freeGemGachaTime);
            response.gem_free_item_gacha_remain_time = SecondsUntil(freeGemItemGachaTime);
            response.cp_free_gacha_remain_time = SecondsUntil(freeCpGachaTime);
        }

        static int SecondsUntil(DateTime time)
        {
            return Math.Max(0, (int)Math.Ceiling((time - DateTime.UtcNow).TotalSeconds));
        }
    }
}
