/*
 * Checks the quest frame opened from the lobby menu: daily quests, achievements, guild quests and
 * event quests. A test first plays once, sets progress on the server's account, logs in again and
 * walks through the taps. Account reads the server's only account through reflection, and Shown
 * reads a number from the last dump that shows a label. Multi-dump text is split on the chat input
 * line that every dump contains. shots[1] then runs from the first dump's chat line to the
 * second's, so shots[n] covers the nth screen.
 */
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The quest frame from the lobby's menu: daily quests, achievements, guild and event quests.
    /// Progress that other jobs make (a tower entered, event dungeons cleared, a guild joined) is
    /// given to the stand-in's account between starts.
    /// </summary>
    public class QuestsTests
    {
        const string OpenQuests = "click UI Root/LayoutRoot/Views/001_MainUIView/15_MenuBox/01_Cells/01_BtnAchievement";
        /// <summary>
        /// The tab number is appended to this: Tab + "2_Tab" clicks "…04_FourButtonGroup/02_Tab".
        /// </summary>
        const string Tab = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/0";
        const string Daily = "UI Root/LayoutRoot/Views/101_QuestView/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";

        /// <summary>
        /// The one account of the run's stand-in.
        /// </summary>
        static GameServer.Account Account(GameRun run)
        {
            // Reads the private _accountsByUserId of the server's commands as a plain IDictionary.
            // It returns the first value and null if there is none.
            var accounts = (IDictionary)typeof(GameServer.Commands).GetField("_accountsByUserId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(run.server.commands);
            foreach (GameServer.Account account in accounts.Values)
                return account;
            return null;
        }

        static int Shown(string screen, string label)
        {
            // Finds every "label = digits" value and keeps the last one, with commas removed. For
            // example "07_Gold = 12,500" gives 12500. With no match, the index -1 throws and the
            // test fails.
            MatchCollection values = Regex.Matches(screen, Regex.Escape(label) + " = ([\\d,]+)");
            return int.Parse(values[values.Count - 1].Groups[1].Value.Replace(",", ""));
        }

        [Fact]
        public void DailyQuestsShowTheirProgressAndTheTowerQuestsInfoShowsItsRankLock()
        {
            using (var run = new GameRun())
            {
                // Opens the quests and taps the info on the third daily quest, the tower quest.
                // Its disabled reward button and the rank-5 message are checked.
                string screen = run.PlayInLobby(OpenQuests, "click " + Daily + "999_List/002_QuestSimpleInfo/10_Info", "screen");

                Assert.Contains("ContentsFrame/01_Title/01_Title = Quests", screen);
                Assert.Contains("000_QuestSimpleInfo/04_Progress/02_Count = 0/3", screen);
                Assert.Contains("002_QuestSimpleInfo/01_Title", screen);
                Assert.Contains("button " + Daily + "999_List/002_QuestSimpleInfo/03_RewardButton (disabled)", screen);
                Assert.Contains(Popup + "02_Message = Opens at rank 5.", screen);
            }
        }

        /// <summary>
        /// A quest done comes first and is claimed once, then goes last without its button; the
        /// milestone of one quest done opens then, the one of two stays shut.
        /// </summary>
        [Fact]
        public void ADoneDailyQuestIsClaimedOnceAndOpensTheMilestoneOfOneQuest()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                // One unit of progress on the tower quest makes it done before the next login.
                Account(run).dailyQuests.Add(GameServer.Account.DailyChallengeTowerFunction, 1);

                // Dumps the list, claims the first row, then dumps again. It then confirms the
                // popup, taps the second and the first milestone rewards, and dumps a last time.
                string screen = run.Play(GameRun.GuestLogin, OpenQuests, "screen", "click " + Daily + "999_List/000_QuestSimpleInfo/03_RewardButton", "screen",
                    GameRun.ConfirmPopup, "click " + Daily + "02_RewardList/01_Reward", "click " + Daily + "02_RewardList/00_Reward", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                // The done quest is sorted to the first row. After its claim, gold rises by 1000
                // and the quest shows as the third row with no reward button.
                Assert.Contains("000_QuestSimpleInfo/04_Progress/02_Count = 1/1", shots[1]);
                Assert.Equal(Shown(shots[1], "TopUserInfoView/07_Gold") + 1000, Shown(shots[2], "TopUserInfoView/07_Gold"));
                Assert.Contains(Popup + "01_Title = Quest reward", shots[2]);
                Assert.Contains("002_QuestSimpleInfo/04_Progress/02_Count = 1/1", shots[2]);
                Assert.DoesNotContain("002_QuestSimpleInfo/03_RewardButton", shots[2]);
                Assert.Contains(Popup + "01_Title = Quest reward", shots[3]);
                // The server's list of received rewards holds the first of these ids and not the
                // second, which shows that only one of the two milestone taps was granted.
                Assert.Contains(192000003, Account(run).dailyQuests.received);
                Assert.DoesNotContain(192000004, Account(run).dailyQuests.received);
            }
        }

        [Fact]
        public void TheCollectorAchievementGivesItsGemsOnceAndGoesLast()
        {
            using (var run = new GameRun())
            {
                // Opens the achievements tab, dumps it, claims the first row and dumps again.
                string screen = run.PlayInLobby(OpenQuests, Tab + "2_Tab", "screen",
                    "click UI Root/LayoutRoot/Views/102_AchievementsView/999_List/000_AchievementsSimpleInfo/03_RewardButton", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                // The first row shows progress past its goal, 5/4, and can be claimed. The second
                // row is at 0/1.
                Assert.Contains("000_AchievementsSimpleInfo/05_Progress = 5/4", shots[1]);
                Assert.Contains("001_AchievementsSimpleInfo/05_Progress = 0/1", shots[1]);
                Assert.Contains(Popup + "02_Message = You received 20 gems.", shots[2]);
                // The claim adds exactly 20 gems, and the claimed achievement then sits in the
                // second row as 4/4 with no button.
                Assert.Equal(Shown(shots[1], "TopUserInfoView/09_Gem") + 20, Shown(shots[2], "TopUserInfoView/09_Gem"));
                Assert.Contains("001_AchievementsSimpleInfo/05_Progress = 4/4", shots[2]);
                Assert.DoesNotContain("001_AchievementsSimpleInfo/03_RewardButton", shots[2]);
            }
        }

        [Fact]
        public void TheGuildTabIsLockedBelowTheGuildRank()
        {
            using (var run = new GameRun())
            {
                // At a new account's rank the guild tab only opens the lock popup, and the guild
                // quest view never shows.
                string screen = run.PlayInLobby(OpenQuests, Tab + "3_Tab", "screen");

                Assert.Contains(Popup + "01_Title = Guild locked", screen);
                Assert.DoesNotContain("104_GuildQuestView", screen);
            }
        }

        [Fact]
        public void AGuildMembersRaidQuestIsClaimedAndTheDonationQuestShowsTheGoldLeft()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                GameServer.Account account = Account(run);
                // Gives the account a guild built on that account, plus one unit of guild raid
                // progress, before it logs in again.
                account.guild = new GameServer.Guild(1, "Questers", account);
                account.guildQuests.Add(GameServer.Account.GuildRaidFunction, 1);

                string screen = run.Play(GameRun.GuestLogin, OpenQuests, Tab + "3_Tab", "screen",
                    "click UI Root/LayoutRoot/Views/104_GuildQuestView/999_List/000_GuildQuestSimpleInfo/03_RewardButton", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains("000_GuildQuestSimpleInfo/04_Progress/02_Count = 1/1", shots[1]);
                // The donation quest shows its gold value, 10,000.
                Assert.Contains("001_GuildQuestSimpleInfo/08_DonationGold/01_Value = 10,000", shots[1]);
                Assert.Contains(Popup + "01_Title = Guild quest", shots[2]);
                // Claiming the raid quest raises the guild's exp on the server to 10.
                Assert.Equal(10, account.guild.exp);
            }
        }

        [Fact]
        public void AnEventQuestDoneIsClaimedForItsGems()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                // One event dungeon clear is recorded on the server, so the first event quest is
                // done while the second stays disabled.
                Account(run).eventQuests.Add(GameServer.Account.EventDungeonClearFunction, 1);

                string screen = run.Play(GameRun.GuestLogin, OpenQuests, Tab + "4_Tab", "screen",
                    "click UI Root/LayoutRoot/Views/103_EventQuestView/999_List/000_EventQuestSimpleInfo/02_RewardButton", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains("000_EventQuestSimpleInfo/03_Progress = 1/1", shots[1]);
                Assert.Contains("button UI Root/LayoutRoot/Views/103_EventQuestView/999_List/001_EventQuestSimpleInfo/02_RewardButton (disabled)", shots[1]);
                Assert.Contains(Popup + "01_Title = Event quest reward", shots[2]);
                // The claim adds exactly the server's event quest gem reward to the gems shown in
                // the top bar.
                Assert.Equal(Shown(shots[1], "TopUserInfoView/09_Gem") + GameServer.Account.EventQuestRewardGem, Shown(shots[2], "TopUserInfoView/09_Gem"));
            }
        }
    }
}
