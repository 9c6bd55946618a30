using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The guild from the lobby's guild tab: making a guild, finding and joining one, its members,
    /// the day's attendance and leaving. The tab opens at the guild rank, which the stand-in's
    /// account is given between two starts.
    /// </summary>
    public class GuildTests
    {
        const string GuildTab = "click UI Root/LayoutRoot/ContentsTabView/061_GuildButton";
        const string Main = "UI Root/LayoutRoot/Views/061_GuildMain/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        const string ClosePopup = "click " + Popup + "03_DoneButton";
        const string Join = "click UI Root/LayoutRoot/Views/062_GuildListViewer/999_List/000_GuildSimpleInfo/07_JoinButton";
        const string MembersTab = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/04_Tab";

        /// <summary>
        /// A new guest at the guild rank, in the guild tab.
        /// </summary>
        static string PlayInGuildTab(GameRun run, int userId, params string[] commands)
        {
            run.PlayInLobby();
            run.server.commands.AccountOf(userId).rank = 8;
            string[] all = new string[commands.Length + 2];
            all[0] = GameRun.GuestLogin;
            all[1] = GuildTab;
            commands.CopyTo(all, 2);
            return run.Play(all);
        }

        static string CreateGuild(string name)
        {
            return "type " + Main + "11_NewGuildName " + name;
        }

        [Fact]
        public void AGuildIsMadeAndAnotherPlayerFindsAndJoinsIt()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                string made = PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton", "screen");
                string joined = PlayInGuildTab(other, 1002, "click " + Main + "10_FindGuildButton", "screen",
                    Join, "screen", ClosePopup, MembersTab, "screen",
                    "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/01_Tab", "click " + Main + "14_LeaveButton", ClosePopup, "screen");
                string[] shots = joined.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Popup + "02_Message = Welcome to Dragons!", made);
                Assert.Contains(Main + "03_MasterName = Guest1001", made);
                Assert.Contains("000_GuildSimpleInfo/05_Member = 1/20 members", shots[1]);
                Assert.Contains(Main + "04_MemberCount = 2", shots[2]);
                Assert.Contains("000_GuildMemberSimpleInfo/02_NickName = Guest1001", shots[3]);
                Assert.Contains("001_GuildMemberSimpleInfo/07_LastLogin = Online", shots[3]);
                Assert.Contains(Main + "09_NoGuild = You are in no guild. Find one to join, or make your own.", shots[4]);
                Assert.Null(run.server.commands.AccountOf(1002).guild);
                Assert.Single(run.server.commands.AccountOf(1001).guild.members);
            }
        }

        [Fact]
        public void AGuildNeedsANameItsMasterStaysAndAttendsOnceADay()
        {
            using (var run = new GameRun())
            {
                string screen = PlayInGuildTab(run, 1001, "click " + Main + "12_CreateGuildButton", "screen", ClosePopup,
                    CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton", ClosePopup,
                    "click " + Main + "14_LeaveButton", ClosePopup, "screen", ClosePopup,
                    "click " + Main + "13_AttendButton", "screen", ClosePopup, "click " + Main + "13_AttendButton", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Popup + "02_Message = Please fill in the name.", shots[1]);
                Assert.Contains(Popup + "02_Message = The guild master cannot leave the guild.", shots[2]);
                Assert.Contains(Popup + "02_Message = You attended the guild today.", shots[3]);
                Assert.Contains(Popup + "02_Message = You have already attended today.", shots[4]);
                Assert.Equal("Dragons", run.server.commands.AccountOf(1001).guild.name);
            }
        }

        [Fact]
        public void APrivateGuildGetsAJoinRequestAndAGuildNameIsTakenOnce()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton");
                GameServer.Guild guild = run.server.commands.AccountOf(1001).guild;
                guild.autoJoining = false;

                string screen = PlayInGuildTab(other, 1002, CreateGuild("dragons"), "click " + Main + "12_CreateGuildButton", "screen", ClosePopup,
                    "click " + Main + "10_FindGuildButton", Join, "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Popup + "02_Message = A guild of that name already exists.", shots[1]);
                Assert.Contains("000_GuildSimpleInfo/06_IsPublic = Private", shots[2]);
                Assert.Contains(Popup + "02_Message = Your request to join was sent. The guild master will answer it.", shots[2]);
                Assert.Single(guild.members);
                Assert.Contains(guild.chat, line => line.writer_id == 1002 && line.parsing_type == (int)MessageParsingType.JoinRequest);
            }
        }
    }
}
