using System.IO;
using System.Linq;
using Creatures;
using Xunit;

namespace Creatures.Tests
{
    public class BattleTests
    {
        const string Main = "UI Root/LayoutRoot/Views/001_MainUIView/";
        const string Map = "UI Root/LayoutRoot/Views/011_WorldMapView/";
        const string World1 = Map + "00_WorldMapParent/WorldMap_203000001(Clone)/";
        const string Supporter = "UI Root/LayoutRoot/Views/012_SupporterSelectListViewer/";
        const string Hud = "UI Root/DungeonUI/";
        const string Continue = Hud + "131_Popup_Continue/";
        const string PurchaseHelp = Hud + "135_Popup_PurchaseHelp/";
        const string SystemPopup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        const string NextLine = "click DialogPopup/DialogPopup(Clone)/03_NextButton";
        const int FirstUserId = 1001;
        const int Dungeon1_1 = 201000001;
        const int Dungeon1_2 = 201000002;
        const int ContinueGems = 10;
        /// <summary>
        /// 2-1 (dungeon level 30) beats a new player's level-1 team well within these frames.
        /// </summary>
        const string UntilLost = "frames 1500";

        /// <summary>
        /// From the lobby into 2-1, a dungeon whose enemies are far stronger than a new team, with
        /// the battle on auto.
        /// </summary>
        static readonly string[] EnterStrongDungeon =
        {
            GameRun.GuestLogin,
            "click " + Main + "31_StoryDungeonButton",
            "click UI Root/Popups/320_StoryModeSelectPopup/00_NormalButton",
            "click " + World1 + "01_Region",
            "click " + World1 + "01_Region/00_Dungeon",
            "click " + Supporter + "30_RepetitionGroup/00_OneBattleButton",
            "frames 60",
            "click " + Hud + "21_AutoButton",
        };

        /// <summary>
        /// From the lobby into 1-1 with auto off, through its dialogues, to the player's first turn.
        /// </summary>
        static readonly string[] IntoTheFirstTurnOf1_1 =
        {
            "click " + Main + "31_StoryDungeonButton",
            "click " + World1 + "00_Region/00_Dungeon",
            "click " + Supporter + "01_StartButton",
            "frames 60", NextLine, NextLine, "frames 100", NextLine, NextLine, "frames 100",
        };

        [Fact]
        public void GivingUpFromTheBattleMenuAbandonsTheDungeonAndLeadsBackToTheWorldMap()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = PastTheFirstWorld(run);
                int actionPoints = account.actionPoint;

                string screen = run.Play(EnterStrongDungeon.Concat(new[]
                {
                    "frames 100",
                    "click " + Hud + "04_MenuButton",
                    "screen",
                    "click " + Hud + "110_Popup_Menu/03_GiveUpButton",
                    "frames 100",
                    "screen",
                }).ToArray());

                Assert.Contains("button " + Hud + "110_Popup_Menu/03_GiveUpButton", screen);
                // The first area's enemies: two of the same creature have gauges of their own.
                string battle = screen.Substring(0, screen.IndexOf("110_Popup_Menu"));
                string[] gauges = Lines(battle).Where(line => line.Contains("UI Root/HealthGauge/Creature_RedTeam")).Select(line => line.Split(" = ")[0]).ToArray();
                Assert.Equal(3, gauges.Length);
                Assert.Equal(3, gauges.Distinct().Count());
                Assert.Contains(Hud + "01_TileInfo/01_AreaCurrent = 1", battle);
                Assert.DoesNotContain("05_BossPortrait", battle);
                // ABANDON_DUNGEON ends the run on the server; the action points stay spent.
                string after = screen.Substring(screen.LastIndexOf("03_GiveUpButton"));
                Assert.Contains(Map + "01_WorldName", after);
                Assert.DoesNotContain(Hud, after);
                Assert.Null(account.playingDungeon);
                Assert.Equal(actionPoints - 6, account.actionPoint);
            }
        }

        [Fact]
        public void ALostBattleGoesOnForGems()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = PastTheFirstWorld(run);
                int gems = account.gem;

                string screen = run.Play(EnterStrongDungeon.Concat(new[]
                {
                    UntilLost,
                    "screen",
                    // Auto goes round to off, so the revived team waits for the player.
                    "click " + Hud + "21_AutoButton",
                    "click " + Hud + "21_AutoButton",
                    "click " + Continue + "04_ConfirmButton",
                    "screen",
                }).ToArray());

                Assert.Contains(Continue + "01_Description = Your team has fallen.\\nRevive it and fight on?", screen);
                Assert.Contains(Continue + "02_ContinueCount = 1", screen);
                Assert.Contains(Continue + "03_GemValue = " + gems, screen);
                Assert.Contains(Continue + "98_Cost = " + ContinueGems, screen);
                // BUY_SHOP_ITEM takes the gems; the team stands up again and the battle goes on.
                Assert.Equal(gems - ContinueGems, account.gem);
                Assert.NotNull(account.playingDungeon);
                string after = screen.Substring(screen.LastIndexOf(Continue + "98_Cost"));
                Assert.DoesNotContain("04_ConfirmButton", after);
                // Every creature of the team stands again with its gauge full.
                string[] team = Lines(after).Where(line => line.Contains("UI Root/HealthGauge/Creature_BlueTeam")).Select(line => line.Split(' ').Last()).ToArray();
                Assert.Equal(4, team.Length);
                Assert.All(team, hp => Assert.Equal(hp.Split('/')[1], hp.Split('/')[0]));
                Assert.Contains("button " + Hud + "04_MenuButton", after);
            }
        }

        [Fact]
        public void WithTooFewGemsTheLostBattleEndsThroughTheHelpPopup()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = PastTheFirstWorld(run);
                account.gem = ContinueGems - 1;

                string screen = run.Play(EnterStrongDungeon.Concat(new[]
                {
                    UntilLost,
                    "click " + Continue + "04_ConfirmButton",
                    "screen",
                    GameRun.ConfirmPopup,
                    "click " + Continue + "05_CancelButton",
                    "screen",
                    "click " + PurchaseHelp + "02_GoToInvenButton",
                    "frames 100",
                    "screen",
                }).ToArray());

                Assert.Contains(SystemPopup + "02_Message = Not enough gems to continue.", screen);
                Assert.Equal(ContinueGems - 1, account.gem);
                // Declining opens the help popup; its inventory button leaves the dungeon
                // (ABANDON_DUNGEON) for the creature inventory.
                Assert.Contains("button " + PurchaseHelp + "03_GoToShopButton", screen);
                string after = screen.Substring(screen.LastIndexOf("02_GoToInvenButton"));
                Assert.Contains("UI Root/LayoutRoot/Views/031_Creature/01_InventoryPos", after);
                Assert.Null(account.playingDungeon);
            }
        }

        [Fact]
        public void ARepeatBattleEntersTheDungeonAgainAfterEachWin()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = PastTheFirstWorld(run);
                int actionPoints = account.actionPoint;
                int gold = account.gold;

                string screen = run.Play(GameRun.GuestLogin,
                    "click " + Main + "31_StoryDungeonButton",
                    "click UI Root/Popups/320_StoryModeSelectPopup/00_NormalButton",
                    "click " + World1 + "00_Region",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "click " + Supporter + "30_RepetitionGroup/10_RepetitionBattleButton",
                    "screen",
                    GameRun.ConfirmPopup,
                    "frames 2500",
                    "screen");

                Assert.Contains(SystemPopup + "01_Title = Repeat battle", screen);
                // The win of 1-1 (CLEAR_DUNGEON) is followed, after the lobby's countdown, by a
                // second ENTER_DUNGEON without a click.
                Assert.True(gold < account.gold);
                Assert.Equal(actionPoints - 2 * 5, account.actionPoint);
                Assert.NotNull(account.playingDungeon);
            }
        }

        [Fact]
        public void AHelperTakesAFallenCreaturesPlaceAndTheBattleIsWon()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayInLobby(
                    "click " + Main + "31_StoryDungeonButton",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "click " + Supporter + "999_SupporterList/000_SupporterSimpleInfo/04_ButtonBackground",
                    "click " + Supporter + "01_StartButton",
                    "frames 60", NextLine, NextLine,
                    "click " + Hud + "21_AutoButton",
                    "frames 100", NextLine, NextLine,
                    "frames 3000", "screen");

                // The leader (creature 1 on tile 25) falls and the helper (creature 2) joins in
                // its slot and on its tile; the leader's portrait taps again; the battle is won.
                Assert.DoesNotContain("HealthGauge/Creature_BlueTeam_1_25_", screen);
                Assert.Contains("label UI Root/HealthGauge/Creature_BlueTeam_2_25_HealthGauge/HP = ", screen);
                Assert.Contains("button " + Hud + "06_UserLeader\n", screen);
                Assert.Contains(Hud + "112_Popup_Result_Normal/05_AcquireGold = 200", screen);
                Assert.Null(run.server.commands.AccountOf(FirstUserId).playingDungeon);
            }
        }

        [Fact]
        public void ACreatureDraggedOntoATileMovesAttacksAndTheEnemyTakesItsTurn()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayInLobby(IntoTheFirstTurnOf1_1.Concat(new[]
                {
                    "screen",
                    "drag Creature_BlueTeam_1_25 TileRoot/Tile_6",
                    "frames 300", "screen",
                }).ToArray());

                string before = screen.Substring(0, screen.IndexOf("label UI Root/HealthGauge/", screen.IndexOf("touch TileRoot/")));
                string after = screen.Substring(before.Length);
                Assert.Contains("touch TileRoot/Tile_6\n", before);
                // The fire spirit stands on tile 6 and hit the water spirit on tile 1; the enemy
                // moved off tile 0 and struck back; the turn is the player's again.
                Assert.Contains("UI Root/HealthGauge/Creature_BlueTeam_1_6_HealthGauge/HP = 불꽃 정령 ", after);
                Assert.Contains("UI Root/HealthGauge/Creature_RedTeam_2_1_HealthGauge/HP = 물의 정령 599/600", after);
                Assert.DoesNotContain("Creature_RedTeam_1_0_", after);
                Assert.DoesNotContain("불꽃 정령 300/300", after.Substring(0, after.IndexOf("RedTeam")));
                Assert.Contains("UI Root/DungeonText = Your turn", after);
            }
        }

        [Fact]
        public void APortraitsSkillIsCastFromItsTooltipAndStrikesWithTheNextAttack()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayInLobby(IntoTheFirstTurnOf1_1.Concat(new[]
                {
                    "click " + Hud + "06_UserLeader",
                    "screen",
                    "click " + Hud + "20_SkillToolTip/03_UseButton",
                    "click " + Hud + "06_UserLeader",
                    "screen",
                    "drag Creature_BlueTeam_1_25 TileRoot/Tile_6",
                    "frames 300", "screen",
                }).ToArray());

                Assert.Contains(Hud + "20_SkillToolTip/01_Name = 불꽃 일격", screen);
                Assert.Contains("button " + Hud + "20_SkillToolTip/03_UseButton\n", screen);
                // Cast, the charge skill waits for the attack (its tooltip's use button is off
                // meanwhile); the fire spirit's attack then hits for 8 rather than 1.
                Assert.Contains("button " + Hud + "20_SkillToolTip/03_UseButton (disabled)", screen);
                Assert.Contains("UI Root/HealthGauge/Creature_RedTeam_2_1_HealthGauge/HP = 물의 정령 592/600", screen);
            }
        }

        [Fact]
        public void AStoryBattleLeftInTheMiddleGoesOnAtTheNextStart()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = PastTheFirstWorld(run);
                // Auto goes round to off: the battle waits for the player, and the game is closed.
                string left = run.Play(EnterStrongDungeon.Concat(new[] { "frames 100", "click " + Hud + "21_AutoButton", "click " + Hud + "21_AutoButton", "screen" }).ToArray());
                int actionPoints = account.actionPoint;

                string screen = run.Play(GameRun.GuestLogin, "screen", GameRun.ConfirmPopup, "screen");

                Assert.Contains(SystemPopup + "02_Message = You left a dungeon unfinished.\\nContinue it?", screen);
                // The battle goes on from its save, without a new entry: the same creatures with
                // the same HP, on the same area, at the player's turn.
                Assert.Equal(Gauges(left), Gauges(screen));
                Assert.Contains(Hud + "01_TileInfo/01_AreaCurrent = 1", screen);
                Assert.Contains("UI Root/DungeonText = Your turn", screen);
                Assert.Equal(actionPoints, account.actionPoint);
                Assert.NotNull(account.playingDungeon);
            }
        }

        [Fact]
        public void AStoryBattleLeftAtItsBigBossIsWonAfterTheNextStart()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = PastTheFirstWorld(run);
                // With an attack buff bought, 1-1's third area is its big boss: the team reaches
                // it and the game is closed.
                string left = run.Play(GameRun.GuestLogin,
                    "click " + Main + "31_StoryDungeonButton",
                    "click UI Root/Popups/320_StoryModeSelectPopup/00_NormalButton",
                    "click " + World1 + "00_Region",
                    "click " + World1 + "00_Region/00_Dungeon",
                    "click " + Supporter + "05_UserBuffGroup/01_Buff",
                    "click " + Supporter + "30_RepetitionGroup/00_OneBattleButton",
                    "frames 60",
                    "click " + Hud + "21_AutoButton",
                    "frames 1000",
                    "click " + Hud + "21_AutoButton", "click " + Hud + "21_AutoButton", "screen");
                // The first win's stars are forgotten, so that the resumed win's show.
                account.dungeonStars.Remove(Dungeon1_1);
                int gold = account.gold;

                string screen = run.Play(GameRun.GuestLogin, GameRun.ConfirmPopup, "frames 100", "screen",
                    "click " + Hud + "21_AutoButton", "frames 3000", "screen");

                Assert.Contains(Hud + "01_TileInfo/01_AreaCurrent = 3", left);
                // The boss comes back with its gauge at its saved HP.
                Assert.Contains("UI Root/HealthGauge/Creature_RedTeam_", left);
                string resumed = screen.Substring(0, screen.IndexOf("UI Root/DungeonText"));
                Assert.Equal(Gauges(left), Gauges(resumed));
                // Won: CLEAR_DUNGEON ends the run and the result shows its gold and stars.
                Assert.Null(account.playingDungeon);
                int stars = account.dungeonStars[Dungeon1_1];
                Assert.Contains(Hud + "112_Popup_Result_Normal/05_AcquireGold = " + (account.gold - gold), screen);
                Assert.Equal(stars, Lines(screen).Count(line => line.StartsWith("button " + Hud + "112_Popup_Result_Normal/15_ResultStar/")));
            }
        }

        [Fact]
        public void ADeclinedOrLostStoryBattleIsNotOfferedAgain()
        {
            using (var run = new GameRun())
            {
                PastTheFirstWorld(run);
                run.Play(EnterStrongDungeon);

                // Declining drops the save and leads to the lobby; a lost battle is not saved.
                string declined = run.Play(new[] { GameRun.GuestLogin, "screen", "click " + SystemPopup + "99_CancelButton", "screen" }
                    .Concat(EnterStrongDungeon.Skip(1)).Concat(new[] { UntilLost, "screen" }).ToArray());
                string next = run.Play(GameRun.GuestLogin, "screen");

                Assert.Contains("Continue it?", declined);
                Assert.Contains("button " + Main + "31_StoryDungeonButton", declined);
                Assert.Contains(Continue + "04_ConfirmButton", declined);
                Assert.DoesNotContain("Continue it?", next);
                Assert.Contains("button " + Main + "31_StoryDungeonButton", next);
            }
        }

        /// <summary>
        /// A new guest whose account has won 1-1 with three stars and cleared 1-2 (2-1 is open),
        /// whose device has passed their battle tutorials, the first-move tutorial and 1-1's opening
        /// dialogue.
        /// </summary>
        static GameServer.Account PastTheFirstWorld(GameRun run)
        {
            run.PlayInLobby();
            GameServer.Account account = run.server.commands.AccountOf(FirstUserId);
            account.storyProgress[RegionType.Normal] = Dungeon1_2;
            account.dungeonStars[Dungeon1_1] = 3;
            string prefs = Path.Combine(run.saveFolder, "PlayerPrefs.txt");
            string done = File.ReadAllLines(prefs).Where(line => line.StartsWith("CompletedTutorial\t")).Select(line => line.Split('\t')[2] + ",").LastOrDefault();
            File.AppendAllText(prefs, "CompletedTutorial\tstring\t" + done + (int)TutorialNo.CombatShowElemental + "," + (int)TutorialNo.RevengeBigboss + "," + (int)TutorialNo.FirstMoveRestriction + "\n"
                + "CompletedScenario\tstring\tdialog_pre_1_1\n");
            return account;
        }

        /// <summary>
        /// What the creature gauges show (names and HP), in order.
        /// </summary>
        static string[] Gauges(string screen)
        {
            return Lines(screen).Where(line => line.Contains("UI Root/HealthGauge/")).Select(line => line.Split(" = ")[1]).OrderBy(text => text).ToArray();
        }

        static string[] Lines(string screen)
        {
            return screen.Split('\n');
        }
    }
}
