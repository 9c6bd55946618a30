// Stand-in for the game's servers: a player's challenge modes (the tower's floors and daily tries, the arena's deck and best run).
using System;
using System.Collections.Generic;

using creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// The tower floor (201_Dungeon no) to clear next, from the first floor of
        /// startChallengeTowerRegionNo (101_InitData); the floors below it are cleared.
        /// </summary>
        public int challengeTowerProgressNo = ChallengeTowerStartNo();
        /// <summary>
        /// The cleared floors by dungeon no.
        /// </summary>
        public readonly Dictionary<int, Response.ChallengeTowerInfo> challengeTowerClears = new Dictionary<int, Response.ChallengeTowerInfo>();
        /// <summary>
        /// The floor entered and not yet left (0: none).
        /// </summary>
        public int challengeTowerEnteredNo;
        /// <summary>
        /// When the floor was entered: its clear grade follows the time taken.
        /// </summary>
        public DateTime challengeTowerEnteredTime;
        public int challengeTowerEnterBuyCount;

        public readonly List<int> challengeArenaDeck = new List<int>();
        /// <summary>
        /// The wave rewards (508_ChallengeWaveReward no) received this week.
        /// </summary>
        public readonly List<int> challengeWaveRewardsReceived = new List<int>();
        public int challengeArenaBestScore;
        public int challengeArenaBestWave;
        public int challengeArenaBestKill;

        DateTime _challengeDay;
        int _challengeTowerEnterCount;
        int _challengeTowerSweepCount;
        bool _isChallengeArenaClearRewarded;

        void StartChallengeDay()
        {
            if (_challengeDay == DateTime.UtcNow.Date) return;
            _challengeDay = DateTime.UtcNow.Date;
            _challengeTowerEnterCount = 0;
            _challengeTowerSweepCount = 0;
            challengeTowerEnterBuyCount = 0;
            _isChallengeArenaClearRewarded = false;
        }

        /// <summary>
        /// Today's tower tries, sweeps and whether today's arena clear reward was given.
        /// </summary>
        public int challengeTowerEnterCount
        {
            get { StartChallengeDay(); return _challengeTowerEnterCount; }
            set { StartChallengeDay(); _challengeTowerEnterCount = value; }
        }

        public int challengeTowerSweepCount
        {
            get { StartChallengeDay(); return _challengeTowerSweepCount; }
            set { StartChallengeDay(); _challengeTowerSweepCount = value; }
        }

        public bool isChallengeArenaClearRewarded
        {
            get { StartChallengeDay(); return _isChallengeArenaClearRewarded; }
            set { StartChallengeDay(); _isChallengeArenaClearRewarded = value; }
        }

        /// <summary>
        /// Tries a day: chTwTryCount (101_InitData) plus the VIP grade's vipChTwCountAdd
        /// (105_VipBenefit); a try bought gives one used try back.
        /// </summary>
        public int challengeTowerTries
        {
            get { return InitData("chTwTryCount") + TableFile.Get("105_VipBenefit").Find(VipGrade()).Int("vipChTwCountAdd"); }
        }

        /// <summary>
        /// The tower's first floor: the first dungeon of startChallengeTowerRegionNo (101_InitData).
        /// </summary>
        public static int ChallengeTowerStartNo()
        {
            return RegionRow(InitData("startChallengeTowerRegionNo")).Int("startDungeonNo");
        }
    }
}
