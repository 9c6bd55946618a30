// Stand-in for the game's servers: a player's quest and achievement progress and the rewards received.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// 193_EventQuest has no reward columns: each event quest gives this many gems.
        /// </summary>
        public const int EventQuestRewardGem = 10;
        /// <summary>
        /// 193_EventQuest names no function: every row counts the event dungeons cleared, kept
        /// under this key.
        /// </summary>
        public const int EventDungeonClearFunction = 0;
        /// <summary>
        /// The functions the quest tables count, as their descriptions name them: daily quests
        /// (192) clear dungeons (2), upgrade creatures (3) and enter the challenge tower (4);
        /// achievements (191) clear dungeons (1) and collect creatures (2); guild quests (194) win
        /// matches (4), donate gold (6) and take part in guild raids (7). The PvP daily reward tiers (502) count the same wins.
        /// </summary>
        public const int DailyDungeonClearFunction = 2;
        public const int DailyCreatureUpgradeFunction = 3;
        public const int DailyChallengeTowerFunction = 4;
        public const int AchieveDungeonClearFunction = 1;
        public const int AchieveCreatureCollectFunction = 2;
        public const int GuildMatchWinFunction = 4;
        public const int GuildRaidFunction = 7;

        /// <summary>
        /// Progress by quest function (the questFunction or achieveFunc column of the quest's
        /// table), which the commands that do the thing count with Add, and the table rows whose
        /// reward was received.
        /// </summary>
        public class QuestBook
        {
            public readonly Dictionary<int, int> progress = new Dictionary<int, int>();
            public readonly HashSet<int> received = new HashSet<int>();

            public int Progress(int function)
            {
                int value;
                return progress.TryGetValue(function, out value) ? value : 0;
            }

            public void Add(int function, int amount)
            {
                progress[function] = Progress(function) + amount;
            }
        }

        public readonly QuestBook achievements = new QuestBook();
        public readonly QuestBook eventQuests = new QuestBook();

        readonly QuestBook _dailyQuests = new QuestBook();
        readonly QuestBook _guildQuests = new QuestBook();
        readonly QuestBook _pvpQuests = new QuestBook();
        DateTime _questDay;

        /// <summary>
        /// Daily, guild and PvP quests (today's wins under GuildMatchWinFunction, the 502 tiers
        /// received) start again each day (UTC).
        /// </summary>
        public QuestBook dailyQuests
        {
            get { StartQuestDay(); return _dailyQuests; }
        }

        public QuestBook guildQuests
        {
            get { StartQuestDay(); return _guildQuests; }
        }

        public QuestBook pvpQuests
        {
            get { StartQuestDay(); return _pvpQuests; }
        }

        void StartQuestDay()
        {
            if (_questDay == DateTime.UtcNow.Date) return;
            _questDay = DateTime.UtcNow.Date;
            foreach (QuestBook book in new[] { _dailyQuests, _guildQuests, _pvpQuests })
            {
                book.progress.Clear();
                book.received.Clear();
            }
        }
    }
}
