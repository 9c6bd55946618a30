// Stand-in for the game's servers: a player's rank experience and the rewards of every kind.
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// Gives amount of the reward kind type (an ItemType): a creature of data id no, an item of
        /// data id no, a draw of a creature or of an item (the gacha tickets; an item draw from the
        /// 164_ItemGachaRate row no), goods, rank experience or inventory slots. Each creature or
        /// item is one Reward carrying it; goods are one Reward of the amount.
        /// </summary>
        public List<Response.Reward> GiveReward(int type, int no, int amount)
        {
            var rewards = new List<Response.Reward>();
            switch ((ItemType)type)
            {
                case ItemType.Creature:
                case ItemType.GachaTicket:
                    for (int i = 0; i < amount; i++)
                        rewards.Add(NewReward(type, 1, AddCreature((ItemType)type == ItemType.Creature ? no : DrawCreatureDataId()), null));
                    return rewards;
                case ItemType.CreatureItem:
                case ItemType.ItemGachaTicket:
                    for (int i = 0; i < amount; i++)
                        rewards.Add(NewReward(type, 1, null, AddItem((ItemType)type == ItemType.CreatureItem ? no : DrawItemDataId(no))));
                    return rewards;
                case ItemType.User_Exp: GainUserExp(amount); break;
                case ItemType.InventoryExpansion: creatureInventorySize += amount; break;
                case ItemType.WeaponInventoryExpansion:
                case ItemType.ProtectionInventoryExpansion:
                case ItemType.AccessoryInventoryExpansion:
                case ItemType.RuneInventoryExpansion:
                    itemInventorySizes[type - (int)ItemType.WeaponInventoryExpansion] += amount;
                    break;
                default: AddGoods((ItemType)type, amount); break;
            }
            rewards.Add(NewReward(type, amount, null, null));
            return rewards;
        }

        /// <summary>
        /// A reward named by one value, as mail and the roulette name it: the data id of one
        /// creature or item, else the amount.
        /// </summary>
        public List<Response.Reward> GiveRewardOfValue(ItemType type, int value)
        {
            bool isOne = type == ItemType.Creature || type == ItemType.CreatureItem;
            return GiveReward((int)type, isOne ? value : 0, isOne ? 1 : value);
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
        /// A creature of 110_Creature whose gachaClass is set, drawn by getFrequency.
        /// </summary>
        public static int DrawCreatureDataId()
        {
            return Draw(TableFile.Get("110_Creature").rows.FindAll(row => row.Int("gachaClass") > 0), "getFrequency");
        }

        /// <summary>
        /// One of the items of the 164_ItemGachaRate row; with no such row, an item of
        /// 160_CreatureItem whose gachaClass is set, drawn by itemGetFrequency.
        /// </summary>
        public static int DrawItemDataId(int itemGachaRateNo)
        {
            TableRow gacha = TableFile.Get("164_ItemGachaRate").Find(itemGachaRateNo);
            if (gacha != null && 0 < gacha.Ints("getItemNoList").Count)
                return gacha.Ints("getItemNoList")[random.Next(gacha.Ints("getItemNoList").Count)];
            return Draw(TableFile.Get("160_CreatureItem").rows.FindAll(row => row.Int("gachaClass") > 0), "itemGetFrequency");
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
    }
}
