// Stand-in for the game's servers: the shop, gacha, roulette, Lucky Ruby, VIP, package, purchase-event and billing commands.
using System;
using System.Collections.Generic;

using Creatures;
using creatures;

namespace GameServer
{
    public partial class Commands
    {
        /// <summary>
        /// The Lucky Ruby wins of every player, newest last; chat_id orders them.
        /// </summary>
        readonly List<Response.ChatMessage> _luckyRubyLog = new List<Response.ChatMessage>();
        const int LuckyRubyLogLength = 20;

        static TableFile ShopTable
        {
            get { return TableFile.Get("521_Shop"); }
        }

        /// <summary>
        /// Products of a shop event group beyond the client's own 522_ShopMain lists, with the
        /// shop_type the client sorts them by.
        /// </summary>
        static void AddShopItems(Response response, ProductType group, int shopType)
        {
            foreach (TableRow product in ShopTable.rows)
            {
                if (product.Int("shopEventGroup") != (int)group) continue;
                var item = new Response.ShopItem();
                item.shop_data_id = product.no;
                item.shop_type = shopType;
                item.price = product.Int("buyCostAmount");
                response.shop_items.Add(item);
            }
        }

        /// <summary>
        /// What GET_MY_INFO and GET_NEW_MARK_LIST carry of the shop, VIP, mail and friends.
        /// </summary>
        static void SetShopInfo(Account account, Response.MyInfo info)
        {
            info.vip_grade = account.VipGrade();
            info.vip_point = account.vipPoint;
            info.daily_roulette = account.lastDailyRoulette.Date != DateTime.UtcNow.Date;
            // The monthly ruby box sells for real money only, which the store stand-ins leave
            // unpaid: no account holds one (-1).
            info.monthly_item_remain_days = -1;
        }

        static void SetShopMarks(Account account, Response response)
        {
            account.SetFreeGachaTimes(response);
            response.new_mark_info.mail_count = account.KeptMails().Count;
            response.new_mark_info.has_response_friend = account.requesterIds.Count > 0;
            response.new_mark_info.enable_lucky_ruby_event = true;
            var vipCreatures = new Response();
            GetReceivedVipCreature(account, vipCreatures);
            response.new_mark_info.has_receive_vip_creature = vipCreatures.vip_creature_receive.Contains(1);
        }

        [Command(C2S_Command.GET_SHOP_ITEMS)]
        void GetShopItems(Session session, Request request, Response response)
        {
            AddShopItems(response, ProductType.Event, 0);
        }

        [Command(C2S_Command.GET_HARD_MODE_SHOP)]
        void GetHardModeShop(Session session, Request request, Response response)
        {
            AddShopItems(response, ProductType.Hard, 0);
            AddShopItems(response, ProductType.Hell, 1);
        }

        [Command(C2S_Command.GET_ADVENT_SHOP)]
        void GetAdventShop(Session session, Request request, Response response)
        {
            AddShopItems(response, ProductType.Advent, 0);
        }

        [Command(C2S_Command.GET_GUILD_SHOP)]
        void GetGuildShop(Session session, Request request, Response response)
        {
            AddShopItems(response, ProductType.Raid, 2);
        }

        /// <summary>
        /// The event gacha products, and the free-draw timers.
        /// </summary>
        [Command(C2S_Command.GET_GACHA_LIST)]
        void GetGachaList(Session session, Request request, Response response)
        {
            AddShopItems(response, ProductType.Event, 0);
            response.shop_items.RemoveAll(item => ShopTable.Find(item.shop_data_id).Int("item") != (int)ItemType.EventGacha && ShopTable.Find(item.shop_data_id).Int("item") != (int)ItemType.EventItemGacha);
            session.account.SetFreeGachaTimes(response);
        }

        static List<int> VipShopProducts()
        {
            return TableFile.Get("522_ShopMain").Find((int)ShopCategory.Vip).Ints("productNoList");
        }

        /// <summary>
        /// The VIP row of 522_ShopMain; each product sells once until a VIP refresh.
        /// </summary>
        [Command(C2S_Command.GET_VIP_SHOP_ITEMS)]
        void GetVipShopItems(Session session, Request request, Response response)
        {
            foreach (int no in VipShopProducts())
            {
                var item = new Response.ShopItem();
                item.shop_data_id = no;
                item.price = ShopTable.Find(no).Int("buyCostAmount");
                item.sold_out = session.account.soldVipProducts.Contains(no);
                response.shop_items.Add(item);
            }
        }

        static bool FreeDrawReady(Account account, int no)
        {
            if (no == Account.InitData("freeGemCreatureGachaIndex")) return account.freeGemGachaTime <= DateTime.UtcNow;
            if (no == Account.InitData("freeGemItemGachaIndex")) return account.freeGemItemGachaTime <= DateTime.UtcNow;
            if (no == Account.InitData("freeCpGachaIndex")) return account.freeCpGachaTime <= DateTime.UtcNow;
            return false;
        }

        static void StartFreeDrawTimer(Account account, int no)
        {
            DateTime next = DateTime.UtcNow + Account.FreeGachaCooldown;
            if (no == Account.InitData("freeGemCreatureGachaIndex")) account.freeGemGachaTime = next;
            else if (no == Account.InitData("freeGemItemGachaIndex")) account.freeGemItemGachaTime = next;
            else account.freeCpGachaTime = next;
        }

        /// <summary>
        /// Creature draws: itemValue creatures of Account.DrawCreatureDataId. What the client's
        /// reply handlers expect: a CP or event draw types its rewards Cp, the others Creature.
        /// </summary>
        [ShopProduct(ItemType.Gacha)]
        [ShopProduct(ItemType.StreakGacha)]
        [ShopProduct(ItemType.GachaTicket)]
        [ShopProduct(ItemType.CpGacha)]
        [ShopProduct(ItemType.EventGacha)]
        ErrorCode DrawCreatures(Session session, Request request, Response response, TableRow product)
        {
            var item = (ItemType)product.Int("item");
            for (int i = 0; i < product.Int("itemValue"); i++)
            {
                Response.Reward reward = session.account.GiveReward((int)ItemType.Creature, Account.DrawCreatureDataId(), 1)[0];
                if (item == ItemType.CpGacha || item == ItemType.EventGacha) reward.type = (int)ItemType.Cp;
                response.rewards.Add(reward);
            }
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Goods, creatures and items sold as they are: itemValue of the kind, a creature or item
        /// of data id itemIndex.
        /// </summary>
        [ShopProduct(ItemType.Ap)]
        [ShopProduct(ItemType.Bp)]
        [ShopProduct(ItemType.Cp)]
        [ShopProduct(ItemType.Gem)]
        [ShopProduct(ItemType.Gold)]
        [ShopProduct(ItemType.Gp)]
        [ShopProduct(ItemType.User_Exp)]
        [ShopProduct(ItemType.SweepTicket)]
        [ShopProduct(ItemType.Token)]
        [ShopProduct(ItemType.DC)]
        [ShopProduct(ItemType.AD)]
        [ShopProduct(ItemType.RP)]
        [ShopProduct(ItemType.GuildGold)]
        [ShopProduct(ItemType.SpecialRoulettePoint)]
        [ShopProduct(ItemType.Creature)]
        [ShopProduct(ItemType.CreatureItem)]
        [ShopProduct(ItemType.InventoryExpansion)]
        [ShopProduct(ItemType.WeaponInventoryExpansion)]
        [ShopProduct(ItemType.ProtectionInventoryExpansion)]
        [ShopProduct(ItemType.AccessoryInventoryExpansion)]
        [ShopProduct(ItemType.RuneInventoryExpansion)]
        ErrorCode GiveGoods(Session session, Request request, Response response, TableRow product)
        {
            response.rewards.AddRange(session.account.GiveReward(product.Int("item"), product.Int("itemIndex"), product.Int("itemValue")));
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Buys an inventory expansion product (the slots of itemValue), as BUY_SHOP_ITEM buys.
        /// </summary>
        [Command(C2S_Command.INVENTORY_EXPANSION)]
        void InventoryExpansion(Session session, Request request, Response response)
        {
            TableRow product = ShopTable.Find(request.buy_item_info == null ? 0 : request.buy_item_info.shop_data_id);
            int kind = product == null ? 0 : product.Int("item");
            if (kind < (int)ItemType.InventoryExpansion || kind > (int)ItemType.RuneInventoryExpansion)
                response.error_code = (int)ErrorCode.kInvalidInventoryExpansionType;
            else
                BuyShopItem(session, request, response);
        }

        /// <summary>
        /// The roulette of the 165_ItemDropRate row itemIndex; its free spin (useRouletteFree of
        /// 102_InitCost) once a day.
        /// </summary>
        [ShopProduct(ItemType.GemRoulette)]
        ErrorCode GemRoulette(Session session, Request request, Response response, TableRow product)
        {
            Account account = session.account;
            if (product.no == Account.InitCost("useRouletteFree"))
            {
                if (account.lastDailyRoulette.Date == DateTime.UtcNow.Date) return ErrorCode.kAlreadyDailyRoulette;
                account.lastDailyRoulette = DateTime.UtcNow;
            }
            SpinRoulette(account, product.Int("itemIndex"), response);
            return ErrorCode.kOk;
        }

        /// <summary>
        /// A spin of the special roulette; the retry product only while a slot granted a free spin.
        /// </summary>
        [ShopProduct(ItemType.GemSpecialRoulette)]
        [ShopProduct(ItemType.RetryRoulette)]
        ErrorCode SpecialRoulette(Session session, Request request, Response response, TableRow product)
        {
            Account account = session.account;
            if ((ItemType)product.Int("item") == ItemType.RetryRoulette && !account.freeSpecialRoulette) return ErrorCode.kNoExistFreeRoulette;
            account.freeSpecialRoulette = false;
            SpinSpecialRoulette(account, response);
            return ErrorCode.kOk;
        }

        [ShopProduct(ItemType.LuckyRubyFestivalItem)]
        ErrorCode LuckyRuby(Session session, Request request, Response response, TableRow product)
        {
            ErrorCode refusal = LuckyRubyRefusal(session.account, product.no);
            if (refusal == ErrorCode.kOk) WinLuckyRuby(session.account, product.no, response);
            return refusal;
        }

        [ShopProduct(ItemType.VipRefresh)]
        ErrorCode VipRefresh(Session session, Request request, Response response, TableRow product)
        {
            session.account.soldVipProducts.Clear();
            return ErrorCode.kOk;
        }

        /// <summary>
        /// A slot of the 165_ItemDropRate row: for a creature or item the amount is its data id.
        /// </summary>
        static void SpinRoulette(Account account, int dropRateNo, Response response)
        {
            TableRow row = TableFile.Get("165_ItemDropRate").Find(dropRateNo);
            List<int> types = row.Ints("getItemTypeList");
            List<int> amounts = row.Ints("getItemAmountList");
            int slot = Account.random.Next(types.Count);
            response.roulette_reward_no = slot;
            response.rewards.AddRange(account.GiveRewardOfValue((ItemType)types[slot], amounts[slot]));
        }

        /// <summary>
        /// The special roulette: the first row of 519_SpecialRouletteReward.
        /// </summary>
        static TableRow SpecialRouletteRow()
        {
            return TableFile.Get("519_SpecialRouletteReward").rows[0];
        }

        /// <summary>
        /// A slot of the special roulette: its reward (rouletteItemNoList, rouletteItemAmountList)
        /// and its points; a retry slot grants one free spin.
        /// </summary>
        static void SpinSpecialRoulette(Account account, Response response)
        {
            TableRow row = SpecialRouletteRow();
            List<int> types = row.Ints("rouletteItemTypeList");
            int slot = Account.random.Next(types.Count);
            var type = (ItemType)types[slot];
            response.special_roulette_reward_no = slot;
            account.AddGoods(ItemType.SpecialRoulettePoint, row.IntAt("rouletteItemPointList", slot));
            if (type == ItemType.RetryRoulette)
            {
                account.freeSpecialRoulette = true;
                response.rewards.Add(new Response.Reward { type = (int)type });
                return;
            }
            response.rewards.AddRange(account.GiveReward((int)type, row.IntAt("rouletteItemNoList", slot), row.IntAt("rouletteItemAmountList", slot)));
        }

        /// <summary>
        /// The once-a-day free spin: the product useRouletteFree of 102_InitCost.
        /// </summary>
        [Command(C2S_Command.DAILY_ROULETTE)]
        void DailyRoulette(Session session, Request request, Response response)
        {
            response.error_code = (int)Buy(session, request, response, Account.InitCost("useRouletteFree"));
            session.account.SetGoods(response);
        }

        [Command(C2S_Command.GET_SPECIAL_ROULETTE_INFO)]
        void GetSpecialRouletteInfo(Session session, Request request, Response response)
        {
            long start, end, remain;
            ThisWeek(out start, out end, out remain);
            response.special_roulette_index = SpecialRouletteRow().no;
            response.special_roulette_start_date = start;
            response.special_roulette_end_date = end;
            response.special_roulette_remain_time = remain;
            response.free_special_roulette = session.account.freeSpecialRoulette;
            session.account.SetGoods(response);
        }

        /// <summary>
        /// The points buy the reward of the special roulette (rewardItem, rewardItemNo).
        /// </summary>
        [Command(C2S_Command.BUY_SPECIAL_ROULETTE_ITEM)]
        void BuySpecialRouletteItem(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow row = SpecialRouletteRow();
            if (account.Pay(ItemType.SpecialRoulettePoint, row.Int("buyPoint")) != ErrorCode.kOk)
            {
                response.error_code = (int)ErrorCode.kInsufficientRoulettePoint;
                return;
            }
            response.rewards.AddRange(account.GiveRewardOfValue((ItemType)row.Int("rewardItem"), row.Int("rewardItemNo")));
            account.SetGoods(response);
        }

        /// <summary>
        /// A new round starts the festival's product chain again.
        /// </summary>
        static void StartLuckyRubyRound(Account account)
        {
            if (account.luckyRubyRound == WeekStart()) return;
            account.luckyRubyRound = WeekStart();
            account.luckyRubyLastBuyIndex = 0;
            account.luckyRubyBuyCount = 0;
        }

        /// <summary>
        /// Only the next product of the chain sells, as often as the VIP grade allows in a round.
        /// </summary>
        static ErrorCode LuckyRubyRefusal(Account account, int no)
        {
            StartLuckyRubyRound(account);
            int next = account.luckyRubyLastBuyIndex == 0 ? Account.InitCost("luckyRubyFestivalItemFirstIndex") : ShopTable.Find(account.luckyRubyLastBuyIndex).Int("productChainIndex");
            if (no != next) return ErrorCode.kCannotBought;
            if (TableFile.Get("105_VipBenefit").Find(account.VipGrade()).Int("vipLuckyRubyFestivalChallengeMaxCount") <= account.luckyRubyBuyCount) return ErrorCode.kLowVipLevel;
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Up to the product's acquriedMaxRubyValue gems, and a line in the festival's log
        /// (message 54 of 181_MessageParser: nickname, gems).
        /// </summary>
        void WinLuckyRuby(Account account, int no, Response response)
        {
            int gems = 1 + Account.random.Next(TableFile.Get("520_LuckyRubyFestival").Find(ShopTable.Find(no).Int("itemIndex")).Int("acquriedMaxRubyValue"));
            account.luckyRubyLastBuyIndex = no;
            account.luckyRubyBuyCount++;
            response.rewards.AddRange(account.GiveReward((int)ItemType.Gem, 0, gems));

            var line = new Response.ChatMessage();
            line.chat_id = _luckyRubyLog.Count == 0 ? 1 : _luckyRubyLog[_luckyRubyLog.Count - 1].chat_id + 1;
            line.writer_id = account.userId;
            line.writer_name = account.nickname;
            line.parsing_type = 54;
            line.parsing_string = account.nickname + "\t" + gems;
            _luckyRubyLog.Add(line);
            if (_luckyRubyLog.Count > LuckyRubyLogLength) _luckyRubyLog.RemoveAt(0);
        }

        /// <summary>
        /// The round's dates, the last product bought, and the log lines after chat_id.
        /// </summary>
        [Command(C2S_Command.GET_LUCKY_RUBY_INFO)]
        void GetLuckyRubyInfo(Session session, Request request, Response response)
        {
            StartLuckyRubyRound(session.account);
            long start, end, remain;
            ThisWeek(out start, out end, out remain);
            response.lucky_ruby_start_time = start;
            response.lucky_ruby_end_time = end;
            response.last_buy_index = session.account.luckyRubyLastBuyIndex;
            response.lucky_ruby_log_list.AddRange(_luckyRubyLog.FindAll(line => line.chat_id > request.chat_id));
        }

        /// <summary>
        /// Grade i+1 of 105_VipBenefit: -1 when it gives no creature or is not reached, 0 when
        /// received, 1 when it can be received.
        /// </summary>
        [Command(C2S_Command.GET_RECEIVED_VIP_CREATURE)]
        void GetReceivedVipCreature(Session session, Request request, Response response)
        {
            GetReceivedVipCreature(session.account, response);
        }

        static void GetReceivedVipCreature(Account account, Response response)
        {
            foreach (TableRow row in TableFile.Get("105_VipBenefit").rows)
            {
                if (row.no == 0) continue;
                if (account.receivedVipCreatureGrades.Contains(row.no)) response.vip_creature_receive.Add(0);
                else response.vip_creature_receive.Add(row.Int("vipAchieveRewardCreature") <= 0 || row.no > account.VipGrade() ? -1 : 1);
            }
        }

        /// <summary>
        /// The creature of grade vip_grade_no + 1 (the client counts grades from 1 as GET_RECEIVED_VIP_CREATURE lists them).
        /// </summary>
        [Command(C2S_Command.RECEIVE_VIP_CREATURE)]
        void ReceiveVipCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            int grade = request.vip_grade_no + 1;
            TableRow row = TableFile.Get("105_VipBenefit").Find(grade);
            if (row == null || row.Int("vipAchieveRewardCreature") <= 0) response.error_code = (int)ErrorCode.kInvalidGradeNo;
            else if (grade > account.VipGrade()) response.error_code = (int)ErrorCode.kLowVipLevel;
            else if (!account.receivedVipCreatureGrades.Add(grade)) response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else response.rewards.AddRange(account.GiveReward((int)ItemType.Creature, row.Int("vipAchieveRewardCreature"), 1));
        }

        /// <summary>
        /// The packages bought, each with its milestone value and the rows received (GET_ACHIEVE_PACKAGE).
        /// </summary>
        static void SetAchievePackages(Account account, Response response)
        {
            foreach (KeyValuePair<int, List<int>> package in account.achievePackages)
            {
                var info = new Response.AchievePackage();
                info.package_type = package.Key;
                info.achieve_value = account.AchieveValue(package.Key);
                info.received_rewards = new List<int>(package.Value);
                response.buy_package_info.Add(info);
            }
        }

        /// <summary>
        /// The rewards of row achieve_package_index of a bought package whose milestone
        /// (packageStandardValue) is reached, once.
        /// </summary>
        [Command(C2S_Command.RECEIVE_ACHIEVE_PACKAGE)]
        void ReceiveAchievePackage(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow row = TableFile.Get("526_AchievePackage").Find(request.achieve_package_index);
            List<int> received;
            if (row == null || row.Int("packageType") != request.package_type || !account.achievePackages.TryGetValue(request.package_type, out received))
                response.error_code = (int)ErrorCode.kNoExistReward;
            else if (account.AchieveValue(request.package_type) < row.Int("packageStandardValue"))
                response.error_code = (int)ErrorCode.kNotAchieve;
            else if (received.Contains(row.no))
                response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else
            {
                received.Add(row.no);
                foreach (string suffix in new[] { "", "2" })
                    if (row.Int("packageItemType" + suffix) > 0)
                        response.rewards.AddRange(account.GiveReward(row.Int("packageItemType" + suffix), row.Int("packageItemIndex" + suffix), row.Int("packageItemValue" + suffix)));
                account.SetGoods(response);
            }
        }

        /// <summary>
        /// Opens a store transaction for a real-money product (buyCostType Cash): its number is the
        /// account's count of transactions. The product would be credited by the receipt check,
        /// which no stand-in store sends, so the transaction stays open.
        /// </summary>
        [Command(C2S_Command.GET_PURCHASE_INFO)]
        [Command(C2S_Command.GET_ZALO_PURCHASE_INFO)]
        void GetPurchaseInfo(Session session, Request request, Response response)
        {
            TableRow product = ShopTable.Find(request.buy_item_info == null ? 0 : request.buy_item_info.shop_data_id);
            if (product == null)
            {
                response.error_code = (int)ErrorCode.kInvalidShopItemID;
                return;
            }
            if ((ItemType)product.Int("buyCostType") != ItemType.Cash)
            {
                response.error_code = (int)ErrorCode.kCannotBought;
                return;
            }
            session.account.openPurchases.Add(product.no);
            response.zalo_purchase_txn_id = session.account.userId * 1000L + session.account.openPurchases.Count;
            response.purchase_txn_id = response.zalo_purchase_txn_id.ToString();
        }

        /// <summary>
        /// The purchase events the stand-in runs this week, one row a milestone: eventType (a
        /// PurchaseEventType), rewardCount (what the account must reach), banner (the image the
        /// client lists), and up to two rewards (itemType, itemValue: an amount, or a creature's
        /// or item's data id).
        /// </summary>
        static List<TableRow> PurchaseEventRows(PurchaseEventType type)
        {
            return TableFile.Get("PurchaseEvent").rows.FindAll(row => row.Int("eventType") == (int)type);
        }

        /// <summary>
        /// What an event counts of the account this week: gems paid (use) or its rank; the store
        /// stand-ins credit no purchase, and attendance and event draws are not counted: 0.
        /// </summary>
        static int PurchaseEventCount(Account account, PurchaseEventType type)
        {
            if (type == PurchaseEventType.RankEvent) return account.rank;
            if (type != PurchaseEventType.UseGemEvent) return 0;
            int gems = 0;
            foreach (KeyValuePair<DateTime, int> day in account.gemsPaidByDay)
                if (day.Key >= WeekStart()) gems += day.Value;
            return gems;
        }

        static string PurchaseEventBanner(PurchaseEventType type)
        {
            List<TableRow> rows = PurchaseEventRows(type);
            return rows.Count == 0 ? null : rows[0].Text("banner");
        }

        /// <summary>
        /// A banner for each event of the table.
        /// </summary>
        [Command(C2S_Command.GET_PURCHASE_EVENT_BANNER)]
        void GetPurchaseEventBanner(Session session, Request request, Response response)
        {
            response.purchase_event_banner = new Response.PurchaseEventBanner();
            response.purchase_event_banner.purchase_event_banner = PurchaseEventBanner(PurchaseEventType.PurchaseGemEvent);
            response.purchase_event_banner.use_event_banner = PurchaseEventBanner(PurchaseEventType.UseGemEvent);
            response.purchase_event_banner.user_rank_achieve = PurchaseEventBanner(PurchaseEventType.RankEvent);
            response.purchase_event_banner.attendance_event = PurchaseEventBanner(PurchaseEventType.AttendanceEvent);
            response.purchase_event_banner.event_gacha_achieve = PurchaseEventBanner(PurchaseEventType.EventGacha);
        }

        static ErrorCode NoPurchaseEvent(PurchaseEventType type)
        {
            switch (type)
            {
                case PurchaseEventType.PurchaseGemEvent: return ErrorCode.kNoExistAccumulatePurchaseEvent;
                case PurchaseEventType.UseGemEvent: return ErrorCode.kNoExistAccumulateUseEvent;
                case PurchaseEventType.RankEvent: return ErrorCode.kNoExistUserRankAchieveEvent;
                case PurchaseEventType.AttendanceEvent: return ErrorCode.kNoExistAttendanceEvent;
            }
            return ErrorCode.kNoExistAchieveEvent;
        }

        /// <summary>
        /// The milestones of an event with their rewards, whether each can still be received, the
        /// account's count and the seconds left: purchase and use events as purchase_event_info
        /// (reward_no the row, reward_count the gems), the others as event_info.
        /// </summary>
        void GetPurchaseEventInfo(Session session, Response response, PurchaseEventType type)
        {
            List<TableRow> rows = PurchaseEventRows(type);
            if (rows.Count == 0)
            {
                response.error_code = (int)NoPurchaseEvent(type);
                return;
            }
            long start, end, remain;
            ThisWeek(out start, out end, out remain);
            foreach (TableRow row in rows)
            {
                bool isEnableReceive = !session.account.receivedEventRewards.Contains(row.no);
                if (type == PurchaseEventType.PurchaseGemEvent || type == PurchaseEventType.UseGemEvent)
                {
                    var info = new Response.PurchaseEvent { reward_no = row.no, reward_count = row.Int("rewardCount"), is_enable_receive = isEnableReceive, reward_list = new List<Response.PurchaseEventReward>() };
                    foreach (string suffix in new[] { "", "2" })
                        if (row.Int("itemType" + suffix) > 0) info.reward_list.Add(new Response.PurchaseEventReward { item_type = row.Int("itemType" + suffix), item_value = row.Int("itemValue" + suffix) });
                    response.purchase_event_info.Add(info);
                }
                else
                {
                    var info = new Response.EventInfo { reward_count = row.Int("rewardCount"), is_enable_receive = isEnableReceive, reward_list = new List<Response.EventReward>() };
                    foreach (string suffix in new[] { "", "2" })
                        if (row.Int("itemType" + suffix) > 0) info.reward_list.Add(new Response.EventReward { item_type = row.Int("itemType" + suffix), item_value = row.Int("itemValue" + suffix) });
                    response.event_info.Add(info);
                }
            }
            response.purchase_event_achieve_count = response.event_achieve_count = PurchaseEventCount(session.account, type);
            response.remain_purchase_end_date = response.remain_event_end_date = remain;
        }

        /// <summary>
        /// The rewards of a milestone the account's count reaches, once: the row purchase_event_reward_no
        /// of a purchase or use event, the row of reward_count receive_event_reward_count of the others.
        /// </summary>
        void ReceivePurchaseEventReward(Session session, Request request, Response response, PurchaseEventType type)
        {
            Account account = session.account;
            bool isPurchase = type == PurchaseEventType.PurchaseGemEvent || type == PurchaseEventType.UseGemEvent;
            TableRow row = PurchaseEventRows(type).Find(r => isPurchase ? r.no == request.purchase_event_reward_no : r.Int("rewardCount") == request.receive_event_reward_count);
            if (row == null)
                response.error_code = (int)NoPurchaseEvent(type);
            else if (PurchaseEventCount(account, type) < row.Int("rewardCount"))
                response.error_code = (int)ErrorCode.kNotAchieve;
            else if (!account.receivedEventRewards.Add(row.no))
                response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else
            {
                foreach (string suffix in new[] { "", "2" })
                    if (row.Int("itemType" + suffix) > 0) response.rewards.AddRange(account.GiveRewardOfValue((ItemType)row.Int("itemType" + suffix), row.Int("itemValue" + suffix)));
                account.SetGoods(response);
            }
        }

        [Command(C2S_Command.GET_ACCUMULATE_PURCHASE_EVENT_REWARD_INFO)]
        void GetAccumulatePurchaseEvent(Session session, Request request, Response response) { GetPurchaseEventInfo(session, response, PurchaseEventType.PurchaseGemEvent); }

        [Command(C2S_Command.RECEIVE_ACCUMULATE_PURCHASE_EVENT_REWARD)]
        void ReceiveAccumulatePurchaseEvent(Session session, Request request, Response response) { ReceivePurchaseEventReward(session, request, response, PurchaseEventType.PurchaseGemEvent); }

        [Command(C2S_Command.GET_ACCUMULATE_USE_EVENT_REWARD_INFO)]
        void GetAccumulateUseEvent(Session session, Request request, Response response) { GetPurchaseEventInfo(session, response, PurchaseEventType.UseGemEvent); }

        [Command(C2S_Command.RECEIVE_ACCUMULATE_USE_EVENT_REWARD)]
        void ReceiveAccumulateUseEvent(Session session, Request request, Response response) { ReceivePurchaseEventReward(session, request, response, PurchaseEventType.UseGemEvent); }

        [Command(C2S_Command.GET_USER_RANK_ACHIEVE_EVENT_REWARD_INFO)]
        void GetUserRankAchieveEvent(Session session, Request request, Response response) { GetPurchaseEventInfo(session, response, PurchaseEventType.RankEvent); }

        [Command(C2S_Command.RECEIVE_USER_RANK_ACHIEVE_EVENT_REWARD)]
        void ReceiveUserRankAchieveEvent(Session session, Request request, Response response) { ReceivePurchaseEventReward(session, request, response, PurchaseEventType.RankEvent); }

        [Command(C2S_Command.GET_ATTENDANCE_EVENT_REWARD_INFO)]
        void GetAttendanceEvent(Session session, Request request, Response response) { GetPurchaseEventInfo(session, response, PurchaseEventType.AttendanceEvent); }

        [Command(C2S_Command.RECEIVE_ATTENDANCE_EVENT_REWARD)]
        void ReceiveAttendanceEvent(Session session, Request request, Response response) { ReceivePurchaseEventReward(session, request, response, PurchaseEventType.AttendanceEvent); }

        [Command(C2S_Command.GET_EVENT_GACHA_REWARD_INFO)]
        void GetEventGachaEvent(Session session, Request request, Response response) { GetPurchaseEventInfo(session, response, PurchaseEventType.EventGacha); }

        [Command(C2S_Command.RECEIVE_EVENT_GACHA_REWARD)]
        void ReceiveEventGachaEvent(Session session, Request request, Response response) { ReceivePurchaseEventReward(session, request, response, PurchaseEventType.EventGacha); }
    }
}
