/*
 * Drives the game through GameRun scripts of clicks, frame waits and screen dumps, and checks the
 * dumped text against the server's account records. The first test plays a new guest into the
 * lobby and takes the guest number from the nickname to look up its account. It checks that the
 * rank, gold and gems on screen match that account, then starts again and expects the same
 * nickname. The second test runs without a server and expects the start to end in the connection
 * error popup.
 */
using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGuestReachesTheLobbyAndTheNextStartLogsTheSameGuestIn()
        {
            using (var run = new GameRun())
            {
                string lobby = run.PlayFromNewGuest("screen");

                // Group 1 captures the whole nickname and group 2 only its digits, which are the
                // account id: "Guest1001" gives AccountOf(1001).
                Match nickname = Regex.Match(lobby, @"001_MainUIView/04_NickName = (Guest(\d+))");
                Assert.True(nickname.Success, lobby);
                GameServer.Account account = run.server.commands.AccountOf(int.Parse(nickname.Groups[2].Value));
                Assert.Contains("001_MainUIView/05_Rank = " + account.rank + " RANK", lobby);
                // N0 adds group separators under the current culture, so 3000 gold is expected as
                // "3,000" in an English culture.
                Assert.Contains("TopUserInfoView/07_Gold = " + account.gold.ToString("N0"), lobby);
                Assert.Contains("TopUserInfoView/09_Gem = " + account.gem, lobby);
                // The lobby opened to its end: it closes the contents frame's title.
                Assert.DoesNotContain("ContentsFrame/01_Title", lobby);

                // A new Play on the same run starts the game again; the nickname must equal group
                // 1 from the first start, so no new account was made.
                string again = run.Play(GameRun.GuestLogin, "screen");
                Assert.Contains("001_MainUIView/04_NickName = " + nickname.Groups[1].Value, again);
            }
        }

        [Fact]
        public void WithoutTheServerTheStartEndsInTheConnectionErrorPopup()
        {
            using (var run = new GameRun(withServer: false))
            {
                // The guest login is confirmed, 700 frames pass, and the screen is dumped; the
                // popup's answer then leads to the second dump. The last check looks only after
                // "Connection error", so the login button from the first start does not count.
                string screen = run.Play(GameRun.GuestLogin, GameRun.ConfirmPopup, "frames 700", "screen", GameRun.ConfirmPopup, "screen");

                Assert.Contains("00_SystemSmallPopup(Clone)/01_Title = Connection error", screen);
                Assert.DoesNotContain("001_MainUIView", screen);
                Assert.DoesNotContain("PatchErrorlPopup", screen);
                // The popup's answer restarts the game: the logo, then the title's login box again.
                Assert.Contains("button " + GameRun.GuestLogin.Substring("click ".Length), screen.Substring(screen.IndexOf("Connection error")));
            }
        }
    }
}
