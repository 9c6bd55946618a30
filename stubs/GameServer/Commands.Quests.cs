// Stand-in for the game's servers: daily, guild and event quests and achievements, their progress and rewards.
using System.Collections.Generic;

using Creatures;
using creatures;

namespace GameServer
{
    public partial class Commands
    {
        /// <summary>
        /// questFunction 1 of 192_DailyQuest: a milestone of daily quests done, claimed by its row
        /// number; the other rows are claimed by their function.
        /// </summary>
        const int DailyQuestCountFunction = (int)DailyQuestFunction.DailyQuestCount;

        static Response.Achievement Progress(int function, int tableNo, int value)
        {
            var progress = new Response.Achievement();
            progress.func_no = function;
            progress.tier = tableNo;
            progress.value = value;
            return progress;
        }

        /// <summary>
        /// A table's reward: amount creatures or items of data id (or drawn from gacha product) no,
        /// or amount goods.
        /// </summary>
        static void AddTableReward(Account account, Response response, ItemType type, int no, int amount)
        {
            if (type == ItemType.Creature || type == ItemType.CreatureItem || type == ItemType.GachaTicket || type == ItemType.ItemGachaTicket)
                for (int i = 0; i < amount; i++) response.rewards.Add(account.GiveReward(type, no));
            else
                response.rewards.Add(account.GiveReward(type, amount));
            account.SetBalances(response);
        }

        /// <summary>
        /// The quest rows of a table (daily or guild) but the milestones, each by its function: -1
        /// once received.
        /// </summary>
        static void AddQuestProgress(GameTable table, Account.QuestBook book, int milestoneFunction, List<Response.Achievement> list)
        {
            foreach (int no in table.nos)
            {
                int function = table.Int(no, "questFunction");
                if (function == milestoneFunction) continue;
                list.Add(Progress(function, no, book.received.Contains(no) ? -1 : book.Progress(function)));
            }
        }

        /// <summary>
        /// The row that quest_func names by its function (not a milestone), or 0; its progress must
        /// reach functionValue and its reward not yet be received.
        /// </summary>
        static ErrorCode QuestRewardRefusal(GameTable table, Account.QuestBook book, int function, out int tableNo)
        {
            tableNo = table.nos.Find(no => table.Int(no, "questFunction") == function);
            if (tableNo == 0 || function == DailyQuestCountFunction) return ErrorCode.kInvalidQuestFunc;
            if (book.received.Contains(tableNo)) return ErrorCode.kAlreadyReceiveReward;
            if (book.Progress(function) < table.Int(tableNo, "functionValue")) return ErrorCode.kInCompleteQuest;
            return ErrorCode.kOk;
        }

        static int DailyQuestsDone(Account account)
        {
            GameTable table = GameTable.Get("192_DailyQuest");
            return table.nos.FindAll(no => table.Int(no, "questFunction") != DailyQuestCountFunction
                && (account.dailyQuests.received.Contains(no) || account.dailyQuests.Progress(table.Int(no, "questFunction")) >= table.Int(no, "functionValue"))).Count;
        }

        [Command(C2S_Command.GET_QUEST_PROGRESS)]
        void GetQuestProgress(Session session, Request request, Response response)
        {
            GameTable table = GameTable.Get("192_DailyQuest");
            AddQuestProgress(table, session.account.dailyQuests, DailyQuestCountFunction, response.quest_progress);
            foreach (int no in table.nos)
                if (table.Int(no, "questFunction") == DailyQuestCountFunction && session.account.dailyQuests.received.Contains(no))
                    response.received_quest_achievement_rewards.Add(no);
        }

        /// <summary>
        /// quest_func is a quest's function, or the row number of a milestone of quests done.
        /// </summary>
        [Command(C2S_Command.RECEIVE_QUEST_REWARD)]
        void ReceiveQuestReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            GameTable table = GameTable.Get("192_DailyQuest");
            int tableNo = request.quest_func;
            ErrorCode refusal;
            if (table.Has(tableNo) && table.Int(tableNo, "questFunction") == DailyQuestCountFunction)
                refusal = account.dailyQuests.received.Contains(tableNo) ? ErrorCode.kAlreadyReceiveReward
                    : DailyQuestsDone(account) < table.Int(tableNo, "functionValue") ? ErrorCode.kInCompleteQuest : ErrorCode.kOk;
            else
                refusal = QuestRewardRefusal(table, account.dailyQuests, request.quest_func, out tableNo);
            response.error_code = (int)refusal;
            if (refusal != ErrorCode.kOk) return;
            account.dailyQuests.received.Add(tableNo);
            AddTableReward(account, response, (ItemType)table.Int(tableNo, "rewardType"), table.Int(tableNo, "rewardNo"), table.Int(tableNo, "rewardAmount"));
        }

        [Command(C2S_Command.GET_GUILD_QUEST_PROGRESS)]
        void GetGuildQuestProgress(Session session, Request request, Response response)
        {
            if (session.account.guildId == 0) response.error_code = (int)ErrorCode.kNotBelongGuild;
            else AddQuestProgress(GameTable.Get("194_GuildQuest"), session.account.guildQuests, -1, response.guild_quest_progress);
        }

        /// <summary>
        /// The guild reward (guildRewardType, rewardNo, rewardAmount) and guildExpValue.
        /// </summary>
        [Command(C2S_Command.RECEIVE_GUILD_QUEST_REWARD)]
        void ReceiveGuildQuestReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            GameTable table = GameTable.Get("194_GuildQuest");
            int tableNo = 0;
            ErrorCode refusal = account.guildId == 0 ? ErrorCode.kNotBelongGuild : QuestRewardRefusal(table, account.guildQuests, request.quest_func, out tableNo);
            response.error_code = (int)refusal;
            if (refusal != ErrorCode.kOk) return;
            account.guildQuests.received.Add(tableNo);
            account.guildExp += table.Int(tableNo, "guildExpValue");
            response.server_guild_exp = account.guildExp;
            AddTableReward(account, response, (ItemType)table.Int(tableNo, "guildRewardType"), table.Int(tableNo, "rewardNo"), table.Int(tableNo, "rewardAmount"));
        }

        /// <summary>
        /// The row of each achievement function the player is at: the first tier, then each
        /// linkedAchieveNo once the tier before is received.
        /// </summary>
        static int AchievementTier(Account account, int function)
        {
            GameTable table = GameTable.Get("191_Achievement");
            int no = table.nos.Find(row => table.Int(row, "achieveFunc") == function && table.Int(row, "tier") == 1);
            while (no != 0 && account.achievements.received.Contains(no) && table.Int(no, "linkedAchieveNo") != -1) no = table.Int(no, "linkedAchieveNo");
            return no;
        }

        [Command(C2S_Command.GET_ACHIEVEMENT_PROGRESS)]
        void GetAchievementProgress(Session session, Request request, Response response)
        {
            GameTable table = GameTable.Get("191_Achievement");
            foreach (int no in table.nos)
            {
                int function = table.Int(no, "achieveFunc");
                if (table.Int(no, "tier") != 1) continue;
                int tier = AchievementTier(session.account, function);
                response.achievement_progress.Add(Progress(function, tier, session.account.achievements.received.Contains(tier) ? -1 : session.account.achievements.Progress(function)));
            }
        }

        /// <summary>
        /// The gems (acheiveRewardGem) of the tier the player is at.
        /// </summary>
        [Command(C2S_Command.RECEIVE_ACHIEVEMENT_REWARD)]
        void ReceiveAchievementReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            GameTable table = GameTable.Get("191_Achievement");
            int tier = AchievementTier(account, request.achieve_func);
            if (tier == 0) response.error_code = (int)ErrorCode.kInvalidAchieveFunc;
            else if (account.achievements.received.Contains(tier)) response.error_code = (int)ErrorCode.kCannotAchievement;
            else if (account.achievements.Progress(request.achieve_func) < table.Int(tier, "value")) response.error_code = (int)ErrorCode.kNotAchieve;
            else
            {
                account.achievements.received.Add(tier);
                AddTableReward(account, response, ItemType.Gem, 0, table.Int(tier, "acheiveRewardGem"));
            }
        }

        /// <summary>
        /// Each row of 193_EventQuest, its number as the event_seq the client claims it by.
        /// </summary>
        [Command(C2S_Command.GET_EVENT_QUEST_PROGRESS)]
        void GetEventQuestProgress(Session session, Request request, Response response)
        {
            Account.QuestBook book = session.account.eventQuests;
            foreach (int no in GameTable.Get("193_EventQuest").nos)
                response.event_quest_progress.Add(Progress(no, no, book.received.Contains(no) ? -1 : book.Progress(Account.EventDungeonClearFunction)));
        }

        [Command(C2S_Command.RECEIVE_EVENT_QUEST_REWARD)]
        void ReceiveEventQuestReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            GameTable table = GameTable.Get("193_EventQuest");
            int no = request.event_seq;
            if (!table.Has(no)) response.error_code = (int)ErrorCode.kInvalidQuestFunc;
            else if (account.eventQuests.received.Contains(no)) response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else if (account.eventQuests.Progress(Account.EventDungeonClearFunction) < table.Int(no, "functionValue")) response.error_code = (int)ErrorCode.kInCompleteQuest;
            else
            {
                account.eventQuests.received.Add(no);
                AddTableReward(account, response, ItemType.Gem, 0, Account.EventQuestRewardGem);
            }
        }
    }
}
