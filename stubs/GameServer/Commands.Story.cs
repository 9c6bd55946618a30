// Stand-in for the game's servers: story and battle commands (enter, clear, abandon and sweep a dungeon, star rewards, event dungeons, helpers).
using System;
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Commands
    {
        /// <summary>
        /// The most sweeps at once (the comment of ErrorCode.kOverSweepCount).
        /// </summary>
        const int MaxSweepCount = 10;

        /// <summary>
        /// The stand-in's timed events (event dungeons, limited mix recipes, the special roulette,
        /// the Lucky Ruby festival) run in weekly rounds from Monday 00:00 UTC.
        /// </summary>
        static DateTime WeekStart()
        {
            DateTime today = DateTime.UtcNow.Date;
            return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// This week's start and end in Unix seconds and the seconds left.
        /// </summary>
        static void ThisWeek(out long start, out long end, out long remain)
        {
            var monday = new DateTimeOffset(WeekStart(), TimeSpan.Zero);
            start = monday.ToUnixTimeSeconds();
            end = monday.AddDays(7).ToUnixTimeSeconds();
            remain = end - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// The regions of a region type (202_Region "type") as event dungeons of this week.
        /// </summary>
        static List<Response.EventDungeon> EventDungeons(RegionType type)
        {
            var dungeons = new List<Response.EventDungeon>();
            foreach (TableRow region in TableFile.Get("202_Region").rows)
            {
                if (region.Int("type") != (int)type)
                    continue;
                var dungeon = new Response.EventDungeon();
                dungeon.region_data_id = region.no;
                long start, end, remain;
                ThisWeek(out start, out end, out remain);
                dungeon.start_time = start;
                dungeon.end_time = end;
                dungeon.remain_time = remain;
                dungeons.Add(dungeon);
            }
            return dungeons;
        }

        [Command(C2S_Command.GET_EVENT_DUNGEON_LIST)]
        void GetEventDungeonList(Session session, Request request, Response response)
        {
            response.event_dungeon_list = EventDungeons((RegionType)request.event_dungeon_type);
        }

        /// <summary>
        /// Enters dungeon_info.dungeon_id of region_id: an open dungeon, its reqAp, a free creature
        /// slot, a helper friend off cooldown (a table helper, friend_user_id 0, costs gold by rank)
        /// and the bought buffs (user_buff_list, shop products of the dungeon's dungeonBuffList).
        /// Draws the run's areas and drops, kept with the buffs until the clear.
        /// </summary>
        [Command(C2S_Command.ENTER_DUNGEON)]
        void EnterDungeon(Session session, Request request, Response response)
        {
            Account account = session.account;
            Request.Dungeon info = request.dungeon_info;
            TableRow dungeon = info == null ? null : Account.DungeonRow(info.dungeon_id);
            if (dungeon == null || !Account.IsInRegion(info.dungeon_id, info.region_id) || !account.IsDungeonOpen(info.dungeon_id, (RegionType)Account.RegionRow(info.region_id).Int("type")))
            {
                response.error_code = (int)ErrorCode.kInvalidDungeonID;
                return;
            }
            if (account.actionPoint < dungeon.Int("reqAp"))
            {
                response.error_code = (int)ErrorCode.kInsufficientActionPoint;
                return;
            }
            if (account.creatureInventorySize < account.creatures.Count)
            {
                response.error_code = (int)ErrorCode.kInsufficientInventory;
                return;
            }

            Account friend = null;
            var costs = new List<KeyValuePair<ItemType, int>>();
            if (0 < info.friend_user_id && (!account.friendIds.Contains(info.friend_user_id) || !_accountsByUserId.TryGetValue(info.friend_user_id, out friend)))
            {
                response.error_code = (int)ErrorCode.kNoFriend;
                return;
            }
            if (friend != null && account.HelperRentSeconds(friend.userId) < Account.InitData("friendAccompanyCooldown"))
            {
                response.error_code = (int)ErrorCode.kCooldown;
                return;
            }
            if (info.friend_user_id == 0)
                costs.Add(new KeyValuePair<ItemType, int>(ItemType.Gold, (int)(Account.InitCost("dummyFriendJoinGold") * (account.rank * 0.1))));
            foreach (int buff in request.user_buff_list)
            {
                TableRow product = TableFile.Get("521_Shop").Find(buff);
                if (product == null || !dungeon.Ints("dungeonBuffList").Contains(buff))
                {
                    response.error_code = (int)ErrorCode.kInvalidShopItemID;
                    return;
                }
                costs.Add(new KeyValuePair<ItemType, int>((ItemType)product.Int("buyCostType"), product.Int("buyCostAmount")));
            }
            ErrorCode error = PayAll(account, costs);
            if (error != ErrorCode.kOk)
            {
                response.error_code = (int)error;
                return;
            }

            account.actionPoint -= dungeon.Int("reqAp");
            if (friend != null)
                account.helperHireTimes[friend.userId] = DateTime.UtcNow;
            var playing = new Account.PlayingDungeon();
            playing.dungeonNo = info.dungeon_id;
            playing.regionNo = info.region_id;
            playing.areas = Account.ComposeAreas(info.dungeon_id);
            playing.droppedCreatures = Account.DrawDrops(playing.areas);
            playing.buffs = new List<int>(request.user_buff_list);
            account.playingDungeon = playing;

            response.dungeon_info = new Response.DungeonInfo();
            response.dungeon_info.area_data_ids = playing.areas;
            response.dungeon_info.dropped_creature = playing.droppedCreatures;
            response.dungeon_info.dropped_item = playing.droppedItems;
            if (friend != null && friend.Leader() != null)
            {
                response.dungeon_info.friend_leader_creature = friend.Leader();
                response.dungeon_info.friend_leader_creature_item = friend.WornItems(friend.Leader());
            }
            account.SetGoods(response);
        }

        /// <summary>
        /// Pays every cost, or none: on a shortfall what was taken is given back.
        /// </summary>
        static ErrorCode PayAll(Account account, List<KeyValuePair<ItemType, int>> costs)
        {
            for (int i = 0; i < costs.Count; i++)
            {
                ErrorCode error = account.Pay(costs[i].Key, costs[i].Value);
                if (error == ErrorCode.kOk)
                    continue;
                for (int paid = 0; paid < i; paid++)
                    account.AddGoods(costs[paid].Key, costs[paid].Value);
                return error;
            }
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Clears the dungeon entered: stars from dead_creature_count (none dead 3, one 2, more 1),
        /// the gold of that grade raised by the ratio of a bought gold buff (its skill), rank exp, exp for the creatures of read_data, the mode's goods,
        /// the drops, the story progress and the stars kept; the clear counts for the daily quests,
        /// the achievements and, in an advent (event) dungeon, the event quests.
        /// </summary>
        [Command(C2S_Command.CLEAR_DUNGEON)]
        void ClearDungeon(Session session, Request request, Response response)
        {
            Account account = session.account;
            Account.PlayingDungeon playing = account.playingDungeon;
            if (playing == null || request.dungeon_info == null || request.dungeon_info.dungeon_id != playing.dungeonNo)
            {
                response.error_code = (int)ErrorCode.kCannotClearDungeon;
                return;
            }
            account.playingDungeon = null;

            TableRow dungeon = Account.DungeonRow(playing.dungeonNo);
            int stars = Math.Max(1, 3 - request.dungeon_info.dead_creature_count);
            response.dungeon_gain_gold = dungeon.Int(stars == 3 ? "goldGradeGold" : stars == 2 ? "silverGradeGold" : "bronzeGradeGold");
            foreach (int buff in playing.buffs)
            {
                TableRow skill = TableFile.Get("111_CreatureSkill").Find(TableFile.Get("521_Shop").Find(buff).Int("itemIndex"));
                if (skill.Int("secondaryType") == (int)SkillSecondaryType.Gold)
                    response.dungeon_gain_gold += (int)(response.dungeon_gain_gold * skill.Double("ratio"));
            }
            response.dungeon_gain_user_exp = dungeon.Int("reqAp") * Account.UserExpPerActionPoint;
            response.dungeon_gain_creature_exp = dungeon.Int("dungeonLevel") * Account.CreatureExpPerDungeonLevel;
            account.gold += response.dungeon_gain_gold;
            account.GainUserExp(response.dungeon_gain_user_exp);
            foreach (Request.ReadData readData in request.read_data)
            {
                Creature creature = account.FindCreature(readData.creature_id);
                if (creature == null || response.levelup_creature_info.Contains(creature))
                    continue;
                Account.GainCreatureExp(creature, response.dungeon_gain_creature_exp);
                response.levelup_creature_info.Add(creature);
            }
            RegionType type = (RegionType)Account.RegionRow(playing.regionNo).Int("type");
            GiveModeGoods(account, type, dungeon.Int("reqAp"));
            response.rewards = GiveDrops(account, playing.droppedCreatures, playing.droppedItems);

            if (Account.IsStoryMode(type) && account.Progress(type) < playing.dungeonNo)
                account.storyProgress[type] = playing.dungeonNo;
            int keptStars;
            account.dungeonStars.TryGetValue(playing.dungeonNo, out keptStars);
            account.dungeonStars[playing.dungeonNo] = Math.Max(keptStars, stars);
            account.dailyQuests.Add(Account.DailyDungeonClearFunction, 1);
            account.achievements.Add(Account.AchieveDungeonClearFunction, 1);
            if (type == RegionType.Advent)
                account.eventQuests.Add(Account.EventDungeonClearFunction, 1);
            account.SetGoods(response);
        }

        /// <summary>
        /// Hard mode gives tokens, hell mode crystals and advent dungeons advent points, by the
        /// action points spent.
        /// </summary>
        static void GiveModeGoods(Account account, RegionType type, int actionPoints)
        {
            ItemType goods = type == RegionType.Hard ? ItemType.Token : type == RegionType.Hell ? ItemType.DC : type == RegionType.Advent ? ItemType.AD : ItemType.None;
            if (goods != ItemType.None)
                account.GiveReward((int)goods, 0, actionPoints * Account.ModeGoodsPerActionPoint);
        }

        static List<Response.Reward> GiveDrops(Account account, List<int> creatureDataIds, List<int> itemDataIds)
        {
            var rewards = new List<Response.Reward>();
            foreach (int creatureDataId in creatureDataIds)
                rewards.AddRange(account.GiveReward((int)ItemType.Creature, creatureDataId, 1));
            foreach (int itemDataId in itemDataIds)
                rewards.AddRange(account.GiveReward((int)ItemType.CreatureItem, itemDataId, 1));
            return rewards;
        }

        /// <summary>
        /// Leaving a dungeon run ends it; nothing is gained.
        /// </summary>
        [Command(C2S_Command.ABANDON_DUNGEON)]
        void AbandonDungeon(Session session, Request request, Response response)
        {
            session.account.playingDungeon = null;
        }

        /// <summary>
        /// Sweeps a dungeon cleared with three stars sweep_count times, as many as the VIP grade
        /// allows (vipSweepTicketConsumeMaxCount): a sweep ticket and the reqAp each, for the gold grade's gold, rank exp, the mode's goods and the drops of a run.
        /// </summary>
        [Command(C2S_Command.SWEEP_DUNGEON)]
        void SweepDungeon(Session session, Request request, Response response)
        {
            Account account = session.account;
            Request.SweepDungeon sweep = request.sweep_dungeon_info;
            TableRow dungeon = sweep == null ? null : Account.DungeonRow(sweep.dungeon_id);
            int stars;
            if (dungeon == null || !Account.IsInRegion(sweep.dungeon_id, sweep.region_id) || !account.dungeonStars.TryGetValue(sweep.dungeon_id, out stars) || stars < 3)
                response.error_code = (int)ErrorCode.kInvalidSweepDungeon;
            else if (sweep.sweep_count < 1 || MaxSweepCount < sweep.sweep_count)
                response.error_code = (int)ErrorCode.kOverSweepCount;
            else if (TableFile.Get("105_VipBenefit").Find(account.VipGrade()).Int("vipSweepTicketConsumeMaxCount") < sweep.sweep_count)
                response.error_code = (int)ErrorCode.kLowVipLevel;
            else if (account.sweepTicket < sweep.sweep_count)
                response.error_code = (int)ErrorCode.kInsufficientSweepTicket;
            else if (account.actionPoint < dungeon.Int("reqAp") * sweep.sweep_count)
                response.error_code = (int)ErrorCode.kInsufficientActionPoint;
            else if (account.creatureInventorySize < account.creatures.Count)
                response.error_code = (int)ErrorCode.kInsufficientInventory;
            if (response.error_code != 0)
                return;

            account.sweepTicket -= sweep.sweep_count;
            account.actionPoint -= dungeon.Int("reqAp") * sweep.sweep_count;
            response.sweep_dungeon_result = new Response.SweepDungeonResult();
            RegionType type = (RegionType)Account.RegionRow(sweep.region_id).Int("type");
            for (int i = 0; i < sweep.sweep_count; i++)
            {
                response.sweep_dungeon_result.gain_gold += dungeon.Int("goldGradeGold");
                response.dungeon_gain_user_exp += dungeon.Int("reqAp") * Account.UserExpPerActionPoint;
                GiveModeGoods(account, type, dungeon.Int("reqAp"));
                response.rewards.AddRange(GiveDrops(account, Account.DrawDrops(Account.ComposeAreas(sweep.dungeon_id)), new List<int>()));
            }
            account.gold += response.sweep_dungeon_result.gain_gold;
            account.GainUserExp(response.dungeon_gain_user_exp);
            account.SetGoods(response);
        }

        /// <summary>
        /// Claims the next reward of star function star_func once its world has the stars
        /// (functionValue); the function then moves on to its linkedRewardNo.
        /// </summary>
        [Command(C2S_Command.RECEIVE_STAR_REWARD)]
        void ReceiveStarReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow world = Account.StarWorld(request.star_func);
            TableRow reward = TableFile.Get("195_StarReward").Find(account.StarRewardTier(request.star_func));
            if (world == null)
                response.error_code = (int)ErrorCode.kInvalidStarFunc;
            else if (reward == null)
                response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else if (account.WorldStars(world) < reward.Int("functionValue"))
                response.error_code = (int)ErrorCode.kNotAchieve;
            else
            {
                account.starRewardTiers[request.star_func] = reward.Int("linkedRewardNo");
                response.rewards = account.GiveReward(reward.Int("rewardType"), reward.Int("rewardNo"), reward.Int("rewardAmount"));
                account.SetGoods(response);
            }
        }

        /// <summary>
        /// Continuing a lost battle needs a dungeon being played.
        /// </summary>
        [ShopProduct(ItemType.ContinuePlay)]
        ErrorCode ContinuePlay(Session session, Request request, Response response, TableRow product)
        {
            return session.account.playingDungeon == null ? ErrorCode.kCannotContinuePlay : ErrorCode.kOk;
        }

        /// <summary>
        /// Makes the friend buy_item_info.user_id free to hire again.
        /// </summary>
        [ShopProduct(ItemType.ResetFriendAccompany)]
        ErrorCode ResetFriendAccompany(Session session, Request request, Response response, TableRow product)
        {
            if (!session.account.friendIds.Contains(request.buy_item_info.user_id))
                return ErrorCode.kNoFriend;
            session.account.helperHireTimes.Remove(request.buy_item_info.user_id);
            return ErrorCode.kOk;
        }
    }
}
