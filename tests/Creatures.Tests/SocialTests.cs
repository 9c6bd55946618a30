/*
 * Plays the social screens from the lobby: finding friends, the friend list with gifts and
 * matches, requests between two clients, mail from gifts, chat and the recommend event. Each test
 * starts a new guest, sends commands and checks slices of the screen dump. Two tests build a
 * second GameRun from the first, so two clients play against one server and find each other as
 * Guest1001 and Guest1002; the first must create its guest before the second does.
 */
using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// Friends, chat and mail, played from the lobby against the server stand-in, whose own
    /// players (Alice, Bruno, Chloe, Daniel) accept a friend request at once and send a gift back.
    /// </summary>
    public class SocialTests
    {
        /// <summary>
        /// A whole click command for the friends menu, unlike Tab, which needs a tab name appended.
        /// </summary>
        const string Friends = "click UI Root/LayoutRoot/Views/001_MainUIView/15_MenuBox/01_Cells/04_BtnFriends";
        const string Tab = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/";
        const string FriendList = "UI Root/LayoutRoot/Views/071_FriendsListView/";
        const string FindList = "UI Root/LayoutRoot/Views/072_FriendsFindListView/";
        /// <summary>
        /// The first row of the find list's results.
        /// </summary>
        const string FoundRow = FindList + "999_FriendFindListView/000_FriendSimpleInfo/";
        const string Mailbox = "UI Root/LayoutRoot/Views/091_Mail/";
        const string Chat = "UI Root/LayoutRoot/ChattingView/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";

        /// <summary>
        /// Types the nickname and clicks search: two commands in one string, separated by a
        /// newline.
        /// </summary>
        static string Search(string nickname)
        {
            return "type " + FindList + "03_TxtSearch " + nickname + "\nclick " + FindList + "02_BtnSearch";
        }

        /// <summary>
        /// The number before "/" in the first action-point label, e.g. "01_APLabel = 12/30" gives
        /// 12; with no such label int.Parse throws.
        /// </summary>
        static int ActionPoints(string screen)
        {
            return int.Parse(Regex.Match(screen, @"01_APLabel = (\d+)/").Groups[1].Value);
        }

        [Fact]
        public void FindFriendsRecommendsPlayersAndSearchesByName()
        {
            using (var run = new GameRun())
            {
                // Opens the find tab, dumps the recommendations, then searches "ch" and dumps the
                // result.
                string screen = run.PlayFromNewGuest(Friends, Tab + "02_Tab", "screen", Search("ch"), "screen");

                // Everything before the search field showing "ch" is the recommendation list seen
                // on opening the tab.
                string recommended = screen.Substring(0, screen.IndexOf("03_TxtSearch = ch"));
                foreach (string name in new[] { "Alice", "Bruno", "Chloe", "Daniel" })
                    Assert.Contains("/02_NickName = " + name, recommended);
                // The rest is the search result: one matching player only, with a request button.
                string found = screen.Substring(recommended.Length);
                Assert.Contains(FoundRow + "02_NickName = Chloe", found);
                Assert.DoesNotContain("02_NickName = Alice", found);
                Assert.Contains("button " + FoundRow + "06_RequestButton", found);
            }
        }

        [Fact]
        public void SearchingWithoutANameOrForNoOneSaysSo()
        {
            using (var run = new GameRun())
            {
                // The empty search gives a popup, confirmed before the second search for a name no
                // player has.
                string screen = run.PlayFromNewGuest(Friends, Tab + "02_Tab", Search(""), "screen", GameRun.ConfirmPopup, Search("zz"), "screen");

                Assert.Contains(Popup + "02_Message = Enter a nickname to search for.", screen);
                Assert.Contains(FindList + "99_NoData/01_Label = No player found", screen);
            }
        }

        [Fact]
        public void FriendsListGiftsEveryFriendAndAFriendlyMatchNeedsTheFriendOnline()
        {
            using (var run = new GameRun())
            {
                // Requests the first found row, who accepts at once, so the friend list then holds
                // one.
                string screen = run.PlayFromNewGuest(Friends, Tab + "02_Tab", "click " + FoundRow + "06_RequestButton", Tab + "01_Tab", "screen",
                    "click " + FriendList + "03_AllGiftButton", "screen", GameRun.ConfirmPopup,
                    "click " + FriendList + "999_FriendListView/000_FriendSimpleInfo/05_BattleButton", "screen");

                Assert.Contains(FriendList + "01_FriendCount = 1/30", screen);
                Assert.Contains(FriendList + "999_FriendListView/000_FriendSimpleInfo/02_NickName = Alice", screen);
                Assert.Contains(Popup + "01_Title = Gifts sent", screen);
                // After sending all gifts, the row's gift button is disabled.
                Assert.Contains("000_FriendSimpleInfo/04_GiftButton (disabled)", screen);
                Assert.Contains(Popup + "02_Message = Your friend is not online.", screen);
            }
        }

        [Fact]
        public void ARequestIsSentReceivedAcceptedAndTheFriendRemoved()
        {
            using (var first = new GameRun())
            using (var second = new GameRun(first))
            {
                // The first run signs in before the second, so it becomes Guest1001 and the second
                // Guest1002.
                first.PlayFromNewGuest();
                // The second player searches for the first and requests; tab 04 lists sent
                // requests with a cancel button.
                string sent = second.PlayFromNewGuest(Friends, Tab + "02_Tab", Search("Guest1001"), "click " + FoundRow + "06_RequestButton", Tab + "04_Tab", "screen");
                Assert.Contains("074_FriendsRequestListView/999_FriendRequestListView/000_FriendSimpleInfo/02_NickName = Guest1001", sent);
                Assert.Contains("button UI Root/LayoutRoot/Views/074_FriendsRequestListView/999_FriendRequestListView/000_FriendSimpleInfo/07_CancelButton", sent);

                const string Received = "UI Root/LayoutRoot/Views/073_FriendsResponseListView/999_FriendResponseListView/000_FriendSimpleInfo/";
                const string RemoveRow = "UI Root/LayoutRoot/Views/075_FriendsRemoveListView/999_FriendRemoveListView/000_FriendSimpleInfo/";
                // The first player signs in again, accepts the received request on tab 03, then
                // removes Guest1002 through the remove list.
                string screen = first.Play(GameRun.GuestLogin, Friends, Tab + "03_Tab", "screen", "click " + Received + "08_AcceptButton", Tab + "01_Tab", "screen",
                    "click " + FriendList + "02_RemoveButton", "click " + RemoveRow + "10_RemoveButton", GameRun.ConfirmPopup, "screen");

                Assert.Contains(Received + "02_NickName = Guest1002", screen);
                Assert.Contains(FriendList + "999_FriendListView/000_FriendSimpleInfo/02_NickName = Guest1002", screen);
                // After removal the friend count is back to 0.
                Assert.Contains("075_FriendsRemoveListView/01_FriendCount = 0/30", screen);
            }
        }

        [Fact]
        public void DeletingAllReceivedRequestsWithNoneSaysSo()
        {
            using (var run = new GameRun())
            {
                // A new player has no received requests, so deleting all only shows this message.
                string screen = run.PlayFromNewGuest(Friends, Tab + "03_Tab", "click UI Root/LayoutRoot/Views/073_FriendsResponseListView/02_AllCancle", "screen");

                Assert.Contains(Popup + "02_Message = There is no such friend request.", screen);
            }
        }

        [Fact]
        public void AFriendsGiftComesByMailAndIsReceivedOneOrAll()
        {
            using (var run = new GameRun())
            {
                // Requests the first two found rows and gifts both, so two gifts come back as
                // mail.
                run.PlayFromNewGuest(Friends, Tab + "02_Tab", "click " + FoundRow + "06_RequestButton",
                    "click " + FindList + "999_FriendFindListView/001_FriendSimpleInfo/06_RequestButton", Tab + "01_Tab", "click " + FriendList + "03_AllGiftButton");
                // Signs in again to read the mail: one opened and received, then all the rest.
                string screen = run.Play(GameRun.GuestLogin, "screen", "click UI Root/LayoutRoot/Views/001_MainUIView/15_MenuBox/01_Cells/02_BtnMail",
                    "click " + Mailbox + "999_MailList/000_MailSimpleInfo", "screen", "click UI Root/Popups/022_PortraitMailPopup/03_DoneButton", "screen",
                    GameRun.ConfirmPopup, "click " + Mailbox + "01_AllReceiveButton", "screen");

                // Each screen from its action points on: the lobby, the mail, the mail received, all received.
                string[] screens = Regex.Split(screen, "(?=label UI Root/LayoutRoot/TopUserInfoView/01_APLabel)");
                // screens[0] is any text before the first dump, so the lobby is screens[1].
                Assert.Contains("022_PortraitMailPopup/01_PopupMessage = Alice", screens[2]);
                Assert.Contains("022_PortraitMailPopup/02_Portrait/00_Slot/SlotSprite(Clone)/02_Value = 1", screens[2]);
                Assert.Contains(Popup + "01_Title = Received", screens[3]);
                // Receiving one mail adds one action point to the lobby's count.
                Assert.Equal(ActionPoints(screens[1]) + 1, ActionPoints(screens[3]));
                Assert.Contains("603_MailReceiveAllPopup/02_Portrait/00_Slot/SlotSprite(Clone)/02_Value = 1", screens[4]);
                Assert.Contains("button " + Mailbox + "01_AllReceiveButton (disabled)", screens[4]);
                // Receiving all afterwards adds the second point, and the button turns disabled.
                Assert.Equal(ActionPoints(screens[1]) + 2, ActionPoints(screens[4]));
            }
        }

        [Fact]
        public void ChatShowsTheLineSentToAllButNotAForbiddenWordAndANewPlayersGuildTabIsLocked()
        {
            using (var run = new GameRun())
            {
                // Sends one plain line and one line with a forbidden word, waits 10 frames, then
                // opens the guild tab.
                string screen = run.PlayFromNewGuest("click " + Chat + "OpenChat", "type " + Chat + "01_ChattingInput Hello all", "click " + Chat + "05_NormalEnterChat",
                    "type " + Chat + "01_ChattingInput I am admin", "click " + Chat + "05_NormalEnterChat", "screen", "frames 10", "screen", "click " + Chat + "12_GuildChatButton", "screen");

                Assert.Contains("00_CommonMe/00_Message = Hello all", screen);
                Assert.Contains("00_CommonMe/01_NickName = Guest1001", screen);
                // From the first line on, the forbidden line never shows: it was refused, not
                // posted.
                Assert.DoesNotContain("I am admin", screen.Substring(screen.IndexOf("Hello all")));
                Assert.Contains("InstancePopup(Clone)/01_Message = That message holds a forbidden word.", screen);
                Assert.Contains(Popup + "01_Title = Guild locked", screen);
            }
        }

        [Fact]
        public void InvitingFacebookFriendsAsksFacebookWhichAnswersNotSignedIn()
        {
            using (var run = new GameRun())
            {
                // Five frames give the Facebook request time to answer before the dump.
                string screen = run.PlayFromNewGuest("click UI Root/LayoutRoot/Views/001_MainUIView/15_MenuBox/01_Cells/05_BtnSNS", "click UI Root/Popups/402_InviteSNSFriendsListPopup/00_Btn_Facebook", "frames 5", "screen");

                Assert.Contains("button UI Root/Popups/402_InviteSNSFriendsListPopup/00_Btn_Facebook", screen);
                // The invite button stays and no friend list popup opens.
                Assert.DoesNotContain("609_FacebookFriendListPopup", screen);
            }
        }

        /// <summary>
        /// The recommend event (the menu's button at rank 3) takes another player's nickname; the
        /// player's own or an unknown one is refused with a message, and the game goes on.
        /// </summary>
        [Fact]
        public void TheRecommendEventTakesAnotherPlayersNicknameButNotTheOwnOrAnUnknownOne()
        {
            using (var first = new GameRun())
            using (var second = new GameRun(first))
            {
                const string Recommend = "UI Root/Popups/401_RecommendEventPopup/";
                // The first run becomes Guest1001; the second will be Guest1002.
                first.PlayFromNewGuest();
                // Eight clears of stage 1-1 raise the second player to rank 3, where the menu
                // shows the recommend button.
                string screen = second.PlayInLobby(GameRun.ClearsOf1_1(8).Concat(new[] {
                    "click UI Root/LayoutRoot/Views/001_MainUIView/15_MenuBox/01_Cells/06_BtnRecommend",
                    "type " + Recommend + "01_NickNameInput Guest1002", "click " + Recommend + "02_SendButton", "screen", GameRun.ConfirmPopup,
                    "type " + Recommend + "01_NickNameInput Nobody", "click " + Recommend + "02_SendButton", "screen", GameRun.ConfirmPopup,
                    "type " + Recommend + "01_NickNameInput Guest1001", "click " + Recommend + "02_SendButton", "screen" }).ToArray());

                // Every popup message in order; only the last three belong to the three sends.
                string[] messages = Regex.Matches(screen, Regex.Escape(Popup) + "02_Message = (.*)").Select(match => match.Groups[1].Value).ToArray();
                // The own nickname Guest1002 and "Nobody" both give not found; Guest1001 is
                // thanked.
                Assert.Equal(new[] { "That player was not found.", "That player was not found.", "Thank you for your recommendation!" }, messages.Skip(messages.Length - 3));
                Assert.Contains("05_Rank = 3 RANK", screen);
                // The refusals end without a restart.
                Assert.DoesNotContain("The game will restart.", screen);
            }
        }
    }
}
