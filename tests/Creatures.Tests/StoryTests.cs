using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Creatures;
using Xunit;

namespace Creatures.Tests
{
    public class StoryTests
    {
        const string Main = "UI Root/LayoutRoot/Views/001_MainUIView/";
        const string Map = "UI Root/LayoutRoot/Views/011_WorldMapView/";
        const string World1 = Map + "00_WorldMapParent/WorldMap_203000001(Clone)/";
        const string Supporter = "UI Root/LayoutRoot/Views/012_SupporterSelectListViewer/";
        const string Result = "UI Root/DungeonUI/112_Popup_Result_Normal/";
        const string Popups = "UI Root/Popups/";
        const string SystemPopup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        const string NextLine = "click DialogPopup/DialogPopup(Clone)/03_NextButton";
        const int FirstUserId = 1001;
        const int Dungeon1_1 = 201000001;

        [Fact]
        public void TheStoryButtonLeadsThroughTheMapAndTheHelpersToAClearedDungeonAndBackToTheLobby()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayInLobby(
                    "click " + Main + "31_StoryDungeonButton",
                    "screen",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "screen",
                    "click " + Supporter + "01_StartButton",
                    "frames 60",
                    NextLine, NextLine,
                    "click UI Root/DungeonUI/21_AutoButton",
                    "frames 100",
                    NextLine, NextLine,
                    "frames 3000",
                    "screen",
                    "click " + Result + "07_ExitButton",
                    "frames 300",
                    "screen");

                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                Assert.Contains(Map + "03_RewardStarParent/00_StarCount = 0/9", screen);
                Assert.Contains(Supporter + "22_DungeonName = 1-1", screen);
                Assert.Contains(Supporter + "02_APCost = x5", screen);
                // Not yet won with three stars: no sweep.
                Assert.Contains("button " + Supporter + "11_OneSweepButton (disabled)", screen);
                Assert.Contains(Supporter + "999_SupporterList/000_SupporterSimpleInfo/04_ButtonBackground", screen);
                // The result shows CLEAR_DUNGEON's rank exp and gold and the stars the server kept.
                Assert.Contains(Result + "04_AcquireExp = " + 5 * GameServer.Account.UserExpPerActionPoint, screen);
                int stars = account.dungeonStars[Dungeon1_1];
                Assert.Contains(Result + "05_AcquireGold = " + (stars == 3 ? 300 : stars == 2 ? 200 : 100), screen);
                Assert.Equal(stars, Regex.Matches(screen, "button " + Result + "15_ResultStar/\\d+_Star\\d+\\n").Count);
                Assert.Equal(Dungeon1_1, account.storyProgress[RegionType.Normal]);
                // Exit leads back to the lobby with the new gold.
                string lobby = screen.Substring(screen.LastIndexOf("TopUserInfoView/07_Gold"));
                Assert.StartsWith("TopUserInfoView/07_Gold = " + account.gold.ToString("N0"), lobby);
                Assert.Contains(Main + "31_StoryDungeonButton", lobby);
            }
        }

        [Fact]
        public void ADungeonWonWithThreeStarsIsSweptForATicketUntilTheTicketsRunOut()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                WinWithThreeStars(account);
                account.sweepTicket = 1;
                CompleteTutorial(run, TutorialNo.RevengeBigboss);
                int gold = account.gold;

                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + Popups + "320_StoryModeSelectPopup/00_NormalButton",
                    "click " + World1 + "00_Region",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "click " + Supporter + "11_OneSweepButton",
                    "screen",
                    "click " + Popups + "500_SweepTicketPopup/03_DoneButton",
                    "click " + Supporter + "11_OneSweepButton",
                    "screen");

                // Three stars: one sweep for the gold grade's gold.
                Assert.Contains(Popups + "500_SweepTicketPopup/01_GainGold = 300", screen);
                Assert.Contains(Supporter + "13_SweepTicketCount = x0", screen);
                Assert.Equal(gold + 300, account.gold);
                Assert.Equal(0, account.sweepTicket);
                // With no ticket left the server refuses the sweep.
                Assert.EndsWith(SystemPopup + "02_Message = Not enough sweep tickets.", Lines(screen).Last(line => line.Contains("02_Message")));
                Assert.Equal(gold + 300, account.gold);
            }
        }

        [Fact]
        public void AWorldsStarRewardIsClaimedOnceItsStarsAreWon()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                WinWithThreeStars(account);
                int gems = account.gem;

                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + Map + "03_RewardStarParent/07_QuestionButton",
                    "screen",
                    "click " + Popups + "303_StarRewardPopup/99_CancelButton",
                    "click " + Map + "03_RewardStarParent/04_RewardButton",
                    "screen");

                Assert.Contains(Popups + "303_StarRewardPopup/00_Reward/00_StarCount = 3", screen);
                Assert.Contains(Popups + "303_StarRewardPopup/03_Reward/00_StarCount = 12", screen);
                Assert.Contains(Map + "03_RewardStarParent/00_StarCount = 3/9", screen);
                Assert.Contains(SystemPopup + "02_Message = Reward received.", screen);
                // The next tier (6 stars) is shown and not yet claimable.
                Assert.Contains(Map + "03_RewardStarParent/01_StarReward = Reward at 6 stars", screen);
                Assert.Equal(gems + 10, account.gem);
                Assert.Equal(195000002, account.StarRewardTier(1));
            }
        }

        /// <summary>
        /// The account as after a three-star win of 1-1.
        /// </summary>
        static void WinWithThreeStars(GameServer.Account account)
        {
            account.dungeonStars[Dungeon1_1] = 3;
            account.storyProgress[RegionType.Normal] = Dungeon1_1;
        }

        /// <summary>
        /// The device as after the tutorial: tutorials are kept in the player's PlayerPrefs.
        /// </summary>
        static void CompleteTutorial(GameRun run, TutorialNo tutorial)
        {
            string prefs = Path.Combine(run.saveFolder, "PlayerPrefs.txt");
            string done = File.ReadAllLines(prefs).Where(line => line.StartsWith("CompletedTutorial\t")).Select(line => line.Split('\t')[2] + ",").LastOrDefault();
            File.AppendAllText(prefs, "CompletedTutorial\tstring\t" + done + (int)tutorial + "\n");
        }

        static string[] Lines(string screen)
        {
            return screen.Split('\n');
        }
    }
}
