// Stand-in for the game's servers: the challenge tower and challenge arena commands and the leaderboards.
using System;
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Commands
    {
        /// <summary>
        /// Leaderboards show the first 100.
        /// </summary>
        const int RankingSize = 100;

        /// <summary>
        /// The accounts that pass the filter, best first by the comparison, at most RankingSize.
        /// </summary>
        List<Account> Ranked(Predicate<Account> filter, Comparison<Account> better)
        {
            List<Account> ranked = new List<Account>(_accountsByUserId.Values).FindAll(filter);
            ranked.Sort(better);
            return ranked.GetRange(0, Math.Min(RankingSize, ranked.Count));
        }

        /// <summary>
        /// The tower's floors: the first dungeon of startChallengeTowerRegionNo and those linked on
        /// from it (201_Dungeon linkedDungeonNo), as many as the region's dungeonCount (the last
        /// link leads to the tower's top, no floor).
        /// </summary>
        List<int> TowerFloors()
        {
            var floors = new List<int>();
            int floorCount = Account.RegionRow(Account.InitData("startChallengeTowerRegionNo")).Int("dungeonCount");
            for (int no = Account.ChallengeTowerStartNo(); no > 0 && floors.Count < floorCount; no = Account.DungeonRow(no).Int("linkedDungeonNo"))
                floors.Add(no);
            return floors;
        }

        [Command(C2S_Command.GET_CHALLENGE_TOWER_INFO)]
        void GetChallengeTowerInfo(Session session, Request request, Response response)
        {
            Account account = session.account;
            response.challenge_tower_progress_index = account.challengeTowerProgressNo;
            response.challenge_tower_enter_count = account.challengeTowerEnterCount;
            response.challenge_tower_enter_count_buy_count = account.challengeTowerEnterBuyCount;
            response.challenge_tower_sweep_count = account.challengeTowerSweepCount;
            // The stand-in runs no tower seasons: no reset is planned, and the reward set is the
            // first of 509_ChallengeTowerRewardSet.
            response.challenge_tower_reward_reset_time = -1;
            response.challenge_tower_reward_id = TableFile.Get("509_ChallengeTowerRewardSet").rows[0].no;
            response.challenge_tower_info_list = new List<Response.ChallengeTowerInfo>(account.challengeTowerClears.Values);
        }

        /// <summary>
        /// How many of the player's friends have cleared the floor.
        /// </summary>
        [Command(C2S_Command.GET_CHALLENGE_TOWER_FRIEND_INFO)]
        void GetChallengeTowerFriendInfo(Session session, Request request, Response response)
        {
            if (request.get_challenge_tower_friend_info == null)
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            int dungeonNo = request.get_challenge_tower_friend_info.dungeon_id;
            response.challenge_tower_frined_count = new List<int>(session.account.friendIds).FindAll(userId => _accountsByUserId[userId].challengeTowerClears.ContainsKey(dungeonNo)).Count;
        }

        /// <summary>
        /// Enters a floor not above the player's progress, with a try left today, fighting with
        /// owned creatures (read_data: kReadData); the floor's areas come from 201_Dungeon.
        /// </summary>
        [Command(C2S_Command.ENTER_CHALLENGE_TOWER)]
        void EnterChallengeTower(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow floor = request.challenge_tower_info == null ? null : Account.DungeonRow(request.challenge_tower_info.dungeon_id);
            if (floor == null || !TowerFloors().Contains(request.challenge_tower_info.dungeon_id) || request.challenge_tower_info.dungeon_id > account.challengeTowerProgressNo)
                response.error_code = (int)ErrorCode.kInvalidDungeonID;
            else if (account.challengeTowerEnterCount >= account.challengeTowerTries)
                response.error_code = (int)ErrorCode.kChallengeTowerEnterCountOver;
            else if (!account.MatchesReadData(request.read_data, false))
                response.error_code = (int)ErrorCode.kReadData;
            if (response.error_code != 0) return;
            account.challengeTowerEnterCount++;
            account.dailyQuests.Add(Account.DailyChallengeTowerFunction, 1);
            account.challengeTowerEnteredNo = request.challenge_tower_info.dungeon_id;
            account.challengeTowerEnteredTime = DateTime.UtcNow;
            response.dungeon_info = new Response.DungeonInfo();
            response.dungeon_info.area_data_ids = new List<int>();
            response.dungeon_info.dropped_creature = new List<int>();
            response.dungeon_info.dropped_item = new List<int>();
            for (int i = 0; i < floor.Int("areaCount") && i < floor.Ints("areaNoList").Count; i++)
                if (floor.IntAt("areaNoList", i) > 0) response.dungeon_info.area_data_ids.Add(floor.IntAt("areaNoList", i));
        }

        /// <summary>
        /// A floor won: the entered floor only, fought with owned creatures (kReadData). The
        /// grade follows the time since the entry against the floor's par of a minute an area
        /// (201_Dungeon areaCount): within par gold, within twice par silver, else bronze; the
        /// best grade is kept. The first clear gives the floor's reward of the season's set
        /// (509_ChallengeTowerRewardSet, by floor) and opens the next floor.
        /// </summary>
        [Command(C2S_Command.CLEAR_CHALLENGE_TOWER)]
        void ClearChallengeTower(Session session, Request request, Response response)
        {
            Account account = session.account;
            if (request.challenge_tower_info == null || request.challenge_tower_info.dungeon_id != account.challengeTowerEnteredNo || account.challengeTowerEnteredNo == 0)
            {
                response.error_code = (int)ErrorCode.kInvalidDungeonID;
                return;
            }
            if (!account.MatchesReadData(request.read_data, false))
            {
                response.error_code = (int)ErrorCode.kReadData;
                return;
            }
            int dungeonNo = account.challengeTowerEnteredNo;
            TableRow floor = Account.DungeonRow(dungeonNo);
            account.challengeTowerEnteredNo = 0;
            double par = floor.Int("areaCount") * 60.0;
            double seconds = (DateTime.UtcNow - account.challengeTowerEnteredTime).TotalSeconds;
            var grade = seconds <= par ? ChallengeTowerClearGradeType.GOLD : seconds <= 2 * par ? ChallengeTowerClearGradeType.SILVER : ChallengeTowerClearGradeType.BRONZE;
            Response.ChallengeTowerInfo clear;
            if (!account.challengeTowerClears.TryGetValue(dungeonNo, out clear))
            {
                clear = new Response.ChallengeTowerInfo();
                clear.challenge_tower_dungeon_id = dungeonNo;
                account.challengeTowerClears.Add(dungeonNo, clear);
            }
            clear.challenge_tower_clear_grade = Math.Max(clear.challenge_tower_clear_grade, (int)grade);
            response.rewards = new List<Response.Reward>();
            if (!clear.gain_first_reward)
            {
                TableRow rewardSet = TableFile.Get("509_ChallengeTowerRewardSet").rows[0];
                int order = TowerFloors().IndexOf(dungeonNo);
                AddTableReward(account, response, rewardSet.IntAt("chTwItemTypeList", order), rewardSet.IntAt("chTwItemNoList", order), rewardSet.IntAt("chTwItemAmountList", order));
                clear.gain_first_reward = true;
            }
            if (dungeonNo == account.challengeTowerProgressNo) account.challengeTowerProgressNo = floor.Int("linkedDungeonNo");
            response.challenge_tower_info_list = new List<Response.ChallengeTowerInfo> { clear };
            response.challenge_tower_progress_index = account.challengeTowerProgressNo;
            account.SetGoods(response);
        }

        /// <summary>
        /// Gives one used tower try back, as many times a day as the VIP grade's
        /// vipChTwCountRecharge (105_VipBenefit), once today's tries are used up
        /// (kInsufficientCount otherwise).
        /// </summary>
        [ShopProduct(ItemType.ChTwRecharge)]
        ErrorCode RechargeChallengeTowerTry(Session session, Request request, Response response, TableRow product)
        {
            Account account = session.account;
            if (account.challengeTowerEnterCount < account.challengeTowerTries || TableFile.Get("105_VipBenefit").Find(account.VipGrade()).Int("vipChTwCountRecharge") <= account.challengeTowerEnterBuyCount)
                return ErrorCode.kInsufficientCount;
            account.challengeTowerEnterBuyCount++;
            account.challengeTowerEnterCount--;
            response.challenge_tower_enter_count = account.challengeTowerEnterCount;
            response.challenge_tower_enter_count_buy_count = account.challengeTowerEnterBuyCount;
            return ErrorCode.kOk;
        }

        [Command(C2S_Command.ABANDON_CHALLENGE_TOWER)]
        void AbandonChallengeTower(Session session, Request request, Response response)
        {
            if (session.account.challengeTowerEnteredNo == 0)
            {
                response.error_code = (int)ErrorCode.kNotAbleInCurrentState;
                return;
            }
            session.account.challengeTowerEnteredNo = 0;
        }

        /// <summary>
        /// Once a day, collects the gold of every cleared floor at its clear grade
        /// (201_Dungeon goldGradeGold, silverGradeGold, bronzeGradeGold).
        /// </summary>
        [Command(C2S_Command.SWEEP_CHALLENGE_TOWER)]
        void SweepChallengeTower(Session session, Request request, Response response)
        {
            Account account = session.account;
            if (account.challengeTowerClears.Count == 0 || account.challengeTowerSweepCount > 0)
            {
                response.error_code = (int)ErrorCode.kInsufficientCount;
                return;
            }
            string[] gradeColumns = { null, "bronzeGradeGold", "silverGradeGold", "goldGradeGold" };
            int gainGold = 0;
            foreach (Response.ChallengeTowerInfo clear in account.challengeTowerClears.Values)
                if (clear.challenge_tower_clear_grade > 0) gainGold += Account.DungeonRow(clear.challenge_tower_dungeon_id).Int(gradeColumns[clear.challenge_tower_clear_grade]);
            account.gold += gainGold;
            account.challengeTowerSweepCount++;
            response.sweep_dungeon_result = new Response.SweepDungeonResult();
            response.sweep_dungeon_result.gain_gold = gainGold;
            account.SetGoods(response);
            if (account.guild != null) response.server_guild_exp = account.guild.exp;
        }

        /// <summary>
        /// The arena deck: owned creature ids by slot, 0 for an empty slot, at least one creature
        /// and none twice.
        /// </summary>
        [Command(C2S_Command.CHANGE_CHALLENGE_ARENA_DECK)]
        void ChangeChallengeArenaDeck(Session session, Request request, Response response)
        {
            Account account = session.account;
            List<int> creatureIds = request.formation.FindAll(creatureId => creatureId != 0);
            if (creatureIds.Count == 0 || new HashSet<int>(creatureIds).Count != creatureIds.Count || !creatureIds.TrueForAll(creatureId => account.creatures.Exists(creature => creature.creature_id == creatureId)))
            {
                response.error_code = (int)ErrorCode.kFormationError;
                return;
            }
            account.challengeArenaDeck.Clear();
            account.challengeArenaDeck.AddRange(request.formation);
        }

        /// <summary>
        /// A run of the arena ended: each wave cleared pays its gold (208_ChallengeArenaWaveSetting,
        /// wave n the n-th set), the best score counts for the ranking, and a full clear (wave
        /// 100) gets, once a day, the clear reward of the arena region in 206_WeeklyEventDungeonList.
        /// </summary>
        [Command(C2S_Command.CLEAR_CHALLENGE_ARENA)]
        void ClearChallengeArena(Session session, Request request, Response response)
        {
            Account account = session.account;
            Request.ChallengeArena run = request.challenge_arena_info;
            if (run == null)
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            if (!account.MatchesReadData(request.read_data, false))
            {
                response.error_code = (int)ErrorCode.kReadData;
                return;
            }
            List<TableRow> waves = TableFile.Get("208_ChallengeArenaWaveSetting").rows;
            for (int i = 0; i < run.wave_count && i < waves.Count; i++)
                account.gold += waves[i].Int("waveClearRewardGold");
            account.SetGoods(response);
            if (run.rank_point > account.challengeArenaBestScore)
            {
                account.challengeArenaBestScore = run.rank_point;
                account.challengeArenaBestWave = run.wave_count;
                account.challengeArenaBestKill = run.kill_count;
            }
            response.rewards = new List<Response.Reward>();
            if (run.wave_count != 100 || account.isChallengeArenaClearRewarded) return;
            TableRow clearReward = TableFile.Get("206_WeeklyEventDungeonList").rows.Find(row => row.Int("openRegion") == Account.InitData("startChallengeArenaRegionNo"));
            if (clearReward != null) AddTableReward(account, response, clearReward.Int("arenaClearRewardType"), clearReward.Int("arenaClearRewardNo"), clearReward.Int("arenaClearRewardAmount"));
            account.isChallengeArenaClearRewarded = true;
        }

        /// <summary>
        /// Enters the arena with the arena deck set (kFormationError without one); its areas are
        /// those of the arena region's first dungeon (201_Dungeon areaNoList).
        /// </summary>
        [Command(C2S_Command.ENTER_CHALLENGE_ARENA)]
        void EnterChallengeArena(Session session, Request request, Response response)
        {
            if (!session.account.challengeArenaDeck.Exists(creatureId => creatureId != 0))
            {
                response.error_code = (int)ErrorCode.kFormationError;
                return;
            }
            TableRow arena = Account.DungeonRow(Account.RegionRow(Account.InitData("startChallengeArenaRegionNo")).Int("startDungeonNo"));
            response.dungeon_info = new Response.DungeonInfo();
            response.dungeon_info.area_data_ids = new List<int>();
            response.dungeon_info.dropped_creature = new List<int>();
            response.dungeon_info.dropped_item = new List<int>();
            for (int i = 0; i < arena.Int("areaCount") && i < arena.Ints("areaNoList").Count; i++)
                if (arena.IntAt("areaNoList", i) > 0) response.dungeon_info.area_data_ids.Add(arena.IntAt("areaNoList", i));
        }

        /// <summary>
        /// A wave reward of 508_ChallengeWaveReward (receive_reward_index: its no), once, when the
        /// player's best run reached its wave (arenaRankValue); else kInsufficientCount.
        /// </summary>
        [Command(C2S_Command.RECEIVE_CHALLENGE_WAVE_REWARD)]
        void ReceiveChallengeWaveReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow waveReward = TableFile.Get("508_ChallengeWaveReward").Find(request.receive_reward_index);
            if (waveReward == null)
            {
                response.error_code = (int)ErrorCode.kFieldMissing;
                return;
            }
            if (account.challengeWaveRewardsReceived.Contains(waveReward.no) || account.challengeArenaBestWave < waveReward.Int("arenaRankValue"))
            {
                response.error_code = (int)ErrorCode.kInsufficientCount;
                return;
            }
            account.challengeWaveRewardsReceived.Add(waveReward.no);
            response.rewards = new List<Response.Reward>();
            for (int i = 0; i < waveReward.Ints("challengeArenaRewardTypeList").Count; i++)
                if (waveReward.IntAt("challengeArenaRewardTypeList", i) > 0)
                    AddTableReward(account, response, waveReward.IntAt("challengeArenaRewardTypeList", i), waveReward.IntAt("challengeArenaRewardNoList", i), waveReward.IntAt("challengeArenaRewardAmountList", i));
            account.SetGoods(response);
        }

        [Command(C2S_Command.ABANDON_CHALLENGE_ARENA)]
        void AbandonChallengeArena(Session session, Request request, Response response)
        {
        }

        [Command(C2S_Command.GET_CHALLENGE_ARENA_INFO)]
        void GetChallengeArenaInfo(Session session, Request request, Response response)
        {
            ChallengeArenaRanking(session, response);
        }

        [Command(C2S_Command.GET_RANKING_CHALLENGE_ARENA)]
        void GetRankingChallengeArena(Session session, Request request, Response response)
        {
            ChallengeArenaRanking(session, response);
        }

        /// <summary>
        /// The players' best arena runs, highest score first; my_ranking is the player's place (0:
        /// unranked); with them the wave rewards the player has received and the arena deck.
        /// </summary>
        void ChallengeArenaRanking(Session session, Response response)
        {
            response.received_challenge_wave_rewards = new List<int>(session.account.challengeWaveRewardsReceived);
            response.challenge_arena_deck = new List<int>(session.account.challengeArenaDeck);
            List<Account> ranked = Ranked(account => account.challengeArenaBestScore > 0, (a, b) => b.challengeArenaBestScore.CompareTo(a.challengeArenaBestScore));
            response.my_ranking = ranked.IndexOf(session.account) + 1;
            response.challenge_rank_list = ranked.ConvertAll(account =>
            {
                var info = new Response.ChallengeArenaRankInfo();
                info.rank = ranked.IndexOf(account) + 1;
                info.user_id = account.userId;
                info.user_rank = account.rank;
                info.nickname = account.nickname;
                info.leader_creatures_data_id = account.leaderCreatureDataId;
                info.rank_point = account.challengeArenaBestScore;
                info.wave_count = account.challengeArenaBestWave;
                info.kill_count = account.challengeArenaBestKill;
                return info;
            });
        }

        /// <summary>
        /// The players by user rank, then experience.
        /// </summary>
        [Command(C2S_Command.GET_TOP100_USER_RANKING)]
        void GetTop100UserRanking(Session session, Request request, Response response)
        {
            List<Account> ranked = Ranked(account => true, (a, b) => a.rank != b.rank ? b.rank.CompareTo(a.rank) : b.exp.CompareTo(a.exp));
            response.top100_my_ranking = ranked.IndexOf(session.account) + 1;
            response.user_rank_list = ranked.ConvertAll(account =>
            {
                var info = new Response.UserRankInfo();
                info.user_id = account.userId;
                info.user_rank = account.rank;
                info.rank = ranked.IndexOf(account) + 1;
                info.nickname = account.nickname;
                info.leader_creature_data_id = account.leaderCreatureDataId;
                if (account.guild != null)
                {
                    info.guild_name = account.guild.name;
                    info.guild_mark = account.guild.mark;
                }
                return info;
            });
        }

        /// <summary>
        /// The PvP leaderboard: the players by ladder score, all of them (top_ranking) or those of the
        /// player's league.
        /// </summary>
        [Command(C2S_Command.GET_RANKING_LIST)]
        void GetRankingList(Session session, Request request, Response response)
        {
            List<Account> ranked = Ranked(account => account.win + account.lose > 0 && (request.top_ranking || account.league == session.account.league), (a, b) => b.ladderScore.CompareTo(a.ladderScore));
            response.my_ranking = ranked.IndexOf(session.account) + 1;
            response.ranking_list = ranked.ConvertAll(account =>
            {
                var info = new Response.UserInfo();
                info.user_id = account.userId;
                info.nickname = account.nickname;
                info.rank = account.rank;
                info.ranking = ranked.IndexOf(account) + 1;
                info.league = account.league;
                info.ladder_score = account.ladderScore;
                info.win = account.win;
                info.lose = account.lose;
                info.leader_creature_data_id = account.leaderCreatureDataId;
                if (account.guild != null)
                {
                    info.guild_name = account.guild.name;
                    info.guild_mark = account.guild.mark;
                    info.guild_level = account.guild.level;
                    info.guild_member_count = account.guild.members.Count;
                }
                return info;
            });
        }

        /// <summary>
        /// The players by creature book point (Account.CreatureBookPoint).
        /// </summary>
        [Command(C2S_Command.GET_CREATURE_BOOK_POINT_RANKING)]
        void GetCreatureBookPointRanking(Session session, Request request, Response response)
        {
            List<Account> ranked = Ranked(account => true, (a, b) => b.CreatureBookPoint().CompareTo(a.CreatureBookPoint()));
            response.my_ranking = ranked.IndexOf(session.account) + 1;
            response.creature_book_point = session.account.CreatureBookPoint();
            response.creature_book_point_rank_list = ranked.ConvertAll(account =>
            {
                var info = new Response.CreatureBookPointRankInfo();
                info.rank = ranked.IndexOf(account) + 1;
                info.user_id = account.userId;
                info.user_rank = account.rank;
                info.nickname = account.nickname;
                info.leader_creature_data_id = account.leaderCreatureDataId;
                info.creature_book_point = account.CreatureBookPoint();
                if (account.guild != null)
                {
                    info.guild_name = account.guild.name;
                    info.guild_mark = account.guild.mark;
                }
                return info;
            });
        }
    }
}
