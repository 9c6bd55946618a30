/*
 * Drives the game's lobby through GameRun with scripted command strings and checks both the dumped
 * screen text and the server's account objects. The commands click a UI path, wait a number of
 * frames or dump the screen. Each test first makes a guest with a lobby run and changes that
 * guest's account on the server (rank, tower clears, arena bests). It then plays again from
 * GameRun.GuestLogin, which is where the changed account is expected to show. A Contains over the
 * whole output passes if any dump of the run holds the line; where it matters which dump, the
 * tests cut the output with IndexOf and Substring.
 */
using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The challenge hub (tower and arena), the event dungeons and the leaderboards, from the
    /// lobby. The modes open at a rank (101_InitData): the stand-in's account is raised to it
    /// between starts.
    /// </summary>
    public class ChallengeTests
    {
        /// <summary>
        /// Each view path ends in '/', so a child's name can be appended to it directly to make a
        /// click target or an expected line.
        /// </summary>
        const string Main = "UI Root/LayoutRoot/Views/001_MainUIView/";
        const string Hub = "UI Root/LayoutRoot/Views/111_ChallengeModeView/";
        const string TowerList = "UI Root/LayoutRoot/Views/112_ChallengeTowerListView/";
        const string Tower = "UI Root/LayoutRoot/Views/113_ChallengeTowerView/";
        const string Arena = "UI Root/LayoutRoot/Views/114_ChallengeArenaView/";
        const string DeckPopup = "UI Root/Popups/093_ChallengeArenaDeckPopup/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        /// <summary>
        /// The first row of the tower list, which the tests open as floor 1.
        /// </summary>
        const string Floor1 = TowerList + "999_List/002_ChallengeTowerSimpleInfo";
        /// <summary>
        /// Server id of floor 1. The next floor's id is one higher, 201000010, which is the
        /// progress the first test expects after floor 1 is cleared.
        /// </summary>
        const int Floor1No = 201000009;

        /// <summary>
        /// A new guest raised to the given rank, signed in again.
        /// </summary>
        static GameServer.Account GuestOfRank(GameRun run, int rank)
        {
            // PlayInLobby makes the run's guest. 1001 is the id of the first guest on a fresh
            // server, as the leaderboard test shows with the second run's Guest1002.
            run.PlayInLobby();
            GameServer.Account account = run.server.commands.AccountOf(1001);
            // Only the server account changes here. Every caller's next Play begins with
            // GameRun.GuestLogin, and the raised rank is checked from that start on.
            account.rank = rank;
            // The account object itself is returned. The tests read its gold, progress and deck
            // after Play and expect the server's changes there, so the seeding and the checks use
            // the same object.
            return account;
        }

        /// <summary>
        /// Rank 5 is the tower's opening rank, as the lock test's message shows. 100 frames pass
        /// before the auto button is clicked and 3000 after it, enough for the fight to end and the
        /// result popup to be dumped.
        /// </summary>
        [Fact]
        public void TheTowersFirstFloorIsFoughtAndClearedWithItsGradeAndFirstReward()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = GuestOfRank(run, 5);
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "32_ChallengeModeButton", "click " + Hub + "14_ChallengeTowerButton",
                    "click " + Floor1, "click " + Tower + "16_StartButton", "frames 100", "click UI Root/DungeonUI/21_AutoButton", "frames 3000", "screen");

                // The result popup's floor, grade and first-clear reward lines are matched by
                // their full text, and the count keeps its thousands separator.
                string result = "UI Root/DungeonUI/119_Popup_Result_ChallengeTower/";
                Assert.Contains(result + "03_FloorLabel = Floor 1 cleared!", screen);
                Assert.Contains(result + "04_GradeLabel = Grade: Gold", screen);
                Assert.Contains(result + "05_Reward/00_Count = x1,000", screen);
                // Clearing floor 201000009 moves the progress to the next id, 201000010. The clear
                // is stored under Floor1No with its first reward taken, and one entry is counted
                // for the day.
                Assert.Equal(201000010, account.challengeTowerProgressNo);
                Assert.True(account.challengeTowerClears[Floor1No].gain_first_reward);
                Assert.Equal(1, account.challengeTowerEnterCount);
            }
        }

        /// <summary>
        /// The day's gold of the cleared floors, at their grades, once a day; the tries left are
        /// counted from the day's entries, and with none left the floor cannot be started.
        /// </summary>
        [Fact]
        public void ClearedFloorsAreSweptOnceADayAndNoTriesLeftStopTheStart()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = GuestOfRank(run, 5);
                // A grade 2 clear of floor 1 is seeded. The asserts expect this one clear to pay
                // 200 gold when swept.
                var clear = new creatures.Response.ChallengeTowerInfo { challenge_tower_dungeon_id = Floor1No, challenge_tower_clear_grade = 2 };
                account.challengeTowerClears.Add(Floor1No, clear);
                // The progress is set one past floor 1, the state the first test leaves after
                // clearing it.
                account.challengeTowerProgressNo = 201000010;
                // Three entries already used of three a day, so the tries label must read 0/3 and
                // Start must refuse.
                account.challengeTowerEnterCount = 3;
                int gold = account.gold;
                // Order: sweep, confirm, wait for the gold popup, dump it, close it, then open
                // floor 1 and press Start. The last dump is where the disabled Start and its 0/3
                // limit must be found.
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "32_ChallengeModeButton", "click " + Hub + "14_ChallengeTowerButton",
                    "click " + TowerList + "02_SweepTransform/00_SweepButton", GameRun.ConfirmPopup, "frames 300", "screen",
                    "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton", "click " + Floor1, "click " + Tower + "16_StartButton", "screen");

                Assert.Contains(TowerList + "02_SweepTransform/03_TowerCount = Tries left today: 0/3", screen);
                Assert.Contains("020_PortraitSmallPopup/00_PopupTitle = Gold collected", screen);
                Assert.Contains("SlotSprite(Clone)/02_Value = 200", screen);
                // Worked: gold before plus the 200 shown in the popup; any other credit during the
                // run would break this equality.
                Assert.Equal(gold + 200, account.gold);
                // After one sweep the sweep button stays disabled for the rest of the day.
                Assert.Contains("button " + TowerList + "02_SweepTransform/00_SweepButton (disabled)", screen);
                Assert.Contains(Tower + "16_StartButton/00_StartLimit = Tries left today: 0/3", screen);
                Assert.Contains("button " + Tower + "16_StartButton (disabled)", screen);
            }
        }

        [Fact]
        public void BelowTheirRanksTheModesAreLockedAndTheArenaWantsADeck()
        {
            using (var run = new GameRun())
            {
                // There is no GuestOfRank here, so the fresh guest stays below both ranks. The
                // tower and the advent dungeon each answer with a lock message, and the main tab
                // is clicked in between to reach the event dungeon button.
                string screen = run.PlayInLobby("click " + Main + "32_ChallengeModeButton", "click " + Hub + "14_ChallengeTowerButton", "screen", GameRun.ConfirmPopup,
                    "click UI Root/LayoutRoot/ContentsTabView/001_MainButton", "click " + Main + "33_EventDungeonModeButton", "click UI Root/LayoutRoot/Views/021_EventDungeonModeView/14_AdventDungeonButton", "screen");

                Assert.Contains(Popup + "02_Message = Opens at rank 5.", screen);
                Assert.Contains(Popup + "02_Message = Opens at rank 4.", screen);
                // The tower list view never appears in the dumps, which shows the lock stopped the
                // navigation and did not just show a message.
                Assert.DoesNotContain("112_ChallengeTowerListView", screen);

                // The guest already exists, so its rank is raised directly on the server before a
                // new login.
                run.server.commands.AccountOf(1001).rank = 5;
                screen = run.Play(GameRun.GuestLogin, "click " + Main + "32_ChallengeModeButton", "click " + Hub + "24_ChallengeArenaButton", "click " + Arena + "04_StartButton", "screen");

                // With no arena run yet, the own ranking reads "-".
                Assert.Contains(Arena + "06_MyRanking = -", screen);
                // Start with an empty deck is refused with this message, and no battle begins.
                Assert.Contains(Popup + "02_Message = Set your arena deck first.", screen);
            }
        }

        /// <summary>
        /// Two creatures set as the arena deck (the same creature twice is refused) fight the waves
        /// to the last; the run's gold, kills and score show, and the best run ranks the player
        /// first. After a restart the arena shows the deck and Start runs with it.
        /// </summary>
        [Fact]
        public void TheArenaDeckFightsTheWavesToTheEndAndRanksFirstAndIsKeptAfterARestart()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = GuestOfRank(run, 5);
                // Path of the first inventory row; a digit and "_Portrait" are appended to pick a
                // creature.
                string inventory = "click " + DeckPopup + "00_InventoryPosition/03_CreatureInventoryPopup/01_Grid/00";
                // The deck popup's slots; 10_Slot and 11_Slot are the two deck places the test
                // fills.
                string slot = "click " + DeckPopup + "01_CreatureDeckPosition/04_CreatureDeckPopup/";
                int gold = account.gold;
                // Portraits 0 and 1 are put into slots 10 and 11. The same-creature refusal
                // expected below is dumped right after this pair, and once its popup is confirmed,
                // portrait 2 fills slot 11. 12000 frames of auto battle run the waves to the end.
                // The result's main button leads back to the lobby, and the arena is opened again
                // to read the best score and rank.
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "32_ChallengeModeButton", "click " + Hub + "24_ChallengeArenaButton",
                    "click " + Arena + "01_DeckButton", inventory + "0_Portrait", slot + "10_Slot", inventory + "1_Portrait", slot + "11_Slot", "screen", GameRun.ConfirmPopup,
                    inventory + "2_Portrait", slot + "11_Slot", "click " + DeckPopup + "02_DoneButton",
                    "click " + Arena + "04_StartButton", "frames 100", "screen", "click UI Root/DungeonUI/21_AutoButton", "frames 12000", "screen",
                    "click UI Root/DungeonUI/118_Popup_Result_ChallengeArena/08_MainButton", "frames 100", "screen", "click " + Main + "32_ChallengeModeButton", "click " + Hub + "24_ChallengeArenaButton", "screen");

                // The run's team is the arena deck's two creatures; back in the lobby its own four.
                string battle = screen.Substring(screen.IndexOf("04_StartButton"));
                // IndexOf finds first occurrences. The counted span runs from the first
                // 04_StartButton to the first 21_AutoButton, which takes in the dump made 100
                // frames after Start, before auto is on. Two gauges there are the two deck
                // creatures.
                Assert.Equal(2, Regex.Matches(battle.Substring(0, battle.IndexOf("21_AutoButton")), @"Creature_BlueTeam_\d+_\d+_HealthGauge/HP").Count);
                Assert.Contains("UI Root/LayoutRoot/CreatureFormationView/03_Joker/02_Level", screen.Substring(screen.IndexOf("08_MainButton")));
                Assert.Contains(Popup + "02_Message = The same creature cannot be in the team twice.", screen);
                string result = "UI Root/DungeonUI/118_Popup_Result_ChallengeArena/";
                // The asserted run: 10 waves, 30 kills, 5500 gold and a score of 16500.
                Assert.Contains(result + "01_AcquireGold = 5500", screen);
                Assert.Contains(result + "04_WaveCount = 10", screen);
                Assert.Contains(result + "03_KillCount = 30", screen);
                Assert.Contains(result + "05_Score = 16500", screen);
                // The deck list keeps 0 for an empty place, so only non-zero ids are counted as
                // set creatures.
                Assert.Equal(2, account.challengeArenaDeck.FindAll(creatureId => creatureId != 0).Count);
                // The waves' gold and the day's clear reward (206_WeeklyEventDungeonList: 2 gold).
                Assert.Equal(gold + 5500 + 2, account.gold);
                // This run's score is the only arena score on the server, so it is both the best
                // shown and the first place.
                Assert.Contains(Arena + "05_MaxScore = 16500", screen);
                Assert.Contains(Arena + "06_MyRanking = 1", screen);

                // A new login reloads the arena from the server. The saved deck must show in its
                // first slot, and Start must go straight into battle without the missing-deck
                // message.
                screen = run.Play(GameRun.GuestLogin, "click " + Main + "32_ChallengeModeButton", "click " + Hub + "24_ChallengeArenaButton", "screen",
                    "click " + Arena + "04_StartButton", "frames 100", "screen");
                Assert.Contains("button " + Arena + "08_DeckParent/01_Slot/Portrait(Clone)", screen);
                Assert.DoesNotContain("Set your arena deck first.", screen);
                // Here the count covers the whole output, which holds only the arena and battle
                // dumps, so exactly the two deck creatures fought.
                Assert.Equal(2, Regex.Matches(screen, @"Creature_BlueTeam_\d+_\d+_HealthGauge/HP").Count);
            }
        }

        /// <summary>
        /// Today's wave rewards open up to the best run's wave: the one reached is received once,
        /// the one beyond cannot be.
        /// </summary>
        [Fact]
        public void AWaveRewardIsReceivedOnceForTheWaveReachedAndNotBeyond()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = GuestOfRank(run, 5);
                // A best run of 900 points reaching wave 5 is seeded instead of fought, so the
                // rewards up to wave 5 are open.
                account.challengeArenaBestScore = 900;
                account.challengeArenaBestWave = 5;
                int gold = account.gold;
                string rewards = "UI Root/Popups/092_ChallengeArenaRewardPopup/";
                // The wave reward rows; 0_ or 1_ before PurchaseEventRewardSimpleInfo picks the
                // first or the second reward.
                string row = rewards + "999_List/00";
                // The first row's Receive is clicked once. A dump is made with the reward popup
                // open, and another after it is closed.
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "32_ChallengeModeButton", "click " + Hub + "24_ChallengeArenaButton",
                    "click " + Arena + "03_RewardButton", "click " + rewards + "03_Btn_WaveReward", "click " + row + "0_PurchaseEventRewardSimpleInfo/10_Button_Receive", "screen",
                    "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton", "screen");

                // The arena view shows the seeded best wave, 5.
                Assert.Contains(Arena + "07_WaveCount = 5", screen);
                // The first row pays 1,000 gold, shown with a thousands separator, and the account
                // gains exactly that.
                Assert.Contains("020_PortraitSmallPopup/02_Portrait/00_Slot/SlotSprite(Clone)/02_Value = 1,000", screen);
                Assert.Equal(gold + 1000, account.gold);
                // After receiving, the first row's button is disabled. The second row, a wave
                // beyond the best 5, is disabled too.
                Assert.Contains("button " + row + "0_PurchaseEventRewardSimpleInfo/10_Button_Receive (disabled)", screen);
                Assert.Contains("button " + row + "1_PurchaseEventRewardSimpleInfo/10_Button_Receive (disabled)", screen);

                // After a restart the leaderboard's arena tab shows the best run before the arena is
                // opened, and the received reward is still received.
                string arenaRanking = "UI Root/LayoutRoot/Views/123_RankingArenaListView/20_Arena/";
                // Receive is clicked once more after the restart, on the row already received. It
                // must stay disabled, raise no error code and add no gold.
                screen = run.Play(GameRun.GuestLogin, "click " + Main + "11_BtnMenu", "click " + Main + "15_MenuBox/01_Cells/07_BtnRanking",
                    "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/03_Tab", "screen", "click UI Root/LayoutRoot/ContentsTabView/001_MainButton",
                    "click " + Main + "32_ChallengeModeButton", "click " + Hub + "24_ChallengeArenaButton", "click " + Arena + "03_RewardButton", "click " + rewards + "03_Btn_WaveReward",
                    "click " + row + "0_PurchaseEventRewardSimpleInfo/10_Button_Receive", "screen");
                // The arena ranking tab shows the seeded score and wave.
                Assert.Contains(arenaRanking + "00_Score = 900", screen);
                Assert.Contains(arenaRanking + "02_Wave = 5", screen);
                Assert.Contains("button " + row + "0_PurchaseEventRewardSimpleInfo/10_Button_Receive (disabled)", screen);
                Assert.DoesNotContain("kInsufficientCount", screen);
                // Gold is still exactly 1,000 above where it started, so the second click paid
                // nothing.
                Assert.Equal(gold + 1000, account.gold);
            }
        }

        [Fact]
        public void AdventAndRuinsOpenTheirWorldMaps()
        {
            using (var run = new GameRun())
            {
                // Rank 4 opens the event dungeons, as the lock test's message shows, one rank
                // below the tower's 5.
                GuestOfRank(run, 4);
                // The event dungeon button is clicked again after returning to the main tab, since
                // each mode is entered from the lobby.
                string events = "click " + Main + "33_EventDungeonModeButton";
                string screen = run.Play(GameRun.GuestLogin, events, "click UI Root/LayoutRoot/Views/021_EventDungeonModeView/14_AdventDungeonButton", "screen",
                    "click UI Root/LayoutRoot/ContentsTabView/001_MainButton", events, "click UI Root/LayoutRoot/Views/021_EventDungeonModeView/24_RuinsDungeonButton", "screen");

                // Each button opens a world map of its own. The asserts only need both maps
                // somewhere in the output, not which dump held which.
                Assert.Contains("011_WorldMapView/00_WorldMapParent/WorldMap_203000005(Clone)/00_Region", screen);
                Assert.Contains("011_WorldMapView/00_WorldMapParent/WorldMap_203000004(Clone)/00_Region", screen);
            }
        }

        /// <summary>
        /// Another player ranks above by user rank; the book point tab lists the players with
        /// their points, and a row opens that player's info.
        /// </summary>
        [Fact]
        public void TheLeaderboardsListThePlayersAndARowOpensThePlayersInfo()
        {
            using (var run = new GameRun())
            {
                // The first run's guest becomes 1001. The second run, made from it and sharing its
                // server, gives 1002.
                run.PlayInLobby();
                new GameRun(run).PlayInLobby();
                // Raised to rank 9, 1002 outranks 1001, so it must head the user rank list.
                run.server.commands.AccountOf(1002).rank = 9;
                string ranking = "UI Root/LayoutRoot/Views/121_RankingUserRankListView/";
                string books = "UI Root/LayoutRoot/Views/124_RankingBookPointListView/";
                // Order: open the menu and the ranking (dump), switch to the fourth tab, the book
                // points (dump), then open its first row (dump).
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "11_BtnMenu", "click " + Main + "15_MenuBox/01_Cells/07_BtnRanking", "screen",
                    "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/04_FourButtonGroup/04_Tab", "screen", "click " + books + "999_List/000_RankingSimpleInfo", "screen");

                Assert.Contains(ranking + "999_List/000_RankingSimpleInfo/03_UserNameLabel = Guest1002", screen);
                Assert.Contains(ranking + "999_List/000_RankingSimpleInfo/05_RankLabel = Rank. 9", screen);
                Assert.Contains(ranking + "999_List/001_RankingSimpleInfo/03_UserNameLabel = Guest1001", screen);
                // The view's own rank label, apart from the rows.
                Assert.Contains(ranking + "03_RankLabel = Rank. 1", screen);
                // Only that the second row carries a book point label is checked, not its value.
                Assert.Contains(books + "999_List/001_RankingSimpleInfo/06_BookPoint/00_Point", screen);
                // The row opened belongs to whichever player heads the book point list; the prefix
                // Guest fits both guests.
                Assert.Contains("032_VisitUIView/01_NickName = Guest", screen);
            }
        }
    }
}
