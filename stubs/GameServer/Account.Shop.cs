// Stand-in for the game's servers: a player's goods, shop timers, VIP and roulette state.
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
        /// Goods with no field of their own, by their ItemType: guild points (Gp), raid points (RP),
        /// guild gold (kept with the player until the guild keeps it), special-roulette points.
        /// </summary>
        readonly Dictionary<ItemType, int> _goods = new Dictionary<ItemType, int>();

        public int Goods(ItemType type)
        {
            switch (type)
            {
                case ItemType.Gold: return gold;
                case ItemType.Gem: return gem;
                case ItemType.Ap: return actionPoint;
                case ItemType.Bp: return battlePoint;
                case ItemType.Cp: return creaturePoint;
                case ItemType.User_Exp: return exp;
                case ItemType.DC: return crystal;
                case ItemType.Token: return token;
                case ItemType.AD: return adventPoint;
                case ItemType.SweepTicket: return sweepTicket;
                default:
                    int amount;
                    return _goods.TryGetValue(type, out amount) ? amount : 0;
            }
        }

        public void AddGoods(ItemType type, int amount)
        {
            switch (type)
            {
                case ItemType.Gold: gold += amount; break;
                case ItemType.Gem: gem += amount; break;
                case ItemType.Ap: actionPoint += amount; break;
                case ItemType.Bp: battlePoint += amount; break;
                case ItemType.Cp: creaturePoint += amount; break;
                case ItemType.User_Exp: exp += amount; break;
                case ItemType.DC: crystal += amount; break;
                case ItemType.Token: token += amount; break;
                case ItemType.AD: adventPoint += amount; break;
                case ItemType.SweepTicket: sweepTicket += amount; break;
                default: _goods[type] = Goods(type) + amount; break;
            }
        }

        /// <summary>
        /// Gives one reward as the client's StorageUser.AddReward takes it: a creature or item of
        /// data id value, a creature (item) drawn from the gacha product value for a gacha (item
        /// gacha) ticket, otherwise value goods of that type.
        /// </summary>
        public Response.Reward GiveReward(ItemType type, int value)
        {
            var reward = new Response.Reward();
            reward.type = (int)type;
            reward.value = value;
            switch (type)
            {
                case ItemType.Creature: reward.creature = AddCreature(value); break;
                case ItemType.CreatureItem: reward.item = AddItem(value); break;
                case ItemType.GachaTicket: reward.creature = AddCreature(DrawCreatureDataId()); break;
                case ItemType.ItemGachaTicket: reward.item = AddItem(DrawItemDataId(GameTable.Get("521_Shop").Int(value, "itemIndex"))); break;
                default: AddGoods(type, value); break;
            }
            return reward;
        }

        /// <summary>
        /// A creature of 110_Creature whose gachaClass is set, each alike likely.
        /// </summary>
        public static int DrawCreatureDataId()
        {
            GameTable table = GameTable.Get("110_Creature");
            List<int> drawable = table.nos.FindAll(no => table.Int(no, "gachaClass") > 0);
            return drawable[random.Next(drawable.Count)];
        }

        /// <summary>
        /// One of the items of the 164_ItemGachaRate row; a product naming no row there draws from
        /// every item of 160_CreatureItem whose gachaClass is set.
        /// </summary>
        public static int DrawItemDataId(int itemGachaRateNo)
        {
            GameTable rates = GameTable.Get("164_ItemGachaRate");
            GameTable items = GameTable.Get("160_CreatureItem");
            List<int> drawable = rates.Has(itemGachaRateNo) ? rates.Ints(itemGachaRateNo, "getItemNoList") : items.nos.FindAll(no => items.Int(no, "gachaClass") > 0);
            return drawable[random.Next(drawable.Count)];
        }

        /// <summary>
        /// The highest grade of 105_VipBenefit whose vipRequirePoint the account's points reach.
        /// </summary>
        public int VipGrade()
        {
            GameTable table = GameTable.Get("105_VipBenefit");
            int grade = 0;
            foreach (int no in table.nos)
                if (table.Int(no, "vipRequirePoint") <= vipPoint && grade < no) grade = no;
            return grade;
        }

        /// <summary>
        /// Copies every balance the purchase and reward replies carry.
        /// </summary>
        public void SetBalances(Response response)
        {
            response.server_gold = gold;
            response.server_gem = gem;
            response.server_ap = actionPoint;
            response.server_bp = Goods(ItemType.Bp);
            response.server_cp = Goods(ItemType.Cp);
            response.server_token = Goods(ItemType.Token);
            response.server_crystal = Goods(ItemType.DC);
            response.server_advent_point = Goods(ItemType.AD);
            response.server_sweep_ticket = Goods(ItemType.SweepTicket);
            response.server_guild_point = Goods(ItemType.Gp);
            response.server_raid_point = Goods(ItemType.RP);
            response.server_guild_gold = Goods(ItemType.GuildGold);
            response.server_special_roulette_point = Goods(ItemType.SpecialRoulettePoint);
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
