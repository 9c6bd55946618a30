// Stand-in for the game's servers: item commands (lock, level-up, evolve, sell, equip) and the item draw and paid unequip products.
using System.Collections.Generic;

using creatures;
using Creatures;

namespace GameServer
{
    public partial class Commands
    {
        [Command(C2S_Command.SET_ITEM_LOCK)]
        void SetItemLock(Session session, Request request, Response response)
        {
            Item item = session.account.FindItem(request.item_id);
            if (item == null)
                response.error_code = (int)ErrorCode.kInvalidItemID;
            else
                item.item_lock = request.item_lock;
        }

        /// <summary>
        /// Feeds item_list to item_id for their itemLevelUpCostGold: each gives its itemBasicExp plus
        /// 10% a level above 1 (ItemUpgradeView.CalculateGainExp); a great or super upgrade
        /// multiplies it by 1.5 or 2.
        /// </summary>
        [Command(C2S_Command.UPGRADE_ITEM)]
        void UpgradeItem(Session session, Request request, Response response)
        {
            Account account = session.account;
            Item item = account.FindItem(request.item_id);
            List<Item> feeds = null;
            ErrorCode error = item == null ? ErrorCode.kInvalidItemID
                : Account.ItemRow(item.item_data_id).Int("itemMaxLevel") <= item.level ? ErrorCode.kCannotUpgradeItem
                : account.FindItemFeeds(request.item_list, item.item_id, ErrorCode.kCannotUpgradeItem, out feeds);
            if (error == ErrorCode.kOk && (feeds.Count == 0 || Account.InitData("upgradeItemMaxCount") < feeds.Count))
                error = ErrorCode.kOverMeterial;
            int gold = 0;
            float gain = 0;
            for (int i = 0; error == ErrorCode.kOk && i < feeds.Count; i++)
            {
                TableRow feed = Account.ItemRow(feeds[i].item_data_id);
                gold += feed.Int("itemLevelUpCostGold");
                gain += feed.Int("itemBasicExp") + (feeds[i].level - 1) * 0.1f * feed.Int("itemBasicExp");
            }
            if (error == ErrorCode.kOk)
                error = account.Pay(ItemType.Gold, gold);
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;

            int roll = Account.random.Next(100);
            response.upgrade_type = roll < Account.SuperUpgradePercent ? Response.UpgradeType.SUPER_UPGRADE
                : roll < Account.SuperUpgradePercent + Account.GreatUpgradePercent ? Response.UpgradeType.GREAT_UPGRADE : Response.UpgradeType.NORMAL_UPGRADE;
            float multiplier = response.upgrade_type == Response.UpgradeType.SUPER_UPGRADE ? 2f : response.upgrade_type == Response.UpgradeType.GREAT_UPGRADE ? 1.5f : 1f;
            Account.GainItemExp(item, (int)((int)gain * multiplier));
            account.items.RemoveAll(feeds.Contains);
            response.item = item;
            account.SetGoods(response);
        }

        /// <summary>
        /// Evolves item_id (at its maximum level) into its itemEvolution for itemEvoGold, eating one
        /// creature per itemEvoCreature and one item per itemEvoMaterial, each at its maximum level.
        /// The item keeps its id and option and starts again at level 1.
        /// </summary>
        [Command(C2S_Command.EVOLUTION_ITEM)]
        void EvolutionItem(Session session, Request request, Response response)
        {
            Account account = session.account;
            Item item = account.FindItem(request.item_id);
            TableRow row = item == null ? null : Account.ItemRow(item.item_data_id);
            List<Creature> creatureFeeds = null;
            List<Item> itemFeeds = null;
            ErrorCode error = item == null ? ErrorCode.kInvalidItemID
                : Account.ItemRow(row.Int("itemEvolution")) == null || item.level < row.Int("itemMaxLevel") ? ErrorCode.kCannotEvolveItem
                : item.item_lock ? ErrorCode.kLockedCreatureOrItem
                : account.FindFeeds(request.creature_list, 0, out creatureFeeds);
            if (error == ErrorCode.kOk)
                error = account.FindItemFeeds(request.item_list, item.item_id, ErrorCode.kCannotEvolveItem, out itemFeeds);
            if (error == ErrorCode.kOk && (!IsMaterialSet(creatureFeeds, row.Ints("itemEvoCreature")) || !IsItemMaterialSet(itemFeeds, row.Ints("itemEvoMaterial"))))
                error = ErrorCode.kWrongFeed;
            if (error == ErrorCode.kOk)
                error = account.Pay(ItemType.Gold, row.Int("itemEvoGold"));
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;

            item.item_data_id = row.Int("itemEvolution");
            item.level = 1;
            item.exp = 0;
            account.RemoveCreatures(creatureFeeds);
            account.items.RemoveAll(itemFeeds.Contains);
            response.item = item;
            account.SetGoods(response);
        }

        /// <summary>
        /// True when the feeds are exactly one item at its maximum level per material kind.
        /// </summary>
        static bool IsItemMaterialSet(List<Item> feeds, List<int> materials)
        {
            var left = new List<int>(materials);
            foreach (Item feed in feeds)
                if (feed.level < Account.ItemRow(feed.item_data_id).Int("itemMaxLevel") || !left.Remove(feed.item_data_id))
                    return false;
            return left.Count == 0;
        }

        /// <summary>
        /// Sells item_list (none locked or worn) for each one's itemSellGold plus 5% a level above 1
        /// (TableCreatureItem.GetSellGoldWithLevel).
        /// </summary>
        [Command(C2S_Command.SELL_ITEM)]
        void SellItem(Session session, Request request, Response response)
        {
            Account account = session.account;
            List<Item> sold;
            ErrorCode error = account.FindItemFeeds(request.item_list, 0, ErrorCode.kCannotSellItem, out sold);
            if (error == ErrorCode.kOk && sold.Count == 0)
                error = ErrorCode.kInvalidItemID;
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;
            foreach (Item item in sold)
            {
                float sellGold = Account.ItemRow(item.item_data_id).Int("itemSellGold");
                account.gold += (int)(sellGold + (item.level - 1) * 0.05f * sellGold);
            }
            account.items.RemoveAll(sold.Contains);
            account.SetGoods(response);
        }

        /// <summary>
        /// Puts item_id on creature_id in the slot of its kind, taking it off whoever wore it. The
        /// creature needs the item's checkTrancendenCount transcendences, and a rune slot
        /// runeUnlockTranscendenceCount.
        /// </summary>
        [Command(C2S_Command.EQUIP_ITEM)]
        void EquipItem(Session session, Request request, Response response)
        {
            Account account = session.account;
            Creature creature = account.FindCreature(request.creature_id);
            Item item = account.FindItem(request.item_id);
            CreatureItemType kind = item == null ? CreatureItemType.Dedicated : Account.ItemKind(item);
            ErrorCode error = creature == null ? ErrorCode.kInvalidCreatureID
                : item == null ? ErrorCode.kInvalidItemID
                : kind < CreatureItemType.Weapon || CreatureItemType.Rune < kind ? ErrorCode.kInvalidItemSlotID
                : creature.transcendence_level < Account.ItemRow(item.item_data_id).Int("checkTrancendenCount")
                    || (kind == CreatureItemType.Rune && creature.transcendence_level < Account.InitData("runeUnlockTranscendenceCount")) ? ErrorCode.kCannotEquipItem
                : ErrorCode.kOk;
            response.error_code = (int)error;
            if (error != ErrorCode.kOk)
                return;
            Creature wearer = account.Wearer(item);
            if (wearer != null)
                Account.SetEquippedItemId(wearer, kind, 0);
            Account.SetEquippedItemId(creature, kind, item.item_id);
        }

        /// <summary>
        /// An item draw: itemValue items of Account.DrawItemDataId(itemIndex), each needing a free
        /// slot of its kind.
        /// </summary>
        [ShopProduct(ItemType.ItemGacha)]
        [ShopProduct(ItemType.StreakItemGacha)]
        [ShopProduct(ItemType.ItemGachaTicket)]
        [ShopProduct(ItemType.EventItemGacha)]
        ErrorCode DrawItems(Session session, Request request, Response response, TableRow product)
        {
            Account account = session.account;
            var drawn = new List<int>();
            for (int i = 0; i < product.Int("itemValue"); i++)
                drawn.Add(Account.DrawItemDataId(product.Int("itemIndex")));
            foreach (int itemDataId in drawn)
                if (Account.ItemRow(itemDataId) == null || account.FreeItemSlots((CreatureItemType)Account.ItemRow(itemDataId).Int("itemType"))
                    < drawn.FindAll(id => Account.ItemRow(id).Int("itemType") == Account.ItemRow(itemDataId).Int("itemType")).Count)
                    return ErrorCode.kInsufficientItemInventory;
            foreach (int itemDataId in drawn)
                response.rewards.AddRange(account.GiveReward((int)ItemType.CreatureItem, itemDataId, 1));
            return ErrorCode.kOk;
        }

        /// <summary>
        /// The paid unequip: takes item_id off creature_id, which must wear it.
        /// </summary>
        [ShopProduct(ItemType.UnequipItem)]
        ErrorCode UnequipItem(Session session, Request request, Response response, TableRow product)
        {
            Account account = session.account;
            Creature creature = account.FindCreature(request.creature_id);
            Item item = account.FindItem(request.item_id);
            if (creature == null)
                return ErrorCode.kInvalidCreatureID;
            if (item == null || account.Wearer(item) != creature)
                return ErrorCode.kInvalidItemID;
            Account.SetEquippedItemId(creature, Account.ItemKind(item), 0);
            return ErrorCode.kOk;
        }
    }
}
