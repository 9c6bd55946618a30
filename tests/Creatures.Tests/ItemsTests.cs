/*
 * Drives the game client through scripted command strings via GameRun, then checks item behaviour
 * in two places: the dumped screen text and the server-side account reached through
 * run.server.commands. Commands are clicks on UI object paths, frame advances and "screen" dumps,
 * and the dumps are matched by substring or regex against those same paths. Most tests first
 * create a guest with GuestWithSwords and then edit its items, gems or gold directly on the
 * account object. They then start a new run.Play with GameRun.GuestLogin so the client sees the
 * edited state. The path constants and the OpenSword and PopupButton helpers keep each UI path in
 * one place.
 */
using System.Linq;
using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The item jobs from the lobby: the item draw in the shop, the weapon inventory, the item
    /// popup and the views it opens. A new account has no items: the draw gives one; the other
    /// tests give the account Old Swords (data id 1, max level 10, evolving into the Sharp Sword
    /// with one more Old Sword at level 10) before the next start.
    /// </summary>
    public class ItemsTests
    {
        /// <summary>
        /// Clicked right after Inventory in every weapon test, to switch the inventory to the tab
        /// whose grid OpenSword addresses.
        /// </summary>
        const string Weapons = "click UI Root/LayoutRoot/ContentsFrame/03_TopTab/05_FiveButtonGroup/02_Tab";
        const string Inventory = "click UI Root/LayoutRoot/ContentsTabView/031_InvenButton";
        /// <summary>
        /// Shared grid fragment under the weapon inventory, upgrade and multiple-sell views;
        /// callers append a three-digit portrait index such as "000" plus "_Portrait".
        /// </summary>
        const string Grid = "01_InventoryPos/05_ItemWeaponInventory/01_Grid/";
        /// <summary>
        /// Kept without the "click " prefix so it serves both as a click prefix and as the start of
        /// screen lines in assertions.
        /// </summary>
        const string Popup = "UI Root/Popups/150_ItemPopup/";
        /// <summary>
        /// Advances a dialog line; the story battle needs two of these before and after its screen,
        /// since dialog lines appear on entering.
        /// </summary>
        const string NextLine = "click DialogPopup/DialogPopup(Clone)/03_NextButton";
        /// <summary>
        /// Accepts the small system popup, which the tests use both to confirm a purchase and to
        /// close an error message.
        /// </summary>
        const string Confirm = "click UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/03_DoneButton";

        /// <summary>
        /// Portrait "000" is the first slot of the weapon grid, so OpenSword("000") opens the popup
        /// for whichever sword the client lists first.
        /// </summary>
        static string OpenSword(string portrait)
        {
            return "click UI Root/LayoutRoot/Views/141_WeaponInventory/" + Grid + portrait + "_Portrait";
        }

        /// <summary>
        /// Buttons of the item popup (upgrade, evolution, equip, unequip, lock) all sit under its
        /// default layout.
        /// </summary>
        static string PopupButton(string button)
        {
            return "click " + Popup + "11_DefaultLayout/" + button;
        }

        /// <summary>
        /// A new guest's account, after its first lobby, with Old Swords at the given levels.
        /// </summary>
        static GameServer.Account GuestWithSwords(GameRun run, params int[] levels)
        {
            // One lobby with a screen dump is what creates the guest, and the dump's nickname is
            // the only link to its account used here.
            string lobby = run.PlayInLobby("screen");
            // A dump line "04_NickName = Guest1001" yields account 1001, the number the tutorial
            // test below reads directly.
            GameServer.Account account = run.server.commands.AccountOf(int.Parse(Regex.Match(lobby, @"04_NickName = Guest(\d+)").Groups[1].Value));
            // Levels are applied in argument order, so account.items[0] gets the first level
            // given; every added item has data id 1.
            foreach (int level in levels)
                account.AddItem(1).level = level;
            return account;
        }

        [Fact]
        public void TheFreeItemDrawRevealsAnItemAndTheRedrawCostsItsGems()
        {
            using (var run = new GameRun())
            {
                const string Reveal = "UI Root/Popups/153_ItemGambleDirectionPopup/";
                // Both dumps land in one string: the first after the free draw and a 300-frame
                // wait, the second after the paid redraw through the reveal popup's gem button.
                string screens = run.PlayInLobby("click UI Root/LayoutRoot/ContentsTabView/041_ShopButton",
                    "click UI Root/LayoutRoot/Views/041_ShopItemView/01_GambleShopButton", "click UI Root/Popups/061_ShopPopup/06_TabList/02_Tab",
                    "click UI Root/Popups/061_ShopPopup/999_List/521000131", Confirm, "frames 300", "screen",
                    "click " + Reveal + "01_GemButton", "frames 300", "screen");

                // Exactly one reveal per dump, each naming one of the three item names in the
                // pattern, proves both draws revealed an item.
                Assert.Equal(2, Regex.Matches(screens, Regex.Escape(Reveal) + @"03_Direction/itemgamblebg_001/Creature_Obj/Illust/Name = (낡은 검|가죽 갑옷|빛의 반지)").Count);
                Assert.Contains(Reveal + "01_GemButton/12_Cost = 20", screens);
                MatchCollection gems = Regex.Matches(screens, @"TopUserInfoView/09_Gem = (\d+)");
                // The first gem reading comes from the dump after the free draw and the last from
                // after the redraw. For example, 100 then 80 passes, matching the cost of 20 shown
                // on the button.
                Assert.Equal(int.Parse(gems[0].Groups[1].Value) - 20, int.Parse(gems[gems.Count - 1].Groups[1].Value));
            }
        }

        /// <summary>
        /// A new guest past the level-up and evolution tutorials reaches rank 6 by 20 clears of 1-1
        /// (the action points charged twice in the shop): the lobby's item tutorial
        /// (ItemGachaBegin) leads to the shop's (ItemTutorial), whose free first item draw completes
        /// it once; the next start goes on to the next tutorial, and the top bar's charge opens
        /// the charge shop.
        /// </summary>
        [Fact]
        public void TheFirstItemDrawCompletesTheItemTutorial()
        {
            using (var run = new GameRun())
            {
                const string Tap = GameRun.TutorialButton;
                // One clear of 1-1, then taps through the tutorial and a pick of creature portrait
                // 002 in the upgrade view, end the beginner tutorials with one creature grown.
                run.PlayPastTheBeginnerTutorials(GameRun.ClearsOf1_1(1)
                    .Concat(new[] { Tap, Tap, Tap, "click UI Root/LayoutRoot/Views/033_Upgrade/01_InventoryPos/01_CreatureInventory/01_Grid/002_Portrait", Tap }).ToArray());
                // The next start's dump is searched for the portrait showing transcendence +1. For
                // example, "005_Portrait/14_TranscendenceLevel = +1" gives "005", and that index
                // opens the same creature for evolution.
                string grown = Regex.Match(run.Play(GameRun.GuestLogin, Tap, "screen"), @"(\d{3})_Portrait/14_TranscendenceLevel = \+1").Groups[1].Value;
                // Auto is turned on again in the start's first battle; rank 3's recommend popup is closed.
                string screen = run.Play(new[] { GameRun.GuestLogin, Tap, "click UI Root/LayoutRoot/Views/031_Creature/01_InventoryPos/01_CreatureInventory/01_Grid/" + grown + "_Portrait",
                    "click UI Root/Popups/100_CreaturePopup/51_CreatureInfoLayout/02_EvolutionButton", "click UI Root/LayoutRoot/Views/034_Evolution/06_EvolutionButton",
                    "click UI Root/Popups/021_PortraitLargePopup/03_DoneButton", "frames 300", GameRun.MainTab }
                    .Concat(GameRun.ClearsOf1_1(7)).Concat(new[] { "click UI Root/Popups/401_RecommendEventPopup/99_CancelButton" })
                    .Concat(GameRun.ChargeAP).Concat(GameRun.ClearsOf1_1(10, true)).Concat(GameRun.ChargeAP).Concat(GameRun.ClearsOf1_1(2, true))
                    .Concat(new[] { "screen", Tap, Tap, Tap, Tap, "click UI Root/Popups/061_ShopPopup/999_List/521000131", Confirm, "frames 300", "screen",
                        "click UI Root/Popups/153_ItemGambleDirectionPopup/04_Done" }).ToArray());
                // A separate start, so the tutorial text checked afterwards is the one chosen
                // after the item tutorial was recorded as cleared.
                string next = run.Play(GameRun.GuestLogin, "screen", "click UI Root/LayoutRoot/TopUserInfoView/03_ChargeAP", "screen");

                Assert.Contains("001_MainUIView/05_Rank = 6 RANK", screen);
                Assert.Contains("TutorialHelpText/01_HelpTextLabel = Items are open: tap Shop to draw your first item.", screen);
                Assert.Contains("153_ItemGambleDirectionPopup/03_Direction/itemgamblebg_001/Creature_Obj/Illust/Name = ", screen);
                // Assert.Single with a value requires ItemTutorial to appear exactly once in the
                // cleared list, so the free draw does not record it twice.
                Assert.Single(run.server.commands.AccountOf(1001).clearedTutorials, (int)TutorialNo.ItemTutorial);
                Assert.DoesNotContain("Items are open", next);
                Assert.Contains("TutorialHelpText/01_HelpTextLabel = Give your new item to a spirit: tap Spirits.", next);
                Assert.Contains("061_ShopPopup/01_Title = Charge Shop", next);
            }
        }

        [Fact]
        public void TheElevenItemDrawNeedsItsGemsAndRevealsElevenItems()
        {
            using (var run = new GameRun())
            {
                // Eleven-item draw entry of the item tab; its cost is checked only through the gem
                // change below.
                const string Draw = "click UI Root/Popups/061_ShopPopup/999_List/521000112";
                const string Reveal = "UI Root/Popups/154_ItemBigGambleDirectionPopup/";
                string[] itemShop = { "click UI Root/LayoutRoot/ContentsTabView/041_ShopButton",
                    "click UI Root/LayoutRoot/Views/041_ShopItemView/01_GambleShopButton", "click UI Root/Popups/061_ShopPopup/06_TabList/02_Tab" };
                // The guest starts without enough gems, so the confirm popup carries the red "Not
                // enough" line and confirming does not draw.
                string lacking = run.PlayInLobby("screen", itemShop[0], itemShop[1], itemShop[2], Draw, "screen", Confirm, "screen");

                // The \\n is a literal backslash-n in the dumped label text, and "[ff0000]" is the
                // colour markup that precedes the warning.
                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = 장비 열하나를 소환합니다.\\n\\n[ff0000]Not enough ", lacking);
                GameServer.Account account = run.server.commands.AccountOf(int.Parse(Regex.Match(lacking, @"04_NickName = Guest(\d+)").Groups[1].Value));
                Assert.Empty(account.items);

                // With 200 gems the draw goes through; 20 left afterwards means the eleven draw
                // charged 180.
                account.gem = 200;
                // The big reveal needs a longer wait than the single one before its slots are all
                // in the dump.
                string screen = run.Play(GameRun.GuestLogin, itemShop[0], itemShop[1], itemShop[2], Draw, Confirm, "frames 1000", "screen");

                Assert.Equal(11, account.items.Count);
                Assert.Equal(20, account.gem);
                Assert.Matches(Regex.Escape(Reveal) + @"03_Direction/ItemBg\(Clone\)/Creature_Obj/Illust/Name = (낡은 검|가죽 갑옷|빛의 반지)", screen);
                // Each of the eleven reveal slots shows a new level 1 item, matching the eleven
                // items added to the account.
                Assert.Equal(11, Regex.Matches(screen, Regex.Escape(Reveal) + @"06_Portrait/\d\d_Slot/00_Position/ItemPortrait\(Clone\)/02_Level = 1").Count);
                Assert.Contains("button " + Reveal + "04_Done", screen);
            }
        }

        [Fact]
        public void TheItemPopupShowsASwordAndItsLockKeepsItOutOfTheSaleAfterTheNextStart()
        {
            using (var run = new GameRun())
            {
                // Two level 1 swords give the sale view one sword to show once the other is
                // locked.
                GameServer.Account account = GuestWithSwords(run, 1, 1);
                // The dump is taken before locking, so the popup values below are those of the
                // unlocked sword; the cancel closes the popup.
                string screen = run.Play(GameRun.GuestLogin, Inventory, Weapons, OpenSword("000"), "screen",
                    PopupButton("06_LockButton"), "click " + Popup + "99_CancelButton", "frames 10");

                Assert.Contains(Popup + "01_Name = 낡은 검", screen);
                Assert.Contains(Popup + "06_ItemPopupSimpleInfo/02_LevelValue = 1/10", screen);
                Assert.Contains(Popup + "06_ItemPopupSimpleInfo/03_BasicStatValue/00_StatType = ATK", screen);
                Assert.Contains(Popup + "10_ExpLabel = 0/100", screen);
                // Only the opened sword carries the lock flag on the account after the lock
                // button.
                Assert.Single(account.items.FindAll(item => item.item_lock));

                string sale = run.Play(GameRun.GuestLogin, Inventory, Weapons,
                    "click UI Root/LayoutRoot/Views/141_WeaponInventory/01_InventoryPos/05_ItemWeaponInventory/02_SellButton", "screen");
                // With the locked sword left out, the sale grid holds one sword at index 000 and
                // none at 001.
                Assert.Contains("037_MultipleSell/" + Grid + "000_Portrait", sale);
                Assert.DoesNotContain("037_MultipleSell/" + Grid + "001_Portrait", sale);
            }
        }

        [Fact]
        public void LevellingASwordUpEatsTheOtherForItsGoldAndNeedsAFeed()
        {
            using (var run = new GameRun())
            {
                const string Upgrade = "UI Root/LayoutRoot/Views/146_ItemUpgrade/";
                GameServer.Account account = GuestWithSwords(run, 1, 1);
                int gold = account.gold;
                // The first done click comes before any feed is chosen, producing the error that
                // Confirm closes; then the grid's first portrait is picked as feed and the
                // level-up is run.
                string screens = run.Play(GameRun.GuestLogin, Inventory, Weapons, OpenSword("000"), PopupButton("01_UpgradeButton"),
                    "click " + Upgrade + "14_DoneButton", "screen", Confirm,
                    "click " + Upgrade + Grid + "000_Portrait", "screen", "click " + Upgrade + "14_DoneButton",
                    "click UI Root/Popups/021_PortraitLargePopup/03_DoneButton", "screen");

                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = Choose a creature to feed first.", screens);
                // One level 1 sword as feed is expected to give 50 exp for 100 gold.
                Assert.Contains(Upgrade + "11_ExpectExp = 50", screens);
                Assert.Contains(Upgrade + "12_NeedGold = 100", screens);
                // The feed sword is consumed, leaving only the sword that was levelled.
                Assert.Single(account.items);
                Assert.Equal(gold - 100, account.gold);
                // A normal, great or super level-up gives 50, 75 or 100 exp: the last takes level 2.
                Match gained = Regex.Match(screens, @"151_ItemLevelUpDirectionPopup/03_GainExp = \+(50|75|100)");
                Assert.True(gained.Success, screens);
                // Level 1 holds 0/100 exp, so only the 100 gain reaches level 2; 50 or 75 keeps
                // level 1.
                Assert.Equal(int.Parse(gained.Groups[1].Value) == 100 ? 2 : 1, account.items[0].level);
                // "N0" adds group separators, e.g. 12,345, the way the top bar shows gold.
                Assert.Contains("TopUserInfoView/07_Gold = " + account.gold.ToString("N0"), screens);
            }
        }

        [Fact]
        public void ASwordAtItsTopLevelEvolvesWithAnotherAndNotWithoutIt()
        {
            using (var run = new GameRun())
            {
                const string Evolution = "UI Root/LayoutRoot/Views/147_ItemEvolution/";
                // A single sword at its top level of 10 can open the evolution view but has no
                // material.
                GameServer.Account account = GuestWithSwords(run, 10);
                string lacking = run.Play(GameRun.GuestLogin, Inventory, Weapons, OpenSword("000"), PopupButton("02_EvolutionButton"),
                    "screen", "click " + Evolution + "06_EvolutionButton", "screen");

                Assert.Contains(Evolution + "02_ResultItemInfo/01_ItemName = 예리한 검", lacking);
                // The feed count reads 0/1: one more sword at level 10 is needed.
                Assert.Contains(Evolution + "04_FeedCountList/01_Count = 0/1", lacking);
                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = The materials for this evolution are missing.", lacking);

                // The second sword is also set to level 10, the state in which evolution is
                // expected to consume it.
                account.AddItem(1).level = 10;
                int gold = account.gold;
                string screens = run.Play(GameRun.GuestLogin, Inventory, Weapons, OpenSword("000"), PopupButton("02_EvolutionButton"),
                    "click " + Evolution + "06_EvolutionButton", "screen");

                Assert.Contains("152_ItemEvolutionDirectionPopup/01_BeforeName = 낡은 검", screens);
                Assert.Contains("152_ItemEvolutionDirectionPopup/02_AfterName = 예리한 검", screens);
                Assert.Single(account.items);
                // The two swords become one item with data id 4, and 1000 gold is charged.
                Assert.Equal(4, account.items[0].item_data_id);
                Assert.Equal(gold - 1000, account.gold);
            }
        }

        [Fact]
        public void AnEquippedSwordShowsOnTheCreatureAndComesOffForGemsWhenThereAreEnough()
        {
            using (var run = new GameRun())
            {
                const string Creature = "UI Root/Popups/100_CreaturePopup/";
                const string Equip = "UI Root/LayoutRoot/Views/145_ItemEquipView/";
                GameServer.Account account = GuestWithSwords(run, 1);
                // The first creature portrait in the equip view receives the sword; the done
                // button ends in the creature popup, whose item list is checked.
                string equipped = run.Play(GameRun.GuestLogin, Inventory, Weapons, OpenSword("000"), PopupButton("03_EquipButton"),
                    "click " + Equip + "01_InventoryPos/01_CreatureInventory/01_Grid/000_Portrait", "click " + Equip + "02_DoneButton", "screen");

                Assert.Contains(Equip + "04_SelectInfo = 낡은 검", equipped);
                Assert.Contains(Creature + "57_ItemList/02_Weapon/ItemPortrait(Clone)/02_Level = 1", equipped);
                // The creature's weapon slot holds the item id of the only item on the account.
                Assert.Equal(account.items[0].item_id, account.creatures[0].equip_item_id_weapon);

                // An equipped item is out of the weapon inventory: its creature's slot opens it.
                const string WornSword = "click " + Creature + "57_ItemList/02_Weapon";
                const string FirstCreature = "click UI Root/LayoutRoot/Views/031_Creature/01_InventoryPos/01_CreatureInventory/01_Grid/000_Portrait";
                // 5 gems is below the unequip cost of 10 shown later, so the error appears and the
                // sword stays on.
                account.gem = 5;
                string lacking = run.Play(GameRun.GuestLogin, Inventory, FirstCreature, WornSword, PopupButton("04_UnequipButton"), "screen");
                Assert.Contains("00_SystemSmallPopup(Clone)/02_Message = Not enough rubies.", lacking);
                Assert.Equal(account.items[0].item_id, account.creatures[0].equip_item_id_weapon);

                account.gem = 50;
                // The dump before the unequip shows the cost; with 50 gems the confirm leaves 40.
                string unequipped = run.Play(GameRun.GuestLogin, Inventory, FirstCreature, WornSword, "screen", PopupButton("04_UnequipButton"), Confirm, "screen");
                Assert.Contains(Popup + "11_DefaultLayout/04_UnequipButton/01_Cost/01_CostValue = 10", unequipped);
                Assert.Contains("TopUserInfoView/09_Gem = 40", unequipped);
                // A weapon slot of 0 means nothing is equipped.
                Assert.Equal(0, account.creatures[0].equip_item_id_weapon);
            }
        }

        /// <summary>
        /// Every creature of the team wears a Ring of Light (20 HP, a health ability of 10) with the
        /// regeneration option (a tenth of the maximum HP back at the start of each of the team's
        /// turns); the leader also an Old Sword with the health option (10 HP).
        /// </summary>
        [Fact]
        public void EquippedItemsHealthAndOptionsCountInTheStoryBattle()
        {
            using (var run = new GameRun())
            {
                GameServer.Account account = GuestWithSwords(run, 1);
                // Option 3 is the health option of the sword, and the sword is put on
                // creatures[0], the leader.
                account.items[0].option_data_id = 3;
                account.creatures[0].equip_item_id_weapon = account.items[0].item_id;
                // Four rings with data id 3 and option 4 go one each to creatures 0 to 3, so the
                // account needs at least four creatures.
                for (int i = 0; i < 4; i++)
                {
                    var ring = account.AddItem(3);
                    ring.option_data_id = 4;
                    account.creatures[i].equip_item_id_accessory = ring.item_id;
                }
                string[] commands = { GameRun.GuestLogin, "click UI Root/LayoutRoot/Views/001_MainUIView/31_StoryDungeonButton",
                    "click UI Root/LayoutRoot/Views/011_WorldMapView/00_WorldMapParent/WorldMap_203000001(Clone)/00_Region/00_Dungeon",
                    "click UI Root/LayoutRoot/Views/012_SupporterSelectListViewer/01_StartButton", "frames 60", NextLine, NextLine, "screen",
                    "click UI Root/DungeonUI/21_AutoButton", "frames 100", NextLine, NextLine };
                // Twelve dumps 30 frames apart follow the auto battle, giving consecutive gauge
                // readings per creature.
                string battle = run.Play(commands.Concat(Enumerable.Repeat("frames 30\nscreen", 12)).ToArray());

                // Full gauges here include the items' HP on top of the creatures' own.
                Assert.Contains("UI Root/HealthGauge/Creature_BlueTeam_1_25_HealthGauge/HP = 불꽃 정령 340/340", battle);
                Assert.Contains("UI Root/HealthGauge/Creature_BlueTeam_2_26_HealthGauge/HP = 물의 정령 630/630", battle);
                // From one screen to the next a wounded creature's gauge rises by a tenth of its maximum, up to the maximum.
                var gauges = Regex.Matches(battle, @"Creature_BlueTeam_(\d)_\d+_HealthGauge/HP = .* (\d+)/(\d+)")
                    .GroupBy(gauge => gauge.Groups[1].Value, gauge => (hp: int.Parse(gauge.Groups[2].Value), max: int.Parse(gauge.Groups[3].Value)));
                // Zip pairs each reading with the next. At least one rise must be exactly max/10
                // in integer division, capped at max. For example, 200/340 must become 234, and
                // 600/630 must become 630.
                Assert.Contains(gauges, creature => creature.Zip(creature.Skip(1))
                    .Any(pair => pair.First.hp < pair.Second.hp && pair.Second.hp == System.Math.Min(pair.First.hp + pair.First.max / 10, pair.First.max)));
            }
        }

        [Fact]
        public void SellingTwoSwordsPaysTheirGold()
        {
            using (var run = new GameRun())
            {
                const string Sell = "UI Root/LayoutRoot/Views/037_MultipleSell/";
                // Swords at levels 1 and 10 give the two different sale prices that sum to 122.
                GameServer.Account account = GuestWithSwords(run, 1, 10);
                int gold = account.gold;
                // Both portraits are picked in the sale view, then its sell button opens the
                // confirmation popup with the total, and done sells them.
                string screens = run.Play(GameRun.GuestLogin, Inventory, Weapons,
                    "click UI Root/LayoutRoot/Views/141_WeaponInventory/01_InventoryPos/05_ItemWeaponInventory/02_SellButton",
                    "click " + Sell + Grid + "000_Portrait", "click " + Sell + Grid + "001_Portrait", "click " + Sell + "02_SellButton", "screen",
                    "click UI Root/Popups/606_MultipleSellPopup/03_DoneButton", "screen");

                // 50 gold for the sword at level 1, 72 for the one at level 10 (5% a level above 1).
                Assert.Contains("606_MultipleSellPopup/01_TotalGoldValue = 122", screens);
                Assert.Contains("606_MultipleSellPopup/11_Message02 = Sell these 2 items?", screens);
                // Both swords leave the account and their gold is added, with the top bar showing
                // the new total.
                Assert.Empty(account.items);
                Assert.Equal(gold + 122, account.gold);
                Assert.Contains("TopUserInfoView/07_Gold = " + account.gold.ToString("N0"), screens);
            }
        }
    }
}
