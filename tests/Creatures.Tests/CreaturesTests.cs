using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The creature jobs from the lobby: the inventory tab, the creature popup and the screens it
    /// opens. The starting account's inventory lists the deck (portraits 000-003), a spare Flame
    /// Sprite (004), two grown Flame Sprites (005 transcended once, 006), the special-mix kinds
    /// and a grown Abyss Dragon (010).
    /// </summary>
    public class CreaturesTests
    {
        const string InventoryTab = "click UI Root/LayoutRoot/ContentsTabView/031_InvenButton";
        const string Popup = "UI Root/Popups/100_CreaturePopup/";
        const string Upgrade = "UI Root/LayoutRoot/Views/033_Upgrade/";
        const string Reinforce = "UI Root/LayoutRoot/Views/036_Reinforce/";
        const string Feeds = "01_CreatureInventory/01_Grid/";

        static string OpenCreature(string portrait)
        {
            return "click UI Root/LayoutRoot/Views/031_Creature/01_InventoryPos/" + Feeds + portrait + "_Portrait";
        }

        static string PopupButton(string button)
        {
            return "click " + Popup + "51_CreatureInfoLayout/" + button;
        }

        /// <summary>
        /// The gold on the top bar at each screen, in order.
        /// </summary>
        static int[] Gold(string screens)
        {
            MatchCollection matches = Regex.Matches(screens, @"TopUserInfoView/07_Gold = ([\d,]+)");
            int[] gold = new int[matches.Count];
            for (int i = 0; i < gold.Length; i++)
                gold[i] = int.Parse(matches[i].Groups[1].Value.Replace(",", ""));
            return gold;
        }

        [Fact]
        public void TheCreaturePopupShowsAnInventoryCreature()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayFromNewGuest(InventoryTab, OpenCreature("000"), "screen");

                Assert.Contains(Popup + "02_Name = 불꽃 정령", screen);
                Assert.Contains(Popup + "07_CreaturePopupSimpleInfo/03_LevelValue = 1/30", screen);
                Assert.Contains(Popup + "07_CreaturePopupSimpleInfo/05_HpValue = 300", screen);
                Assert.Contains(Popup + "07_CreaturePopupSimpleInfo/09_SkillInfo/03_ActiveSkillTitle = Skill [ffffff]불꽃 일격 Lv1", screen);
                Assert.Contains(Popup + "10_CreatureType = Spirit", screen);
            }
        }

        /// <summary>
        /// The Flame Sprite drops in 1-1's region and comes from the summon and CP summon shops.
        /// </summary>
        [Fact]
        public void TheGetInfoButtonListsWhereACreatureIsFound()
        {
            using (var run = new GameRun())
            {
                const string GetInfo = "UI Root/Popups/400_GetInfoCreaturePopup/";
                string screen = run.PlayFromNewGuest(InventoryTab, OpenCreature("000"), PopupButton("10_GetInfoButton"), "screen", "click " + GetInfo + "05_DoneButton", "screen");

                Assert.Contains(GetInfo + "03_Name = 불꽃 정령", screen);
                Assert.Contains(GetInfo + "999_List/000_GetInfoSimpleInfo/01_Name = 푸른 들판", screen);
                Assert.Contains(GetInfo + "999_List/001_GetInfoSimpleInfo/01_Name = Summon Shop", screen);
                Assert.Contains(GetInfo + "999_List/002_GetInfoSimpleInfo/01_Name = CP summon", screen);
                // Done closes it: the second screen no longer shows it.
                Assert.Single(Regex.Matches(screen, GetInfo + "03_Name"));
            }
        }

        [Fact]
        public void ALockedCreatureIsNoLongerOfferedAsFeedAfterTheNextStart()
        {
            using (var run = new GameRun())
            {
                run.PlayFromNewGuest(InventoryTab, OpenCreature("004"), PopupButton("08_LockButton"), "click " + Popup + "99_CancelButton");
                string feeds = run.Play(GameRun.GuestLogin, InventoryTab, OpenCreature("000"), PopupButton("01_UpgradeButton"), "screen");

                // Nine creatures are out of the deck; the locked one is left out.
                Assert.Contains(Upgrade + "01_InventoryPos/" + Feeds + "004_Portrait", feeds);
                Assert.DoesNotContain(Upgrade + "01_InventoryPos/" + Feeds + "008_Portrait", feeds);
            }
        }

        [Fact]
        public void ASkillLevelUpCostsItsGoldAndAnUpgradeNeedsCrystals()
        {
            using (var run = new GameRun())
            {
                string screens = run.PlayFromNewGuest(InventoryTab, OpenCreature("000"), PopupButton("07_SkillLevelUpButton"), "screen",
                    "click UI Root/Popups/080_SkillLevelUpPopup/03_DoneButton", "screen",
                    GameRun.ConfirmPopup, "click " + Popup + "99_CancelButton", OpenCreature("005"), PopupButton("07_SkillLevelUpButton"), "screen",
                    "click UI Root/Popups/081_SkillUpgradeLevelUpPopup/03_DoneButton", "screen");

                Assert.Contains("080_SkillLevelUpPopup/98_CostValue = 1000", screens);
                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = The skill is now level 2.", screens);
                int[] gold = Gold(screens);
                Assert.Equal(gold[0] - 1000, gold[1]);
                // The transcended Flame Sprite's skill is at its top: a further step is an upgrade, paid in crystals too.
                Assert.Contains("081_SkillUpgradeLevelUpPopup/08_CrystalCost = 10", screens);
                Assert.Contains("00_SystemSmallPopup(Clone)/01_Title = Not enough crystals", screens);
                Assert.Equal(gold[1], gold[3]);
            }
        }

        [Fact]
        public void FeedingACreatureLevelsItUp()
        {
            using (var run = new GameRun())
            {
                string screens = run.PlayFromNewGuest(InventoryTab, OpenCreature("000"), PopupButton("01_UpgradeButton"),
                    "click " + Upgrade + "14_DoneButton", "screen", GameRun.ConfirmPopup,
                    "click " + Upgrade + "01_InventoryPos/" + Feeds + "000_Portrait", "screen",
                    "click " + Upgrade + "14_DoneButton", "screen");

                // Nothing chosen to feed yet.
                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = Choose a creature to feed first.", screens);
                // A Flame Sprite of the same element gives its 100 exp and a fifth more.
                Assert.Contains(Upgrade + "11_ExpectExp = 120", screens);
                Assert.Contains(Upgrade + "02_SimpleInfoPosition/20_ChangeLevelValue = 2/30", screens);
                Assert.Contains(Upgrade + "02_SimpleInfoPosition/10_LevelValue = 2/30", screens);
                // 20 over level 2's 100, or 80 or 140 where the server rolled a great (x1.5) or super (x2) upgrade.
                Assert.Matches(Regex.Escape(Upgrade) + "05_ExpLabel = (20|80|140)/400", screens);
                int[] gold = Gold(screens);
                Assert.Equal(gold[1] - 100, gold[2]);
            }
        }

        [Fact]
        public void ReinforcingWithTheSameKindAlwaysSucceeds()
        {
            using (var run = new GameRun())
            {
                string screens = run.PlayFromNewGuest(InventoryTab, OpenCreature("000"), PopupButton("06_ReinforceButton"),
                    "click " + Reinforce + "03_InventoryPos/" + Feeds + "000_Portrait", "screen",
                    "click " + Reinforce + "05_DoneButton", "frames 400", "screen");

                Assert.Contains(Reinforce + "10_Reinforce_A/01_SuccessProbability = [b4ddff]100% [71f348](+0%)", screens);
                Assert.Contains(Reinforce + "01_BasePortrait/Portrait(Clone)/06_Reinforce = 1", screens);
                Assert.Contains(Reinforce + "32_CreatureValues/03_Hp = 320[bbae94](+20)", screens);
                int[] gold = Gold(screens);
                Assert.Equal(gold[0] - 500, gold[1]);
            }
        }

        const string Views = "UI Root/LayoutRoot/Views/";
        const string Message = "00_SystemSmallPopup(Clone)/02_Message = ";
        const string ConfirmLarge = "click UI Root/Popups/021_PortraitLargePopup/03_DoneButton";
        const string OpenMenu = "click UI Root/LayoutRoot/Views/001_MainUIView/11_BtnMenu";
        const string MenuCell = "click UI Root/LayoutRoot/Views/001_MainUIView/15_MenuBox/01_Cells/";

        /// <summary>
        /// The gems on the top bar at each screen, in order.
        /// </summary>
        static int[] Gems(string screens)
        {
            MatchCollection matches = Regex.Matches(screens, @"TopUserInfoView/09_Gem = ([\d,]+)");
            int[] gems = new int[matches.Count];
            for (int i = 0; i < gems.Length; i++)
                gems[i] = int.Parse(matches[i].Groups[1].Value.Replace(",", ""));
            return gems;
        }

        /// <summary>
        /// A grown Flame Sprite evolves into a Forest Warden, eating the other grown one; a Flame
        /// Sprite below its maximum level is refused.
        /// </summary>
        [Fact]
        public void AGrownFlameSpriteEvolvesWithAnotherAndOneBelowItsMaximumLevelIsRefused()
        {
            using (var run = new GameRun())
            {
                string screens = run.PlayInLobby(InventoryTab, OpenCreature("004"), PopupButton("02_EvolutionButton"),
                    "click " + Views + "034_Evolution/06_EvolutionButton", "screen", GameRun.ConfirmPopup,
                    InventoryTab, OpenCreature("006"), PopupButton("02_EvolutionButton"), "screen",
                    "click " + Views + "034_Evolution/06_EvolutionButton", ConfirmLarge, "screen");

                Assert.Contains(Message + "The creature is not at its maximum level yet.", screens);
                Assert.Contains("034_Evolution/03_ResultCreatureName = 숲의 수호자", screens);
                Assert.Contains("034_Evolution/07_FeedCountList/01_Count = 1/1", screens);
                Assert.Contains("102_EvolutionDirectionPopup/03_Name = 숲의 수호자", screens);
                int[] gold = Gold(screens);
                Assert.Equal(gold[1] - 1000, gold[2]);
                // The team's Forest Warden, the spare one and the evolved one.
                Assert.Equal(3, run.server.commands.AccountOf(1001).creatures.FindAll(creature => creature.creature_data_id == 3).Count);
            }
        }

        /// <summary>
        /// The grown Abyss Dragon (rarity 6) transcends once by eating the other Abyss Dragon, the
        /// only feed of its rarity.
        /// </summary>
        [Fact]
        public void TheAbyssDragonTranscendsByEatingOneOfItsKind()
        {
            using (var run = new GameRun())
            {
                const string Transcendence = Views + "038_Transcendence/";
                string screens = run.PlayInLobby(InventoryTab, OpenCreature("010"), PopupButton("11_TranscendenceButton"),
                    "click " + Transcendence + "01_InventoryPos/" + Feeds + "000_Portrait", "screen",
                    "click " + Transcendence + "14_DoneButton", ConfirmLarge, "screen");

                Assert.DoesNotContain(Transcendence + "01_InventoryPos/" + Feeds + "001_Portrait", screens);
                Assert.Contains(Transcendence + "11_ExpectExp = 1000", screens);
                Assert.Contains(Transcendence + "12_NeedGold = 4,000", screens);
                Assert.Contains(Popup + "07_CreaturePopupSimpleInfo/03_LevelValue = 60[ee37e2](+1)", screens);
                int[] gold = Gold(screens);
                Assert.Equal(gold[0] - 4000, gold[1]);
            }
        }

        /// <summary>
        /// Two grown Flame Sprites mix into a Flame or Water Sprite for 1,000 gold; the paid remix
        /// (10 gems) draws it again, and Done shows the result's popup.
        /// </summary>
        [Fact]
        public void TwoGrownFlameSpritesMixAndThePaidRemixDrawsAgain()
        {
            using (var run = new GameRun())
            {
                const string Direction = "UI Root/Popups/106_MixDirectionPopup/";
                string screens = run.PlayPastTheBeginnerTutorials(InventoryTab, OpenCreature("006"), PopupButton("09_MixButton"),
                    "click " + Views + "035_Mix/03_InventoryPos/" + Feeds + "000_Portrait", "screen",
                    "click " + Views + "035_Mix/05_DoneButton", "screen",
                    "click " + Direction + "06_ReMixButton", "screen", "click " + Direction + "05_DoneButton", "screen");

                Assert.Contains(Views + "035_Mix/04_NeedGold = 1,000", screens);
                Assert.Matches(@"Illust01/Name = (불꽃 정령|물의 정령)", screens);
                Assert.Contains(Direction + "06_ReMixButton/00_GemCost = x10", screens);
                Assert.Matches(Regex.Escape(Popup) + "02_Name = (불꽃 정령|물의 정령)", screens);
                int[] gold = Gold(screens);
                int[] gems = Gems(screens);
                Assert.Equal(gold[0] - 1000, gold[1]);
                Assert.Equal(gems[1] - 10, gems[2]);
                GameServer.Account account = run.server.commands.AccountOf(1001);
                Assert.Equal(account.lastMixResultId, account.creatures[account.creatures.Count - 1].creature_id);
                // The starting creatures and the beginner tutorials' two draws, less the two mixed.
                Assert.Equal(14, account.creatures.Count);
            }
        }

        /// <summary>
        /// The fixed recipe turns the five spare creatures it lists into a Guardian of Light; the
        /// limited recipe asks for creatures at level 5, which the player does not have.
        /// </summary>
        [Fact]
        public void TheFixedSpecialMixMakesAGuardianOfLightAndTheLimitedOneLacksItsCreatures()
        {
            using (var run = new GameRun())
            {
                const string SpecialMix = "UI Root/Popups/110_SpecialMixPopup/";
                string screens = run.PlayInLobby(OpenMenu, MenuCell + "09_BtnSpecialMix", "screen",
                    "click " + SpecialMix + "06_TabList/02_LimitedTab", "click " + SpecialMix + "999_List/000_SpecialMixLimitedSimpleInfo", "screen",
                    GameRun.ConfirmPopup, "click " + SpecialMix + "06_TabList/01_FixedTab",
                    "click " + SpecialMix + "999_List/000_SpecialMixFixedSimpleInfo/11_MixButton", ConfirmLarge, "screen");

                Assert.Contains(SpecialMix + "999_List/000_SpecialMixFixedSimpleInfo/12_Value = 3,000", screens);
                Assert.Contains("button " + SpecialMix + "999_List/000_SpecialMixLimitedSimpleInfo/11_MixButton (disabled)", screens);
                Assert.Contains(Message + "You do not have the creatures this recipe needs.", screens);
                Assert.Contains("101_GambleDirectionPopup/03_Direction/creaturebg_001/Creature_Obj/Illust/Name = 빛의 수호자", screens);
                GameServer.Account account = run.server.commands.AccountOf(1001);
                Assert.Equal(Gold(screens)[0] - 3000, account.gold);
                Assert.Equal(account.gold, Gold(screens)[2]);
                Assert.Contains(SpecialMix + "03_Gold = " + account.gold.ToString("#,##0"), screens);
                Assert.Equal(9, account.creatures.Count);
            }
        }

        [Fact]
        public void TheCreatureBookCountsTheKindsHeldAndShowsOne()
        {
            using (var run = new GameRun())
            {
                const string Book = Views + "092_CreatureBook/";
                string screen = run.PlayInLobby(OpenMenu, MenuCell + "03_BtnCreatureBook", "click " + Book + "08_Portraits/Portrait(Clone)", "screen");

                Assert.Contains(Book + "06_CreatureCount = 5/5", screen);
                // The rarities of the five kinds: 1 + 2 + 3 + 4 + 6.
                Assert.Contains(Book + "07_BookPoint = 16", screen);
                Assert.Contains(Book + "10_Page = 1/1", screen);
                Assert.Contains(Popup + "02_Name = 불꽃 정령", screen);
            }
        }

        [Fact]
        public void SellingManyCreaturesPaysTheirLevelledPrices()
        {
            using (var run = new GameRun())
            {
                const string Sell = Views + "037_MultipleSell/";
                string screens = run.PlayInLobby(InventoryTab, "click " + Views + "031_Creature/01_InventoryPos/01_CreatureInventory/02_SellButton",
                    "click " + Sell + "01_InventoryPos/" + Feeds + "000_Portrait", "click " + Sell + "01_InventoryPos/" + Feeds + "001_Portrait",
                    "click " + Sell + "02_SellButton", "screen", "click UI Root/Popups/606_MultipleSellPopup/03_DoneButton", "screen");

                // A spare Flame Sprite (100) and a grown one at level 30 (100 + 29 x 5%).
                Assert.Contains("606_MultipleSellPopup/01_TotalGoldValue = 345", screens);
                Assert.Contains("606_MultipleSellPopup/11_Message02 = Sell 2 creatures?", screens);
                Assert.DoesNotContain(Sell + "01_InventoryPos/" + Feeds + "007_Portrait", screens.Substring(screens.LastIndexOf("606_MultipleSellPopup")));
                int[] gold = Gold(screens);
                Assert.Equal(gold[0] + 345, gold[1]);
            }
        }

        [Fact]
        public void ASaleThatWouldPassTheGoldLimitIsRefused()
        {
            using (var run = new GameRun())
            {
                const string Sell = Views + "037_MultipleSell/";
                run.PlayInLobby();
                run.server.commands.AccountOf(1001).gold = 999999900;
                string screen = run.Play(GameRun.GuestLogin, InventoryTab, "click " + Views + "031_Creature/01_InventoryPos/01_CreatureInventory/02_SellButton",
                    "click " + Sell + "01_InventoryPos/" + Feeds + "000_Portrait", "click " + Sell + "02_SellButton",
                    "click UI Root/Popups/606_MultipleSellPopup/03_DoneButton", "screen");

                Assert.Contains(Message + "You would have more gold than you can hold.", screen);
                Assert.Equal(999999900, run.server.commands.AccountOf(1001).gold);
            }
        }

        /// <summary>
        /// In the team-setting mode (the popup's team button) a creature picked, then a slot,
        /// takes the slot: a Water Sprite in the leader's slot leads the team after the next
        /// start; the Abyss Dragon (cost 40) would take the team past the rank's cost cap of 80.
        /// </summary>
        [Fact]
        public void ACreaturePutInTheTeamStaysThereAndOneOverTheCostCapIsRefused()
        {
            using (var run = new GameRun())
            {
                const string Team = Views + "031_Creature/";
                string screens = run.PlayInLobby(InventoryTab, OpenCreature("010"), PopupButton("03_EquipButton"), "click " + Team + "10_Formation", "screen",
                    GameRun.ConfirmPopup, OpenCreature("007"), "click " + Team + "10_Formation",
                    "click " + Team + "02_DoneButton");
                string after = run.Play(GameRun.GuestLogin, InventoryTab, "click " + Team + "10_Formation", "screen");

                Assert.Contains(Message + "Your team would cost more than your rank allows.", screens);
                Assert.Contains(Popup + "02_Name = 물의 정령", after);
                Assert.Contains(Team + "01_InventoryPos/" + Feeds + "007_Portrait/12_StateLabel = Team", after);
                Assert.DoesNotContain(Team + "01_InventoryPos/" + Feeds + "000_Portrait/12_StateLabel = Team", after);
            }
        }
    }
}
