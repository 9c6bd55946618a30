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
        /// A table's reward (Account.GiveReward) and the goods totals.
        /// </summary>
        static void AddTableReward(Account account, Response response, int type, int no, int amount)
        {
            response.rewards.AddRange(account.GiveReward(type, no, amount));
            account.SetGoods(response);
        }

        /// <summary>
        /// The quest rows of a table (daily or guild) but the milestones, each by its function: -1
        /// once received.
        /// </summary>
        static void AddQuestProgress(TableFile table, Account.QuestBook book, int milestoneFunction, List<Response.Achievement> list)
        {
            foreach (TableRow row in table.rows)
            {
                int function = row.Int("questFunction");
                if (function == milestoneFunction) continue;
                list.Add(Progress(function, row.no, book.received.Contains(row.no) ? -1 : book.Progress(function)));
            }
        }

        /// <summary>
        /// The row that quest_func names by its function (not a milestone), or null; its progress must
        /// reach functionValue and its reward not yet be received.
        /// </summary>
        static ErrorCode QuestRewardRefusal(TableFile table, Account.QuestBook book, int function, out TableRow row)
        {
            row = table.rows.Find(quest => quest.Int("questFunction") == function);
            if (row == null || function == DailyQuestCountFunction) return ErrorCode.kInvalidQuestFunc;
            if (book.received.Contains(row.no)) return ErrorCode.kAlreadyReceiveReward;
            if (book.Progress(function) < row.Int("functionValue")) return ErrorCode.kInCompleteQuest;
            return ErrorCode.kOk;
        }

        static int DailyQuestsDone(Account account)
        {
            return TableFile.Get("192_DailyQuest").rows.FindAll(row => row.Int("questFunction") != DailyQuestCountFunction
                && (account.dailyQuests.received.Contains(row.no) || account.dailyQuests.Progress(row.Int("questFunction")) >= row.Int("functionValue"))).Count;
        }

        [Command(C2S_Command.GET_QUEST_PROGRESS)]
        void GetQuestProgress(Session session, Request request, Response response)
        {
            TableFile table = TableFile.Get("192_DailyQuest");
            AddQuestProgress(table, session.account.dailyQuests, DailyQuestCountFunction, response.quest_progress);
            foreach (TableRow row in table.rows)
                if (row.Int("questFunction") == DailyQuestCountFunction && session.account.dailyQuests.received.Contains(row.no))
                    response.received_quest_achievement_rewards.Add(row.no);
        }

        /// <summary>
        /// quest_func is a quest's function, or the row number of a milestone of quests done.
        /// </summary>
        [Command(C2S_Command.RECEIVE_QUEST_REWARD)]
        void ReceiveQuestReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableFile table = TableFile.Get("192_DailyQuest");
            TableRow row = table.Find(request.quest_func);
            ErrorCode refusal;
            if (row != null && row.Int("questFunction") == DailyQuestCountFunction)
                refusal = account.dailyQuests.received.Contains(row.no) ? ErrorCode.kAlreadyReceiveReward
                    : DailyQuestsDone(account) < row.Int("functionValue") ? ErrorCode.kInCompleteQuest : ErrorCode.kOk;
            else
                refusal = QuestRewardRefusal(table, account.dailyQuests, request.quest_func, out row);
            response.error_code = (int)refusal;
            if (refusal != ErrorCode.kOk) return;
            account.dailyQuests.received.Add(row.no);
            AddTableReward(account, response, row.Int("rewardType"), row.Int("rewardNo"), row.Int("rewardAmount"));
        }

        [Command(C2S_Command.GET_GUILD_QUEST_PROGRESS)]
        void GetGuildQuestProgress(Session session, Request request, Response response)
        {
            if (session.account.guild == null) response.error_code = (int)ErrorCode.kNotBelongGuild;
            else AddQuestProgress(TableFile.Get("194_GuildQuest"), session.account.guildQuests, -1, response.guild_quest_progress);
        }

        /// <summary>
        /// The guild reward (guildRewardType, rewardNo, rewardAmount) and the guild's guildExpValue.
        /// </summary>
        [Command(C2S_Command.RECEIVE_GUILD_QUEST_REWARD)]
        void ReceiveGuildQuestReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow row = null;
            ErrorCode refusal = account.guild == null ? ErrorCode.kNotBelongGuild : QuestRewardRefusal(TableFile.Get("194_GuildQuest"), account.guildQuests, request.quest_func, out row);
            response.error_code = (int)refusal;
            if (refusal != ErrorCode.kOk) return;
            account.guildQuests.received.Add(row.no);
            account.guild.exp += row.Int("guildExpValue");
            response.server_guild_exp = account.guild.exp;
            AddTableReward(account, response, row.Int("guildRewardType"), row.Int("rewardNo"), row.Int("rewardAmount"));
        }

        /// <summary>
        /// The row of each achievement function the player is at: the first tier, then each
        /// linkedAchieveNo once the tier before is received.
        /// </summary>
        static TableRow AchievementTier(Account account, int function)
        {
            TableFile table = TableFile.Get("191_Achievement");
            TableRow row = table.rows.Find(tier => tier.Int("achieveFunc") == function && tier.Int("tier") == 1);
            while (row != null && account.achievements.received.Contains(row.no) && row.Int("linkedAchieveNo") != -1) row = table.Find(row.Int("linkedAchieveNo"));
            return row;
        }

        [Command(C2S_Command.GET_ACHIEVEMENT_PROGRESS)]
        void GetAchievementProgress(Session session, Request request, Response response)
        {
            foreach (TableRow row in TableFile.Get("191_Achievement").rows)
            {
                int function = row.Int("achieveFunc");
                if (row.Int("tier") != 1) continue;
                TableRow tier = AchievementTier(session.account, function);
                response.achievement_progress.Add(Progress(function, tier.no, session.account.achievements.received.Contains(tier.no) ? -1 : session.account.achievements.Progress(function)));
            }
        }

        /// <summary>
        /// The gems (acheiveRewardGem) of the tier the player is at.
        /// </summary>
        [Command(C2S_Command.RECEIVE_ACHIEVEMENT_REWARD)]
        void ReceiveAchievementReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow tier = AchievementTier(account, request.achieve_func);
            if (tier == null) response.error_code = (int)ErrorCode.kInvalidAchieveFunc;
            else if (account.achievements.received.Contains(tier.no)) response.error_code = (int)ErrorCode.kCannotAchievement;
            else if (account.achievements.Progress(request.achieve_func) < tier.Int("value")) response.error_code = (int)ErrorCode.kNotAchieve;
            else
            {
                account.achievements.received.Add(tier.no);
                AddTableReward(account, response, (int)ItemType.Gem, 0, tier.Int("acheiveRewardGem"));
            }
        }

        /// <summary>
        /// Each row of 193_EventQuest, its number as the event_seq the client claims it by.
        /// </summary>
        [Command(C2S_Command.GET_EVENT_QUEST_PROGRESS)]
        void GetEventQuestProgress(Session session, Request request, Response response)
        {
            Account.QuestBook book = session.account.eventQuests;
            foreach (TableRow row in TableFile.Get("193_EventQuest").rows)
                response.event_quest_progress.Add(Progress(row.no, row.no, book.received.Contains(row.no) ? -1 : book.Progress(Account.EventDungeonClearFunction)));
        }

        [Command(C2S_Command.RECEIVE_EVENT_QUEST_REWARD)]
        void ReceiveEventQuestReward(Session session, Request request, Response response)
        {
            Account account = session.account;
            TableRow row = TableFile.Get("193_EventQuest").Find(request.event_seq);
            if (row == null) response.error_code = (int)ErrorCode.kInvalidQuestFunc;
            else if (account.eventQuests.received.Contains(row.no)) response.error_code = (int)ErrorCode.kAlreadyReceiveReward;
            else if (account.eventQuests.Progress(Account.EventDungeonClearFunction) < row.Int("functionValue")) response.error_code = (int)ErrorCode.kInCompleteQuest;
            else
            {
                account.eventQuests.received.Add(row.no);
                AddTableReward(account, response, (int)ItemType.Gem, 0, Account.EventQuestRewardGem);
            }
        }
    }
}
