using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The PvP tab from the lobby: league home, matching, the duel on the stand-in's arena server
    /// and the battle records. A new guest is below the PvP rank (101_InitData openPvpRank 5), so
    /// the tests raise the stand-in's account between starts.
    /// </summary>
    public class PvPTests
    {
        const string PvPTab = "click UI Root/LayoutRoot/ContentsTabView/051_PVPButton";
        const string Home = "UI Root/LayoutRoot/Views/051_PVP/";
        const string Search = "click " + Home + "15_SearchBattleButton";
        const string Dungeon = "UI Root/DungeonUI/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";

        /// <summary>
        /// A new guest's account, raised to the PvP rank.
        /// </summary>
        static GameServer.Account NewPlayerAtPvPRank(GameRun run, string command = "screen")
        {
            return NewPlayerAtPvPRank(run, command, out _);
        }

        static GameServer.Account NewPlayerAtPvPRank(GameRun run, string command, out string screen)
        {
            screen = run.PlayInLobby(command, "screen");
            GameServer.Account account = run.server.commands.AccountOf(int.Parse(Regex.Match(screen, @"04_NickName = Guest(\d+)").Groups[1].Value));
            account.rank = 5;
            return account;
        }

        [Fact]
        public void ThePvPTabIsLockedBelowItsRankThenShowsTheLeagueAndItsPopups()
        {
            using (var run = new GameRun())
            {
                string locked;
                NewPlayerAtPvPRank(run, PvPTab, out locked);
                string screen = run.Play(GameRun.GuestLogin, PvPTab, "click " + Home + "37_LeagueInfoButton", "screen",
                    "click UI Root/Popups/670_PvPLeagueInfoPoup/99_CancelButton", "click " + Home + "38_SeasonRewardButton", "screen");

                Assert.Contains(Popup + "01_Title = PvP locked", locked);
                Assert.DoesNotContain(Home + "15_SearchBattleButton", locked);
                Assert.Contains(Home + "05_WinAndLose = [9ad5ff]0[ffffff]/[ffa6a6]0", screen);
                Assert.Contains(Home + "08_LeagueRewardGold = 100", screen);
                Assert.Contains(Home + "10_SeasonNumber = Season on", screen);
                Assert.Contains(Home + "21_DailyReward01/02_RewardValue = x1,000", screen);
                Assert.Contains("button " + Home + "21_DailyReward01 (disabled)", screen);
                Assert.Contains("670_PvPLeagueInfoPoup/999_List/001_PvPLeagueInfoSimpleInfo/04_LadderPoint = 300", screen);
                Assert.Contains("671_PvPSeasonRewardPopup/999_List/002_PvPSeasonRewardSimpleInfo/03_RewardItem01/05_RewardName = 20,000", screen);
            }
        }

        /// <summary>
        /// Today's first win opens the first daily reward, which is received once.
        /// </summary>
        [Fact]
        public void ADailyWinRewardIsReceivedOnce()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = NewPlayerAtPvPRank(run);
                account.pvpQuests.Add(GameServer.Account.GuildMatchWinFunction, 1);
                int gold = account.gold;
                string screen = run.Play(GameRun.GuestLogin, PvPTab, "screen", "click " + Home + "21_DailyReward01", "screen");

                Assert.Contains(Home + "06_TodayWin = 1", screen);
                Assert.Contains("button " + Home + "21_DailyReward01\n", screen);
                Assert.Contains("button " + Home + "22_DailyReward02 (disabled)", screen);
                Assert.Contains("UI Root/Popups/020_PortraitSmallPopup/00_PopupTitle = Reward", screen);
                Assert.Equal(gold + 1000, account.gold);
                Assert.Contains("button " + Home + "21_DailyReward01 (disabled)", screen.Substring(screen.LastIndexOf("06_TodayWin")));
            }
        }

        [Fact]
        public void TooFewBattlePointsStopTheSearch()
        {
            using (var run = new GameRun())
            {
                NewPlayerAtPvPRank(run).battlePoint = 0;
                string screen = run.Play(GameRun.GuestLogin, PvPTab, Search, "screen");

                Assert.Contains(Popup + "02_Message = Not enough battle points.", screen);
                Assert.DoesNotContain("055_PvpSelectDeckView", screen);
            }
        }

        /// <summary>
        /// Search, deck and coin, then the duel against the stand-in's opponent played to its end
        /// with the auto button; the result counts in the league and the records list the duel.
        /// </summary>
        [Fact]
        public void ADuelFromTheSearchToTheResultCountsInTheLeagueAndTheRecords()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = NewPlayerAtPvPRank(run);
                int battlePoints = account.battlePoint;
                string screen = run.Play(GameRun.GuestLogin, PvPTab, Search, "screen", "click UI Root/LayoutRoot/Views/055_PvpSelectDeckView/11_ReadyButton",
                    "click " + Dungeon + "34_PvPMacroButton", "screen", "click " + Dungeon + "134_Popup_PvPMacro/01_MacroList/00_Greeting",
                    "click " + Dungeon + "21_AutoButton", "frames 1500", "screen",
                    "click " + Dungeon + "115_Popup_Result_PvP/05_ExitButton", "screen", "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/04_Tab", "screen");

                Assert.Contains("055_PvpSelectDeckView/12_EnemyLadder/05_RankValue = 1", screen);
                Assert.Contains("134_Popup_PvPMacro/01_MacroList/00_Greeting/00_Label", screen);
                string result = account.win == 1 ? "Victory" : "Defeat";
                Assert.Equal(1, account.win + account.lose);
                Assert.Equal(battlePoints - 1, account.battlePoint);
                Assert.Contains(Dungeon + "115_Popup_Result_PvP/01_Result = " + result, screen);
                Assert.Contains(Home + "05_WinAndLose = [9ad5ff]" + account.win + "[ffffff]/[ffa6a6]" + account.lose, screen);
                Assert.Contains("000_BattleRecordSimpleInfo/05_ResultType = " + (account.win == 1 ? "[9ad5ff]WIN" : "[ffa6a6]LOSE"), screen);
                Assert.Contains("button UI Root/LayoutRoot/Views/056_BattleRecordListViewer/999_RecordList/000_BattleRecordSimpleInfo/08_ReplayButton\n", screen);
            }
        }
    }
}
