/*
 * Drives the lobby through scripted GameRun plays and asserts on the text they return. Each
 * "screen" command appends a dump of the visible UI as lines such as "path = value", "button path"
 * or "input path"; "click", "back" and "frames n" act between dumps. Several tests play once so
 * the account exists, change that account on the GameServer through its commands, and then log in
 * again with GameRun.GuestLogin so the client loads the changed state. Many assertions cut the
 * text at the last "TopUserInfoView/07_Gold" line, which every lobby dump carries, so that they
 * look only at the final screen.
 */
using System;
using System.Linq;
using Xunit;

namespace Creatures.Tests
{
    public class LobbyTests
    {
        /// <summary>
        /// Path prefix of the lobby's main view; Popups below is the prefix under which the popups
        /// open. Both are joined to child names to build click targets and to match dump lines.
        /// </summary>
        const string Main = "UI Root/LayoutRoot/Views/001_MainUIView/";
        const string Popups = "UI Root/Popups/";

        [Fact]
        public void FirstLoginOfTheDayWalksTheAttendanceAndWelcomeChainOnce()
        {
            using (var run = new GameRun())
            {
                // From a new guest: the attendance calendar opens first, then its reward notice,
                // then the welcome calendar, which is cancelled, then that one's reward notice.
                // Reopening the calendar from the special box and closing it must lead back to a
                // plain lobby.
                string screen = run.PlayFromNewGuest(
                    "screen",
                    "click " + Popups + "070_DailyRewardPopup/03_DoneButton",
                    "screen",
                    "click " + Popups + "020_PortraitSmallPopup/03_DoneButton",
                    "click " + Popups + "404_NewUserDailyRewardpopup/99_CancelButton",
                    "screen",
                    "click " + Popups + "020_PortraitSmallPopup/03_DoneButton",
                    "click " + Main + "16_SpecialBox/01_Cells/00_BtnDailyReward",
                    "click " + Popups + "070_DailyRewardPopup/03_DoneButton",
                    "screen");

                // The first dump shows the attendance calendar on day 1 with a slot worth 1,000.
                Assert.Contains("070_DailyRewardPopup/00_PopupTitle = Attendance: day 1", screen);
                Assert.Contains("070_DailyRewardPopup/01_Portrait/00_Day/SlotSprite(Clone)/02_Value = 1,000", screen);
                Assert.Contains("020_PortraitSmallPopup/00_PopupTitle = Day 1 attendance reward", screen);
                Assert.Contains("404_NewUserDailyRewardpopup/01_Days/00_Day/01_Reward/03_Amount = x1,000", screen);
                Assert.Contains("020_PortraitSmallPopup/00_PopupTitle = Welcome reward: day 1", screen);
                // The server gave day 1 of both: 1,000 gold each. Reopening the calendar grants nothing more.
                string last = screen.Substring(screen.LastIndexOf("TopUserInfoView/07_Gold"));
                // Gold must be the first line after the cut and must equal the starting gold plus
                // both 1,000 rewards. N0 groups thousands the way the label does, so under an
                // English culture 3000 becomes "3,000".
                Assert.StartsWith("TopUserInfoView/07_Gold = " + (GameServer.Account.StartingGold + 2000).ToString("N0"), last);
                // No popup is left in the last dump, so neither calendar came back after the
                // reopened one was closed.
                Assert.DoesNotContain(Popups, last);
            }
        }

        [Fact]
        public void PlayTimeRewardsListTheirTimesAndRefuseAClaimBeforeTheTime()
        {
            using (var run = new GameRun())
            {
                // Opens the special box, then the play-time rewards, then taps the first reward at
                // once, while the played time is still zero.
                string screen = run.PlayFromNewGuest(
                    "click " + Main + "13_BtnSpecial",
                    "click " + Main + "16_SpecialBox/01_Cells/02_BtnPlayTimeReward",
                    "click " + Popups + "630_PlayTimeRewardPopup/10_RewardButton",
                    "screen");

                Assert.Contains("630_PlayTimeRewardPopup/10_RewardButton/00_Value = x1000", screen);
                Assert.Contains("630_PlayTimeRewardPopup/10_RewardButton/04_Time = 10 min", screen);
                // A new account shows no time played, which is below the 10 minutes the first
                // reward needs. The claim therefore ends in the refusal message checked next.
                Assert.Contains("630_PlayTimeRewardPopup/01_PlayTime = 0 min", screen);
                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = You have not played long enough for this reward yet.", screen);
            }
        }

        /// <summary>
        /// The user id these tests look up on the GameServer as the run's account. The recommend
        /// test further down writes the same number as a literal.
        /// </summary>
        const int FirstUserId = 1001;
        /// <summary>
        /// Path of the global system popup, which the quit prompt and the refusals open.
        /// </summary>
        const string SystemPopup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";

        /// <summary>
        /// An account past every tutorial, as the server's my info tells a device.
        /// </summary>
        static GameServer.Account PastTheTutorials(GameRun run)
        {
            // Marks every tutorial number from 1 up to, but not including, TutorialNo.Count as
            // cleared. Tutorial 0 is left out. The client only sees this after its next login, so
            // callers log in again afterwards.
            GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
            for (int tutorial = 1; tutorial < (int)TutorialNo.Count; tutorial++)
                account.clearedTutorials.Add(tutorial);
            return account;
        }

        [Fact]
        public void TheBackKeyOnTheLobbyAsksToQuitAndItsDoneEndsTheGame()
        {
            using (var run = new GameRun())
            {
                // Back on the lobby opens the quit prompt, which is dumped and then cancelled. A
                // second back opens the prompt again, and its Done is pressed before the last
                // dump.
                string screen = run.PlayPastTheBeginnerTutorials(
                    "back",
                    "screen",
                    "click " + SystemPopup + "99_CancelButton",
                    "back",
                    "click " + SystemPopup + "03_DoneButton",
                    "screen");

                Assert.Contains(SystemPopup + "01_Title = Quit", screen);
                Assert.Contains(SystemPopup + "02_Message = Quit the game?", screen);
                // Cancel keeps the game; Done quits it before the last screen.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "01_Title = Quit"));
                // Only the first dump holds a lobby nickname line. The dump after Done has none,
                // which shows that the game ended.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "04_NickName = "));
            }
        }

        [Fact]
        public void TheBackKeyClosesTheOpenPopupBeforeAskingToQuit()
        {
            using (var run = new GameRun())
            {
                // Opens the daily reward popup, dumps, presses back once and dumps again.
                string screen = run.PlayPastTheBeginnerTutorials(
                    "click " + Main + "16_SpecialBox/01_Cells/00_BtnDailyReward",
                    "screen",
                    "back",
                    "screen");

                // The last nickname line belongs to the dump taken after back. The text before it
                // holds the popup; the text after it must hold neither the popup nor a quit
                // prompt.
                int back = screen.LastIndexOf("04_NickName = ");
                Assert.Contains(Popups + "070_DailyRewardPopup", screen.Substring(0, back));
                Assert.DoesNotContain(Popups + "070_DailyRewardPopup", screen.Substring(back));
                Assert.DoesNotContain(SystemPopup, screen.Substring(back));
            }
        }

        /// <summary>
        /// The stand-in's hot times (its table HotTime): a region's, every region's and PvP's.
        /// </summary>
        [Fact]
        public void HotTimesListTheirHoursAndBonusesAndMoveOpensTheRegionsMap()
        {
            using (var run = new GameRun())
            {
                // Plays once so the account exists, then clears its tutorials on the server. The
                // next login then reaches a lobby with no tutorial in the way.
                run.PlayInLobby();
                PastTheTutorials(run);

                // Opens the hot-time list, dumps it, presses Move on the first entry (a single
                // region's), and dumps the screen that follows.
                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "21_LeftBtns/01_BtnHotTime",
                    "screen",
                    "click " + Popups + "602_HotTimePopup/999_HotTimeList/000_HotTimeEventSimpleInfo/20_MoveButton",
                    "screen");

                string list = Popups + "602_HotTimePopup/999_HotTimeList/";
                // The first entry shows its hours, region, region state and two bonuses: +20% gold
                // and +50% EXP.
                Assert.Contains(list + "000_HotTimeEventSimpleInfo/01_EventTime = 18:00 ~ 20:00", screen);
                Assert.Contains(list + "000_HotTimeEventSimpleInfo/04_RegionName = 푸른 들판", screen);
                Assert.Contains(list + "000_HotTimeEventSimpleInfo/02_RegionState = Normal", screen);
                Assert.Contains(list + "000_HotTimeEventSimpleInfo/10_Event1st/00_Name = Gold", screen);
                Assert.Contains(list + "000_HotTimeEventSimpleInfo/10_Event1st/01_Value = +20%", screen);
                Assert.Contains(list + "000_HotTimeEventSimpleInfo/11_Event2nd/00_Name = EXP", screen);
                Assert.Contains(list + "000_HotTimeEventSimpleInfo/11_Event2nd/01_Value = +50%", screen);
                Assert.Contains(list + "001_HotTimeEventSimpleInfo/04_RegionName = All regions", screen);
                Assert.Contains(list + "001_HotTimeEventSimpleInfo/10_Event1st/01_Value = -30%", screen);
                Assert.Contains(list + "002_HotTimeEventSimpleInfo/04_RegionName = PvP", screen);
                Assert.Contains(list + "002_HotTimeEventSimpleInfo/10_Event1st/01_Value = +10%", screen);
                // A bonus of every region has no one region to move to.
                Assert.Contains("button " + list + "001_HotTimeEventSimpleInfo/20_MoveButton (disabled)", screen);
                // After Move, the last dump must have no popup and must show the world map with
                // that region.
                string after = screen.Substring(screen.LastIndexOf("TopUserInfoView/07_Gold"));
                Assert.DoesNotContain(Popups, after);
                Assert.Contains("011_WorldMapView/00_WorldMapParent/WorldMap_203000001(Clone)/00_Region", after);
            }
        }
        [Fact]
        public void TheLobbyShowsTheTeamOfTheSelectedDeck()
        {
            using (var run = new GameRun())
            {
                // Plays once, raises the level of the creature in the first deck's creature1 slot,
                // then logs in again.
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                // Find returns the creature whose id fills that slot; if none matched, setting
                // level would throw and fail the test.
                account.creatures.Find(creature => creature.creature_id == account.decks[0].creature1_id).level = 7;

                string screen = run.Play(GameRun.GuestLogin, "screen");

                // The leader slot shows the changed level 7. The joker slot stays at 1, so only
                // that one creature was changed.
                Assert.Contains("LayoutRoot/CreatureFormationView/00_Leader/02_Level = 7", screen);
                Assert.Contains("LayoutRoot/CreatureFormationView/03_Joker/02_Level = 1", screen);
            }
        }

        /// <summary>
        /// Rank 1 holds 30 action and 5 battle points; below that one comes back every 5 minutes on
        /// the server, whose count the top bar goes on with. The action points' clock set back 11.5
        /// minutes is the account's set-up.
        /// </summary>
        [Fact]
        public void TheTopBarCountsDownToTheNextPointsTheServerGivesBack()
        {
            using (var run = new GameRun())
            {
                // The clock is 11.5 minutes back at 10 points. That is two whole 5-minute steps,
                // giving 12/30, with 1.5 minutes into the third step. The next point is therefore
                // about 3:30 away, and the regex allows 3:20 to 3:39 for time spent running.
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                account.actionPoint = 10;
                account.apRegainTime = DateTime.UtcNow.AddMinutes(-11.5);
                account.battlePoint = 0;

                string screen = run.Play(GameRun.GuestLogin, "screen");

                Assert.Contains("TopUserInfoView/01_APLabel = 12/30", screen);
                Assert.Matches("TopUserInfoView/15_APTime = 3:[23]\\d\\n", screen);
                // The server's own account now holds 12 as well, so the server counted the
                // regained points at login and the client only shows them.
                Assert.Equal(12, account.actionPoint);
                // The battle points were full until now: their count starts.
                Assert.Contains("TopUserInfoView/04_BPLabel = 0/5", screen);
                // A count that has just started shows 5:00, or 4:5x a few seconds on, hence either
                // 4 or 5 minutes.
                Assert.Matches("TopUserInfoView/16_BPTime = [45]:\\d\\d\\n", screen);
            }
        }
        [Fact]
        public void RetryAfterABattleReturnsToTheDungeonsHelperChoice()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                PastTheTutorials(run);
                const string World1 = "UI Root/LayoutRoot/Views/011_WorldMapView/00_WorldMapParent/WorldMap_203000001(Clone)/";
                const string Supporter = "UI Root/LayoutRoot/Views/012_SupporterSelectListViewer/";
                const string NextLine = "click DialogPopup/DialogPopup(Clone)/03_NextButton";

                // Enters story 1-1 on the normal map and starts one battle, skipping two dialog
                // lines before and after the auto button. It waits 3000 frames for the result,
                // presses Retry and waits for the scene change.
                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + Popups + "320_StoryModeSelectPopup/00_NormalButton",
                    "click " + World1 + "00_Region",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "click " + Supporter + "30_RepetitionGroup/00_OneBattleButton",
                    "frames 60",
                    NextLine, NextLine,
                    "click UI Root/DungeonUI/21_AutoButton",
                    "frames 100",
                    NextLine, NextLine,
                    "frames 3000",
                    "click UI Root/DungeonUI/112_Popup_Result_Normal/08_RetryButton",
                    "frames 300",
                    "screen");
                // Back in the lobby's scene, the lobby hands on to the map, which opens the same
                // dungeon's helper choice.
                Assert.Equal(201000001, run.server.commands.AccountOf(FirstUserId).storyProgress[RegionType.Normal]);
                // The final dump starts at the last top-bar gold line. It must show the helper
                // choice for 1-1 with its start button, and neither the battle UI nor the lobby's
                // main view.
                string after = screen.Substring(screen.LastIndexOf("TopUserInfoView/07_Gold"));
                Assert.Contains(Supporter + "22_DungeonName = 1-1", after);
                Assert.Contains("button " + Supporter + "30_RepetitionGroup/00_OneBattleButton", after);
                Assert.DoesNotContain("DungeonUI", after);
                Assert.DoesNotContain(Main, after);
            }
        }
        [Fact]
        public void ThePromptToDrawShowsOnceWhenTheGemsFirstReach150()
        {
            using (var run = new GameRun())
            {
                // The first login, with gems below 150, shows no dialog.
                string first = run.PlayInLobby("screen");
                // Setting the gems to 150 on the server makes the next login show the two-line
                // prompt, stepped through with Next.
                run.server.commands.AccountOf(FirstUserId).gem = 150;
                string second = run.Play(GameRun.GuestLogin, "screen", "click DialogPopup/DialogPopup(Clone)/03_NextButton", "screen", "click DialogPopup/DialogPopup(Clone)/03_NextButton", "screen");
                string third = run.Play(GameRun.GuestLogin, "screen");

                const string Dialog = "DialogPopup/DialogPopup(Clone)/02_Text = ";
                Assert.DoesNotContain(Dialog, first);
                Assert.Contains(Dialog + "You have gathered 150 gems!", second);
                Assert.Contains(Dialog + "Spend them on a spirit draw in the Shop.", second);
                // After both Next presses the last dump has no dialog, and the third login shows
                // none either, so the prompt appears only once.
                Assert.DoesNotContain(Dialog, second.Substring(second.LastIndexOf("TopUserInfoView/07_Gold")));
                Assert.DoesNotContain(Dialog, third);
            }
        }
        [Fact]
        public void TheMenuBoxHidesOnATapAndTheMenuButtonOpensItAgain()
        {
            using (var run = new GameRun())
            {
                // A tap on the menu box hides it and the special box; a tap on the menu button
                // opens the menu box again.
                string screen = run.PlayInLobby(
                    "click " + Main + "15_MenuBox",
                    "click " + Main + "16_SpecialBox",
                    "screen",
                    "click " + Main + "11_BtnMenu",
                    "screen");

                // closed runs up to the last gold line and reopened from there, which splits the
                // text at the start of the second dump's top bar.
                string closed = screen.Substring(0, screen.LastIndexOf("TopUserInfoView/07_Gold"));
                string reopened = screen.Substring(closed.Length);
                Assert.DoesNotContain(Main + "15_MenuBox/01_Cells/10_BtnOption", closed);
                Assert.DoesNotContain(Main + "16_SpecialBox", closed);
                Assert.Contains("button " + Main + "15_MenuBox/01_Cells/10_BtnOption", reopened);
                // Reopening the menu does not bring the special box back.
                Assert.DoesNotContain(Main + "16_SpecialBox", reopened);
            }
        }

        /// <summary>
        /// The recommend button says so below its rank (101_InitData: 3); at it, the recommend
        /// popup opens with its nickname input and send button.
        /// </summary>
        [Fact]
        public void TheRecommendPopupOpensAtItsRank()
        {
            using (var run = new GameRun())
            {
                string recommend = "click " + Main + "15_MenuBox/01_Cells/06_BtnRecommend";
                // At a new account's rank the recommend button only shows a message. Raising the
                // rank to 3 on the server and logging in again makes the same taps open the popup.
                string locked = run.PlayInLobby("click " + Main + "11_BtnMenu", recommend, "screen");
                run.server.commands.AccountOf(1001).rank = 3;
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "11_BtnMenu", recommend, "screen");

                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = Recommending opens at a higher rank.", locked);
                Assert.Contains("input " + Popups + "401_RecommendEventPopup/01_NickNameInput", screen);
                Assert.Contains("button " + Popups + "401_RecommendEventPopup/02_SendButton", screen);
            }
        }

        /// <summary>
        /// The eighth clear of 1-1 raises a new player to the recommend rank (3): the lobby that
        /// the result's exit returns to goes on from the rank-up to the recommend popup.
        /// </summary>
        [Fact]
        public void ALobbyGoesOnFromARankUpToWhatFollowsIt()
        {
            using (var run = new GameRun())
            {
                // ClearsOf1_1(8) yields the commands for eight clears of 1-1. Append adds a final
                // dump, and ToArray fits the array the play takes.
                string screen = run.PlayPastTheBeginnerTutorials(GameRun.ClearsOf1_1(8).Append("screen").ToArray());

                // The lobby shows rank 3 and has gone on to the recommend popup without any tap.
                Assert.Contains(Main + "05_Rank = 3 RANK", screen);
                Assert.Contains("button " + Popups + "401_RecommendEventPopup/02_SendButton", screen);
            }
        }
    }
}
