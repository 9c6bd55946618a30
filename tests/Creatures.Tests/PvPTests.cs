using System.IO;
using System.Linq;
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
        const string Duel = "click UI Root/LayoutRoot/Views/055_PvpSelectDeckView/11_ReadyButton";
        const string Records = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/04_Tab";
        const string Record = "UI Root/LayoutRoot/Views/056_BattleRecordListViewer/999_RecordList/000_BattleRecordSimpleInfo/";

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
                    "click " + Dungeon + "34_PvPMacroButton", "screen", "click " + Dungeon + "134_Popup_PvPMacro/01_MacroList/00_Greeting", "screen",
                    "click " + Dungeon + "21_AutoButton", "frames 3000", "screen",
                    "click " + Dungeon + "115_Popup_Result_PvP/05_ExitButton", "screen", "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/04_Tab", "screen");

                Assert.Contains("055_PvpSelectDeckView/12_EnemyLadder/05_RankValue = 1", screen);
                Assert.Contains("134_Popup_PvPMacro/01_MacroList/00_Greeting/00_Label", screen);
                // The bubble shows, and fades after its two seconds.
                Assert.Contains(Dungeon + "35_PvPMacroBoxPlayer = ", screen);
                Assert.DoesNotContain("35_PvPMacroBoxPlayer", screen.Substring(screen.IndexOf("115_Popup_Result_PvP")));
                string result = account.win == 1 ? "Victory" : "Defeat";
                Assert.Equal(1, account.win + account.lose);
                Assert.Equal(battlePoints - 1, account.battlePoint);
                Assert.Contains(Dungeon + "115_Popup_Result_PvP/01_Result = " + result, screen);
                Assert.Contains(Home + "05_WinAndLose = [9ad5ff]" + account.win + "[ffffff]/[ffa6a6]" + account.lose, screen);
                Assert.Contains("000_BattleRecordSimpleInfo/05_ResultType = " + (account.win == 1 ? "[9ad5ff]WIN" : "[ffa6a6]LOSE"), screen);
                Assert.Contains("button UI Root/LayoutRoot/Views/056_BattleRecordListViewer/999_RecordList/000_BattleRecordSimpleInfo/08_ReplayButton\n", screen);
            }
        }
    
        /// <summary>
        /// A new PvP player's first search is the tutorial's match (FirstPvP); back from its duel,
        /// the lobby's FirstPvPEnd tutorial leads to the PvP tab again, whose searches are ranked:
        /// the stand-in takes a while to match, so the first is called off meanwhile
        /// (CANCEL_MATCHING, the battle point kept), and the next, once matched, reaches its duel in
        /// the same session (the result's exit left the arena server).
        /// </summary>
        [Fact]
        public void AfterTheFirstDuelARankedSearchIsCalledOffAndTheNextReachesItsDuel()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = NewPlayerAtPvPRank(run);
                for (int tutorial = 1; tutorial < (int)TutorialNo.FirstPvP; tutorial++)
                    if (!account.clearedTutorials.Contains(tutorial))
                        account.clearedTutorials.Add(tutorial);
                int battlePoints = account.battlePoint;
                string searchPopup = "UI Root/Popups/002_SearchPopup/";
                string exit = "click " + Dungeon + "115_Popup_Result_PvP/05_ExitButton";
                // Auto, once on, stays on for the next duel.
                string screen = run.Play(GameRun.GuestLogin, GameRun.TutorialButton, Search, Duel, "click " + Dungeon + "21_AutoButton", "frames 6000", "screen", exit,
                    GameRun.TutorialButton, Search, "screen", "click " + searchPopup + "99_CancelButton", "screen",
                    Search, "wait 3000", "screen", Duel, "frames 6000", "screen", exit, "screen");

                Assert.Contains((int)TutorialNo.FirstPvPEnd, account.clearedTutorials);
                Assert.Contains("button " + searchPopup + "99_CancelButton\n", screen);
                Assert.DoesNotContain(searchPopup + "02_PopupText = The search was called off.", screen);
                Assert.Equal(2, account.win + account.lose);
                Assert.Equal(battlePoints - 2, account.battlePoint);
                Assert.Equal(2, Regex.Matches(screen, Dungeon + "115_Popup_Result_PvP/01_Result = ").Count);
                Assert.Contains(Home + "05_WinAndLose = [9ad5ff]" + account.win + "[ffffff]/[ffa6a6]" + account.lose, screen);
            }
        }

        /// <summary>
        /// The creatures' health lines of the screen's last battle frame.
        /// </summary>
        static string[] HealthAtEnd(string screen)
        {
            return screen.Split('\n').Where(line => line.StartsWith("label UI Root/HealthGauge/")).Distinct().OrderBy(line => line).ToArray();
        }

        /// <summary>
        /// A record's replay, paused and let go, plays the duel's commands again, at four times the speed, to the same
        /// end, then offers to watch it again; leaving, also while paused, goes back to the records. Shared to the
        /// guild, the duel's replay kept by the server plays from the guild chat to the same end.
        /// </summary>
        [Fact]
        public void ARecordsReplayPlaysTheDuelAgainToTheSameEndAlsoSharedToTheGuild()
        {
            using (var run = new GameRun())
            {
                NewPlayerAtPvPRank(run).rank = 8;
                string duel = run.Play(GameRun.GuestLogin, "click UI Root/LayoutRoot/ContentsTabView/061_GuildButton", "type UI Root/LayoutRoot/Views/061_GuildMain/11_NewGuildName Dragons",
                    "click UI Root/LayoutRoot/Views/061_GuildMain/12_CreateGuildButton", "click " + Popup + "03_DoneButton",
                    PvPTab, Search, Duel, "click " + Dungeon + "21_AutoButton", "frames 3000", "screen");
                string replay = run.Play(GameRun.GuestLogin, PvPTab, Records, "click " + Record + "08_ReplayButton",
                    "frames 30", "click " + Dungeon + "24_PauseToggle", "frames 3000", "screen", "click " + Dungeon + "24_PauseToggle",
                    "click " + Dungeon + "23_SpeedButton", "click " + Dungeon + "23_SpeedButton", "frames 3000", "screen",
                    "click " + Dungeon + "117_Popup_Result_Replay/02_CancelButton", "screen");
                string left = run.Play(GameRun.GuestLogin, PvPTab, Records, "click " + Record + "08_ReplayButton", "frames 30",
                    "click " + Dungeon + "24_PauseToggle", "click " + Dungeon + "25_LeaveButton", "click " + Popup + "03_DoneButton", "frames 300", "screen");
                string chat = "UI Root/LayoutRoot/ChattingView/";
                string shared = run.Play(GameRun.GuestLogin, PvPTab, Records, "click " + Record + "09_ShareButton", "click UI Root/Popups/031_InputMiddlePopup/03_DoneButton",
                    "click " + chat + "OpenChat", "click " + chat + "12_GuildChatButton", "screen",
                    "click " + chat + "03_GuildChattingList/ChattingSimpleInfo(Clone)/02_ReplayMe/04_ReplayButton", "frames 6000", "screen");

                // The first tap pauses the replay: it stands still until the second.
                string paused = replay.Substring(0, replay.IndexOf("\n", replay.IndexOf(Dungeon + "24_PauseToggle")));
                Assert.EndsWith(Dungeon + "24_PauseToggle = false", paused);
                Assert.DoesNotContain("117_Popup_Result_Replay", paused);
                string replayEnd = replay.Substring(paused.Length, replay.IndexOf("117_Popup_Result_Replay/02_CancelButton") - paused.Length);
                Assert.Contains(Dungeon + "23_SpeedButton/Label = [eed4b2]x[ffffff]4", replayEnd);
                Assert.NotEmpty(HealthAtEnd(duel));
                Assert.Equal(HealthAtEnd(duel), HealthAtEnd(replayEnd));
                Assert.Contains("button " + Dungeon + "117_Popup_Result_Replay/01_ConfirmButton", replayEnd);
                Assert.Contains("button " + Record + "08_ReplayButton\n", replay.Substring(replay.LastIndexOf("02_CancelButton")));
                // Left while paused, the replay still goes back to the records.
                Assert.Contains("button " + Record + "08_ReplayButton\n", left);
                Assert.Contains(chat + "03_GuildChattingList/ChattingSimpleInfo(Clone)/00_CommonMe/00_Message = Watch my duel!", shared);
                Assert.Equal(HealthAtEnd(duel), HealthAtEnd(shared.Substring(shared.IndexOf("02_ReplayMe/04_ReplayButton"))));
                Assert.Contains("button " + Dungeon + "117_Popup_Result_Replay/01_ConfirmButton", shared);
            }
        }

        /// <summary>
        /// Without the duel's replay file on the device, the record can be neither watched nor shared.
        /// </summary>
        [Fact]
        public void ARecordWithoutItsReplayFileCannotBeWatched()
        {
            using (var run = new GameRun())
            {
                NewPlayerAtPvPRank(run);
                run.Play(GameRun.GuestLogin, PvPTab, Search, Duel, "click " + Dungeon + "21_AutoButton", "frames 3000");
                foreach (string replayFile in Directory.GetFiles(run.saveFolder, "replay_*.rep", SearchOption.AllDirectories))
                    File.Delete(replayFile);
                string screen = run.Play(GameRun.GuestLogin, PvPTab, Records, "screen");

                Assert.Contains("button " + Record + "08_ReplayButton (disabled)", screen);
                Assert.Contains("button " + Record + "09_ShareButton (disabled)", screen);
            }
        }

        /// <summary>
        /// "My league" ranks the players of the player's league who have duelled, "Top 100" those of
        /// every league, by ladder score.
        /// </summary>
        [Fact]
        public void MyLeagueListsTheLeaguesPlayersAndTopHundredEveryLeagues()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                GameServer.Account player = NewPlayerAtPvPRank(run);
                GameServer.Account better = NewPlayerAtPvPRank(other);
                player.win = better.win = 1;
                player.ladderScore = 40;
                better.ladderScore = 400;
                string screen = run.Play(GameRun.GuestLogin, PvPTab, "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/02_Tab", "screen",
                    "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/03_Tab", "screen");

                string myLeague = "UI Root/LayoutRoot/Views/053_LeagueMyListViewer/999_LadderList/";
                string top = "UI Root/LayoutRoot/Views/054_LeagueTopListViewer/999_LadderList/";
                Assert.NotEqual(player.league, better.league);
                Assert.Contains(myLeague + "000_LadderSimpleInfo/03_UserName = " + player.nickname, screen);
                Assert.Contains(myLeague + "000_LadderSimpleInfo/07_LadderPoint = 40", screen);
                Assert.DoesNotContain(myLeague + "001_LadderSimpleInfo", screen);
                Assert.Contains(top + "000_LadderSimpleInfo/03_UserName = " + better.nickname, screen);
                Assert.Contains(top + "001_LadderSimpleInfo/02_LadderRanking = 2", screen);
                Assert.Contains(top + "001_LadderSimpleInfo/03_UserName = " + player.nickname, screen);
            }
        }
    }
}
