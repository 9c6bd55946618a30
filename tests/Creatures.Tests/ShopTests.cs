/*
 * Drives the game client through the shop, the lobby's special box, the VIP popup and the purchase
 * events. Each test starts a fresh GameRun, sends click, type, frames and screen commands, then
 * checks the dumped screen text and the server's account for the first guest. Several tests sign
 * in once, change the server's account object directly (gems, rank, VIP points, roulette points,
 * bought packages) and sign in again with GameRun.GuestLogin, so the client loads the changed
 * values; that order of sessions is what makes the setup visible. Screen dumps are sliced with
 * IndexOf or LastIndexOf, so an assertion sees only the part before or after a given popup.
 */
using System.IO;
using System.Text.RegularExpressions;

using Xunit;

namespace Creatures.Tests
{
    /// <summary>
    /// The shop from the tab bar (summons, the charge shop's real-money products), the bonus
    /// roulette and the VIP benefits from the lobby.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Path prefixes as they appear in the screen dump. Those starting with "click" are whole
        /// commands; the rest are joined to "click " for commands or used as they stand in
        /// assertions.
        /// </summary>
        const string Main = "UI Root/LayoutRoot/Views/001_MainUIView/";
        const string OpenShopView = "click UI Root/LayoutRoot/ContentsTabView/041_ShopButton";
        const string ShopView = "click UI Root/LayoutRoot/Views/041_ShopItemView/";
        const string Shop = "UI Root/Popups/061_ShopPopup/";
        const string Popup = "UI Root/GlobalSystemPopup/00_SystemSmallPopup(Clone)/";
        /// <summary>
        /// Account id of the guest a fresh run signs in first; AccountOf(FirstGuest) reads that
        /// player's account on the server in every test here.
        /// </summary>
        const int FirstGuest = 1001;
        /// <summary>
        /// Creature count of a newly made account, computed once when the class is loaded, so tests
        /// can tell how many creatures a summon or reward added.
        /// </summary>
        static readonly int StartingCreatures = new GameServer.Account(0, "").creatures.Count;

        /// <summary>
        /// A player past the first summons of the tutorial (the device's saved tutorials), signed
        /// in again.
        /// </summary>
        static string PlayPastTheTutorial(GameRun run, params string[] commands)
        {
            // A first session into the lobby, so the guest account and its saved preferences are
            // in place before the tutorial entry is added.
            run.PlayInLobby();
            // Appends a PlayerPrefs entry, tab-separated as key, type and value, marking tutorials
            // 1 to 6 completed; it only takes effect at the next sign-in below.
            File.AppendAllText(Path.Combine(run.saveFolder, "PlayerPrefs.txt"), "CompletedTutorial\tstring\t1,2,3,4,5,6\n");
            // The second session must begin with the guest sign-in, so it is put ahead of the
            // caller's commands; only this second session's screens are returned.
            string[] all = new string[commands.Length + 1];
            all[0] = GameRun.GuestLogin;
            commands.CopyTo(all, 1);
            return run.Play(all);
        }

        /// <summary>
        /// Buys the free summon twice. The first buy is confirmed and shows the reveal; the second,
        /// after the reveal's Done, is refused, and the account gains exactly one creature.
        /// </summary>
        [Fact]
        public void ANewPlayersFirstSummonIsFreeOnceAndRevealsTheCreature()
        {
            using (var run = new GameRun())
            {
                string screen = run.PlayInLobby(OpenShopView, ShopView + "01_GambleShopButton", "screen",
                    "click " + Shop + "999_List/521000132", "click " + Popup + "03_DoneButton", "screen",
                    "click UI Root/Popups/101_GambleDirectionPopup/04_Done", "click " + Shop + "999_List/521000132", "click " + Popup + "03_DoneButton", "screen");

                Assert.Contains(Shop + "01_Title = Summon Shop", screen);
                Assert.Contains(Shop + "999_List/521000132/03_Price = 0", screen);
                Assert.Contains("101_GambleDirectionPopup/03_Direction/creaturebg_001/Creature_Obj/Illust/Name = ", screen);
                // Slices from the last dumped "04_Done" on, so the "already bought" message must
                // come from the second attempt, not from the first purchase.
                Assert.Contains(Popup + "02_Message = You already bought this product.", screen.Substring(screen.LastIndexOf("04_Done")));
                // One creature more, not two: the refused second purchase adds nothing on the
                // server.
                Assert.Equal(StartingCreatures + 1, run.server.commands.AccountOf(FirstGuest).creatures.Count);
            }
        }

        /// <summary>
        /// The first CP summon is free; its reveal's Done goes back to the shop.
        /// </summary>
        [Fact]
        public void ACpSummonRevealsTheCreatureAndGoesBackToTheShop()
        {
            using (var run = new GameRun())
            {
                const string Reveal = "UI Root/Popups/105_RaidGambleDirectionPopup/";
                // Tab 03 holds the CP summons; its product shows its own reveal popup, whose Done
                // returns to the shop list.
                string screen = run.PlayInLobby(OpenShopView, ShopView + "01_GambleShopButton", "click " + Shop + "06_TabList/03_Tab",
                    "click " + Shop + "999_List/521000121", "click " + Popup + "03_DoneButton", "screen", "click " + Reveal + "03_DoneButton", "screen");

                // \S needs a non-blank character after "= ", so the revealed creature's name is
                // filled in.
                Assert.Matches(Reveal + @"02_Name = \S", screen);
                Assert.Equal(StartingCreatures + 1, run.server.commands.AccountOf(FirstGuest).creatures.Count);
                // From the reveal's last appearance on, which is the shop seen after its Done: the
                // price has gone from free to 100 once the free summon is used.
                Assert.Contains(Shop + "999_List/521000121/03_Price = 100", screen.Substring(screen.LastIndexOf(Reveal)));
            }
        }

        /// <summary>
        /// Tries the eleven-creature summon with the starting gems, which fall short, then sets 300
        /// gems on the server and tries again in a new session.
        /// </summary>
        [Fact]
        public void ElevenSummonsNeedTheirGemsAndRevealElevenCreatures()
        {
            using (var run = new GameRun())
            {
                // The same three steps open the product in both sessions, so they are kept in one
                // array.
                string[] draw = { OpenShopView, ShopView + "01_GambleShopButton", "click " + Shop + "999_List/521000102" };
                string screen = run.PlayInLobby(draw[0], draw[1], draw[2], "screen", "click " + Popup + "03_DoneButton", "screen");

                // The confirmation carries the shortfall itself, in red colour markup, before
                // anything is bought.
                Assert.Contains(Popup + "02_Message = 정령 열하나를 소환합니다.\\n\\n[ff0000]Not enough ", screen);
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                // Confirming with too few gems adds no creature and never starts the
                // eleven-creature reveal.
                Assert.Equal(StartingCreatures, account.creatures.Count);
                Assert.DoesNotContain("104_BigGambleDirectionPopup", screen);

                // Written straight to the server's account; the client only sees it after signing
                // in again, hence GuestLogin at the start of the next session.
                account.gem = 300;
                // 1000 frames let the reveal run before the dump, so all eleven slots are placed.
                screen = run.Play(GameRun.GuestLogin, draw[0], draw[1], draw[2], "click " + Popup + "03_DoneButton", "frames 1000", "screen");

                Assert.Equal(StartingCreatures + 11, account.creatures.Count);
                // 300 - 30 = 270: the eleven summons cost 270 gems in one purchase.
                Assert.Equal(30, account.gem);
                // Each revealed creature is a cloned object under a numbered slot, one dump line
                // each, so eleven matches mean eleven creatures shown.
                Assert.Equal(11, Regex.Matches(screen, @"104_BigGambleDirectionPopup/06_Portrait/\d\d_Slot/00_Position/[^/\n]+\(Clone\)\n").Count);
            }
        }

        /// <summary>
        /// The store stand-in answers unpaid: the transaction opened at the server stays open, no
        /// gems come, and Google's purchase module lets it go without a word.
        /// </summary>
        [Fact]
        public void ARealMoneyProductRunsUpToTheStoreWhichLeavesItUnpaid()
        {
            using (var run = new GameRun())
            {
                // Uses the helper with saved tutorials, then taps and confirms a product of the
                // charge shop.
                string screen = PlayPastTheTutorial(run, OpenShopView, ShopView + "02_ChargeShopButton", "screen",
                    "click " + Shop + "999_List/521000222", "click " + Popup + "03_DoneButton", "screen");

                Assert.Contains(Shop + "01_Title = Charge Shop", screen);
                // Real-money products show a currency price rather than a gem count.
                Assert.Contains(Shop + "999_List/521000222/02_Price = USD 4.99", screen);
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                // The server holds the product as an open purchase; it stays open because no
                // payment followed.
                Assert.Equal(new[] { 521000222 }, account.openPurchases);
                // The tail from the last gem label: its value must equal the server's gem count,
                // so no gems came, and no system popup follows it.
                string last = screen.Substring(screen.LastIndexOf("TopUserInfoView/09_Gem"));
                Assert.StartsWith("TopUserInfoView/09_Gem = " + account.gem, last);
                Assert.DoesNotContain(Popup, last);
            }
        }

        /// <summary>
        /// The free spin once a day; afterwards the wheel offers only the spin for gems.
        /// </summary>
        [Fact]
        public void TheBonusRoulettesFreeSpinIsOnceADay()
        {
            using (var run = new GameRun())
            {
                const string Roulette = "UI Root/Popups/300_BonusRoulettePopup/00_BasicRoulette/";
                // Opens the roulette from the special box, spins free, and waits 600 frames for
                // the wheel to stop and show its reward.
                string screen = run.PlayInLobby("click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/03_BtnRoulette", "screen",
                    "click " + Roulette + "02_FreeStartButton", "frames 600", "screen");

                // The part before the first reward popup is the roulette as first opened, with its
                // free start button.
                string first = screen.Substring(0, screen.IndexOf("020_PortraitSmallPopup"));
                Assert.Contains("button " + Roulette + "02_FreeStartButton", first);
                Assert.Contains("020_PortraitSmallPopup/00_PopupTitle = Roulette", screen);
                // From the last reward popup on, after the free spin: the free button is gone and
                // only the spin costing 10 gems remains.
                string last = screen.Substring(screen.LastIndexOf("020_PortraitSmallPopup/00_PopupTitle"));
                Assert.DoesNotContain("02_FreeStartButton", last);
                Assert.Contains(Roulette + "03_StartButton/01_Cost = x10", last);
            }
        }

        /// <summary>
        /// VIP 5 gives a creature, received once; VIP 0 sees the way to the next grade.
        /// </summary>
        [Fact]
        public void TheVipCreatureIsReceivedOnceTheGradeIsReached()
        {
            using (var run = new GameRun())
            {
                const string Vip = "UI Root/Popups/040_BenefitPopup/";
                // Opened first at the starting VIP points, to capture the grade-0 view.
                string before = run.PlayInLobby("click " + Main + "07_VipButton", "screen");
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                // Set on the server between sessions, so the second sign-in shows the grade
                // reached and its creature.
                account.vipPoint = 500;
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "07_VipButton", "screen",
                    "click " + Vip + "21_RewardCreature/02_ReceiveButton", "screen");

                Assert.Contains(Vip + "06_NeedPoint = 0/100", before);
                // At grade 0 the creature's receive button is not shown at all.
                Assert.DoesNotContain("02_ReceiveButton", before);
                Assert.Contains("button " + Vip + "21_RewardCreature/02_ReceiveButton", screen);
                Assert.Contains(Popup + "01_Title = Reward", screen);
                // After the reward popup the receive button is gone, so the creature can be taken
                // once.
                Assert.DoesNotContain("02_ReceiveButton", screen.Substring(screen.LastIndexOf(Popup + "01_Title")));
                // The new creature has data id 3 and an id above the starting count.
                Assert.Contains(account.creatures, creature => creature.creature_data_id == 3 && creature.creature_id > StartingCreatures);
            }
        }

        /// <summary>
        /// A try of the Lucky Ruby Festival costs the chain's first product and wins up to its
        /// top of rubies.
        /// </summary>
        [Fact]
        public void ALuckyRubyTryPaysTenRubiesAndWinsSome()
        {
            using (var run = new GameRun())
            {
                const string Lucky = "UI Root/Popups/650_LuckyRubyFestivalPopup/";
                // Opens the festival, pays through its Done and the confirmation, and waits 300
                // frames for the result popup.
                string screen = run.PlayInLobby("click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/08_BtnLuckySlotMachine", "screen",
                    "click " + Lucky + "04_DoneButton", "click " + Popup + "03_DoneButton", "frames 300", "screen");

                // The festival shows a top of 30 rubies and a cost of 10 per try.
                Assert.Contains(Lucky + "01_RewardRuby = 30", screen);
                Assert.Contains(Lucky + "04_DoneButton/00_Cost = 10", screen);
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                // The server records the product bought for this try.
                Assert.Equal(521100014, account.luckyRubyLastBuyIndex);
                // Only the reward slot's label is checked, not the amount won.
                Assert.Contains("020_PortraitSmallPopup/02_Portrait/00_Slot/SlotSprite(Clone)/02_Value = ", screen);
            }
        }

        /// <summary>
        /// Five creature slots for 100 gems (INVENTORY_EXPANSION); with fewer gems the product is
        /// explained, and its confirmation leads to the charge shop.
        /// </summary>
        [Fact]
        public void AnInventoryExpansionAddsSlotsForItsGemsUntilTheyRunOut()
        {
            using (var run = new GameRun())
            {
                // The first session only sets up the player; its screens are not used.
                PlayPastTheTutorial(run);
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                // 150 gems: enough for one 100-gem expansion, leaving 50, too few for a second.
                account.gem = 150;
                string screen = run.Play(GameRun.GuestLogin, OpenShopView, ShopView + "03_ApBpShopButton",
                    "click " + Shop + "999_List/521000701", "click " + Popup + "03_DoneButton", "screen",
                    "click " + Popup + "03_DoneButton", "click " + Shop + "999_List/521000701", "screen", "click " + Popup + "03_DoneButton", "screen");

                // The first buy completes; its popup is closed before the product is tapped again.
                Assert.Contains(Popup + "01_Title = Purchase complete", screen);
                // One purchase adds five slots to the starting size.
                Assert.Equal(GameServer.Account.StartingCreatureInventorySize + 5, account.creatureInventorySize);
                Assert.Equal(50, account.gem);
                // The second attempt's confirmation names the missing rubies instead of buying.
                Assert.Contains("[ff0000]Not enough rubies.", screen);
                // Accepting that confirmation opens the charge shop, checked from the message on.
                Assert.Contains(Shop + "01_Title = Charge Shop", screen.Substring(screen.LastIndexOf("[ff0000]Not enough rubies.")));
            }
        }

        /// <summary>
        /// A bought rank-up package lists its milestones; the one the rank reaches gives its
        /// rewards once (RECEIVE_ACHIEVE_PACKAGE).
        /// </summary>
        [Fact]
        public void ABoughtPackagesReachedMilestoneIsReceivedOnce()
        {
            using (var run = new GameRun())
            {
                // The first milestone row of the package list.
                const string Package = "UI Root/Popups/620_AttainmentPackagePopup/999_List/000_AttainmentPackageSimpleInfo/";
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                // An empty list under package 1 marks it bought with no milestone received yet; a
                // received milestone's id is added to this list.
                account.achievePackages[1] = new System.Collections.Generic.List<int>();
                // Rank 5 reaches the first milestone only, so the second row stays disabled.
                account.rank = 5;
                int gem = account.gem;
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/07_BtnRankupPackage", "screen",
                    "click " + Package + "02_GetButton", "screen", "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton", "screen");

                // The part before the reward popup is the package list as first opened.
                string first = screen.Substring(0, screen.IndexOf("020_PortraitSmallPopup"));
                Assert.Contains(Package + "00_RankValue = Rank 5", first);
                // The trailing newline proves the first row's button has no "(disabled)" suffix.
                Assert.Contains("button " + Package + "02_GetButton\n", first);
                Assert.Contains("001_AttainmentPackageSimpleInfo/02_GetButton (disabled)", first);
                Assert.Contains("020_PortraitSmallPopup/01_PopupMessage = The reward was received.", screen);
                // The milestone gave 100 gems and is recorded under the package as 526000001.
                Assert.Equal(gem + 100, account.gem);
                Assert.Equal(new[] { 526000001 }, account.achievePackages[1]);
                // After the reward popup, the same button is disabled, so the milestone gives
                // once.
                Assert.Contains("button " + Package + "02_GetButton (disabled)", screen.Substring(screen.LastIndexOf("020_PortraitSmallPopup")));
            }
        }

        /// <summary>
        /// A package not bought shows its price, and none of its milestones can be received.
        /// </summary>
        [Fact]
        public void APackageNotBoughtOffersItsPriceOnly()
        {
            using (var run = new GameRun())
            {
                const string Package = "UI Root/Popups/620_AttainmentPackagePopup/";
                string screen = run.PlayInLobby("click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/06_BtnAdventurePackage", "screen");

                // Only the buy button offers anything: it shows the real-money price, while every
                // milestone row is disabled.
                Assert.Contains(Package + "01_BuyButton/00_Price = USD 0.99", screen);
                Assert.Contains(Package + "999_List/000_AttainmentPackageSimpleInfo/02_GetButton (disabled)", screen);
                Assert.Contains(Package + "999_List/001_AttainmentPackageSimpleInfo/02_GetButton (disabled)", screen);
            }
        }

        /// <summary>
        /// Shared by the rank and use event tests: the event list in the lobby and the popup an
        /// entry opens.
        /// </summary>
        const string EventList = "UI Root/LayoutRoot/Views/131_PurchaseEventListViewer/999_List/";
        const string EventPopup = "UI Root/Popups/403_PurchaseEventPopup/";

        /// <summary>
        /// The events of the stand-in's table are listed; the rank event's milestone the rank
        /// reaches gives its gems once.
        /// </summary>
        [Fact]
        public void ARankEventMilestoneReachedIsReceivedOnce()
        {
            using (var run = new GameRun())
            {
                // The first reward row of the event popup.
                const string Row = EventPopup + "999_List/000_PurchaseEventRewardSimpleInfo/";
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                account.rank = 5;
                int gem = account.gem;
                // Entry 001 of the list opens the rank event; entry 000 is the use event tested
                // below.
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "12_BtnEvent", "click " + EventList + "001_PurchaseEventSimpleInfo", "screen",
                    "click " + Row + "10_Button_Receive", "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton", "screen");

                Assert.Contains(EventPopup + "01_Title = Rank event", screen);
                Assert.Contains(Row + "01_StandardGemCount = 5", screen);
                // The trailing newline proves the reached row's button is enabled; the next row is
                // disabled.
                Assert.Contains("button " + Row + "10_Button_Receive\n", screen);
                Assert.Contains("001_PurchaseEventRewardSimpleInfo/10_Button_Receive (disabled)", screen);
                // Receiving the milestone gives 50 gems.
                Assert.Equal(gem + 50, account.gem);
                // From the last dumped title on, after the reward popup closed, the button is
                // disabled.
                Assert.Contains("button " + Row + "10_Button_Receive (disabled)", screen.Substring(screen.LastIndexOf(EventPopup + "01_Title")));
            }
        }

        /// <summary>
        /// The use event counts the gems paid this week: its gauge, and only the milestones
        /// reached can be received.
        /// </summary>
        [Fact]
        public void TheUseEventCountsTheGemsPaidThisWeek()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                // Counts 60 gems as paid on the server account, without buying anything in the
                // client.
                run.server.commands.AccountOf(FirstGuest).CountGemsPaid(60);
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "12_BtnEvent", "click " + EventList + "000_PurchaseEventSimpleInfo", "screen");

                // 60 of the gauge's 200: the first milestone is reached, the second not.
                Assert.Contains(EventPopup + "11_BaseEventGroup/03_GaugeCount = 60 / 200", screen);
                Assert.Contains("button " + EventPopup + "999_List/000_PurchaseEventRewardSimpleInfo/10_Button_Receive\n", screen);
                Assert.Contains(EventPopup + "999_List/001_PurchaseEventRewardSimpleInfo/10_Button_Receive (disabled)", screen);
            }
        }

        /// <summary>
        /// Shared by the two special roulette tests.
        /// </summary>
        const string Special = "UI Root/Popups/300_BonusRoulettePopup/01_SpecialRoulette/";

        /// <summary>
        /// A spin of the special roulette costs 50 gems and earns the points of its slot; the
        /// reward wants 100 points.
        /// </summary>
        [Fact]
        public void ASpecialRouletteSpinPaysGemsForPointsWhichAreTooFewForTheReward()
        {
            using (var run = new GameRun())
            {
                // Opens the special roulette, spins for gems, confirms, waits 600 frames, closes
                // the reward, then asks for the reward.
                string screen = run.PlayInLobby("click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/03_BtnRoulette",
                    "click UI Root/Popups/300_BonusRoulettePopup/03_SpecialRouletteButton", "screen", "click " + Special + "03_StartButton", "click " + Popup + "03_DoneButton", "frames 600",
                    "click UI Root/Popups/020_PortraitSmallPopup/03_DoneButton", "screen", "click " + Special + "08_SpecialReward/03_RewardButton", "screen");

                // A spin costs 50 gems and the reward starts at 0 of 100 points.
                Assert.Contains(Special + "03_StartButton/01_Cost = x50", screen);
                Assert.Contains(Special + "08_SpecialReward/00_Point = 0/100P", screen);
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                // Read on the server: the points the one spin earned.
                int points = account.Goods(Creatures.ItemType.SpecialRoulettePoint);
                // The test accepts 10 to 30 points, short of the 100 the reward needs.
                Assert.InRange(points, 10, 30);
                Assert.Contains(Special + "08_SpecialReward/00_Point = " + points + "/100P", screen);
                // Asking for the reward with too few points gives this message.
                Assert.Contains(Popup + "02_Message = Not enough roulette points.", screen);
            }
        }

        /// <summary>
        /// Gives 100 points on the server directly, then spends them on the reward.
        /// </summary>
        [Fact]
        public void TheSpecialRoulettesHundredPointsBuyItsCreature()
        {
            using (var run = new GameRun())
            {
                run.PlayInLobby();
                GameServer.Account account = run.server.commands.AccountOf(FirstGuest);
                account.AddGoods(Creatures.ItemType.SpecialRoulettePoint, 100);
                // The count before the reward, which is also the index the new creature takes at
                // the list's end.
                int creatures = account.creatures.Count;
                string screen = run.Play(GameRun.GuestLogin, "click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/03_BtnRoulette",
                    "click UI Root/Popups/300_BonusRoulettePopup/03_SpecialRouletteButton", "click " + Special + "08_SpecialReward/03_RewardButton", "screen");

                // Spending the 100 points sets the counter back to 0.
                Assert.Contains(Special + "08_SpecialReward/00_Point = 0/100P", screen);
                Assert.Contains("020_PortraitSmallPopup/00_PopupTitle = ", screen);
                Assert.Equal(creatures + 1, account.creatures.Count);
                // The reward creature has data id 4.
                Assert.Equal(4, account.creatures[creatures].creature_data_id);
            }
        }

        /// <summary>
        /// The ruby box (none held) leads to the charge shop, where it sells.
        /// </summary>
        [Fact]
        public void TheRubyBoxLeadsToTheChargeShop()
        {
            using (var run = new GameRun())
            {
                // Opens the ruby box from the special box and taps its buy button.
                string screen = PlayPastTheTutorial(run, "click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/04_BtnDailyGemReward", "screen",
                    "click UI Root/Popups/610_RubyBoxPopup/01_BuyButton", "screen");

                // With no box held, the buy button is offered, and it opens the charge shop.
                Assert.Contains("button UI Root/Popups/610_RubyBoxPopup/01_BuyButton", screen);
                Assert.Contains(Shop + "01_Title = Charge Shop", screen);
            }
        }

        /// <summary>
        /// With no real-money purchase made (the store leaves them unpaid), a new player's lobby
        /// offers the first-purchase event, which leads to the charge shop.
        /// </summary>
        [Fact]
        public void TheFirstPurchaseEventLeadsANewPlayerToTheChargeShop()
        {
            using (var run = new GameRun())
            {
                // Uses GameRun.PlayPastTheBeginnerTutorials, not this class's PlayPastTheTutorial.
                string screen = run.PlayPastTheBeginnerTutorials("click " + Main + "13_BtnSpecial", "click " + Main + "16_SpecialBox/01_Cells/05_BtnFirstPurchaseEvent", "screen",
                    "click UI Root/Popups/306_FirstPurchaseEventPopup/01_BuyButton", "screen");

                // The event's button is shown in the lobby, and its buy button opens the charge
                // shop.
                Assert.Contains("button " + Main + "16_SpecialBox/01_Cells/05_BtnFirstPurchaseEvent", screen);
                Assert.Contains("button UI Root/Popups/306_FirstPurchaseEventPopup/01_BuyButton", screen);
                Assert.Contains(Shop + "01_Title = Charge Shop", screen);
            }
        }
    }
}
