// Stand-in for the game's servers: a player's creature items (equipment) and what wears them.
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// No table sets the item slots a new player has, per kind.
        /// </summary>
        public const int StartingItemInventorySize = 30;

        /// <summary>
        /// The slots of the weapon, protection, accessory and rune inventories.
        /// </summary>
        public readonly int[] itemInventorySizes = { StartingItemInventorySize, StartingItemInventorySize, StartingItemInventorySize, StartingItemInventorySize };

        int _nextItemId = 1;

        public static TableRow ItemRow(int itemDataId)
        {
            return TableFile.Get("160_CreatureItem").Find(itemDataId);
        }

        /// <summary>
        /// A new item at level 1 with one option drawn from its randomItemAbility row (163).
        /// </summary>
        public Item AddItem(int itemDataId)
        {
            var item = new Item();
            item.item_id = _nextItemId++;
            item.item_data_id = itemDataId;
            item.level = 1;
            TableRow options = TableFile.Get("163_ItemAbilityRate").Find(ItemRow(itemDataId).Int("randomItemAbility"));
            if (options != null && 0 < options.Ints("creatureItemOptionList").Count)
                item.option_data_id = options.Ints("creatureItemOptionList")[random.Next(options.Ints("creatureItemOptionList").Count)];
            items.Add(item);
            return item;
        }

        public Item FindItem(int itemId)
        {
            return items.Find(item => item.item_id == itemId);
        }

        public static CreatureItemType ItemKind(Item item)
        {
            return (CreatureItemType)ItemRow(item.item_data_id).Int("itemType");
        }

        /// <summary>
        /// The creature wearing the item, or null.
        /// </summary>
        public Creature Wearer(Item item)
        {
            return creatures.Find(creature => EquippedItemId(creature, ItemKind(item)) == item.item_id);
        }

        public static int EquippedItemId(Creature creature, CreatureItemType kind)
        {
            switch (kind)
            {
                case CreatureItemType.Weapon: return creature.equip_item_id_weapon;
                case CreatureItemType.Protection: return creature.equip_item_id_protection;
                case CreatureItemType.Accessory: return creature.equip_item_id_accessory;
                case CreatureItemType.Rune: return creature.equip_item_id_rune;
            }
            return 0;
        }

        public static void SetEquippedItemId(Creature creature, CreatureItemType kind, int itemId)
        {
            switch (kind)
            {
                case CreatureItemType.Weapon: creature.equip_item_id_weapon = itemId; break;
                case CreatureItemType.Protection: creature.equip_item_id_protection = itemId; break;
                case CreatureItemType.Accessory: creature.equip_item_id_accessory = itemId; break;
                case CreatureItemType.Rune: creature.equip_item_id_rune = itemId; break;
            }
        }

        /// <summary>
        /// The items of ids, when each is held, differs from exceptId, is not locked and is worn by
        /// nobody (else wornError); otherwise the error the client shows.
        /// </summary>
        public ErrorCode FindItemFeeds(List<int> ids, int exceptId, ErrorCode wornError, out List<Item> feeds)
        {
            feeds = new List<Item>();
            foreach (int id in ids)
            {
                Item feed = FindItem(id);
                if (feed == null || id == exceptId || feeds.Contains(feed))
                    return ErrorCode.kInvalidItemID;
                if (feed.item_lock)
                    return ErrorCode.kLockedCreatureOrItem;
                if (Wearer(feed) != null)
                    return wornError;
                feeds.Add(feed);
            }
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Spends exp level by level along the item's exp table (161_CreatureItemExp, column
        /// "levelN" for level N); at the maximum level the exp left is dropped.
        /// </summary>
        public static void GainItemExp(Item item, int gained)
        {
            TableRow row = ItemRow(item.item_data_id);
            TableRow expTable = TableFile.Get("161_CreatureItemExp").Find(row.Int("creatureItemExpTable"));
            item.exp += gained;
            while (item.level < row.Int("itemMaxLevel") && 0 < expTable.Int("level" + item.level) && expTable.Int("level" + item.level) <= item.exp)
            {
                item.exp -= expTable.Int("level" + item.level);
                item.level++;
            }
            if (row.Int("itemMaxLevel") <= item.level)
                item.exp = 0;
        }

        /// <summary>
        /// The items a creature wears, for a helper creature lent in battle.
        /// </summary>
        public List<Item> WornItems(Creature creature)
        {
            return items.FindAll(item => EquippedItemId(creature, ItemKind(item)) == item.item_id);
        }

        /// <summary>
        /// The slots left in the item inventory of the kind (none for dedicated items).
        /// </summary>
        public int FreeItemSlots(CreatureItemType kind)
        {
            return kind < CreatureItemType.Weapon ? 0 : itemInventorySizes[(int)kind - 1] - items.FindAll(item => ItemKind(item) == kind).Count;
        }
    }
}
