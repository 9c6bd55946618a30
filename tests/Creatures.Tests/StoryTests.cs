/*
 * Story-mode tests: each starts a GameRun with a server and usually plays a guest into the lobby.
 * Some then write the account's server state directly, such as stars, tickets, gems, rank or VIP
 * points, or append finished tutorials to the device's PlayerPrefs. The next Play starts from the
 * guest login and must read that state. Every "screen" command appends a dump to one string, so
 * tests slice that string after a marker (LastIndexOf, Split, the last matching line) to check a
 * later screen. The server account is then checked to confirm that the screen's numbers were
 * really kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Creatures;
using Xunit;

namespace Creatures.Tests
{
    public class StoryTests
    {
        /// <summary>
        /// Scene paths of the views that the scripts click and the dumps print; later paths are
        /// built by appending child names.
        /// </summary>
        const string Main = "UI Root/LayoutRoot/Views/001_MainUIView/";
        const string Map = "UI Root/LayoutRoot/Views/011_WorldMapView/";
        const string World1 = Map + "00_WorldMapParent/WorldMap_203000001(Clone)/";
        const string Supporter = "UI Root/LayoutRoot/Views/012_SupporterSelectListViewer/";
        const string Result = "UI Root/DungeonUI/112_Popup_Result_Normal/";
        const string Popups = "UI Root/Popups/";
        const string SystemPopup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        /// <summary>
        /// Advances a dialogue line; the battles open and close with two lines each, so the scripts
        /// send it twice.
        /// </summary>
        const string NextLine = "click DialogPopup/DialogPopup(Clone)/03_NextButton";
        /// <summary>
        /// The first guest a run creates gets this id; a second GameRun on the same server makes
        /// FirstUserId + 1, shown as Guest1002.
        /// </summary>
        const int FirstUserId = 1001;
        /// <summary>
        /// The first story dungeon, shown as "1-1" on the helper screen.
        /// </summary>
        const int Dungeon1_1 = 201000001;

        [Fact]
        public void TheStoryButtonLeadsThroughTheMapAndTheHelpersToAClearedDungeonAndBackToTheLobby()
        {
            using (var run = new GameRun())
            {
                // The script picks the first dungeon and buys the first buff before starting. It
                // turns auto on after the opening lines, waits 3000 frames for the battle to end,
                // dumps the result, exits and dumps the lobby.
                string screen = run.PlayInLobby(
                    "click " + Main + "31_StoryDungeonButton",
                    "screen",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "screen",
                    "click " + Supporter + "05_UserBuffGroup/00_Buff",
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

                // The account is read after the play, so it holds the battle's stars, gold and
                // progress.
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                // The map's star count before any win: none of the world's 9.
                Assert.Contains(Map + "03_RewardStarParent/00_StarCount = 0/9", screen);
                Assert.Contains(Supporter + "22_DungeonName = 1-1", screen);
                Assert.Contains(Supporter + "02_APCost = x5", screen);
                // Not yet won with three stars: no sweep.
                Assert.Contains("button " + Supporter + "11_OneSweepButton (disabled)", screen);
                // At least one helper is offered in the list.
                Assert.Contains(Supporter + "999_SupporterList/000_SupporterSimpleInfo/04_ButtonBackground", screen);
                // The result shows CLEAR_DUNGEON's rank exp and gold (with the bought gold buff's
                // 20%) and the stars the server kept.
                Assert.Contains(Result + "04_AcquireExp = " + 5 * GameServer.Account.UserExpPerActionPoint, screen);
                // The number of stars won depends on the battle, so the expected values come from
                // what the server kept.
                int stars = account.dungeonStars[Dungeon1_1];
                // The gold is 120 per star: two stars give 240 and three give 360.
                Assert.Contains(Result + "05_AcquireGold = " + (stars == 3 ? 360 : stars == 2 ? 240 : 120), screen);
                // The pattern ends in \n, so only star buttons whose line has no " (disabled)"
                // suffix are counted; that count must equal the stars kept.
                Assert.Equal(stars, Regex.Matches(screen, "button " + Result + "15_ResultStar/\\d+_Star\\d+\\n").Count);
                // Winning 1-1 moves the normal story progress to it.
                Assert.Equal(Dungeon1_1, account.storyProgress[RegionType.Normal]);
                // Exit leads back to the lobby with the new gold.
                string lobby = screen.Substring(screen.LastIndexOf("TopUserInfoView/07_Gold"));
                // The last gold label in the dump belongs to the lobby after the exit, and it must
                // show the account's gold after the reward.
                Assert.StartsWith("TopUserInfoView/07_Gold = " + account.gold.ToString("N0"), lobby);
                Assert.Contains(Main + "31_StoryDungeonButton", lobby);
            }
        }

        /// <summary>
        /// Each rank takes four clears of 1-1 (its 5 AP give 100 exp of the 400 a rank): the fourth
        /// clear's result and the lobby show rank 2. Auto stays on after the first battle (1-1's
        /// tutorial), whose next one opens with the first-move dialogue.
        /// </summary>
        [Fact]
        public void FourClearsOfTheFirstDungeonRaiseANewPlayerToTheNextRank()
        {
            using (var run = new GameRun())
            {
                // The first round turns auto on during the tutorial battle and needs 60 frames
                // plus the tutorial's dialogue before it.
                var commands = new List<string> {
                    "click " + Main + "31_StoryDungeonButton", "click " + World1 + "00_Region/00_Dungeon", "click " + Supporter + "01_StartButton",
                    "frames 60", NextLine, NextLine, "click UI Root/DungeonUI/21_AutoButton", "frames 100", NextLine, NextLine, "frames 4000",
                    "click " + Result + "07_ExitButton", "frames 300" };
                // Three more rounds make four clears; auto is already on, so these rounds only
                // wait and skip the two lines. Each round dumps its result before exiting.
                for (int i = 0; i < 3; i++)
                    commands.AddRange(new[] { "click " + Main + "31_StoryDungeonButton", "click " + World1 + "00_Region/00_Dungeon",
                        "click " + Supporter + "01_StartButton", "frames 100", NextLine, NextLine, "frames 4000", "screen", "click " + Result + "07_ExitButton", "frames 300" });
                commands.Add("screen");
                string screen = run.PlayInLobby(commands.ToArray());

                // The last rank label in the dump is the fourth clear's result.
                Assert.EndsWith(Result + "01_RankLabel = 2", Lines(screen).Last(line => line.Contains("01_RankLabel")));
                // Everything after the last exit click is the final lobby.
                Assert.Contains(Main + "05_Rank = 2 RANK", screen.Substring(screen.LastIndexOf("07_ExitButton")));
                Assert.Equal(2, run.server.commands.AccountOf(FirstUserId).rank);
            }
        }

        /// <summary>
        /// Rank 4 by play (twelve clears of 1-1, the last four on action points bought for gems)
        /// opens the advent region: its dungeon won shows 111_Popup_Result_Advent with the exp,
        /// gold and advent points, whose exit pays the gold in the lobby, and the event quest counts it.
        /// </summary>
        [Fact]
        public void AnAdventDungeonWonShowsItsResultPaysItsGoldAndCountsTheEventQuest()
        {
            using (var run = new GameRun())
            {
                const string Advent = "UI Root/DungeonUI/111_Popup_Result_Advent/";
                string region = Map + "00_WorldMapParent/WorldMap_203000005(Clone)/00_Region";
                // Eight clears of 1-1, followed by the AP purchase and four more clears.
                var commands = new List<string>(GameRun.ClearsOf1_1(8));
                // Opens the AP charge from the top bar, picks list item 521000211, answers both
                // popups and closes the shop.
                commands.AddRange(new[] { "click UI Root/LayoutRoot/TopUserInfoView/03_ChargeAP", "click " + Popups + "061_ShopPopup/999_List/521000211",
                    GameRun.ConfirmPopup, GameRun.ConfirmPopup, "click " + Popups + "061_ShopPopup/99_CancelButton" });
                commands.AddRange(GameRun.ClearsOf1_1(4, true));
                // Goes to the advent region through the event mode view, starts its dungeon
                // without changing the team and dumps the result. It exits, dumps the lobby, then
                // opens the fourth tab of the achievements from the menu and dumps it.
                commands.AddRange(new[] { "click " + Main + "33_EventDungeonModeButton", "click UI Root/LayoutRoot/Views/021_EventDungeonModeView/14_AdventDungeonButton",
                    "click " + region, "click " + region + "/00_Dungeon", "click " + Supporter + "01_StartButton", "frames 4000", "screen",
                    "click " + Advent + "07_ExitButton", "frames 300", "screen", "click " + Main + "11_BtnMenu", "click " + Main + "15_MenuBox/01_Cells/01_BtnAchievement",
                    "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/04_Tab", "screen" });
                // Unlike PlayInLobby, this also plays past the beginner tutorials before the
                // commands.
                string screen = run.PlayPastTheBeginnerTutorials(commands.ToArray());

                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                Assert.Contains(Advent + "01_RankLabel = 4", screen);
                // The advent dungeon costs 6 AP, so it gives 6 times the exp per action point.
                Assert.Contains(Advent + "04_AcquireExp = " + 6 * GameServer.Account.UserExpPerActionPoint, screen);
                Assert.Contains(Advent + "05_AcquireGold = 300", screen);
                Assert.Contains(Advent + "16_AcquireToken = " + 6 * GameServer.Account.ModeGoodsPerActionPoint, screen);
                // The account's advent points equal this single win's tokens, so none were earned
                // before it.
                Assert.Equal(6 * GameServer.Account.ModeGoodsPerActionPoint, account.adventPoint);
                // Everything after the last exit click is the lobby and the quest tab that follow.
                string lobby = screen.Substring(screen.LastIndexOf(Advent + "07_ExitButton"));
                Assert.Contains("TopUserInfoView/07_Gold = " + account.gold.ToString("N0"), lobby);
                // One advent win completes the event quest's single step.
                Assert.Contains("103_EventQuestView/999_List/000_EventQuestSimpleInfo/03_Progress = 1/1", lobby);
                Assert.Equal(1, account.eventQuests.Progress(GameServer.Account.EventDungeonClearFunction));
            }
        }

        [Fact]
        public void ADungeonWonWithThreeStarsIsSweptForATicketUntilTheTicketsRunOut()
        {
            using (var run = new GameRun())
            {
                // With no commands this only creates the first guest's account, so the account can
                // be edited before the next start.
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                // The three stars give the sweep its gold-grade reward.
                WinWithThreeStars(account);
                // Exactly one ticket, so the second sweep must be refused.
                account.sweepTicket = 1;
                // Marked done in PlayerPrefs before the next start reads them.
                CompleteTutorial(run, TutorialNo.RevengeBigboss);
                // Gold before the sweep, so the reward is measured as a difference.
                int gold = account.gold;

                // The story button now opens the mode select popup; the first dungeon is reached
                // through the region. A sweep is made and its popup dumped, and the second sweep's
                // refusal is dumped after it.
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
                // The one ticket is spent.
                Assert.Contains(Supporter + "13_SweepTicketCount = x0", screen);
                Assert.Equal(gold + 300, account.gold);
                Assert.Equal(0, account.sweepTicket);
                // With no ticket left the server refuses the sweep.
                Assert.EndsWith(SystemPopup + "02_Message = Not enough sweep tickets.", Lines(screen).Last(line => line.Contains("02_Message")));
                // The refused sweep gives no gold.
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
                // Three stars on 1-1 reach the first reward tier.
                WinWithThreeStars(account);
                // Gems before the claim.
                int gems = account.gem;

                // The question button shows the tier list, which is dumped and closed before the
                // reward button claims the reward.
                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + Map + "03_RewardStarParent/07_QuestionButton",
                    "screen",
                    "click " + Popups + "303_StarRewardPopup/99_CancelButton",
                    "click " + Map + "03_RewardStarParent/04_RewardButton",
                    "screen");

                // The first and fourth entries of the tier list need 3 and 12 stars.
                Assert.Contains(Popups + "303_StarRewardPopup/00_Reward/00_StarCount = 3", screen);
                Assert.Contains(Popups + "303_StarRewardPopup/03_Reward/00_StarCount = 12", screen);
                // 1-1's three stars of the world's 9.
                Assert.Contains(Map + "03_RewardStarParent/00_StarCount = 3/9", screen);
                Assert.Contains(SystemPopup + "02_Message = Reward received.", screen);
                // The next tier (6 stars) is shown and not yet claimable.
                Assert.Contains(Map + "03_RewardStarParent/01_StarReward = Reward at 6 stars", screen);
                // The claim pays 10 gems.
                Assert.Equal(gems + 10, account.gem);
                // The server keeps the tier reached after the claim.
                Assert.Equal(195000002, account.StarRewardTier(1));
            }
        }

        [Fact]
        public void TheAdventListShowsThisWeeksEventOnItsRegionAndLeadsToItsDungeon()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                // Set directly, since rank 4 opens the advent dungeons.
                run.server.commands.AccountOf(FirstUserId).rank = 4;
                string advent = Map + "00_WorldMapParent/WorldMap_203000005(Clone)/00_Region";

                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "33_EventDungeonModeButton",
                    "click UI Root/LayoutRoot/Views/021_EventDungeonModeView/14_AdventDungeonButton",
                    "click " + advent,
                    "screen",
                    "click " + advent + "/00_Dungeon",
                    "screen");

                // GET_EVENT_DUNGEON_LIST: the advent region runs this week, Monday to Monday.
                DateTime today = DateTime.UtcNow.Date;
                // Days back to Monday: DayOfWeek counts Sunday as 0, so Monday gives (1+6)%7 = 0,
                // Wednesday 2 and Sunday 6.
                DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
                // UtcNow.Date keeps the Utc kind, so ToLocalTime shifts the bounds to local time
                // before they are printed.
                DateTime start = monday.ToLocalTime(), end = monday.AddDays(7).ToLocalTime();
                // The range is printed year.month.day without leading zeros, from this Monday to
                // the next.
                Assert.Contains(Map + "30_AdventRegionInfo/02_Time = " + start.Year + "." + start.Month + "." + start.Day + " ~ " + end.Year + "." + end.Month + "." + end.Day, screen);
                Assert.Contains(Map + "30_AdventRegionInfo/04_Icon/Portrait(Clone)", screen);
                // The advent dungeon costs 6 action points.
                Assert.Contains(Supporter + "02_APCost = x6", screen);
            }
        }

        [Fact]
        public void AFriendsHelperCooldownIsResetForGemsOnlyWithEnoughGems()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                // A second GameRun built from the first plays its own guest, FirstUserId + 1, on
                // the same server.
                new GameRun(run).PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                account.friendIds.Add(FirstUserId + 1);
                // A hire time of now keeps the friend's helper on cooldown.
                account.helperHireTimes[FirstUserId + 1] = DateTime.UtcNow;
                // One gem short of the 5 that the cooldown reset costs.
                account.gem = 4;
                string friend = Supporter + "999_SupporterList/000_SupporterSimpleInfo/";
                // The same script is replayed for both gem amounts: it clicks the friend on
                // cooldown, dumps the popup, accepts it and dumps again.
                string[] resetCooldown = { GameRun.GuestLogin, "click " + Main + "31_StoryDungeonButton", "click " + World1 + "00_Region/00_Dungeon",
                    "click " + friend + "04_ButtonBackground", "screen", GameRun.ConfirmPopup, "screen" };

                string screen = run.Play(resetCooldown);

                Assert.Contains(friend + "02_UserName = Guest1002", screen);
                Assert.Contains(friend + "06_Cost = 5", screen);
                Assert.Contains(SystemPopup + "01_Title = Hire again now", screen);
                Assert.EndsWith(SystemPopup + "02_Message = Not enough rubies.", Lines(screen).Last(line => line.Contains("02_Message")));
                // The refused reset takes no gems.
                Assert.Equal(4, account.gem);

                account.gem = 5;
                screen = run.Play(resetCooldown);

                // BUY_SHOP_ITEM takes the 5 gems and the friend is free to hire again.
                Assert.Contains(friend + "06_Cost = Free", screen);
                Assert.Contains("TopUserInfoView/09_Gem = 0", screen);
                Assert.Equal(0, account.gem);
                // The reset removes the hire time, so nothing holds the cooldown.
                Assert.False(account.helperHireTimes.ContainsKey(FirstUserId + 1));
            }
        }

        [Fact]
        public void TenSweepsAtOnceNeedAVipGradeThatAllowsThem()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
                WinWithThreeStars(account);
                CompleteTutorial(run, TutorialNo.RevengeBigboss);
                // Ten tickets and 50 AP are exactly enough for ten sweeps at 5 AP each.
                account.sweepTicket = 10;
                account.actionPoint = 50;
                string[] openDungeon = { GameRun.GuestLogin, "click " + Main + "31_StoryDungeonButton", "click " + Popups + "320_StoryModeSelectPopup/00_NormalButton",
                    "click " + World1 + "00_Region", "click " + World1 + "00_Region/00_Dungeon", "click " + Supporter + "12_TenSweepButton", "screen" };

                // VIP 0 allows one sweep at a time.
                Assert.Contains("button " + Supporter + "12_TenSweepButton (disabled)\n", run.Play(openDungeon));

                // Set directly; at VIP 0 the button above stayed disabled.
                account.vipPoint = 500;
                // Gold before the ten sweeps.
                int gold = account.gold;
                string screen = run.Play(openDungeon);

                // VIP 5 allows 11: ten tickets and ten times the action points for ten times the gold.
                Assert.Contains(Popups + "500_SweepTicketPopup/01_GainGold = 3,000", screen);
                Assert.Contains(Supporter + "13_SweepTicketCount = x0", screen);
                // Ten sweeps at 300 gold each are 3000 gold.
                Assert.Equal(gold + 3000, account.gold);
                // 50 AP less ten times 5 is 0.
                Assert.Equal(0, account.actionPoint);
            }
        }

        [Fact]
        public void TheWorldMapOpensTheStoryShopAndTheAdventMapTheAdventShop()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                // Rank 4 opens the advent mode and its shop button.
                run.server.commands.AccountOf(FirstUserId).rank = 4;
                // The shop opens on its summons while their tutorials are not done.
                CompleteTutorial(run, TutorialNo.FirstCpGamble);
                CompleteTutorial(run, TutorialNo.FirstGemGamble);

                // The story map's shop is dumped and closed; the main tab leads back to the lobby
                // and on to the advent map's shop, which is dumped too.
                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + Map + "09_StoryShopButton",
                    "screen",
                    "click " + Popups + "061_ShopPopup/99_CancelButton",
                    "click UI Root/LayoutRoot/ContentsTabView/001_MainButton",
                    "click " + Main + "33_EventDungeonModeButton",
                    "click UI Root/LayoutRoot/Views/021_EventDungeonModeView/14_AdventDungeonButton",
                    "click " + Map + "10_AdventShopButton",
                    "screen");

                // The story map opens the shop titled Adventure Shop, and the advent map opens the
                // one titled Advent Shop.
                Assert.Contains(Popups + "061_ShopPopup/01_Title = Adventure Shop", screen);
                Assert.Contains(Popups + "061_ShopPopup/06_TabList/01_Tab/01_TabName = Normal", screen);
                Assert.Contains(Popups + "061_ShopPopup/999_List/521000211/02_Price = 5", screen);
                Assert.Contains(Popups + "061_ShopPopup/01_Title = Advent Shop", screen);
            }
        }

        [Fact]
        public void BackLeavesTheHelpersForTheZoomedMapThenZoomsOutThenReturnsToTheLobby()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayPastTheBeginnerTutorials(
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + World1 + "00_Region",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "back", "screen", "back", "screen", "back", "screen");

                // Each dump includes the AP label, so splitting on it gives one piece per dump;
                // Skip(1) drops the text before the first. Piece 0 follows the first back, piece 1
                // the second and piece 2 the third.
                string[] afterBack = screen.Split("TopUserInfoView/01_APLabel").Skip(1).ToArray();
                // The first back leaves the helper list and shows the zoomed region with its
                // dungeon.
                Assert.Contains(World1 + "00_Region/00_Dungeon", afterBack[0]);
                Assert.DoesNotContain(Supporter, afterBack[0]);
                // The second back zooms out: the region is still shown, but its dungeon is not.
                Assert.DoesNotContain(World1 + "00_Region/00_Dungeon", afterBack[1]);
                Assert.Contains(World1 + "00_Region", afterBack[1]);
                // The third back reaches the lobby.
                Assert.Contains(Main + "31_StoryDungeonButton", afterBack[2]);
            }
        }

        [Fact]
        public void ADungeonPastTheStoryProgressIsLockedOnTheMap()
        {
            using (var run = new GameRun())
            {
                // 01_Dungeon is the dungeon after 1-1, which a new guest has not cleared.
                string screen = run.PlayInLobby(
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + World1 + "00_Region/01_Dungeon",
                    "screen");

                // The map refuses it with a popup and never opens the helper list.
                Assert.Contains(SystemPopup + "02_Message = Clear the dungeons before this one first.", screen);
                Assert.DoesNotContain(Supporter, screen);
            }
        }

        /// <summary>
        /// Hard and hell by play: a new guest past the boss tutorial (1-2) reaches rank 5 by clears
        /// of 1-1, puts the Abyss Dragon it starts with (level 60) at the head of the team and wins
        /// 2-1, the last normal dungeon; H1-1 won shows the hard result, and its clears raise the
        /// guest to rank 8, the last of 104_UserRank, which X1-1 asks: its win shows the hell result.
        /// </summary>
        [Fact]
        public void HardOpensAfterTheNormalDungeonsAndHellsFirstDungeonAtTheLastRank()
        {
            using (var run = new GameRun())
            {
                // The creature inventory view, from which the team is changed.
                const string Creatures = "UI Root/LayoutRoot/Views/031_Creature/";
                // Plays 1-2 (the region's second dungeon) with its tutorial: it dismisses the
                // portrait popup and steps through the tutorial buttons and lines before returning
                // to the main tab.
                string[] bossBattle = { "click " + Main + "31_StoryDungeonButton", "click " + World1 + "00_Region/01_Dungeon", "click " + Supporter + "01_StartButton",
                    NextLine, NextLine, "click UI Root/DungeonUI/21_AutoButton", "frames 3000", NextLine, NextLine, "frames 3000", "click " + Result + "07_ExitButton",
                    "click " + Popups + "020_PortraitSmallPopup/03_DoneButton", GameRun.TutorialButton, NextLine, NextLine, GameRun.TutorialButton, GameRun.MainTab };
                // Builds one clear: the mode button in the select popup, the region and its first
                // dungeon, then a single battle. It waits for the battle, dumps the result and
                // exits through the given result view.
                Func<string, string, string, string[]> clear = (mode, region, result) => new[] { "click " + Main + "31_StoryDungeonButton",
                    "click " + Popups + "320_StoryModeSelectPopup/" + mode, "click " + Map + "00_WorldMapParent/WorldMap_" + region, "click " + Map + "00_WorldMapParent/WorldMap_" + region + "/00_Dungeon",
                    "click " + Supporter + "30_RepetitionGroup/00_OneBattleButton", "frames 100", NextLine, NextLine, "frames 4000", "screen",
                    "click UI Root/DungeonUI/" + result + "/07_ExitButton", "frames 300" };
                // A clear of 1-1 in normal mode.
                string[] clear1_1 = clear("00_NormalButton", "203000001(Clone)/00_Region", "112_Popup_Result_Normal");
                // One clear of 1-1, the boss battle and three AP charges come first, then six
                // clears of 1-1. After those the recommend popup is closed, eight more clears are
                // played and the inventory is dumped.
                string creatures = run.PlayPastTheBeginnerTutorials(GameRun.ClearsOf1_1(1).Concat(bossBattle).Concat(GameRun.ChargeAP).Concat(GameRun.ChargeAP).Concat(GameRun.ChargeAP)
                    .Concat(Enumerable.Repeat(clear1_1, 6).SelectMany(lines => lines)).Concat(new[] { "click " + Popups + "401_RecommendEventPopup/99_CancelButton" })
                    .Concat(Enumerable.Repeat(clear1_1, 8).SelectMany(lines => lines)).Concat(new[] { "click UI Root/LayoutRoot/ContentsTabView/031_InvenButton", "screen" }).ToArray());
                // The last portrait at maximum level gives the three-digit grid index used to
                // select that creature later.
                string dragon = Regex.Matches(creatures, @"(\d{3})_Portrait/02_Level = Max").Last().Groups[1].Value;

                // A clear of the hard world's first dungeon, repeated seven times below.
                string[] hardClear = clear("10_HardButton", "203000002(Clone)/00_Region", "113_Popup_Result_Hardmode");
                // Equips the chosen creature into the formation, clears world 1's second region,
                // then plays seven hard clears and one hell clear before the final dump.
                string screen = run.Play(new[] { GameRun.GuestLogin, "click UI Root/LayoutRoot/ContentsTabView/031_InvenButton",
                    "click " + Creatures + "01_InventoryPos/01_CreatureInventory/01_Grid/" + dragon + "_Portrait", "click " + Popups + "100_CreaturePopup/51_CreatureInfoLayout/03_EquipButton",
                    "click " + Creatures + "10_Formation", "click " + Creatures + "02_DoneButton", GameRun.MainTab }
                    .Concat(clear("00_NormalButton", "203000001(Clone)/01_Region", "112_Popup_Result_Normal")).Concat(Enumerable.Repeat(hardClear, 7).SelectMany(lines => lines))
                    .Concat(clear("20_HellButton", "203000003(Clone)/00_Region", "114_Popup_Result_Hellmode")).Concat(new[] { "screen" }).ToArray());

                Assert.Contains("UI Root/DungeonUI/113_Popup_Result_Hardmode/04_AcquireExp = 160", screen);
                // The hell result shows the rank that the hard clears reached.
                Assert.Contains("UI Root/DungeonUI/114_Popup_Result_Hellmode/01_RankLabel = 8", screen);
                Assert.Contains("UI Root/DungeonUI/114_Popup_Result_Hellmode/05_AcquireGold = 300", screen);
                Assert.Contains(Main + "05_Rank = 8 RANK", screen);
            }
        }

        /// <summary>
        /// The account as after a three-star win of 1-1.
        /// </summary>
        static void WinWithThreeStars(GameServer.Account account)
        {
            // Writes the server state directly: three stars on 1-1 and normal progress up to it.
            account.dungeonStars[Dungeon1_1] = 3;
            account.storyProgress[RegionType.Normal] = Dungeon1_1;
        }

        /// <summary>
        /// The device as after the tutorial: tutorials are kept in the player's PlayerPrefs.
        /// </summary>
        static void CompleteTutorial(GameRun run, TutorialNo tutorial)
        {
            // The device's PlayerPrefs are a text file of tab-separated lines: key, type, value.
            string prefs = Path.Combine(run.saveFolder, "PlayerPrefs.txt");
            // Takes the value of the last CompletedTutorial line and adds a comma; with no such
            // line LastOrDefault gives null, which concatenates as empty.
            string done = File.ReadAllLines(prefs).Where(line => line.StartsWith("CompletedTutorial\t")).Select(line => line.Split('\t')[2] + ",").LastOrDefault();
            // A new line repeats every earlier tutorial, so the last line holds the full list:
            // "3,5" becomes "3,5,7" when 7 is added.
            File.AppendAllText(prefs, "CompletedTutorial\tstring\t" + done + (int)tutorial + "\n");
        }

        static string[] Lines(string screen)
        {
            // Splits a dump into lines so that a test can pick the last line with a label and
            // check how it ends.
            return screen.Split('\n');
        }
    }
}
