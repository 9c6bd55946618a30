using Xunit;

namespace Creatures.Tests
{
    public class LobbyTests
    {
        const string Main = "UI Root/LayoutRoot/Views/001_MainUIView/";
        const string Popups = "UI Root/Popups/";

        [Fact]
        public void FirstLoginOfTheDayWalksTheAttendanceAndWelcomeChainOnce()
        {
            using (var run = new GameRun())
            {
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

                Assert.Contains("070_DailyRewardPopup/00_PopupTitle = Attendance: day 1", screen);
                Assert.Contains("070_DailyRewardPopup/01_Portrait/00_Day/SlotSprite(Clone)/02_Value = 1,000", screen);
                Assert.Contains("020_PortraitSmallPopup/00_PopupTitle = Day 1 attendance reward", screen);
                Assert.Contains("404_NewUserDailyRewardpopup/01_Days/00_Day/01_Reward/03_Amount = x1,000", screen);
                Assert.Contains("020_PortraitSmallPopup/00_PopupTitle = Welcome reward: day 1", screen);
                // The server gave day 1 of both: 1,000 gold each. Reopening the calendar grants nothing more.
                string last = screen.Substring(screen.LastIndexOf("TopUserInfoView/07_Gold"));
                Assert.StartsWith("TopUserInfoView/07_Gold = " + (GameServer.Account.StartingGold + 2000).ToString("N0"), last);
                Assert.DoesNotContain(Popups, last);
            }
        }

        [Fact]
        public void PlayTimeRewardsListTheirTimesAndRefuseAClaimBeforeTheTime()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayFromNewGuest(
                    "click " + Main + "13_BtnSpecial",
                    "click " + Main + "16_SpecialBox/01_Cells/02_BtnPlayTimeReward",
                    "click " + Popups + "630_PlayTimeRewardPopup/10_RewardButton",
                    "screen");

                Assert.Contains("630_PlayTimeRewardPopup/10_RewardButton/00_Value = x1000", screen);
                Assert.Contains("630_PlayTimeRewardPopup/10_RewardButton/04_Time = 10 min", screen);
                Assert.Contains("630_PlayTimeRewardPopup/01_PlayTime = 0 min", screen);
                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = You have not played long enough for this reward yet.", screen);
            }
        }
    }
}
