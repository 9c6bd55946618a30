/*
 * Keeps the player's account state on the client as one GSingleton instance. Server reply handlers
 * replace whole areas at once: SetMyInfo fills profile, progress and decks, SetCreatureList and
 * SetItemList refill the inventories, and SetGuildData rebuilds the guild. Smaller changes go
 * through pairs such as AddCreature and InvenCreatureAsRemove or AddItem and
 * InvenItemDataAsRemove, which update an id dictionary together with its sort list and new-mark
 * list. Decks are stored as id lists until the creatures exist. Story state is derived from each
 * mode's dungeon progress index. Action and battle points are refilled lazily, each time
 * UpdateActionPoint or UpdateBattlePoint is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using creatures;

namespace Creatures
{
    /// <summary>
    /// The player as the client knows it, filled from the server's replies (SetMyInfo,
    /// SetCreatureList, SetItemList, SetGuildData, the new-mark and event replies) and kept up to
    /// date by the screens: currencies and points, rank and VIP, owned creatures and items with
    /// their sort lists and new marks, decks, story progress, guild, PvP and challenge state, mail,
    /// chat and the notice flags of the main screen.
    /// </summary>
    public class StorageUser : GSingleton<StorageUser>
    {
        /// <summary>
        /// The player's guild as the client shows it.
        /// </summary>
        public class GuildData
        {
            /// <summary>
            /// Strings start empty rather than null. SetGuildData replaces the whole object, so any
            /// field its reply does not carry returns to these defaults.
            /// </summary>
            public string name = string.Empty;
            public int emblem;
            public int guildLevel;
            public int guildExp;
            public long guildGold;
            public int memberCount;
            public string masterName = string.Empty;
            public bool isPublic;
            public int rankLimit;
            public int ladderLimit;
            public int ranking;
            public bool isTodayAttendance;
            public GuildMemberLevel memberType = GuildMemberLevel.None;
            /// <summary>
            /// Filled by SetGuildAbilities: the equipped ability indexes, and a map from each
            /// learned ability index to its level.
            /// </summary>
            public List<int> equipAbilityList = new List<int>();
            public Dictionary<int, int> guildAbilityList = new Dictionary<int, int>();
        }

        /// <summary>
        /// Which contents the server has switched on (GET_CONTENTS_CONTROL).
        /// </summary>
        public class ContentsOnOff
        {
            public bool _isOpen_Advent;
            public bool _isOpen_Ruins;
            public bool _isOpen_Challenge_tower;
            public bool _isOpen_Challenge_arena;
            public bool _isOpen_Hard_mode;
            public bool _isOpen_Hell_mode;

            /// <summary>
            /// Overwrites all six flags on every call, so an area the reply turns off closes again.
            /// </summary>
            public void SetContentsOnOff(Response.ContentsControl control)
            {
                _isOpen_Advent = control.advent;
                _isOpen_Ruins = control.ruins;
                _isOpen_Challenge_tower = control.challenge_tower;
                _isOpen_Challenge_arena = control.challenge_arena;
                _isOpen_Hard_mode = control.hard_mode;
                _isOpen_Hell_mode = control.hell_mode;
            }
        }

        /// <summary>
        /// The owned creatures by id; its enumerator is the non-generic dictionary one, whose
        /// Value the callers read.
        /// </summary>
        public class CreatureDictionary : Dictionary<int, CreatureData>
        {
            /// <summary>
            /// The `new` method hides the generic enumerator only where the static type is
            /// CreatureDictionary. A foreach over such a variable gets boxed DictionaryEntry items,
            /// while loops over .Values or through a Dictionary&lt;int, CreatureData&gt; reference,
            /// as in SetItemList, get CreatureData directly.
            /// </summary>
            public new IDictionaryEnumerator GetEnumerator()
            {
                return ((IDictionary)this).GetEnumerator();
            }
        }

        // Minutes the server takes to give back one action or battle point.
        public int chargeApTime = 5;
        /// <summary>
        /// The battle point interval is fixed, while chargeApTime is a public field that can be
        /// changed at run time.
        /// </summary>
        private const int ChargeBpTime = 5;

        #region profile and currencies
        public int userId;
        public string nickName = string.Empty;
        public int rank;
        public int prevRank;
        public long exp;
        public int gold;
        public int gem;
        public int actionPoint;
        public int battlePoint;
        public long creaturePoint;
        public long crystal;
        public int token;
        public long adventPoint;
        public long sweep_ticket;
        public long guildPoint;
        public long guildRaidPoint;
        public int vipLevel;
        public int vipPoint;
        /// <summary>
        /// DateTime.MinValue means no charge timer is running. UpdatePoint starts one the first
        /// time the points are below their maximum.
        /// </summary>
        private DateTime _apNextTime = DateTime.MinValue;
        private DateTime _bpNextTime = DateTime.MinValue;
        #endregion

        #region inventory
        public int creatureSlotCount;
        public int itemWeaponSlotCount;
        public int itemProtectionSlotCount;
        public int itemAccessorySlotCount;
        public int itemRuneSlotCount;

        /// <summary>
        /// The dictionary and creatureSort hold the same CreatureData objects. AddCreature,
        /// InvenCreatureAsRemove and SetCreatures change them together.
        /// </summary>
        public CreatureDictionary invenCreatures = new CreatureDictionary();
        public Dictionary<int, ItemData> invenItemWeapon = new Dictionary<int, ItemData>();
        public Dictionary<int, ItemData> invenItemProtection = new Dictionary<int, ItemData>();
        public Dictionary<int, ItemData> invenItemAccessory = new Dictionary<int, ItemData>();
        public Dictionary<int, ItemData> invenItemRune = new Dictionary<int, ItemData>();

        /// <summary>
        /// Sort lists keep the item objects of the matching dictionaries in whatever order the
        /// screens last sorted them.
        /// </summary>
        public List<CreatureData> creatureSort = new List<CreatureData>();
        public List<ItemData> itemWeaponSort = new List<ItemData>();
        public List<ItemData> itemProtectionSort = new List<ItemData>();
        public List<ItemData> itemAccessorySort = new List<ItemData>();
        public List<ItemData> itemRuneSort = new List<ItemData>();
        public List<int> itemEquipList = new List<int>();

        /// <summary>
        /// New marks are kept as ids, so a removed creature or item also has to leave these lists,
        /// which the removal methods do.
        /// </summary>
        public List<int> newCreatureList = new List<int>();
        public List<int> newWeaponList = new List<int>();
        public List<int> newProtectionList = new List<int>();
        public List<int> newAccesaryList = new List<int>();
        public List<int> newRuneList = new List<int>();
        public List<int> newBookCreatureList = new List<int>();

        public InvenSortType lastSortType = InvenSortType.Grade;
        // true sorts from the highest value down.
        public bool lastSortOrder = true;
        public ItemInvenSortType lastItemSortType = ItemInvenSortType.Grade;
        public bool lastItemSortOrder = true;
        /// <summary>
        /// -1 means no creature or item is selected.
        /// </summary>
        public int lastSelectCreatureNo = -1;
        public int prevLastSelectCreatureNo = -1;
        public int lastSelectItemNo = -1;

        public List<uint> creatureBookList = new List<uint>();
        public CreatureBookData creatureBookData = new CreatureBookData();
        /// <summary>
        /// Filled in SetMyInfo from the bit words of creature_max_level.
        /// </summary>
        public CreatureBookData creatureMaxLevelData = new CreatureBookData();
        #endregion

        #region decks
        public Dictionary<int, FormationDeck> formationDeckList = new Dictionary<int, FormationDeck>();
        public FormationDeck customFormationDeck = new FormationDeck();
        public int maxDeckCost;
        /// <summary>
        /// Decks as the server sent them, with creatures named by id. They are kept so SetCreatures
        /// can rebuild formationDeckList after every creature reload.
        /// </summary>
        private List<Response.Deck> _decks = new List<Response.Deck>();
        private int _selectedDeckId;
        #endregion

        #region story progress
        // The progress index of each mode (the furthest dungeon open to play).
        public int lastNormalDungeonNo;
        public int lastHardDungeonNo;
        public int lastHellDungeonNo;
        /// <summary>
        /// Derived in SetMyInfo from the dungeon progress by GetProgressRegionNo.
        /// </summary>
        public int lastNormalRegionNo;
        public int lastHardRegionNo;
        public int lastHellRegionNo;
        public int lastDungeonNo;
        public List<int> clearRegionRewardList = new List<int>();
        public Dictionary<int, DungeonSimpleData> normalDungeonList = new Dictionary<int, DungeonSimpleData>();
        public List<RegionSimpleData> normalRegionList = new List<RegionSimpleData>();
        public List<RegionSimpleData> adventRegionList = new List<RegionSimpleData>();
        public List<RegionSimpleData> ruinsRegionList = new List<RegionSimpleData>();
        /// <summary>
        /// Dungeon id mapped to its star count, paired in SetMyInfo from two parallel lists.
        /// </summary>
        public Dictionary<int, int> starCountList = new Dictionary<int, int>();
        public List<Response.Achievement> starRewardInfoList = new List<Response.Achievement>();
        public bool IsRepetitionBattle;
        public int repetitionCount;
        public bool isWorldMapButtonLock;
        public bool isPassTutorial;
        #endregion

        #region contents
        public ContentsOnOff contentsOnOff = new ContentsOnOff();
        public int unlockGuildRank;
        public int unlockPvpRank;
        public int unlockAdventRank;
        public int unlockRuinsRank;
        #endregion

        #region guild
        public int guildId;
        public GuildData guildData = new GuildData();
        /// <summary>
        /// -1 means nothing has been requested.
        /// </summary>
        public int requestedCreatureId = -1;
        public int requestedItemId = -1;
        /// <summary>
        /// MinValue means no cooldown is recorded.
        /// </summary>
        public DateTime requestUpgradeCoolTime = DateTime.MinValue;
        public List<GuildActivityLogData> guildActivityLogList = new List<GuildActivityLogData>();
        public List<GuildActivityLogData> guildExpLogList = new List<GuildActivityLogData>();
        public List<GuildActivityLogData> guildGoldLogList = new List<GuildActivityLogData>();
        public List<GuildActivityLogData> guildRaidLogList = new List<GuildActivityLogData>();
        public List<GuildRankingData> guildRankingList = new List<GuildRankingData>();
        /// <summary>
        /// The chat lines by chat id, newest first: the chat view shows the first at the bottom.
        /// </summary>
        public SortedDictionary<long, ChatData> guildChatList = new SortedDictionary<long, ChatData>(NewestFirst);
        public SortedDictionary<long, ChatData> allChatList = new SortedDictionary<long, ChatData>(NewestFirst);
        /// <summary>
        /// Reverses the natural order, so chat id 20 sorts before 10. Static fields are initialized
        /// before any instance, which lets the two dictionaries above use it even though it is
        /// declared after them.
        /// </summary>
        static readonly IComparer<long> NewestFirst = Comparer<long>.Create((one, other) => other.CompareTo(one));
        #endregion

        #region pvp
        public int leagueTableNo;
        public int ladderPoint;
        /// <summary>
        /// Counters kept as float. SetDuelResultData adds one per recorded result.
        /// </summary>
        public float win;
        public float lose;
        public int pvpMapNo;
        public bool isFreeSeason;
        public double seasonStartTime;
        public double seasonRemainTime;
        public long leaguePastTicks;
        #endregion

        #region challenge arena and tower
        public int arenaDungeonNo;
        public int arenaRegionTableIndex;
        public int arenaDayOfWeek;
        public int arenaMyRanking;
        public int arenaMaxScore;
        public int arenaWaveCount;
        public int arenaKillCount;
        public List<ArenaRankingData> arenaRankingList = new List<ArenaRankingData>();
        public List<int> arenaRewardIndexList = new List<int>();
        public List<int> arenaDeckInfoList = new List<int>();

        public int progressTowerNo = -1;
        public int towerEnterCount;
        public int towerEnterBuyCount;
        public int sweepTowerCount;
        public double towerResetTime;
        public int towerRewardIndex;
        public List<Response.ChallengeTowerInfo> enterTowerInfoList = new List<Response.ChallengeTowerInfo>();
        #endregion

        #region rewards, events and shop
        public int mailCount;
        /// <summary>
        /// Mail uses the default ascending key order, unlike the newest-first chat dictionaries.
        /// </summary>
        public SortedDictionary<long, MailData> mailList = new SortedDictionary<long, MailData>();
        public int friend_count;
        public int achievementCount;
        public int questRewardCount;
        public int eventQuestRewardCount;
        public int guildQuestRewardCount;
        public int attendanceDataId;
        public int receivedLoginRewardCount;
        /// <summary>
        /// -1 is read in SetMyInfo as "no welcome days", and in that case the new-user popup is not
        /// flagged.
        /// </summary>
        public int welcome_reward_days = -1;
        public int remainMonthlyItemDays = -1;
        public int comebackItemDays;
        public int startItemDays;
        public Response.Reward comebackItemRward;
        public Response.Reward startItemReward;
        public int playTime;
        public Stopwatch getNowPlayTime = new Stopwatch();
        public List<int> playTimeGetRewards = new List<int>();
        public int freeGemGachaTime;
        public int freeGemItemGachaTime;
        public int freeCpGachaTime;
        public List<Response.AchievePackage> rankupPackageDataList = new List<Response.AchievePackage>();
        public List<Response.AchievePackage> adventurePackageDataList = new List<Response.AchievePackage>();
        public List<int> rankUpTableIndexList = new List<int>();
        public List<int> adventureTableIndexList = new List<int>();
        public bool isHaveToBuyRankupPackage;
        public bool isHaveToBuyAdventurPackage;
        public bool first_purchase_event;
        public bool isFirstPurchaseEvent;
        public List<int> first_purchase_index = new List<int>();
        public bool isFirst_gacha;
        public bool isFirst_itemGacha;
        public int purchase_bonus_percent;
        public long purchase_bonus_end_date;
        public DateTime purchase_bonus_end_data_time;
        public bool isPurchased_grown_up_package;
        public bool isPurchased_adventure_package;
        public long luckyRubyChatID;
        public List<Response.ChatMessage> luckyRubyLogList = new List<Response.ChatMessage>();
        public List<string> moveNoticeList = new List<string>();
        public string closePopupMoreGameURL = string.Empty;
        public string closePopupWebURL = string.Empty;
        #endregion

        #region new marks and notices
        public bool isNewAdventDungeonOpen;
        public bool isNewStoryRegionOpen;
        public bool isNewFriendResponse;
        public bool isNewAttainmentEvent;
        public bool isNewAttendanceEvent;
        public bool isGetRewardEvent;
        public bool isGetRewardAttendanceEvent;
        public bool isGetRewardVip;
        public bool isHardShop;
        public bool IsGetLuckyRubyCount;
        public bool IsGetLuckyRubyEvent;
        public bool IsGetAdventShop;
        public bool isChallengeArenaNotice;
        public bool isChallengeArenaReward;
        public bool isChallengeTowerNotice;
        public bool isMainShopBanner;
        public bool isRaidOpen;
        public bool isFreeDailyRoulette;
        public bool isTodayFirstLogin;
        public bool isNewIconBuyDaysOfLimitedItem;
        public bool isMoveNotice;
        public bool isFailFirstOpen = true;
        #endregion

        #region server replies
        /// <summary>
        /// Copies the player's profile from GET_MY_INFO: currencies, points and their charge
        /// timers, inventory sizes, guild, PvP, VIP, daily rewards, story progress with its stars,
        /// owned creatures and decks, and the tutorials the server has seen cleared.
        /// </summary>
        public void SetMyInfo(Response.MyInfo info)
        {
            nickName = info.nickname;
            // rank and prevRank both take the server's rank, so no rank change is pending right
            // after login. The deck cost limit follows from that rank.
            prevRank = rank = info.rank;
            maxDeckCost = TableUserRank.GetMaxCost(rank);
            exp = info.exp;
            gold = info.gold;
            gem = info.gem;
            actionPoint = info.action_point;
            battlePoint = info.battle_point;
            // The reply gives seconds until the next point: 90 sets the timer 90 seconds from now.
            // A value of 0 or less leaves MinValue, so the next UpdateActionPoint starts a full
            // interval.
            _apNextTime = 0 < info.action_point_time ? DateTime.Now.AddSeconds(info.action_point_time) : DateTime.MinValue;
            _bpNextTime = 0 < info.battle_point_time ? DateTime.Now.AddSeconds(info.battle_point_time) : DateTime.MinValue;
            creaturePoint = info.creature_point;
            crystal = info.crystal;
            token = info.token;
            adventPoint = info.advent_point;
            sweep_ticket = info.sweep_ticket;
            guildPoint = info.guild_point;
            guildRaidPoint = info.raid_point;
            vipLevel = info.vip_grade;
            vipPoint = info.vip_point;

            creatureSlotCount = info.inventory_size;
            itemWeaponSlotCount = info.item_inventory_size_weapon;
            itemProtectionSlotCount = info.item_inventory_size_protection;
            itemAccessorySlotCount = info.item_inventory_size_accessory;
            itemRuneSlotCount = info.item_inventory_size_rune;

            guildId = info.guild_id;
            requestedCreatureId = info.requested_creature_id;

            isFreeSeason = info.free_season;
            seasonStartTime = info.season_start_time;
            seasonRemainTime = info.season_remain_time;
            pvpMapNo = info.battle_field_no;
            leagueTableNo = info.league;
            ladderPoint = info.ladder_score;
            win = info.win;
            lose = info.lose;

            remainMonthlyItemDays = info.monthly_item_remain_days;
            comebackItemDays = info.comeback_item_days;
            startItemDays = info.start_item_days;
            welcome_reward_days = info.welcome_reward_days;
            receivedLoginRewardCount = info.attendance_days;
            attendanceDataId = info.attendance_data_id;
            isTodayFirstLogin = info.today_first_login;
            // The lobby's welcome chain shows what this login brought: start and comeback gifts, the
            // day's attendance, the new user's day, and the guest's SNS-link prompt once a day.
            DirectionFlags.instance.isStartPresentPopup = info.received_start_item_reward;
            DirectionFlags.instance.isComebackPopup = info.received_comeback_item_reward;
            DirectionFlags.instance.isDailyRewardPopup = info.today_first_login;
            // The welcome popup needs both the first login of the day and welcome days other than
            // -1.
            DirectionFlags.instance.isNewUserWelcomePopup = info.today_first_login && -1 != info.welcome_reward_days;
            DirectionFlags.instance.isSNSLoginPopup = info.today_first_login;
            isFreeDailyRoulette = info.daily_roulette;
            // Each reward count is 1 or 0, a flag for the notice badges rather than a real count.
            achievementCount = info.has_achievement_reward ? 1 : 0;
            questRewardCount = info.has_quest_reward ? 1 : 0;
            eventQuestRewardCount = info.has_event_quest_reward ? 1 : 0;
            guildQuestRewardCount = info.has_guild_quest_reward ? 1 : 0;

            lastNormalDungeonNo = info.dungeon_progress_index;
            lastHardDungeonNo = info.hard_progress_index;
            lastHellDungeonNo = info.hell_progress_index;
            // Each mode walks its linked regions from the table's start region. See
            // GetProgressRegionNo.
            lastNormalRegionNo = GetProgressRegionNo(TableInitData.GetStartRegion(1), lastNormalDungeonNo);
            lastHardRegionNo = GetProgressRegionNo(TableInitData.GetStartHardModeRegionNo(1), lastHardDungeonNo);
            lastHellRegionNo = GetProgressRegionNo(TableInitData.GetStartHellModeRegionNo(1), lastHellDungeonNo);
            // Copies the lists, so later changes to the reply do not reach the stored progress.
            clearRegionRewardList = new List<int>(info.region_reward);
            starRewardInfoList = new List<Response.Achievement>(info.star_progress);
            starCountList.Clear();
            // The two lists pair by index, and the loop stops at the shorter. Ids [101, 102, 103]
            // with counts [3, 2] give {101: 3, 102: 2}, and 103 is dropped.
            for (int i = 0; i < info.star_dungeon_ids.Count && i < info.star_count.Count; ++i)
            {
                starCountList[info.star_dungeon_ids[i]] = info.star_count[i];
            }

            // The cast keeps the bit pattern, so -1 becomes 0xFFFFFFFF with all 32 flags set.
            List<uint> maxLevelBits = new List<uint>();
            foreach (int bits in info.creature_max_level)
            {
                maxLevelBits.Add((uint)bits);
            }
            creatureMaxLevelData.SetCreatureBookData(maxLevelBits);

            // The decks name creatures by id, so they are built once the creatures are in (here when
            // my_info carries them, else on GET_CREATURE_LIST).
            _decks = info.decks;
            _selectedDeckId = info.selected_deck_id;
            // An empty creature list keeps the earlier creatures and decks. The new _decks are
            // applied on the next SetCreatureList.
            if (0 < info.creature_list.Count)
            {
                SetCreatures(info.creature_list);
            }

            foreach (int tutorialNo in info.clear_tutorial)
            {
                // Each cleared tutorial number is recorded in StorageScenario one at a time.
                StorageScenario.instance.KeepCompletedTutorial((TutorialNo)tutorialNo);
            }
        }

        public void SetCreatureList(Response msg)
        {
            // Replaces all creatures and rebuilds decks from the _decks kept by the last
            // SetMyInfo.
            SetCreatures(msg.creature_list);
        }

        /// <summary>
        /// Replaces the item inventories with GET_ITEM_LIST's items, and the equipped-item list
        /// with the items the owned creatures wear; each creature gets its worn items (their options count in battle).
        /// </summary>
        public void SetItemList(Response msg)
        {
            // All four item dictionaries and sort lists start empty. The new-mark lists are kept
            // as they are.
            invenItemWeapon.Clear();
            invenItemProtection.Clear();
            invenItemAccessory.Clear();
            invenItemRune.Clear();
            itemWeaponSort.Clear();
            itemProtectionSort.Clear();
            itemAccessorySort.Clear();
            itemRuneSort.Clear();
            foreach (Item item in msg.item_list)
            {
                // AddItem puts each item into the dictionary and sort list of its type.
                AddItem(item);
            }

            itemEquipList.Clear();
            foreach (CreatureData creature in invenCreatures.Values)
            {
                // Collects the four slots of every creature. A value of 0 or less is an empty slot
                // and is not listed.
                foreach (int itemId in new int[] { creature.itemEquipWeapon, creature.itemEquipProtection, creature.itemEquipAccessory, creature.itemEquipRune })
                {
                    if (0 < itemId)
                        itemEquipList.Add(itemId);
                }
                // Runs for every creature after the whole inventory has been added.
                creature.ComposeItemDataList();
            }
        }

        /// <summary>
        /// Stores the guild from GET_MY_GUILD_INFO; null (no guild, or the guild was left) clears it.
        /// </summary>
        public void SetGuildData(Response.GuildInfo info)
        {
            // A fresh GuildData replaces the old one even when info is null, so leaving a guild
            // leaves no stale name or abilities.
            guildData = new GuildData();
            if (null == info)
            {
                guildId = 0;
                return;
            }

            guildId = info.guild_id;
            guildData.name = info.guild_name;
            guildData.emblem = info.mark;
            guildData.guildLevel = info.level;
            guildData.memberCount = info.member_count;
            guildData.masterName = info.master_name;
            guildData.isPublic = info.auto_joining;
            guildData.rankLimit = info.rank_condition;
            guildData.ladderLimit = info.ladder_score_condition;
            SetGuildAbilities(info);
        }

        /// <summary>
        /// The guild's equipped abilities and the levels of those it has learned.
        /// </summary>
        public void SetGuildAbilities(Response.GuildInfo info)
        {
            guildData.equipAbilityList = new List<int>(info.ability_slot);
            // Index i of ability_index pairs with index i of ability_level. A repeated ability
            // index keeps the last level.
            guildData.guildAbilityList.Clear();
            for (int i = 0; i < info.ability_index.Count; ++i)
            {
                guildData.guildAbilityList[info.ability_index[i]] = info.ability_level[i];
            }
        }

        /// <summary>
        /// Each friend of a friend-list reply as a list row.
        /// </summary>
        public List<FriendSimpleData> SetFriendList(List<Response.FriendInfo> friendInfoList)
        {
            // A new list on every call, in the reply's order. The stored state is not changed.
            List<FriendSimpleData> friendList = new List<FriendSimpleData>();
            foreach (Response.FriendInfo info in friendInfoList)
            {
                friendList.Add(new FriendSimpleData(info));
            }
            return friendList;
        }

        /// <summary>
        /// Stores the challenge arena reply: the ranking list, the player's ranking, and the
        /// player's own best wave, kills and score when the list holds the player, the wave
        /// rewards received and the arena deck; with them the arena's region, dungeon and day.
        /// </summary>
        public void SetChallengeArenaData(Response msg)
        {
            arenaMyRanking = msg.my_ranking;
            // The arena is the first dungeon of its region; its wave rewards are today's.
            arenaRegionTableIndex = TableInitData.GetStartChallengeArenaRegionNo(1);
            arenaDungeonNo = TableRegion.GetStartDungeonNo(arenaRegionTableIndex);
            // The local clock's day, with Sunday as 0.
            arenaDayOfWeek = (int)System.DateTime.Now.DayOfWeek;
            arenaRewardIndexList.Clear();
            arenaRewardIndexList.AddRange(msg.received_challenge_wave_rewards);
            arenaDeckInfoList.Clear();
            arenaDeckInfoList.AddRange(msg.challenge_arena_deck);
            arenaRankingList.Clear();
            foreach (Response.ChallengeArenaRankInfo info in msg.challenge_rank_list)
            {
                arenaRankingList.Add(new ArenaRankingData(info.user_id, info.rank, info.user_rank, info.nickname,
                    info.kill_count, info.wave_count, 0, info.rank_point));
                // The player's own wave, kill and score values change only when their row is in
                // the list. Otherwise the previous values stay.
                if (info.user_id == userId)
                {
                    arenaWaveCount = info.wave_count;
                    arenaKillCount = info.kill_count;
                    arenaMaxScore = info.rank_point;
                }
            }
        }

        /// <summary>
        /// Takes the ladder score and league of a finished duel and counts the win or loss.
        /// </summary>
        public void SetDuelResultData(Response.DuelResult result)
        {
            ladderPoint = result.ladder_score;
            leagueTableNo = result.league;
            // A result that is neither victory nor defeat changes neither count.
            if (result.victory_of_defeat == Response.DuelResult.Result.VICTORY)
                win++;
            else if (result.victory_of_defeat == Response.DuelResult.Result.DEFEAT)
                lose++;
        }
        #endregion

        #region action and battle points
        /// <summary>
        /// Gives back the action points whose charge time has passed and returns the seconds until
        /// the next one, or 0 when the points are full.
        /// </summary>
        public long UpdateActionPoint()
        {
            // The cap comes from the user-rank table for the current rank.
            return UpdatePoint(ref actionPoint, TableUserRank.GetMaxAp(rank), ref _apNextTime, chargeApTime);
        }

        public long UpdateBattlePoint()
        {
            return UpdatePoint(ref battlePoint, TableUserRank.GetMaxBp(rank), ref _bpNextTime, ChargeBpTime);
        }

        public void ResetApEndTime()
        {
            // With the timer cleared, the next UpdateActionPoint starts a full interval from that
            // moment.
            _apNextTime = DateTime.MinValue;
        }

        public void ResetBpEndTime()
        {
            _bpNextTime = DateTime.MinValue;
        }

        private long UpdatePoint(ref int point, int maxPoint, ref DateTime nextTime, int chargeMinutes)
        {
            // At or above the cap nothing is charged and no time is left, so points over the cap
            // from rewards are kept.
            if (point >= maxPoint)
                return 0;

            DateTime now = DateTime.Now;
            // The first call below the cap starts a timer one full interval from now.
            if (DateTime.MinValue == nextTime)
                nextTime = now.AddMinutes(chargeMinutes);

            // One point per elapsed interval. With 3 of 10 points, an interval of 5 minutes, and
            // nextTime 12 minutes in the past, the loop adds points at −12, −7 and −2 minutes,
            // ending at 6 points with nextTime 3 minutes ahead.
            while (nextTime <= now && point < maxPoint)
            {
                point++;
                nextTime = nextTime.AddMinutes(chargeMinutes);
            }

            if (point >= maxPoint)
                return 0;
            // Rounded up, so 0.2 seconds left reports 1, not 0. The example above returns 180.
            return (long)Math.Ceiling((nextTime - now).TotalSeconds);
        }
        #endregion

        #region creatures and items
        public CreatureData GetCreatureDataAsNo(int creatureId)
        {
            CreatureData data;
            // Returns null when the id is not owned.
            invenCreatures.TryGetValue(creatureId, out data);
            return data;
        }

        public CreatureData AddCreature(int creatureId, int tableIndex, int level, int exp, int skillLevel,
            int plusLevel = 0, int plusBonusRate = 0, bool isLock = false, int transLevel = 0, int transExp = 0)
        {
            CreatureData data = new CreatureData(creatureId, tableIndex, level, skillLevel, exp, plusLevel, plusBonusRate, isLock, transLevel, transExp);
            // Removes any creature with the same id first, so the sort and new lists never hold it
            // twice. The added creature is then marked new.
            InvenCreatureAsRemove(creatureId);
            invenCreatures[creatureId] = data;
            creatureSort.Add(data);
            newCreatureList.Add(creatureId);
            return data;
        }

        public void InvenCreatureAsRemove(int creatureId)
        {
            CreatureData data = GetCreatureDataAsNo(creatureId);
            if (null == data)
                return;

            // Drops the creature from the dictionary, sort list and new-mark list together.
            invenCreatures.Remove(creatureId);
            creatureSort.Remove(data);
            newCreatureList.Remove(creatureId);
        }

        /// <summary>
        /// Takes the item off the creature that wears it.
        /// </summary>
        public void InvenCreatureItemAsRemove(int creatureId, int itemId)
        {
            CreatureData data = GetCreatureDataAsNo(creatureId);
            if (null == data)
                return;

            // Checks every slot, so an item id found in more than one slot is cleared from each.
            // Afterwards the creature's worn-item list is rebuilt.
            if (data.itemEquipWeapon == itemId) data.itemEquipWeapon = 0;
            if (data.itemEquipProtection == itemId) data.itemEquipProtection = 0;
            if (data.itemEquipAccessory == itemId) data.itemEquipAccessory = 0;
            if (data.itemEquipRune == itemId) data.itemEquipRune = 0;
            data.ComposeItemDataList();
        }

        public ItemData GetInvenItemDataAsNo(int itemId)
        {
            ItemData data;
            // Searches weapon, protection, accessory and rune in that order and returns the first
            // match, or null.
            foreach (Dictionary<int, ItemData> inventory in ItemInventories())
            {
                if (inventory.TryGetValue(itemId, out data))
                    return data;
            }
            return null;
        }

        /// <summary>
        /// How many owned items are of the table index.
        /// </summary>
        public int GetInvenItemCount(int tableIndex)
        {
            // Counts across all four inventories, so items of one table index are totalled
            // whatever their type.
            int count = 0;
            foreach (Dictionary<int, ItemData> inventory in ItemInventories())
            {
                foreach (ItemData data in inventory.Values)
                {
                    if (data.tableIndex == tableIndex)
                        count++;
                }
            }
            return count;
        }

        public ItemData AddItem(Item item)
        {
            ItemData data = new ItemData(item);
            // Removing by id first replaces an existing item with the same id, even when it sat in
            // another type's inventory.
            InvenItemDataAsRemove(data.itemId);
            // Types other than protection, accessory and rune fall into the weapon inventory and
            // weapon sort list.
            GetItemInventory(data.type)[data.itemId] = data;
            GetItemSort(data.type).Add(data);
            return data;
        }

        public void InvenItemDataAsRemove(int itemId)
        {
            ItemData data = GetInvenItemDataAsNo(itemId);
            if (null == data)
                return;

            // The item leaves its dictionary and new-mark list but stays in its sort list.
            // SortItemDataAsRemove takes it out of that list.
            GetItemInventory(data.type).Remove(itemId);
            GetNewItemList(data.type).Remove(itemId);
        }

        public void SortItemDataAsRemove(ItemData data)
        {
            if (null != data)
                GetItemSort(data.type).Remove(data);
        }

        public void AddCreatureItemForNewMark(Item item)
        {
            AddCreatureItemForNewMark(new ItemData(item));
        }

        public void AddCreatureItemForNewMark(ItemData data)
        {
            List<int> newList = GetNewItemList(data.type);
            // An id already marked is not added again.
            if (false == newList.Contains(data.itemId))
                newList.Add(data.itemId);
        }

        public void ClearNewCreatureItemList(InventoryType inventoryType)
        {
            switch (inventoryType)
            {
                // Any other inventory type clears nothing.
                case InventoryType.CreatureInv: newCreatureList.Clear(); break;
                case InventoryType.WeaponInv: newWeaponList.Clear(); break;
                case InventoryType.ProtectionInv: newProtectionList.Clear(); break;
                case InventoryType.AccessoryInv: newAccesaryList.Clear(); break;
                case InventoryType.RuneInv: newRuneList.Clear(); break;
            }
        }

        /// <summary>
        /// True when the inventory holds more than its slots.
        /// </summary>
        public bool IsInvenOver(InventoryType inventoryType = InventoryType.CreatureInv)
        {
            // Unlisted types, and the default, check the creature inventory.
            switch (inventoryType)
            {
                case InventoryType.WeaponInv: return invenItemWeapon.Count > itemWeaponSlotCount;
                case InventoryType.ProtectionInv: return invenItemProtection.Count > itemProtectionSlotCount;
                case InventoryType.AccessoryInv: return invenItemAccessory.Count > itemAccessorySlotCount;
                case InventoryType.RuneInv: return invenItemRune.Count > itemRuneSlotCount;
            }
            // Over means strictly more than the slots, so a full inventory with 50 of 50 is not
            // over.
            return invenCreatures.Count > creatureSlotCount;
        }

        public void AddCreatureSlot(int count) { creatureSlotCount += count; }
        public void AddItemWeaponSlot(int count) { itemWeaponSlotCount += count; }
        public void AddItemProtectionSlot(int count) { itemProtectionSlotCount += count; }
        public void AddItemAccessorySlot(int count) { itemAccessorySlotCount += count; }
        public void AddItemRuneSlot(int count) { itemRuneSlotCount += count; }

        /// <summary>
        /// Applies one reward: a creature or item (also the one drawn by a gacha ticket) joins the
        /// inventory, an inventory expansion adds its slots, a currency or point is added, and
        /// gems returned for an expansion beyond the limit are added.
        /// </summary>
        public void AddReward(Response.Reward reward)
        {
            // A creature data id of 0 or less means the reward holds no creature.
            if (null != reward.creature && 0 < reward.creature.creature_data_id)
            {
                Creature c = reward.creature;
                AddCreature(c.creature_id, c.creature_data_id, c.level, c.exp, c.skill_level, c.plus_level, c.plus_bonus_rate, c.creature_lock, c.transcendence_level, c.transcendence_exp);
            }
            if (null != reward.item && 0 < reward.item.item_data_id)
            {
                // Rewarded items are also marked new, which items loaded by SetItemList are not.
                AddCreatureItemForNewMark(AddItem(reward.item));
            }
            // Returned expansion gems are added whatever the reward type.
            gem += reward.expansion_return_gem;

            // The type adds its value to one currency, point or slot count. Other types add
            // nothing here.
            switch ((ItemType)reward.type)
            {
                case ItemType.Gold: gold += reward.value; break;
                case ItemType.Gem: gem += reward.value; break;
                case ItemType.Ap: actionPoint += reward.value; break;
                case ItemType.Bp: battlePoint += reward.value; break;
                case ItemType.Cp: creaturePoint += reward.value; break;
                case ItemType.Gp: guildPoint += reward.value; break;
                case ItemType.RP: guildRaidPoint += reward.value; break;
                case ItemType.Token: token += reward.value; break;
                case ItemType.AD: adventPoint += reward.value; break;
                case ItemType.DC: crystal += reward.value; break;
                case ItemType.SweepTicket: sweep_ticket += reward.value; break;
                case ItemType.User_Exp: exp += reward.value; break;
                case ItemType.InventoryExpansion: AddCreatureSlot(reward.value); break;
                case ItemType.WeaponInventoryExpansion: AddItemWeaponSlot(reward.value); break;
                case ItemType.ProtectionInventoryExpansion: AddItemProtectionSlot(reward.value); break;
                case ItemType.AccessoryInventoryExpansion: AddItemAccessorySlot(reward.value); break;
                case ItemType.RuneInventoryExpansion: AddItemRuneSlot(reward.value); break;
            }
        }

        private void SetCreatures(List<Creature> creatureList)
        {
            // Rebuilds all creatures from the list. The new-mark list is left as it is.
            invenCreatures.Clear();
            creatureSort.Clear();
            foreach (Creature creature in creatureList)
            {
                CreatureData data = new CreatureData(creature);
                invenCreatures[data.creatureId] = data;
                creatureSort.Add(data);
            }

            // Decks are rebuilt on every creature load, so each position points at the freshly
            // made CreatureData objects.
            formationDeckList.Clear();
            foreach (Response.Deck deck in _decks)
            {
                FormationDeck formationDeck = new FormationDeck(deck.deck_id);
                int[] ids = new int[] { deck.creature1_id, deck.creature2_id, deck.creature3_id, deck.creature4_id };
                // The formation's numeric value is the index into ids, from Leader while it stays
                // below 4.
                for (Formation form = Formation.Leader; (int)form < 4; form++)
                {
                    // An id the player does not own looks up null and is set as an empty position.
                    formationDeck.SetFormationDeck(GetCreatureDataAsNo(ids[(int)form]), form);
                }
                formationDeckList[deck.deck_id] = formationDeck;
                if (deck.deck_id == _selectedDeckId)
                {
                    // The server's selected deck becomes the default one.
                    formationDeck.ChangeDefaultDeck();
                }
            }
        }

        /// <summary>
        /// The arena deck (arenaDeckInfoList) becomes the custom deck and the current one: the team
        /// of an arena run. The next load of the creatures makes the selected deck current again.
        /// </summary>
        public void ChangeToArenaDeck()
        {
            for (int i = 0; i < 4; ++i)
            {
                // A position past the end of the arena list asks for id 0, which gives null unless
                // a creature has that id.
                customFormationDeck.SetFormationDeck(GetCreatureDataAsNo(i < arenaDeckInfoList.Count ? arenaDeckInfoList[i] : 0), (Formation)i);
            }
            FormationDeck.ChangeCurrentDeck(customFormationDeck);
        }

        private IEnumerable<Dictionary<int, ItemData>> ItemInventories()
        {
            // This fixed order is the order in which the item lookups search.
            yield return invenItemWeapon;
            yield return invenItemProtection;
            yield return invenItemAccessory;
            yield return invenItemRune;
        }

        private Dictionary<int, ItemData> GetItemInventory(CreatureItemType type)
        {
            switch (type)
            {
                case CreatureItemType.Protection: return invenItemProtection;
                case CreatureItemType.Accessory: return invenItemAccessory;
                case CreatureItemType.Rune: return invenItemRune;
            }
            // Weapon is also the fallback for any type not listed above.
            return invenItemWeapon;
        }

        private List<ItemData> GetItemSort(CreatureItemType type)
        {
            switch (type)
            {
                case CreatureItemType.Protection: return itemProtectionSort;
                case CreatureItemType.Accessory: return itemAccessorySort;
                case CreatureItemType.Rune: return itemRuneSort;
            }
            return itemWeaponSort;
        }

        private List<int> GetNewItemList(CreatureItemType type)
        {
            switch (type)
            {
                case CreatureItemType.Protection: return newProtectionList;
                case CreatureItemType.Accessory: return newAccesaryList;
                case CreatureItemType.Rune: return newRuneList;
            }
            return newWeaponList;
        }
        #endregion

        #region story progress
        // The progress index of each mode is the furthest dungeon open to play; every dungeon
        // before it is cleared, and it passes the mode's end dungeon once that is cleared.
        public bool IsClearNormalDungeon()
        {
            // Progress only passes the end dungeon once that dungeon is cleared. With an end
            // dungeon of 100, progress 101 counts as cleared.
            return lastNormalDungeonNo > TableInitData.GetEndDungeonNo(1);
        }

        public bool IsClearHardDungeon()
        {
            return lastHardDungeonNo > TableInitData.GetEndHardDungeonNo(1);
        }

        public bool IsClearNormalRegion(int regionNo)
        {
            return IsClearRegion(regionNo, lastNormalDungeonNo);
        }

        public bool IsClearHardRegion(int regionNo)
        {
            return IsClearRegion(regionNo, lastHardDungeonNo);
        }

        public bool IsClearHellRegion(int regionNo)
        {
            return IsClearRegion(regionNo, lastHellDungeonNo);
        }

        /// <summary>
        /// True for a cleared region whose clear reward has not been taken.
        /// </summary>
        public bool IsNotRewardGetClearRegion(int regionNo)
        {
            RegionType type = TableRegion.GetType(regionNo);
            // The region's type picks which mode's progress decides the clear. Types other than
            // Hard and Hell use normal progress.
            bool isClear = (RegionType.Hard == type) ? IsClearHardRegion(regionNo)
                : (RegionType.Hell == type) ? IsClearHellRegion(regionNo) : IsClearNormalRegion(regionNo);
            return isClear && false == clearRegionRewardList.Contains(regionNo);
        }

        /// <summary>
        /// Rebuilds the normal regions and their dungeons from the story progress: cleared up to
        /// the progress, the next one new, the rest locked.
        /// </summary>
        public void GenerateNormalRegion()
        {
            // Rebuilt from scratch, so regions and dungeons appear in the order of the region
            // sheet.
            normalRegionList.Clear();
            normalDungeonList.Clear();
            foreach (TableRegionData region in TableRegion.GetSheet().Values)
            {
                if (RegionType.Normal != region.type)
                    continue;

                int startDungeonNo = TableRegion.GetStartDungeonNo(region.no);
                int dungeonCount = TableRegion.GetDungeonCount(region.no);
                for (int i = 0; i < dungeonCount; ++i)
                {
                    // Dungeon numbers in a region are consecutive: start 11 with a count of 10
                    // covers 11 to 20.
                    normalDungeonList[startDungeonNo + i] = new DungeonSimpleData(startDungeonNo + i, GetDungeonState(startDungeonNo + i, lastNormalDungeonNo));
                }

                // A region counts as cleared once its last dungeon is behind the progress, new
                // once its first dungeon is reached, and locked otherwise.
                RegionState state = IsClearNormalRegion(region.no) ? RegionState.Cleared
                    : (DungeonState.Lock == GetDungeonState(startDungeonNo, lastNormalDungeonNo)) ? RegionState.Lock : RegionState.New;
                normalRegionList.Add(new RegionSimpleData(region.no, state));
            }
        }

        /// <summary>
        /// Rebuilds the region list of the type (ruins) from the region table.
        /// </summary>
        public void GenerateRegionByType(RegionType type)
        {
            // Any type other than Advent fills the ruins list. Every matching region gets the
            // Normal state.
            List<RegionSimpleData> regionList = (RegionType.Advent == type) ? adventRegionList : ruinsRegionList;
            regionList.Clear();
            foreach (TableRegionData region in TableRegion.GetSheet().Values)
            {
                if (type == region.type)
                    regionList.Add(new RegionSimpleData(region.no, RegionState.Normal));
            }
        }

        /// <summary>
        /// A story dungeon's state by its mode's progress, a ruins dungeon's by its open rank (as
        /// the dungeon list shows them); other dungeons are open.
        /// </summary>
        public DungeonState GetRegionDungeonState(int regionNo, int dungeonNo)
        {
            switch (TableRegion.GetType(regionNo))
            {
                case RegionType.Normal: return GetDungeonState(dungeonNo, lastNormalDungeonNo);
                case RegionType.Hard: return GetDungeonState(dungeonNo, lastHardDungeonNo);
                case RegionType.Hell: return GetDungeonState(dungeonNo, lastHellDungeonNo);
                // A ruins dungeon stays locked while its open rank is above the player's rank.
                case RegionType.Ruins: return TableDungeon.GetDungeonOpenRank(dungeonNo) > rank ? DungeonState.Lock : DungeonState.New;
            }
            return DungeonState.New;
        }

        private DungeonState GetDungeonState(int dungeonNo, int progressDungeonNo)
        {
            // With progress 15, dungeon 14 is cleared, 15 is new and 16 is locked.
            if (dungeonNo < progressDungeonNo)
                return DungeonState.Cleared;
            if (dungeonNo == progressDungeonNo)
                return DungeonState.New;
            return DungeonState.Lock;
        }

        private bool IsClearRegion(int regionNo, int progressDungeonNo)
        {
            // Last dungeon of the region. Start 11 with 10 dungeons gives 20, so progress 21 or
            // more clears the region.
            int lastDungeonNo = TableRegion.GetStartDungeonNo(regionNo) + TableRegion.GetDungeonCount(regionNo) - 1;
            return lastDungeonNo < progressDungeonNo;
        }

        /// <summary>
        /// The furthest region opened in a mode: following the linked regions from the mode's start
        /// region, the last one whose start dungeon the progress has reached.
        /// </summary>
        private int GetProgressRegionNo(int regionNo, int progressDungeonNo)
        {
            // Follows links while the next region's start dungeon has been reached. With start
            // region 1 linked to 2 (start dungeon 11) and then 3 (start dungeon 21), progress 15
            // stops at region 2. A link of 0 or less ends the chain.
            for (int next = TableRegion.GetLinkedRegionNo(regionNo); 0 < next && TableRegion.GetStartDungeonNo(next) <= progressDungeonNo; next = TableRegion.GetLinkedRegionNo(next))
            {
                regionNo = next;
            }
            return regionNo;
        }
        #endregion
    }
}
