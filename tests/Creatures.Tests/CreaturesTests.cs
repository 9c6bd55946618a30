using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The creature jobs from the lobby: the inventory tab, the creature popup and the screens it
    /// opens. The starting account's inventory lists the deck (portraits 000-003), a spare Flame
    /// Sprite (004), two grown Flame Sprites (005 transcended once, 006) and the rest.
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

        [Fact]
        public void ALockedCreatureIsNoLongerOfferedAsFeedAfterTheNextStart()
        {
            using (var run = new GameRun())
            {
                run.PlayFromNewGuest(InventoryTab, OpenCreature("004"), PopupButton("08_LockButton"), "click " + Popup + "99_CancelButton");
                string feeds = run.Play(GameRun.GuestLogin, InventoryTab, OpenCreature("000"), PopupButton("01_UpgradeButton"), "screen");

                // Six creatures are out of the deck; the locked one is left out.
                Assert.Contains(Upgrade + "01_InventoryPos/" + Feeds + "004_Portrait", feeds);
                Assert.DoesNotContain(Upgrade + "01_InventoryPos/" + Feeds + "005_Portrait", feeds);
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
                Assert.Contains(Upgrade + "05_ExpLabel = 20/400", screens);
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
    }
}
