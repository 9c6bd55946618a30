/*
 * Plays the guild features through GameRun clients that share one server; a client made with new
 * GameRun(run) signs in as a second guest. The ids 1001 and 1002 go to guests in the order their
 * runs first reach the lobby, so a test that lets the second client play first gives it 1001. The
 * tests read and change server state through run.server.commands.AccountOf and the Guild and Raid
 * objects it hands back, between Play calls that each open with GameRun.GuestLogin. Each dump
 * holds the chat view's input line once. Splitting on it therefore makes shots[n] the n-th dump,
 * with shots[0] holding what came before the first.
 */
using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// Opens the guild tab. Without a guild it shows the make and find buttons; inside one, the
        /// five-tab bar.
        /// </summary>
        const string GuildTab = "click UI Root/LayoutRoot/ContentsTabView/061_GuildButton";
        const string Main = "UI Root/LayoutRoot/Views/061_GuildMain/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        /// <summary>
        /// Clicks the small popup's done button. It serves both to dismiss a message and to accept
        /// a question, as the withdraw question shows.
        /// </summary>
        const string ClosePopup = "click " + Popup + "03_DoneButton";
        /// <summary>
        /// The Join button of the first guild in the found list.
        /// </summary>
        const string Join = "click UI Root/LayoutRoot/Views/062_GuildListViewer/999_List/000_GuildSimpleInfo/07_JoinButton";
        /// <summary>
        /// Fourth tab of the five-tab bar shown inside a guild: the members list.
        /// </summary>
        const string MembersTab = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/04_Tab";

        /// <summary>
        /// A new guest at the guild rank, in the guild tab.
        /// </summary>
        static string PlayInGuildTab(GameRun run, int userId, params string[] commands)
        {
            // The run makes its guest here. userId must be the id that guest receives, which
            // follows the order in which runs first reach the lobby.
            run.PlayInLobby();
            // Rank 8 opens the guild tab. It is set on the server and is used from the GuestLogin
            // that starts the run below.
            run.server.commands.AccountOf(userId).rank = 8;
            // The login and the tab go first, so the array needs commands.Length + 2 places; with
            // no commands only the tab is opened.
            string[] all = new string[commands.Length + 2];
            all[0] = GameRun.GuestLogin;
            all[1] = GuildTab;
            commands.CopyTo(all, 2);
            // Returns every dump of the run, in order.
            return run.Play(all);
        }

        static string CreateGuild(string name)
        {
            // Only types the name into the new-guild field. Making the guild needs a separate
            // click on 12_CreateGuildButton, and leaving out this step sends an empty name.
            return "type " + Main + "11_NewGuildName " + name;
        }

        [Fact]
        public void AGuildIsMadeAndAnotherPlayerFindsAndJoinsIt()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                // 1001 makes Dragons and becomes its master; "made" holds the welcome and the
                // master's name.
                string made = PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton", "screen");
                // The second guest finds the guild (shot 1), joins it (shot 2), opens the members
                // (shot 3), goes back to the first tab and leaves (shot 4).
                string joined = PlayInGuildTab(other, 1002, "click " + Main + "10_FindGuildButton", "screen",
                    Join, "screen", ClosePopup, MembersTab, "screen",
                    "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/01_Tab", "click " + Main + "14_LeaveButton", ClosePopup, "screen");
                string[] shots = joined.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Popup + "02_Message = Welcome to Dragons!", made);
                Assert.Contains(Main + "03_MasterName = Guest1001", made);
                // Before the join the guild has only its master: 1/20.
                Assert.Contains("000_GuildSimpleInfo/05_Member = 1/20 members", shots[1]);
                Assert.Contains(Main + "04_MemberCount = 2", shots[2]);
                // The first member row is the master. The second is the guest who just joined and
                // is playing, so it shows as online.
                Assert.Contains("000_GuildMemberSimpleInfo/02_NickName = Guest1001", shots[3]);
                Assert.Contains("001_GuildMemberSimpleInfo/07_LastLogin = Online", shots[3]);
                Assert.Contains(Main + "09_NoGuild = You are in no guild. Find one to join, or make your own.", shots[4]);
                // Out of the guild, its tabs are gone.
                Assert.DoesNotContain("03_TopTab/05_FiveButtonGroup/02_Tab", shots[4]);
                // Leaving clears 1002's guild on the server, and the master's guild keeps one
                // member.
                Assert.Null(run.server.commands.AccountOf(1002).guild);
                Assert.Single(run.server.commands.AccountOf(1001).guild.members);
            }
        }

        [Fact]
        public void AGuildNeedsANameItsMasterStaysAndAttendsOnceADay()
        {
            using (var run = new GameRun())
            {
                // Create with the field still empty (shot 1), then with a name. The master's leave
                // is refused (shot 2). Attending twice on the same day gives the thanks (shot 3)
                // and then the refusal (shot 4). ClosePopup follows each message so the next click
                // reaches the view.
                string screen = PlayInGuildTab(run, 1001, "click " + Main + "12_CreateGuildButton", "screen", ClosePopup,
                    CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton", ClosePopup,
                    "click " + Main + "14_LeaveButton", ClosePopup, "screen", ClosePopup,
                    "click " + Main + "13_AttendButton", "screen", ClosePopup, "click " + Main + "13_AttendButton", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Popup + "02_Message = Please fill in the name.", shots[1]);
                Assert.Contains(Popup + "02_Message = The guild master cannot leave the guild.", shots[2]);
                Assert.Contains(Popup + "02_Message = You attended the guild today.", shots[3]);
                Assert.Contains(Popup + "02_Message = You have already attended today.", shots[4]);
                // The empty-name try made no guild; the named one did, and the refused leave kept
                // the master in it.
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
                // Turned off on the server's guild object, so Join sends a request to the master
                // instead of adding the member.
                guild.autoJoining = false;

                // The lower-case "dragons" is refused as taken (shot 1), so names are compared
                // without case. Find and Join then go to the private Dragons (shot 2).
                string screen = PlayInGuildTab(other, 1002, CreateGuild("dragons"), "click " + Main + "12_CreateGuildButton", "screen", ClosePopup,
                    "click " + Main + "10_FindGuildButton", Join, "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Popup + "02_Message = A guild of that name already exists.", shots[1]);
                Assert.Contains("000_GuildSimpleInfo/06_IsPublic = Private", shots[2]);
                Assert.Contains(Popup + "02_Message = Your request to join was sent. The guild master will answer it.", shots[2]);
                // The request adds nobody: the master is still the only member.
                Assert.Single(guild.members);
                // The request is stored as a join-request line by 1002 in the guild chat; the enum
                // is compared as an int.
                Assert.Contains(guild.chat, line => line.writer_id == 1002 && line.parsing_type == (int)MessageParsingType.JoinRequest);
            }
        }

        const string Setup = "UI Root/Popups/051_GuildOptionPopup/";
        const string Rename = "UI Root/Popups/030_InputSmallPopup/";
        /// <summary>
        /// A guild chat line. The next part of an asserted path picks the line's kind: 10_Common,
        /// 11_Support or 13_GuildJoin.
        /// </summary>
        const string GuildChat = "UI Root/LayoutRoot/ChattingView/03_GuildChattingList/ChattingSimpleInfo(Clone)/";

        static string[] RenameTo(string name)
        {
            // Opens setup, chooses rename, types the name into the input popup, confirms and
            // dumps. The caller puts the login and the guild tab in front.
            return new[] { "click " + Main + "05_SetupButton", "click " + Setup + "01_ChangeGuildNameButton", "type " + Rename + "02_InputGroup/01_Input " + name, "click " + Rename + "03_DoneButton", "screen" };
        }

        [Fact]
        public void TheMasterSavesTheSettingsAndRenamesTheGuildForRubiesAMemberMayNot()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton");
                // The member, 1002, opens setup and presses Save; the asserts expect the
                // master-only refusal.
                string member = PlayInGuildTab(other, 1002, "click " + Main + "10_FindGuildButton", Join, ClosePopup,
                    "click " + Main + "05_SetupButton", "click " + Setup + "60_SaveButton", "screen");
                // The master turns the state to private, raises the rank limit one step, moves to
                // the next emblem page and picks its fourth emblem. It then saves and opens the
                // guild ranking, where the guild shows as private with 2/20 members.
                string saved = run.Play(GameRun.GuestLogin, GuildTab, "click " + Main + "05_SetupButton", "click " + Setup + "21_StateRightButton",
                    "click " + Setup + "32_RankLimitUpButton", "click " + Setup + "14_NextEmblemButton", "click " + Setup + "11_EmblemList/03_Emblem",
                    "click " + Setup + "60_SaveButton", "screen", ClosePopup, "click " + Main + "06_RankingButton", "screen");
                // The next start shows the emblem's page, so saving again keeps emblem 11.
                run.Play(GameRun.GuestLogin, GuildTab, "click " + Main + "05_SetupButton", "click " + Setup + "60_SaveButton");
                // The fresh master holds fewer rubies than a rename costs, so this first rename is
                // refused.
                string poor = run.Play(new[] { GameRun.GuestLogin, GuildTab }.Concat(RenameTo("Wyverns")).ToArray());
                // With 500 rubies the rename goes through and leaves 400. Worked: the rename costs
                // 500 - 400 = 100.
                run.server.commands.AccountOf(1001).gem = 500;
                string renamed = run.Play(new[] { GameRun.GuestLogin, GuildTab }.Concat(RenameTo("Wyverns")).ToArray());
                GameServer.Guild guild = run.server.commands.AccountOf(1001).guild;

                Assert.Contains(Popup + "02_Message = Only the guild master may do that.", member);
                Assert.Contains(Popup + "02_Message = The guild settings were saved.", saved);
                Assert.Contains("UI Root/Popups/055_GuildRankingPopup/02_MyRankingInfo/05_Public = Private", saved);
                Assert.Contains("UI Root/Popups/055_GuildRankingPopup/02_MyRankingInfo/06_Member = 2/20", saved);
                Assert.False(guild.autoJoining);
                // The asserts expect one rank-limit step to give 20, and the emblem picked on the
                // second page to give mark 11.
                Assert.Equal(20, guild.rankCondition);
                Assert.Equal(11, guild.mark);
                Assert.Contains(Popup + "02_Message = Not enough rubies.", poor);
                Assert.Contains(Popup + "02_Message = The guild has its new name.", renamed);
                Assert.Contains(Main + "01_GuildName = Wyverns", renamed);
                Assert.Equal(400, run.server.commands.AccountOf(1001).gem);
            }
        }

        /// <summary>
        /// GET_GUILD_RANKING: every guild by level and exp, the player's own with its place.
        /// </summary>
        [Fact]
        public void TheGuildRankingListsTheGuildsAndThePlayersPlace()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                // "other" reaches the lobby first, so it is 1001 and the master of Wyverns.
                PlayInGuildTab(other, 1001, CreateGuild("Wyverns"), "click " + Main + "12_CreateGuildButton");
                // "run" is 1002 and makes Dragons; its ranking popup then lists both guilds.
                string screen = PlayInGuildTab(run, 1002, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton", ClosePopup, "click " + Main + "06_RankingButton", "screen");
                const string Ranking = "UI Root/Popups/055_GuildRankingPopup/";

                // Both guilds are new. The asserts expect the first one made, Wyverns, in row 000,
                // and Dragons in row 001 as the player's own place 2.
                Assert.Contains(Ranking + "02_MyRankingInfo/00_Ranking = 2", screen);
                Assert.Contains(Ranking + "999_List/000_GuildRankingSimpleInfo/13_GuildName = Wyverns", screen);
                Assert.Contains(Ranking + "999_List/000_GuildRankingSimpleInfo/14_MasterName = Guest1001", screen);
                Assert.Contains(Ranking + "999_List/001_GuildRankingSimpleInfo/10_Ranking = 2", screen);
                Assert.Contains(Ranking + "999_List/001_GuildRankingSimpleInfo/13_GuildName = Dragons", screen);
            }
        }

        /// <summary>
        /// The answered request becomes the answer for the guild's members (NOTIFY_CHAT): the
        /// master's next start shows it without its buttons.
        /// </summary>
        [Fact]
        public void TheMasterAcceptsAJoinRequestInTheGuildChatPromotesTheNewMemberAndTheLogTellsOfIt()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton");
                // From now on, joins need the master's answer.
                run.server.commands.AccountOf(1001).guild.autoJoining = false;
                // The second guest's Join becomes a request line in the guild chat.
                PlayInGuildTab(other, 1002, "click " + Main + "10_FindGuildButton", Join);

                // Open the guild chat (shot 1) and accept (shot 2). Then open the requester
                // through its line's visit button, promote them and read the activity log (shot
                // 3).
                string screen = run.Play(GameRun.GuestLogin, GuildTab, "click UI Root/LayoutRoot/ChattingView/OpenChat",
                    "click UI Root/LayoutRoot/ChattingView/12_GuildChatButton", "screen",
                    "click " + GuildChat + "13_GuildJoin/00_OkButton", "screen",
                    "click " + GuildChat + "10_Common/30_VisitButton", "click UI Root/LayoutRoot/Views/032_VisitUIView/08_GuildManageParent/02_Promote",
                    "click " + Main + "07_ActivityLogButton", "click UI Root/Popups/056_GuildActivityLogListPopup/00_ActivityLogButton", "screen");
                string next = run.Play(GameRun.GuestLogin, GuildTab, "click UI Root/LayoutRoot/ChattingView/OpenChat", "click UI Root/LayoutRoot/ChattingView/12_GuildChatButton", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView/01_ChattingInput");
                const string Log = "UI Root/Popups/056_GuildActivityLogListPopup/999_List/";

                // Only the start of the request text is matched.
                Assert.Contains(GuildChat + "10_Common/00_Message = Guest1002님이 길드 가입을 요", shots[1]);
                Assert.Contains(GuildChat + "13_GuildJoin/02_Message = Guest1001님이 가입 요청을 수락했습니다.", shots[2]);
                Assert.DoesNotContain("13_GuildJoin/00_OkButton", shots[2]);
                // The log lists the newest entry first: the promotion above the join.
                Assert.Contains(Log + "000_GuildActivityLogSimpleInfo/00_Message = Guest1002님이 부마스터가 되었습니다.", shots[3]);
                Assert.Contains(Log + "001_GuildActivityLogSimpleInfo/00_Message = Guest1002님이 길드에 가입했습니다.", shots[3]);
                // members maps a user id to its level; the promote made 1002 an officer.
                Assert.Equal(GuildMemberLevel.Officer, run.server.commands.AccountOf(1001).guild.members[1002]);
                // The next start shows the answer, not the request.
                Assert.Contains(GuildChat + "13_GuildJoin/02_Message = Guest1001님이 가입 요청을 수락했습니다.", next);
                Assert.DoesNotContain("13_GuildJoin/00_OkButton", next);
            }
        }

        const string Raid = "UI Root/LayoutRoot/Views/064_GuildRaidView/";
        const string RaidTab = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/03_Tab";
        const string Donate = "click " + Raid + "01_Donation/01_DonateButton";

        [Fact]
        public void FiveKeyCreaturesSummonTheRaidBossAPlayerWithNoSpareOneIsOfferedTheGuildShopTheRewardsAreListed()
        {
            using (var run = new GameRun())
            {
                PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton");
                // With no key creature outside the decks, Donate offers the guild shop; Cancel
                // refuses it. Then the reward popup's raid ranking tab is dumped.
                string none = run.Play(GameRun.GuestLogin, GuildTab, RaidTab, "screen", Donate, "screen", "click UI Root/Popups/001_SystemSmallPopup/99_CancelButton",
                    "click " + Raid + "07_RewardButton", "click UI Root/Popups/060_GuildRaidRewardPopup/03_RaidRankingButton", "screen");
                GameServer.Account account = run.server.commands.AccountOf(1001);
                // Five creatures of kind 4 are added, one for each of the five donations below.
                for (int i = 0; i < 5; i++)
                    account.AddCreature(4);
                // The first donation shows the donor (shot 1). After four more the boss is
                // summoned at full hp and the fight can start (shot 2).
                string summoned = run.Play(GameRun.GuestLogin, GuildTab, RaidTab, Donate, ClosePopup, "screen",
                    Donate, ClosePopup, Donate, ClosePopup, Donate, ClosePopup, Donate, ClosePopup, "screen");
                string[] shots = summoned.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Raid + "02_RaidInfo/02_Basic/01_NameAndLevel = [f5d526]LV.1 [ffffff]", none);
                // No boss before the donations, so the start button is disabled.
                Assert.Contains(Raid + "08_BattleStartButton (disabled)", none);
                Assert.Contains("UI Root/Popups/001_SystemSmallPopup/02_Message = You have no key creature outside your decks. Visit the guild shop?", none);
                Assert.Contains("UI Root/Popups/060_GuildRaidRewardPopup/999_List/001_GuildRaidRewardRankingSimpleInfo/02_Ranking = Top 50%", none);
                Assert.Contains(Raid + "01_Donation/02_Slot/01_DonationUserName = Guest1001", shots[1]);
                Assert.Contains(Raid + "03_BattleState/01_BossHp = 1200 / 1200", shots[2]);
                Assert.DoesNotContain(Raid + "08_BattleStartButton (disabled)", shots[2]);
                // The server's first raid has passed into its battle state.
                Assert.Equal(creatures.Response.RaidInfo.RaidState.Battle, account.guild.raids[0].info.state);
            }
        }

        [Fact]
        public void ARaidBattleEndsInItsResultAndTheHistoryAndRankingsShowItsDamage()
        {
            using (var run = new GameRun())
            {
                PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton");
                // The guild's first raid is summoned directly on the server instead of through
                // donations.
                GameServer.Raid raid = run.server.commands.AccountOf(1001).guild.raids[0];
                raid.Summon();
                // Boss hp is set to 5, so one auto fight kills it. The result, the history and
                // both rankings all expect 5 damage, the hp that was left.
                raid.info.boss_hp = 5;
                // Battle points before the fight, which must cost exactly the raid's
                // requiredBattlePoint.
                int battlePoint = run.server.commands.AccountOf(1001).battlePoint;

                // Two dialog pages are passed at the fight's start, auto and speed are switched
                // on, and 1500 frames let it end. Then come exit, the history popup, the ranking
                // popup and its current-raid tab.
                string screen = run.Play(GameRun.GuestLogin, GuildTab, RaidTab, "click " + Raid + "08_BattleStartButton", "frames 100",
                    "click DialogPopup/DialogPopup(Clone)/03_NextButton", "click DialogPopup/DialogPopup(Clone)/03_NextButton",
                    "click UI Root/DungeonUI/21_AutoButton", "click UI Root/DungeonUI/23_SpeedButton", "frames 1500", "screen", "click UI Root/DungeonUI/116_Popup_Result_Raid/02_ExitButton", "frames 100",
                    "click " + Raid + "05_HistoryButton", "screen", "click UI Root/Popups/058_GuildRaidHistoryPopup/99_CancelButton",
                    "click " + Raid + "06_RankingButton", "screen", "click UI Root/Popups/059_GuildRaidRankingPopup/02_CurRaidRankingButton", "screen");
                const string Ranking = "UI Root/Popups/059_GuildRaidRankingPopup/";

                Assert.Contains("UI Root/DungeonUI/116_Popup_Result_Raid/01_TotalDamage = 5", screen);
                Assert.Contains("000_GuildRaidHistorySimpleInfo/03_NickName = Guest1001", screen);
                Assert.Contains("000_GuildRaidHistorySimpleInfo/07_TotalDamage = 5", screen);
                Assert.Contains(Ranking + "999_List/000_GuildRaidRankingContributionSimpleInfo/06_RaidScore = 5", screen);
                Assert.Contains(Ranking + "05_MyGuildRaidRanking/08_RaidScore = 5 damage", screen);
                // Killing the level-1 boss raises the raid to boss level 2.
                Assert.Equal(2, raid.info.boss_level);
                Assert.Equal(battlePoint - raid.requiredBattlePoint, run.server.commands.AccountOf(1001).battlePoint);
            }
        }

        const string Requests = "UI Root/LayoutRoot/Views/066_GuildRequestUpgradeView/";
        const string RequestTab = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/05_Tab";
        const string AskPopup = "UI Root/Popups/310_LevelUpRequestPopup/";
        const string GivePopup = "UI Root/Popups/311_LevelUpSupportPopup/";

        /// <summary>
        /// The master asks the guild to level up a creature; a member gives one of his to the request
        /// from the request tab, and the master's creature levels up with it.
        /// </summary>
        [Fact]
        public void AMemberGivesACreatureToTheMastersLevelUpRequestAndTheCreatureLevelsUp()
        {
            using (var run = new GameRun())
            using (var other = new GameRun(run))
            {
                PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton");
                // Joining is free by default, so 1002 becomes a member at once.
                PlayInGuildTab(other, 1002, "click " + Main + "10_FindGuildButton", Join);
                GameServer.Account master = run.server.commands.AccountOf(1001);
                // 1002 gets a creature of kind 5, one it can give to the request.
                run.server.commands.AccountOf(1002).AddCreature(5);

                // The master asks with the first creature in his inventory and a typed message.
                // The request button then offers to cancel.
                string asked = run.Play(GameRun.GuestLogin, GuildTab, RequestTab, "click " + Requests + "01_CreatureSelect/02_SelectButton",
                    "click " + AskPopup + "00_InventoryPosition/03_CreatureInventoryPopup/01_Grid/000_Portrait", "type " + AskPopup + "02_Message Please help",
                    "click " + AskPopup + "03_SendButton", "screen");
                // The member opens the request, gives the first creature in his inventory, closes
                // the gift popup and opens the guild chat, where the request line counts the gift.
                string given = other.Play(GameRun.GuestLogin, GuildTab, RequestTab, "click " + Requests + "999_List/000_RequestSimpleInfo/03_SupportButton",
                    "click " + GivePopup + "00_InventoryPosition/03_CreatureInventoryPopup/01_Grid/000_Portrait", "click " + GivePopup + "05_SendButton", "screen",
                    "click UI Root/Popups/021_PortraitLargePopup/03_DoneButton", "click UI Root/LayoutRoot/ChattingView/OpenChat", "click UI Root/LayoutRoot/ChattingView/12_GuildChatButton", "screen");
                // Fetched before the last run: leveling up sets requestedCreatureId back to 0, and
                // after that the creature could no longer be found by it.
                creatures.Creature requested = master.FindCreature(master.requestedCreatureId);
                string received = run.Play(GameRun.GuestLogin, GuildTab, RequestTab, "screen", "click " + Requests + "02_Received/03_LevelUpButton");

                Assert.Contains(Requests + "02_Received/03_LevelUpButton/00_Label = Cancel request", asked);
                Assert.Contains(Requests + "999_List/000_RequestSimpleInfo/01_Message = Please help", given);
                Assert.Contains(GivePopup + "04_RequestUserName = Guest1001", given);
                Assert.Contains("UI Root/Popups/021_PortraitLargePopup/00_PopupTitle = Give creatures", given);
                // The request's line, changed for the guild (NOTIFY_CHAT), counts the gift.
                Assert.Contains(GuildChat + "11_Support/04_SupportCount = 1/3", given);
                // The gift brought 130 exp against the 100 needed, so Level up is offered.
                // Pressing it brings the creature to level 2 and clears the request and the gifts
                // received.
                Assert.Contains(Requests + "02_Received/02_Exp = 130/100", received);
                Assert.Contains(Requests + "02_Received/03_LevelUpButton/00_Label = Level up", received);
                Assert.Equal(2, requested.level);
                Assert.Equal(0, master.requestedCreatureId);
                Assert.Empty(master.receivedSupportCreatures);
            }
        }

        /// <summary>
        /// A request nobody gave to is withdrawn and gone from the requests; the next may be asked
        /// only after the hour's cooldown.
        /// </summary>
        [Fact]
        public void ALevelUpRequestIsCancelledAndTheNextWaitsForTheCooldown()
        {
            using (var run = new GameRun())
            {
                // The three steps that ask for help with the first creature in the inventory.
                string[] ask = { "click " + Requests + "01_CreatureSelect/02_SelectButton", "click " + AskPopup + "00_InventoryPosition/03_CreatureInventoryPopup/01_Grid/000_Portrait", "click " + AskPopup + "03_SendButton" };
                var commands = new List<string> { CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton", ClosePopup, RequestTab };
                commands.AddRange(ask);
                // With a request open, the level-up button withdraws it. Its question is shot 1,
                // ClosePopup accepts it, and the cooldown shows in shot 2.
                commands.AddRange(new[] { "click " + Requests + "02_Received/03_LevelUpButton", "screen", ClosePopup, "screen" });
                string screen = PlayInGuildTab(run, 1001, commands.ToArray());
                string next = run.Play(GameRun.GuestLogin, GuildTab, RequestTab, "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");
                GameServer.Account master = run.server.commands.AccountOf(1001);

                Assert.Contains(Popup + "02_Message = Withdraw your level-up request?", shots[1]);
                // The hour's cooldown counts down, so only 00:59:5 is matched, any second from 50
                // to 59.
                Assert.Contains(Requests + "01_CreatureSelect/01_CoolTime = 00:59:5", shots[2]);
                Assert.DoesNotContain(Requests + "01_CreatureSelect/02_SelectButton", shots[2]);
                Assert.Equal(0, master.requestedCreatureId);
                // The request's chat line stays in the chat but is marked deleted, so only
                // undeleted support requests are looked for.
                Assert.DoesNotContain(master.guild.chat, line => line.parsing_type == (int)MessageParsingType.SupportRequest && !line.deleted);
                // Its line was deleted for the guild (NOTIFY_CHAT): the next start lists no request.
                Assert.DoesNotContain(Requests + "999_List/000_RequestSimpleInfo", next);
            }
        }

        /// <summary>
        /// The attendance rewards by members attending (517_GuildAttendance); the abilities tab's
        /// slots, locked below their guild level (512_GuildAbility), and one ability's popup with
        /// its change cost at the guild's level (511_GuildLevel).
        /// </summary>
        [Fact]
        public void TheAttendanceRewardsAndTheAbilitiesShowTheGuildTables()
        {
            using (var run = new GameRun())
            {
                const string Ability = "UI Root/LayoutRoot/Views/063_GuildAbilityView/";
                // Opens the attendance reward popup and dumps it, closes it with cancel, then goes
                // to the abilities tab and clicks its first slot, which opens the equip popup.
                string screen = PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton", ClosePopup,
                    "click " + Main + "08_AttendanceRewardButton", "screen", "click UI Root/Popups/054_GuildAttendanceRewardPopup/99_CancelButton",
                    "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/02_Tab", "click " + Ability + "00_Ability", "screen");
                const string Rewards = "UI Root/Popups/054_GuildAttendanceRewardPopup/";

                Assert.Contains(Rewards + "00_Title = Attendance rewards (guild LV.1)", screen);
                // The first reward row is for 5 members attending and gives 1000 of its item.
                Assert.Contains(Rewards + "999_List/000_ChallengeArenaRewardSimpleInfo/00_Ranking = 5 attending", screen);
                Assert.Contains(Rewards + "999_List/000_ChallengeArenaRewardSimpleInfo/01_RewardItem/04_Name = x1000", screen);
                // Nothing is learned yet, so the first slot is at level 0, and the third slot
                // opens only at guild level 2.
                Assert.Contains(Ability + "00_Ability/AbilityLevel = 0", screen);
                Assert.Contains(Ability + "02_Ability/OpenLevel = LV.2", screen);
                Assert.Contains("UI Root/Popups/052_GuildAbilityEquipPopup/04_CostInfo = Changing costs 500 gold.", screen);
            }
        }

        /// <summary>
        /// The master learns an ability (LEVEL_UP_ABILITY) and makes it the guild's representative
        /// one (the equip popup's Done, CHANGE_GUILD_ABILITY), each for 500 guild gold (511_GuildLevel);
        /// an ability not learned is refused, and so is a change the guild gold does not cover.
        /// </summary>
        [Fact]
        public void TheMasterLearnsAnAbilityAndMakesItRepresentativeForGuildGold()
        {
            using (var run = new GameRun())
            {
                const string Ability = "UI Root/LayoutRoot/Views/063_GuildAbilityView/";
                const string Done = "click UI Root/Popups/052_GuildAbilityEquipPopup/03_DoneButton";
                PlayInGuildTab(run, 1001, CreateGuild("Dragons"), "click " + Main + "12_CreateGuildButton");
                GameServer.Guild guild = run.server.commands.AccountOf(1001).guild;
                // 1000 guild gold covers two 500 spends. Worked: learning and equipping leave 1000
                // - 500 - 500 = 0, so a third spend is refused.
                guild.gold = 1000;

                // Done before learning is refused (shot 1). Level-up learns the selected ability
                // (shot 2, LV.1). Done then makes it representative, and a second level-up finds
                // no gold left (shot 3).
                string screen = run.Play(GameRun.GuestLogin, GuildTab, "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/02_Tab",
                    "click " + Ability + "00_Ability", Done, "screen", ClosePopup, "click " + Ability + "10_LevelUpButton", "click " + Ability + "00_Ability", "screen",
                    Done, "click " + Ability + "10_LevelUpButton", "screen");
                string[] shots = screen.Split("input UI Root/LayoutRoot/ChattingView");

                Assert.Contains(Popup + "02_Message = The guild has not learned that ability.", shots[1]);
                Assert.Contains(Ability + "00_Ability/AbilityLevel = 1", shots[2]);
                Assert.Contains("UI Root/Popups/052_GuildAbilityEquipPopup/01_AbilityName = LV.1 ", shots[2]);
                Assert.Contains(Popup + "02_Message = There are not enough left for that.", shots[3]);
                // The first of the two representative places holds the learned ability; the second
                // stays 0, empty.
                Assert.Equal(new List<int> { 512000001, 0 }, guild.abilitySlot);
                Assert.Equal(1, guild.abilityLevels[512000001]);
                Assert.Equal(0, guild.gold);
            }
        }
    }
}
