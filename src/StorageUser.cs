using System;
using System.Collections.Generic;
using System.Diagnostics;

using creatures;

namespace Creatures
{
    /// <summary>
    /// The player's data as the game server last sent it: filled at start by the requests of
    /// RequestGameInfoProcessor (SetMyInfo, SetCreatureList, SetItemList, SetGuildData and the
    /// flags of the other replies).
    /// </summary>
    public partial class StorageUser : GSingleton<StorageUser>
    {
        /// <summary>
        /// The player's guild, as GET_MY_GUILD_INFO sends it.
        /// </summary>
        public class GuildData
        {
            public string name = string.Empty;
            public int emblem;
            public int guildLevel;
            public int memberCount;
            public string masterName = string.Empty;
            public bool isPublic;
            public int rankLimit;
            public int ladderLimit;
            public List<int> equipAbilityList = new List<int>();
        }

        /// <summary>
        /// Which content modes the server has switched on.
        /// </summary>
        public class ContentsOnOff
        {
            public bool _isOpen_Advent;
            public bool _isOpen_Ruins;
            public bool _isOpen_Challenge_tower;
            public bool _isOpen_Challenge_arena;
            public bool _isOpen_Hard_mode;
            public bool _isOpen_Hell_mode;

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

        #region MyInfo
        public int userId;
        public string nickName = string.Empty;
        public int rank;
        public long exp;
        public int gold;
        public int gem;
        public int actionPoint;
        public int battlePoint;
        public long creaturePoint;
        public long crystal;
        public int token;
        public long sweep_ticket;
        public long adventPoint;
        public int vipLevel;
        public int guildId;
        public long guildPoint;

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
        #endregion MyInfo

        public bool IsRepetitionBattle;
        public string closePopupMoreGameURL;
        public string closePopupWebURL;

        public GuildData guildData = null;

        #region NewMark
        public int mailCount;
        public bool isNewAdventDungeonOpen;
        public bool isNewStoryRegionOpen;
        public bool isRaidOpen;
        public bool isNewFriendResponse;
        public bool isNewAttainmentEvent;
        public bool isGetRewardEvent;
        public bool isNewAttendanceEvent;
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
        public int freeGemGachaTime;
        public int freeGemItemGachaTime;
        public int freeCpGachaTime;
        /// <summary>
        /// Play time in seconds at the last reply; getNowPlayTime runs since then.
        /// </summary>
        public int playTime;
        public Stopwatch getNowPlayTime = new Stopwatch();
        public List<int> playTimeGetRewards = new List<int>();
        #endregion NewMark

        public ContentsOnOff contentsOnOff = new ContentsOnOff();
        public List<uint> creatureBookList = new List<uint>();
        public CreatureBookData creatureBookData = new CreatureBookData();
        public List<Response.AchievePackage> rankupPackageDataList = new List<Response.AchievePackage>();
        public List<Response.AchievePackage> adventurePackageDataList = new List<Response.AchievePackage>();
        public bool isHaveToBuyRankupPackage;
        public bool isHaveToBuyAdventurPackage;

        #region Inventory
        public Dictionary<int, CreatureData> invenCreatures = new Dictionary<int, CreatureData>();
        public Dictionary<int, ItemData> invenItemWeapon = new Dictionary<int, ItemData>();
        public Dictionary<int, ItemData> invenItemProtection = new Dictionary<int, ItemData>();
        public Dictionary<int, ItemData> invenItemAccessory = new Dictionary<int, ItemData>();
        public Dictionary<int, ItemData> invenItemRune = new Dictionary<int, ItemData>();
        /// <summary>
        /// The player's decks by deck id, built from my_info.decks once the creatures are in.
        /// </summary>
        public Dictionary<int, FormationDeck> formationDeckList = new Dictionary<int, FormationDeck>();

        private List<Response.Deck> _decks = new List<Response.Deck>();
        private int _selectedDeckId;
        #endregion Inventory

        #region Progress
        private int _dungeonProgressIndex;
        private int _hardProgressIndex;
        private int _hellProgressIndex;

        /// <summary>
        /// The furthest region opened in each mode: the last region, following the linked regions
        /// from the mode's start, whose start dungeon the progress has reached.
        /// </summary>
        public int lastNormalRegionNo
        {
            get { return LastRegionNo(TableInitData.GetStartRegion(1), _dungeonProgressIndex); }
        }

        public int lastHardRegionNo
        {
            get { return LastRegionNo(TableInitData.GetStartHardModeRegionNo(1), _hardProgressIndex); }
        }

        public int lastHellRegionNo
        {
            get { return LastRegionNo(TableInitData.GetStartHellModeRegionNo(1), _hellProgressIndex); }
        }

        /// <summary>
        /// The progress index is the furthest dungeon open to play; it passes the mode's end
        /// dungeon once that is cleared.
        /// </summary>
        public bool IsClearNormalDungeon()
        {
            return _dungeonProgressIndex > TableInitData.GetEndDungeonNo(1);
        }

        public bool IsClearHardDungeon()
        {
            return _hardProgressIndex > TableInitData.GetEndHardDungeonNo(1);
        }

        private static int LastRegionNo(int regionNo, int progressIndex)
        {
            for (int next = TableRegion.GetLinkedRegionNo(regionNo); next > 0 && TableRegion.GetStartDungeonNo(next) <= progressIndex; next = TableRegion.GetLinkedRegionNo(next)) {
                regionNo = next;
            }
            return regionNo;
        }
        #endregion Progress

        public void SetMyInfo(Response.MyInfo info)
        {
            nickName = info.nickname;
            rank = info.rank;
            exp = info.exp;
            gold = info.gold;
            gem = info.gem;
            actionPoint = info.action_point;
            battlePoint = info.battle_point;
            creaturePoint = info.creature_point;
            crystal = info.crystal;
            token = info.token;
            sweep_ticket = info.sweep_ticket;
            adventPoint = info.advent_point;
            vipLevel = info.vip_grade;
            guildId = info.guild_id;
            guildPoint = info.guild_point;

            _dungeonProgressIndex = info.dungeon_progress_index;
            _hardProgressIndex = info.hard_progress_index;
            _hellProgressIndex = info.hell_progress_index;

            _decks = info.decks;
            _selectedDeckId = info.selected_deck_id;

            GSingleton<StorageScenario>.instance.SetClearTutorial(info.clear_tutorial);
        }

        /// <summary>
        /// Replaces the owned creatures, then builds the decks from them.
        /// </summary>
        public void SetCreatureList(Response msg)
        {
            invenCreatures.Clear();
            foreach (Creature creature in msg.creature_list) {
                invenCreatures[creature.creature_id] = new CreatureData(creature);
            }

            formationDeckList.Clear();
            foreach (Response.Deck deck in _decks) {
                var formationDeck = new FormationDeck(deck.deck_id);
                int[] creatureIds = { deck.creature1_id, deck.creature2_id, deck.creature3_id, deck.creature4_id };
                for (int i = 0; i < creatureIds.Length; ++i) {
                    CreatureData data;
                    if (invenCreatures.TryGetValue(creatureIds[i], out data)) {
                        formationDeck.SetFormationDeck(data, (Formation)i);
                    }
                }
                formationDeckList[deck.deck_id] = formationDeck;

                if (deck.deck_id == _selectedDeckId) {
                    formationDeck.ChangeDefaultDeck();
                }
            }
        }

        /// <summary>
        /// Replaces the owned items, each into the inventory of its kind; dedicated items have none.
        /// </summary>
        public void SetItemList(Response msg)
        {
            invenItemWeapon.Clear();
            invenItemProtection.Clear();
            invenItemAccessory.Clear();
            invenItemRune.Clear();
            foreach (Item item in msg.item_list) {
                var data = new ItemData(item);
                switch (data.type) {
                    case CreatureItemType.Weapon: invenItemWeapon[data.itemId] = data; break;
                    case CreatureItemType.Protection: invenItemProtection[data.itemId] = data; break;
                    case CreatureItemType.Accessory: invenItemAccessory[data.itemId] = data; break;
                    case CreatureItemType.Rune: invenItemRune[data.itemId] = data; break;
                }
            }
        }

        /// <summary>
        /// Null (no guild) clears it.
        /// </summary>
        public void SetGuildData(Response.GuildInfo info)
        {
            if (info == null) {
                guildData = null;
                return;
            }

            guildData = new GuildData();
            guildData.name = info.guild_name;
            guildData.emblem = info.mark;
            guildData.guildLevel = info.level;
            guildData.memberCount = info.member_count;
            guildData.masterName = info.master_name;
            guildData.isPublic = info.auto_joining;
            guildData.rankLimit = info.rank_condition;
            guildData.ladderLimit = info.ladder_score_condition;
            guildData.equipAbilityList = info.ability_slot;
        }
    }
}
