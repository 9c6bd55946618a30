using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The options (OptionSettingView) and the account moves of area O, through the program.
    /// </summary>
    public class OptionsTests
    {
        const string OpenMenu = "click UI Root/LayoutRoot/Views/001_MainUIView/11_BtnMenu";
        const string OpenOptions = "click UI Root/LayoutRoot/Views/001_MainUIView/15_MenuBox/01_Cells/10_BtnOption";
        const string Options = "UI Root/LayoutRoot/Views/081_OptionSettingView/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        const string Migration = "UI Root/LoginBoxDefault/MigrationCodeInputPopup/";
        const string Coupon = "UI Root/Popups/030_InputSmallPopup/";

        /// <summary>
        /// The On and Off toggles are a group: the Off one turns music off and the On one with it.
        /// </summary>
        [Fact]
        public void TheMusicOffToggleTurnsMusicOffForTheNextStart()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayFromNewGuest(OpenMenu, OpenOptions, "click " + Options + "02_BgmToggleOff", "screen");
                Assert.Contains("toggle " + Options + "01_BgmToggleOn = false", screen);
                Assert.Contains("toggle " + Options + "02_BgmToggleOff = true", screen);

                string again = run.Play(GameRun.GuestLogin, OpenMenu, OpenOptions, "screen");
                Assert.Contains("toggle " + Options + "01_BgmToggleOn = false", again);
                Assert.Contains("toggle " + Options + "02_BgmToggleOff = true", again);
                Assert.Contains("toggle " + Options + "03_EffectToggleOn = true", again);
            }
        }

        [Fact]
        public void TheCreditsOpenFromTheOptionsAndClose()
        {
            using (var run = new GameRun())
            {
                const string Credits = "button UI Root/Popups/200_CreditPopup/01_ButtonSprite";
                string screen = run.PlayFromNewGuest(OpenMenu, OpenOptions, "click " + Options + "26_CreditButton", "screen", "click UI Root/Popups/200_CreditPopup/01_ButtonSprite", "screen");

                // Shown on the first screen, closed on the second.
                Assert.Single(Regex.Matches(screen, Credits));
            }
        }

        /// <summary>
        /// VNM shows the log-out button to a guest; logging out clears the device's saved account
        /// and goes back to the title, whose next sign-in brings the lobby back whole.
        /// </summary>
        [Fact]
        public void LoggingOutClearsTheSavedAccountAndShowsTheLoginBox()
        {
            using (var run = new GameRun())
            {
                run.settings = new[] { "--nation", "VNM" };
                string screen = run.PlayInLobby(OpenMenu, OpenOptions, "click " + Options + "15_Logout", "screen", GameRun.ConfirmPopup, "screen");
                string after = screen.Substring(screen.LastIndexOf(Popup + "02_Message"));

                Assert.Contains(Popup + "02_Message = Log out of this account?", screen);
                Assert.Contains("button UI Root/LoginBoxDefault/GuestLogin", after);
                Assert.DoesNotContain("081_OptionSettingView", after);
                Assert.False(System.IO.File.Exists(System.IO.Path.Combine(run.saveFolder, "account.inf")));

                // Signed in again in the same session, the lobby shows its main view alone.
                screen = run.Play(GameRun.GuestLogin, GameRun.ConfirmPopup, OpenMenu, OpenOptions, "click " + Options + "15_Logout", GameRun.ConfirmPopup,
                    GameRun.GuestLogin, GameRun.ConfirmPopup, "screen");
                Assert.Contains("UI Root/LayoutRoot/Views/001_MainUIView/04_NickName = Guest", screen);
                Assert.DoesNotContain("UI Root/LayoutRoot/Views/031_Creature", screen);
            }
        }

        /// <summary>
        /// A new guest's first lobby runs the first tutorial (FirstContents): its arrow leads to the
        /// shop and clears it (CLEAR_TUTORIAL); meanwhile the back key does not quit. The next
        /// start's lobby runs the one after it (TutorialContinue) instead.
        /// </summary>
        [Fact]
        public void TheFirstLobbyTutorialLeadsToTheShopAndRunsOnce()
        {
            using (var run = new GameRun())
            {
                const string Begin = "TutorialHelpText/01_HelpTextLabel = Welcome! Tap Shop to draw your first spirits.";
                string first = run.PlayFromNewGuest(GameRun.Welcome.Concat(new[] { "screen", "back", "screen", GameRun.TutorialButton, "screen" }).ToArray());
                string again = run.Play(GameRun.GuestLogin, "screen");

                Assert.Contains(Begin, first);
                Assert.DoesNotContain("Quit the game?", first);
                Assert.Contains("button UI Root/LayoutRoot/Views/041_ShopItemView/01_GambleShopButton", first);
                Assert.Equal(new[] { (int)TutorialNo.FirstContents }, run.server.commands.AccountOf(1001).clearedTutorials);
                Assert.DoesNotContain(Begin, again);
                Assert.Contains("TutorialHelpText/01_HelpTextLabel = There is more to learn: tap where the arrow points.", again);
            }
        }

        /// <summary>
        /// A new guest follows the tutorials: the first draws, the team and the story; 1-1's first
        /// win (CombatShowElemental) leads to a level up and an evolution (of the grown Flame Sprite
        /// marked +1), then 1-2's (the boss tutorial, RevengeBigboss) mails its reward creature,
        /// shows it and the boss tutorial's end, then the region-clear prompt once; the arrow opens
        /// the story modes: Hard is locked.
        /// </summary>
        [Fact]
        public void TheTutorialsLeadThroughTheStoryToTheBossTutorialWhichOpensTheStoryModes()
        {
            using (var run = new GameRun())
            {
                const string Region = "UI Root/LayoutRoot/Views/011_WorldMapView/00_WorldMapParent/WorldMap_203000001(Clone)/00_Region/";
                const string NextLine = "click DialogPopup/DialogPopup(Clone)/03_NextButton";
                const string Creatures = "UI Root/LayoutRoot/Views/031_Creature/01_InventoryPos/01_CreatureInventory/01_Grid/";
                string[] battle = { "click UI Root/LayoutRoot/Views/012_SupporterSelectListViewer/01_StartButton", NextLine, NextLine,
                    "click UI Root/DungeonUI/21_AutoButton", "frames 3000", NextLine, NextLine, "frames 3000", "click UI Root/DungeonUI/112_Popup_Result_Normal/07_ExitButton" };
                run.PlayPastTheBeginnerTutorials(new[] { "click UI Root/LayoutRoot/Views/001_MainUIView/31_StoryDungeonButton", "click " + Region + "00_Dungeon" }
                    .Concat(battle).Concat(new[] { GameRun.TutorialButton, GameRun.TutorialButton, GameRun.TutorialButton,
                        "click UI Root/LayoutRoot/Views/033_Upgrade/01_InventoryPos/01_CreatureInventory/01_Grid/002_Portrait", GameRun.TutorialButton }).ToArray());
                string creatures = run.Play(GameRun.GuestLogin, GameRun.TutorialButton, "screen");
                string grown = Regex.Match(creatures, @"(\d{3})_Portrait/14_TranscendenceLevel = \+1").Groups[1].Value;

                string screen = run.Play(new[] { GameRun.GuestLogin, GameRun.TutorialButton, "click " + Creatures + grown + "_Portrait",
                    "click UI Root/Popups/100_CreaturePopup/51_CreatureInfoLayout/02_EvolutionButton", "click UI Root/LayoutRoot/Views/034_Evolution/06_EvolutionButton",
                    "click UI Root/Popups/021_PortraitLargePopup/03_DoneButton", "frames 300", GameRun.MainTab,
                    "click UI Root/LayoutRoot/Views/001_MainUIView/31_StoryDungeonButton", "click " + Region + "01_Dungeon" }
                    .Concat(battle).Concat(new[] { "screen", "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton", "screen",
                        GameRun.TutorialButton, "screen", NextLine, NextLine, GameRun.TutorialButton, "click UI Root/Popups/320_StoryModeSelectPopup/10_HardButton", "screen" }).ToArray());

                Assert.Contains("Popups/020_PortraitSmallPopup/00_PopupTitle = Tutorial reward", screen);
                Assert.Contains("TutorialHelpText/01_HelpTextLabel = You beat the boss! Hard mode, sweeps, auto-repeat and retries are open: tap Story.", screen);
                Assert.Single(Regex.Matches(screen, "DialogPopup/DialogPopup\\(Clone\\)/02_Text = You cleared the first region!"));
                Assert.EndsWith("02_Message = Clear every normal dungeon to open hard mode.", screen.Split('\n').Last(line => line.Contains("02_Message")));
                GameServer.Account account = run.server.commands.AccountOf(1001);
                Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 16 }, account.clearedTutorials.OrderBy(no => no));
                Assert.Contains(account.mails, sent => sent.mail.type == GameServer.Account.TutorialRewardMessageNo && sent.mail.item_value[0] == 3);
            }
        }

        /// <summary>
        /// After the draw and team tutorials (FirstContents to FirstCreatureDeck), the lobby's next
        /// one (FirstEnterDungeon) points to the story; its button opens it and clears the
        /// tutorial (CLEAR_TUTORIAL), which does not run again; meanwhile the back key does not quit.
        /// </summary>
        [Fact]
        public void TheEnterDungeonTutorialLeadsToTheStoryAndRunsOnce()
        {
            using (var run = new GameRun())
            {
                const string HelpText = "label UI Root/TutorialUI(Clone)/TutorialHelpText/01_HelpTextLabel = Your team is ready: tap Story to enter your first dungeon.";
                string first = run.PlayInLobby("screen");
                GameServer.Account account = run.server.commands.AccountOf(1001);
                account.clearedTutorials.AddRange(new[] { 3, 4, 5 });
                string screen = run.Play(GameRun.GuestLogin, "screen", "back", "screen", "click UI Root/TutorialUI(Clone)/Button", "screen");
                string again = run.Play(GameRun.GuestLogin, "screen");

                Assert.DoesNotContain(HelpText, first);
                Assert.Contains(HelpText, screen);
                Assert.DoesNotContain("Quit the game?", screen);
                Assert.Contains("label UI Root/LayoutRoot/ContentsFrame/01_Title/01_Title = World Map", screen);
                Assert.Equal(new[] { 2, 3, 4, 5, (int)Creatures.TutorialNo.FirstEnterDungeon }, account.clearedTutorials);
                Assert.DoesNotContain(HelpText, again);
            }
        }

        [Fact]
        public void AnInfoPageOpensInTheWebView()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayFromNewGuest(OpenMenu, OpenOptions, "click " + Options + "10_TermButton", "screen");

                Assert.Contains("web view: Url_WebviewTerms", screen);
                Assert.Contains("label UI Root/WebViewPopup/01_Title = Terms of service", screen);
            }
        }

        [Fact]
        public void AnUnknownCouponIsRefusedAndAnEmptyOneIsNotSent()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayFromNewGuest(OpenMenu, OpenOptions,
                    "click " + Options + "07_CouponButton", "click " + Coupon + "03_DoneButton",
                    "click " + Options + "07_CouponButton", "type " + Coupon + "02_InputGroup/01_Input NOSUCHCODE", "click " + Coupon + "03_DoneButton", "screen");

                Assert.DoesNotContain("Enter a coupon code.", screen);
                Assert.Single(Regex.Matches(screen, Regex.Escape(Popup + "02_Message = This coupon code is not valid.")));
            }
        }

        /// <summary>
        /// Only other nations than KOR (the build's) show the migration code to a guest.
        /// </summary>
        [Fact]
        public void AMigrationCodeMovesTheGuestToAnotherDevice()
        {
            using (var run = new GameRun())
            {
                run.settings = new[] { "--nation", "USA" };
                string first = run.PlayFromNewGuest(OpenMenu, OpenOptions, "click " + Options + "16_GenerateMigration", "screen");
                string nickname = Regex.Match(first, @"04_NickName = (\S+)").Groups[1].Value;
                string code = Regex.Match(first, @"02_Message = \[ffff00\](\d{9})").Groups[1].Value;
                Assert.NotEqual("", code);

                run.saveFolder = System.IO.Directory.CreateTempSubdirectory().FullName;
                string moved = run.Play("click UI Root/LoginBoxDefault/MigrationCode", "type " + Migration + "01_CodeInput " + code,
                    "click " + Migration + "02_GetMigrationInfo", "screen", "click " + Migration + "03_LinkGuest/01_ConfirmMigration",
                    GameRun.ConfirmPopup, GameRun.ConfirmPopup, "screen");

                Assert.Contains(Migration + "03_LinkGuest/03_UserNickName = " + nickname, moved);
                Assert.Contains("001_MainUIView/04_NickName = " + nickname, moved);
            }
        }

        [Fact]
        public void AShortMigrationCodeIsNotSentAndAWrongOneIsRefused()
        {
            using (var run = new GameRun())
            {
                string screen = run.Play("click UI Root/LoginBoxDefault/MigrationCode", "type " + Migration + "01_CodeInput 12345678", "screen",
                    "type " + Migration + "01_CodeInput 123456789", "click " + Migration + "02_GetMigrationInfo", "screen");

                Assert.Contains("button " + Migration + "02_GetMigrationInfo (disabled)", screen);
                Assert.Contains(Popup + "02_Message = This migration code is not valid.", screen);
                Assert.DoesNotContain(Migration + "03_LinkGuest/01_ConfirmMigration", screen);
            }
        }
    }
}
