// Stand-in for the game's servers: a player's other goods, rank experience and the rewards of every kind.
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// No table sets the sweep tickets a new player holds; ten let every sweep be tried.
        /// </summary>
        public const int StartingSweepTicket = 10;

        /// <summary>
        /// Shared by the accounts: Commands.Handle runs one command at a time.
        /// </summary>
        public static readonly System.Random random = new System.Random();

        public int crystal;
        public int token;
        public int adventPoint;
        public int sweepTicket = StartingSweepTicket;

        /// <summary>
        /// Gives amount of the reward kind type (an ItemType): a creature of data id no, an item of
        /// data id no, a draw of a creature or an item (the gacha tickets), goods, rank experience
        /// or inventory slots. Each creature or item is one Reward carrying it; goods are one
        /// Reward of the amount. Kinds kept elsewhere (Cp, Bp, guild and raid points) are only
        /// reported.
        /// </summary>
        public List<Response.Reward> GiveReward(int type, int no, int amount)
        {
            var rewards = new List<Response.Reward>();
            switch ((ItemType)type)
            {
                case ItemType.Creature:
                case ItemType.GachaTicket:
                    for (int i = 0; i < amount; i++)
                        rewards.Add(NewReward(type, 1, AddCreature((ItemType)type == ItemType.Creature ? no : Draw(TableFile.Get("110_Creature").rows, "getFrequency")), null));
                    return rewards;
                case ItemType.CreatureItem:
                case ItemType.ItemGachaTicket:
                    for (int i = 0; i < amount; i++)
                        rewards.Add(NewReward(type, 1, null, AddItem((ItemType)type == ItemType.CreatureItem ? no : Draw(TableFile.Get("160_CreatureItem").rows, "itemGetFrequency"))));
                    return rewards;
                case ItemType.Gold: gold += amount; break;
                case ItemType.Gem: gem += amount; break;
                case ItemType.Ap: actionPoint += amount; break;
                case ItemType.DC: crystal += amount; break;
                case ItemType.Token: token += amount; break;
                case ItemType.AD: adventPoint += amount; break;
                case ItemType.SweepTicket: sweepTicket += amount; break;
                case ItemType.User_Exp: GainUserExp(amount); break;
                case ItemType.InventoryExpansion: creatureInventorySize += amount; break;
                case ItemType.WeaponInventoryExpansion:
                case ItemType.ProtectionInventoryExpansion:
                case ItemType.AccessoryInventoryExpansion:
                case ItemType.RuneInventoryExpansion:
                    itemInventorySizes[type - (int)ItemType.WeaponInventoryExpansion] += amount;
                    break;
            }
            rewards.Add(NewReward(type, amount, null, null));
            return rewards;
        }

        static Response.Reward NewReward(int type, int value, Creature creature, Item item)
        {
            var reward = new Response.Reward();
            reward.type = type;
            reward.value = value;
            reward.creature = creature;
            reward.item = item;
            return reward;
        }

        /// <summary>
        /// The no of one of the rows drawn at random, each weighted by its frequency column; 0 when
        /// no row has a frequency.
        /// </summary>
        public static int Draw(List<TableRow> rows, string frequencyColumn)
        {
            int total = 0;
            foreach (TableRow row in rows)
                total += System.Math.Max(0, row.Int(frequencyColumn));
            if (total == 0)
                return 0;
            int pick = random.Next(total);
            foreach (TableRow row in rows)
            {
                pick -= System.Math.Max(0, row.Int(frequencyColumn));
                if (pick < 0)
                    return row.no;
            }
            return 0;
        }

        /// <summary>
        /// Rank experience: each rank's nextExp (104_UserRank) raises the rank; 0 marks the last one.
        /// </summary>
        public void GainUserExp(int gained)
        {
            exp += gained;
            for (TableRow row = TableFile.Get("104_UserRank").Find(rank); row != null && 0 < row.Int("nextExp") && row.Int("nextExp") <= exp; row = TableFile.Get("104_UserRank").Find(rank))
            {
                exp -= row.Int("nextExp");
                rank++;
            }
        }

        /// <summary>
        /// Takes amount of the goods kind costType (Gold, Gem or DC) when the player holds it; any
        /// other kind cannot be paid here. Nothing to pay always succeeds.
        /// </summary>
        public ErrorCode Pay(ItemType costType, int amount)
        {
            if (amount <= 0)
                return ErrorCode.kOk;
            switch (costType)
            {
                case ItemType.Gold:
                    if (gold < amount) return ErrorCode.kInsufficientGold;
                    gold -= amount;
                    return ErrorCode.kOk;
                case ItemType.Gem:
                    if (gem < amount) return ErrorCode.kInsufficientGem;
                    gem -= amount;
                    return ErrorCode.kOk;
                case ItemType.DC:
                    if (crystal < amount) return ErrorCode.kInsufficientCrystal;
                    crystal -= amount;
                    return ErrorCode.kOk;
            }
            return ErrorCode.kCannotBought;
        }
    }
}
