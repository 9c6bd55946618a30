// Stand-in for the game's servers: a player's goods besides gold, gems and action points, paying with them, and the totals the replies carry.
using System;
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// No table sets the sweep tickets or battle points a new player holds; ten of each let
        /// every sweep and raid be tried.
        /// </summary>
        public const int StartingSweepTicket = 10;
        public const int StartingBattlePoint = 10;

        /// <summary>
        /// Shared by the accounts: Commands.Handle runs one command at a time.
        /// </summary>
        public static readonly System.Random random = new System.Random();

        /// <summary>
        /// No table gives the time a point takes to come back: the client counts 5 minutes an
        /// action or battle point (StorageUser.chargeApTime).
        /// </summary>
        public const int PointRegainMinutes = 5;

        public int crystal;
        public int token;
        public int adventPoint;
        public int sweepTicket = StartingSweepTicket;
        public int battlePoint = StartingBattlePoint;
        public int creaturePoint;
        /// <summary>
        /// Since when the next action and battle point are counted; at the rank's maximum or above
        /// no point comes back and the count starts again with each command.
        /// </summary>
        public DateTime apRegainTime = DateTime.UtcNow;
        public DateTime bpRegainTime = DateTime.UtcNow;

        /// <summary>
        /// Goods with no field of their own, by their ItemType: guild points (Gp), raid points (RP),
        /// special-roulette points. Guild gold is the guild's (Guild.gold).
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
                case ItemType.DC: return crystal;
                case ItemType.Token: return token;
                case ItemType.AD: return adventPoint;
                case ItemType.SweepTicket: return sweepTicket;
                case ItemType.GuildGold: return guild == null ? 0 : (int)guild.gold;
                default:
                    int amount;
                    return _goods.TryGetValue(type, out amount) ? amount : 0;
            }
        }

        /// <summary>
        /// Adds (or, negative, takes) goods; guild gold goes to the player's guild, none without.
        /// </summary>
        public void AddGoods(ItemType type, int amount)
        {
            switch (type)
            {
                case ItemType.Gold: gold += amount; break;
                case ItemType.Gem: gem += amount; break;
                case ItemType.Ap: actionPoint += amount; break;
                case ItemType.Bp: battlePoint += amount; break;
                case ItemType.Cp: creaturePoint += amount; break;
                case ItemType.DC: crystal += amount; break;
                case ItemType.Token: token += amount; break;
                case ItemType.AD: adventPoint += amount; break;
                case ItemType.SweepTicket: sweepTicket += amount; break;
                case ItemType.GuildGold: if (guild != null) guild.gold += amount; break;
                default: _goods[type] = Goods(type) + amount; break;
            }
        }

        /// <summary>
        /// Takes amount of the goods kind costType when the player holds it, else the kind's
        /// insufficient code. Real money (Cash) is refused: billing is a stand-in. Nothing to pay
        /// always succeeds.
        /// </summary>
        public ErrorCode Pay(ItemType costType, int amount)
        {
            if (amount <= 0)
                return ErrorCode.kOk;
            if (costType == ItemType.Cash)
                return ErrorCode.kPurchaseFailed;
            if (Goods(costType) < amount)
                return InsufficientCode(costType);
            AddGoods(costType, -amount);
            if (costType == ItemType.Gem)
                CountGemsPaid(amount);
            return ErrorCode.kOk;
        }

        static ErrorCode InsufficientCode(ItemType costType)
        {
            switch (costType)
            {
                case ItemType.Gem: return ErrorCode.kInsufficientGem;
                case ItemType.Gold: return ErrorCode.kInsufficientGold;
                case ItemType.Ap: return ErrorCode.kInsufficientActionPoint;
                case ItemType.Bp: return ErrorCode.kInsufficientBattlePoint;
                case ItemType.Cp: return ErrorCode.kInsufficientCreaturePoint;
                case ItemType.Gp: return ErrorCode.kInsufficientGP;
                case ItemType.RP: return ErrorCode.kInsufficientRaidPoint;
                case ItemType.Token: return ErrorCode.kInsufficientToken;
                case ItemType.DC: return ErrorCode.kInsufficientCrystal;
                case ItemType.AD: return ErrorCode.kInsufficientAdventPoint;
                case ItemType.SweepTicket: return ErrorCode.kInsufficientSweepTicket;
                default: return ErrorCode.kInsufficientCount;
            }
        }

        /// <summary>
        /// Gives back a point for each PointRegainMinutes since the count started, up to the rank's
        /// maxAp and maxBp (104_UserRank).
        /// </summary>
        public void RegainPoints()
        {
            TableRow row = TableFile.Get("104_UserRank").Find(rank);
            if (row == null)
                return;
            Regain(ref actionPoint, row.Int("maxAp"), ref apRegainTime);
            Regain(ref battlePoint, row.Int("maxBp"), ref bpRegainTime);
        }

        static void Regain(ref int point, int max, ref DateTime since)
        {
            DateTime now = DateTime.UtcNow;
            int regained = (int)((now - since).TotalMinutes / PointRegainMinutes);
            if (point < max)
                point = Math.Min(max, point + regained);
            since = point >= max ? now : since.AddMinutes(regained * PointRegainMinutes);
        }

        /// <summary>
        /// Seconds until the next point comes back (my info's action_point_time and
        /// battle_point_time); 0 at the rank's maximum (maxColumn of 104_UserRank).
        /// </summary>
        public long NextPointSeconds(int point, string maxColumn, DateTime since)
        {
            TableRow row = TableFile.Get("104_UserRank").Find(rank);
            if (row == null || point >= row.Int(maxColumn))
                return 0;
            return Math.Max(1, (long)Math.Ceiling((since.AddMinutes(PointRegainMinutes) - DateTime.UtcNow).TotalSeconds));
        }

        /// <summary>
        /// The goods totals that replies carry after a change.
        /// </summary>
        public void SetGoods(Response response)
        {
            response.server_gold = gold;
            response.server_gem = gem;
            response.server_ap = actionPoint;
            response.server_bp = battlePoint;
            response.server_cp = creaturePoint;
            response.server_token = token;
            response.server_crystal = crystal;
            response.server_advent_point = adventPoint;
            response.server_sweep_ticket = sweepTicket;
            response.server_guild_point = Goods(ItemType.Gp);
            response.server_raid_point = Goods(ItemType.RP);
            response.server_guild_gold = Goods(ItemType.GuildGold);
            response.server_special_roulette_point = Goods(ItemType.SpecialRoulettePoint);
        }
    }
}
