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
        /// Products whose effect is another area's state (mixing, unequipping, guild name or ability,
        /// continue, raid, tower tries, buffs, friend accompany): not sold here.
        /// </summary>
        static readonly HashSet<ItemType> GoodsProducts = new HashSet<ItemType>
        {
            ItemType.Ap, ItemType.Bp, ItemType.Cp, ItemType.Gem, ItemType.Gold, ItemType.Gp, ItemType.User_Exp,
            ItemType.SweepTicket, ItemType.Token, ItemType.DC, ItemType.AD, ItemType.RP, ItemType.GuildGold,
            ItemType.SpecialRoulettePoint, ItemType.CreatureItem, ItemType.Creature,
        };

        /// <summary>
        /// The Lucky Ruby wins of every player, newest last; chat_id orders them.
        /// </summary>
        readonly List<Response.ChatMessage> _luckyRubyLog = new List<Response.ChatMessage>();
        const int LuckyRubyLogLength = 20;

        static GameTable ShopTable
        {
            get { return GameTable.Get("521_Shop"); }
        }

        /// <summary>
        /// The special roulette and the Lucky Ruby festival run in weekly rounds from Monday 00:00 UTC.
        /// </summary>
        static DateTime RoundStart()
        {
            DateTime today = DateTime.UtcNow.Date;
            return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
        }

        static long UnixSeconds(DateTime time)
        {
            return (long)(time - DateTime.UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Products of a shop event group beyond the client's own 522_ShopMain lists, with the
        /// shop_type the client sorts them by.
        /// </summary>
        static void AddShopItems(Response response, ProductType group, int shopType)
        {
            foreach (int no in ShopTable.nos)
            {
                if (ShopTable.Int(no, "shopEventGroup") != (int)group) continue;
                var item = new Response.ShopItem();
                item.shop_data_id = no;
                item.shop_type = shopType;
                item.price = ShopTable.Int(no, "buyCostAmount");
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
            response.shop_items.RemoveAll(item => ShopTable.Int(item.shop_data_id, "item") != (int)ItemType.EventGacha && ShopTable.Int(item.shop_data_id, "item") != (int)ItemType.EventItemGacha);
            session.account.SetFreeGachaTimes(response);
        }

        static List<int> VipShopProducts()
        {
            return GameTable.Get("522_ShopMain").Ints((int)ShopCategory.Vip, "productNoList");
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
                item.price = ShopTable.Int(no, "buyCostAmount");
                item.sold_out = session.account.soldVipProducts.Contains(no);
                response.shop_items.Add(item);
            }
        }

        /// <summary>
        /// Every product paid in goods (ProductBuy, FreeProductBuy and the roulette, Lucky Ruby and
        /// gacha-again buttons): a free draw whose timer has run out costs nothing and restarts it.
        /// Real-money products are refused: billing is a stand-in.
        /// </summary>
        [Command(C2S_Command.BUY_SHOP_ITEM)]
        void BuyShopItem(Session session, Request request, Response response)
        {
            Account account = session.account;
            int no = request.buy_item_info == null ? 0 : request.buy_item_info.shop_data_id;
            response.error_code = (int)Buy(account, no, response);
            account.SetBalances(response);
            account.SetFreeGachaTimes(response);
        }

        ErrorCode Buy(Account account, int no, Response response)
        {
            if (!ShopTable.Has(no)) return ErrorCode.kInvalidShopItemID;
            var item = (ItemType)ShopTable.Int(no, "item");
            var costType = (ItemType)ShopTable.Int(no, "buyCostType");
            int cost = ShopTable.Int(no, "buyCostAmount");
            bool isFree = FreeDrawReady(account, no);
            if (isFree) cost = 0;

            ErrorCode refusal = BuyRefusal(account, no, item, costType, cost);
            if (refusal != ErrorCode.kOk) return refusal;

            account.AddGoods(costType, -cost);
            if (isFree) StartFreeDrawTimer(account, no);
            GiveProduct(account, no, item, response);
            if (VipShopProducts().Contains(no))
            {
                account.soldVipProducts.Add(no);
                response.vip_purchase_result = true;
            }
            return ErrorCode.kOk;
        }

        static bool FreeDrawReady(Account account, int no)
        {
            if (no == TableInit("freeGemCreatureGachaIndex")) return account.freeGemGachaTime <= DateTime.UtcNow;
            if (no == TableInit("freeGemItemGachaIndex")) return account.freeGemItemGachaTime <= DateTime.UtcNow;
            if (no == TableInit("freeCpGachaIndex")) return account.freeCpGachaTime <= DateTime.UtcNow;
            return false;
        }

        static void StartFreeDrawTimer(Account account, int no)
        {
            DateTime next = DateTime.UtcNow + Account.FreeGachaCooldown;
            if (no == TableInit("freeGemCreatureGachaIndex")) account.freeGemGachaTime = next;
            else if (no == TableInit("freeGemItemGachaIndex")) account.freeGemItemGachaTime = next;
            else account.freeCpGachaTime = next;
        }

        static int TableInit(string column)
        {
            return GameTable.Get("101_InitData").Int(1, column);
        }

        static int TableInitCost(string column)
        {
            return GameTable.Get("102_InitCost").Int(1, column);
        }

        ErrorCode BuyRefusal(Account account, int no, ItemType item, ItemType costType, int cost)
        {
            if (costType == ItemType.Cash) return ErrorCode.kPurchaseFailed;
            if (account.Goods(costType) < cost) return InsufficientCode(costType);
            switch (item)
            {
                case ItemType.GemRoulette:
                    if (no == TableInitCost("useRouletteFree") && account.lastDailyRoulette.Date == DateTime.UtcNow.Date) return ErrorCode.kAlreadyDailyRoulette;
                    break;
                case ItemType.RetryRoulette:
                    if (!account.freeSpecialRoulette) return ErrorCode.kNoExistFreeRoulette;
                    break;
                case ItemType.LuckyRubyFestivalItem:
                    return LuckyRubyRefusal(account, no);
                case ItemType.Gacha: case ItemType.StreakGacha: case ItemType.GachaTicket: case ItemType.EventGacha: case ItemType.CpGacha:
                case ItemType.ItemGacha: case ItemType.StreakItemGacha: case ItemType.ItemGachaTicket: case ItemType.EventItemGacha:
                case ItemType.GemSpecialRoulette: case ItemType.VipRefresh:
                    break;
                default:
                    if (!GoodsProducts.Contains(item)) return ErrorCode.kInvalidShopItemID;
                    break;
            }
            if (VipShopProducts().Contains(no))
            {
                if (account.soldVipProducts.Contains(no)) return ErrorCode.kCannotRePurchase;
                if (GameTable.Get("105_VipBenefit").Int(account.VipGrade(), "vipMarketEnable") == 0) return ErrorCode.kLowVipLevel;
            }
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
        /// What the client's reply handlers expect: a CP or event creature draw types its rewards
        /// Cp, other creature draws Creature, item draws CreatureItem.
        /// </summary>
        void GiveProduct(Account account, int no, ItemType item, Response response)
        {
            int index = ShopTable.Int(no, "itemIndex");
            int value = ShopTable.Int(no, "itemValue");
            switch (item)
            {
                case ItemType.Gacha: case ItemType.StreakGacha: case ItemType.GachaTicket: case ItemType.CpGacha: case ItemType.EventGacha:
                    for (int i = 0; i < value; i++)
                    {
                        Response.Reward reward = account.GiveReward(ItemType.Creature, Account.DrawCreatureDataId());
                        if (item == ItemType.CpGacha || item == ItemType.EventGacha) reward.type = (int)ItemType.Cp;
                        response.rewards.Add(reward);
                    }
                    break;
                case ItemType.ItemGacha: case ItemType.StreakItemGacha: case ItemType.ItemGachaTicket: case ItemType.EventItemGacha:
                    for (int i = 0; i < value; i++)
                        response.rewards.Add(account.GiveReward(ItemType.CreatureItem, Account.DrawItemDataId(index)));
                    break;
                case ItemType.GemRoulette:
                    if (no == TableInitCost("useRouletteFree")) account.lastDailyRoulette = DateTime.UtcNow;
                    SpinRoulette(account, index, response);
                    break;
                case ItemType.GemSpecialRoulette: case ItemType.RetryRoulette:
                    account.freeSpecialRoulette = false;
                    SpinSpecialRoulette(account, response);
                    break;
                case ItemType.LuckyRubyFestivalItem:
                    WinLuckyRuby(account, no, response);
                    break;
                case ItemType.VipRefresh:
                    account.soldVipProducts.Clear();
                    break;
                case ItemType.Creature: case ItemType.CreatureItem:
                    for (int i = 0; i < value; i++) response.rewards.Add(account.GiveReward(item, index));
                    break;
                default:
                    response.rewards.Add(account.GiveReward(item, value));
                    break;
            }
        }

        /// <summary>
        /// A slot of the 165_ItemDropRate row: for a creature or item the amount is its data id.
        /// </summary>
        static void SpinRoulette(Account account, int dropRateNo, Response response)
        {
            GameTable table = GameTable.Get("165_ItemDropRate");
            List<int> types = table.Ints(dropRateNo, "getItemTypeList");
            List<int> amounts = table.Ints(dropRateNo, "getItemAmountList");
            int slot = Account.random.Next(types.Count);
            response.roulette_reward_no = slot;
            response.rewards.Add(account.GiveReward((ItemType)types[slot], amounts[slot]));
        }

        static int SpecialRouletteNo()
        {
            return GameTable.Get("519_SpecialRouletteReward").nos[0];
        }

        /// <summary>
        /// A slot of the special roulette: its reward (a creature, item or gacha ticket by its
        /// number, other goods by amount) and its points; a retry slot grants one free spin.
        /// </summary>
        static void SpinSpecialRoulette(Account account, Response response)
        {
            GameTable table = GameTable.Get("519_SpecialRouletteReward");
            int no = SpecialRouletteNo();
            List<int> types = table.Ints(no, "rouletteItemTypeList");
            int slot = Account.random.Next(types.Count);
            var type = (ItemType)types[slot];
            response.special_roulette_reward_no = slot;
            account.AddGoods(ItemType.SpecialRoulettePoint, table.Ints(no, "rouletteItemPointList")[slot]);
            if (type == ItemType.RetryRoulette)
            {
                account.freeSpecialRoulette = true;
                response.rewards.Add(new Response.Reward { type = (int)type });
                return;
            }
            bool byNumber = type == ItemType.Creature || type == ItemType.CreatureItem || type == ItemType.GachaTicket || type == ItemType.ItemGachaTicket;
            response.rewards.Add(account.GiveReward(type, table.Ints(no, byNumber ? "rouletteItemNoList" : "rouletteItemAmountList")[slot]));
        }

        /// <summary>
        /// The once-a-day free spin: the product useRouletteFree of 102_InitCost.
        /// </summary>
        [Command(C2S_Command.DAILY_ROULETTE)]
        void DailyRoulette(Session session, Request request, Response response)
        {
            response.error_code = (int)Buy(session.account, TableInitCost("useRouletteFree"), response);
            session.account.SetBalances(response);
        }

        [Command(C2S_Command.GET_SPECIAL_ROULETTE_INFO)]
        void GetSpecialRouletteInfo(Session session, Request request, Response response)
        {
            DateTime end = RoundStart().AddDays(7);
            response.special_roulette_index = SpecialRouletteNo();
            response.special_roulette_start_date = UnixSeconds(RoundStart());
            response.special_roulette_end_date = UnixSeconds(end);
            response.special_roulette_remain_time = (long)(end - DateTime.UtcNow).TotalSeconds;
            response.free_special_roulette = session.account.freeSpecialRoulette;
            session.account.SetBalances(response);
        }

        /// <summary>
        /// The points buy the reward of the special roulette (rewardItem, rewardItemNo).
        /// </summary>
        [Command(C2S_Command.BUY_SPECIAL_ROULETTE_ITEM)]
        void BuySpecialRouletteItem(Session session, Request request, Response response)
        {
            Account account = session.account;
            GameTable table = GameTable.Get("519_SpecialRouletteReward");
            int no = SpecialRouletteNo();
            int price = table.Int(no, "buyPoint");
            if (account.Goods(ItemType.SpecialRoulettePoint) < price)
            {
                response.error_code = (int)ErrorCode.kInsufficientRoulettePoint;
                return;
            }
            account.AddGoods(ItemType.SpecialRoulettePoint, -price);
            response.rewards.Add(account.GiveReward((ItemType)table.Int(no, "rewardItem"), table.Int(no, "rewardItemNo")));
            account.SetBalances(response);
        }

        /// <summary>
        /// A new round starts the festival's product chain again.
        /// </summary>
        static void StartLuckyRubyRound(Account account)
        {
            if (account.luckyRubyRound == RoundStart()) return;
            account.luckyRubyRound = RoundStart();
            account.luckyRubyLastBuyIndex = 0;
            account.luckyRubyBuyCount = 0;
        }

        /// <summary>
        /// Only the next product of the chain sells, as often as the VIP grade allows in a round.
        /// </summary>
        static ErrorCode LuckyRubyRefusal(Account account, int no)
        {
            StartLuckyRubyRound(account);
            int next = account.luckyRubyLastBuyIndex == 0 ? TableInitCost("luckyRubyFestivalItemFirstIndex") : ShopTable.Int(account.luckyRubyLastBuyIndex, "productChainIndex");
            if (no != next) return ErrorCode.kCannotBought;
            if (GameTable.Get("105_VipBenefit").Int(account.VipGrade(), "vipLuckyRubyFestivalChallengeMaxCount") <= account.luckyRubyBuyCount) return ErrorCode.kLowVipLevel;
            return ErrorCode.kOk;
        }

        /// <summary>
        /// Up to the product's acquriedMaxRubyValue gems, and a line in the festival's log
        /// (message 54 of 181_MessageParser: nickname, gems).
        /// </summary>
        void WinLuckyRuby(Account account, int no, Response response)
        {
            int gems = 1 + Account.random.Next(GameTable.Get("520_LuckyRubyFestival").Int(ShopTable.Int(no, "itemIndex"), "acquriedMaxRubyValue"));
            account.luckyRubyLastBuyIndex = no;
            account.luckyRubyBuyCount++;
            response.rewards.Add(account.GiveReward(ItemType.Gem, gems));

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
            response.lucky_ruby_start_time = UnixSeconds(RoundStart());
            response.lucky_ruby_end_time = UnixSeconds(RoundStart().AddDays(7));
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
            GameTable table = GameTable.Get("105_VipBenefit");
            foreach (int grade in table.nos)
            {
                if (grade == 0) continue;
                if (account.receivedVipCreatureGrades.Contains(grade)) response.vip_creature_receive.Add(0);
                else response.vip_creature_receive.Add(table.Int(grade, "vipAchieveRewardCreature") == 0 || grade > account.VipGrade() ? -1 : 1);
            }
        }

        [Command(C2S_Command.RECEIVE_VIP_CREATURE)]
        void ReceiveVipCreature(Session session, Request request, Response response)
        {
            Account account = session.account;
            GameTable table = GameTable.Get("105_VipBenefit");
            int grade = request.vip_grade_no;
            if (!table.Has(grade) || table.Int(grade, "vipAchieveRewardCreature") == 0) response.error_code = (int)ErrorCode.kInvalidGradeNo;
            else if (grade > account.VipGrade()) response.error_code = (int)ErrorCode.kLowVipLevel;
            else if (!account.receivedVipCreatureGrades.Add(grade)) response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else response.rewards.Add(account.GiveReward(ItemType.Creature, table.Int(grade, "vipAchieveRewardCreature")));
        }

        /// <summary>
        /// Packages sell for real money only, so none is bought and none has rewards to receive.
        /// </summary>
        [Command(C2S_Command.RECEIVE_ACHIEVE_PACKAGE)]
        void ReceiveAchievePackage(Session session, Request request, Response response)
        {
            response.error_code = (int)ErrorCode.kNoExistReward;
        }

        /// <summary>
        /// Billing is a stand-in: no store transaction is opened.
        /// </summary>
        [Command(C2S_Command.GET_PURCHASE_INFO)]
        [Command(C2S_Command.GET_ZALO_PURCHASE_INFO)]
        void GetPurchaseInfo(Session session, Request request, Response response)
        {
            response.error_code = (int)ErrorCode.kPurchaseFailed;
        }

        /// <summary>
        /// The stand-in runs no purchase, use, rank, attendance or gacha event: every banner is
        /// empty, so the client lists none.
        /// </summary>
        [Command(C2S_Command.GET_PURCHASE_EVENT_BANNER)]
        void GetPurchaseEventBanner(Session session, Request request, Response response)
        {
            response.purchase_event_banner = new Response.PurchaseEventBanner();
        }

        [Command(C2S_Command.GET_ACCUMULATE_PURCHASE_EVENT_REWARD_INFO)]
        [Command(C2S_Command.RECEIVE_ACCUMULATE_PURCHASE_EVENT_REWARD)]
        void AccumulatePurchaseEvent(Session session, Request request, Response response)
        {
            response.error_code = (int)ErrorCode.kNoExistAccumulatePurchaseEvent;
        }

        [Command(C2S_Command.GET_ACCUMULATE_USE_EVENT_REWARD_INFO)]
        [Command(C2S_Command.RECEIVE_ACCUMULATE_USE_EVENT_REWARD)]
        void AccumulateUseEvent(Session session, Request request, Response response)
        {
            response.error_code = (int)ErrorCode.kNoExistAccumulateUseEvent;
        }

        [Command(C2S_Command.GET_USER_RANK_ACHIEVE_EVENT_REWARD_INFO)]
        [Command(C2S_Command.RECEIVE_USER_RANK_ACHIEVE_EVENT_REWARD)]
        void UserRankAchieveEvent(Session session, Request request, Response response)
        {
            response.error_code = (int)ErrorCode.kNoExistUserRankAchieveEvent;
        }

        [Command(C2S_Command.GET_ATTENDANCE_EVENT_REWARD_INFO)]
        [Command(C2S_Command.RECEIVE_ATTENDANCE_EVENT_REWARD)]
        void AttendanceEvent(Session session, Request request, Response response)
        {
            response.error_code = (int)ErrorCode.kNoExistAttendanceEvent;
        }

        [Command(C2S_Command.GET_EVENT_GACHA_REWARD_INFO)]
        [Command(C2S_Command.RECEIVE_EVENT_GACHA_REWARD)]
        void EventGachaEvent(Session session, Request request, Response response)
        {
            response.error_code = (int)ErrorCode.kNoExistAchieveEvent;
        }
    }
}
