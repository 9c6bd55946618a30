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
        /// <summary>
        /// Guild exp earned by guild quests, kept with the player until the guild keeps it.
        /// </summary>
        public int guildExp;

        readonly QuestBook _dailyQuests = new QuestBook();
        readonly QuestBook _guildQuests = new QuestBook();
        DateTime _questDay;

        /// <summary>
        /// Daily and guild quests start again each day (UTC).
        /// </summary>
        public QuestBook dailyQuests
        {
            get { StartQuestDay(); return _dailyQuests; }
        }

        public QuestBook guildQuests
        {
            get { StartQuestDay(); return _guildQuests; }
        }

        void StartQuestDay()
        {
            if (_questDay == DateTime.UtcNow.Date) return;
            _questDay = DateTime.UtcNow.Date;
            foreach (QuestBook book in new[] { _dailyQuests, _guildQuests })
            {
                book.progress.Clear();
                book.received.Clear();
            }
        }
    }
}
