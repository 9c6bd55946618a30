/*
 * Sends the player to the screen matching a ContentsType. It either opens a view or popup
 * directly, or first checks rank, tutorial progress, guild membership, dungeon clears or an on/off
 * flag from user storage. When a check fails, it shows GlobalSystemPopup with message keys
 * instead, calling OpenPopup before SetPopup. Types without a case do nothing.
 */
using UnityEngine;

namespace Creatures {
	public class QuestLinkController : MonoSingleton<QuestLinkController> {
		public void GoLink(ContentsType type) {
			switch (type) {
			case ContentsType.PVPMainView:
				// A rank below unlockPvpRank shows the PvP lock popup, for example rank 4 against
				// 5; an equal or higher rank opens the PvP view.
				if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockPvpRank) {
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_LockPvp", "Cont_LockPvp", false);
				} else {
					PvPMainView view = ContentsViewBase.GetView<PvPMainView>(ViewNo.PVP);
					view.OpenView();
				}
				
				break;
			case ContentsType.RaidView:
				// If neither guild tutorial is completed, the request is dropped with no message.
				if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGuild) || GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.GuildJoin)) {
					// A guildId of 0 or less is treated as no guild. Below the guild unlock rank,
					// the lock popup appears; otherwise a confirm popup appears whose confirmation
					// opens the guild main view through OpenGuildMain.
					if (0 >= GSingleton<StorageUser>.instance.guildId) {
						if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank) {
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_LockGuild", "Cont_LockGuild", false);
						} else {
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_NotGuildMember", "Cont_NotGuildMember", true);
							GlobalSystemPopup.SetConfirmationFunc(OpenGuildMain);
						}
					} else {
						// Only guild members reach the raid view.
						RaidView view = ContentsViewBase.GetView<RaidView>(ViewNo.GuildRaidView);
						view.OpenView();
					}
				}
				break;
			case ContentsType.GuildMainView:
				// Same gate as the raid case, but a member gets the guild main view.
				if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGuild) || GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.GuildJoin)) {
					if (0 >= GSingleton<StorageUser>.instance.guildId) {
						if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank) {
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_LockGuild", "Cont_LockGuild", false);
						} else {
							GlobalSystemPopup.OpenPopup();
							GlobalSystemPopup.SetPopup("Title_NotGuildMember", "Cont_NotGuildMember", true);
							GlobalSystemPopup.SetConfirmationFunc(OpenGuildMain);
						}
					} else {
						GuildMainView view = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
						view.OpenView();
					}
				}
				break;
			case ContentsType.CreatureInvView:
				// The creature, friends and weapon inventory views open without any check.
				CreatureContentsView cView = ContentsViewBase.GetView<CreatureContentsView>(ViewNo.Creature);
				cView.OpenView();
				break;
			case ContentsType.WorldMapNormalView:
				StoryModeSelectPopup storyPopup = (StoryModeSelectPopup)PopupBase.GetPopup(PopupUINo.StoryModeSelectPopup);
				storyPopup.OpenPopup(false);
				storyPopup.OpenNormalWorld();
				break;
			case ContentsType.ShopItemListView:
				ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
				// The shop opens on its charge category.
				popup.OpenPopup(ShopCategory.Charge, true);
				break;
			case ContentsType.ChallengeArenaView:
				// A switched-off flag shows "ComingSoon". Otherwise, a rank below the table's
				// arena rank shows the lock text with that rank filled in, for example required 20
				// at rank 15. A passing rank reopens the arena through AgainChallengeArena.
				if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_arena == true) {
					if (TableInitData.GetOpenChallengeArenaRank(1) > GSingleton<StorageUser>.instance.rank) {
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", new object[] { TableInitData.GetOpenChallengeArenaRank(1) }), false);
					} else {
						ChallengeArenaView view = (ChallengeArenaView)ContentsViewBase.GetView(ViewNo.ChallengeArenaView);
						view.AgainChallengeArena();
					}
				} else {
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				}
				break;
			case ContentsType.ChallengeTowerListView:
				if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Challenge_tower == true) {
					// Same pattern as the arena, using the tower rank from the table and the tower
					// list view.
					if (TableInitData.GetOpenChallengeTowerRank(1) > GSingleton<StorageUser>.instance.rank) {
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", new object[] { TableInitData.GetOpenChallengeTowerRank(1) }), false);
					} else {
						ChallengeTowerListView view = (ChallengeTowerListView)ContentsViewBase.GetView(ViewNo.ChallengeTowerListView);
						view.OpenView();
					}
				} else {
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				}
				break;
			case ContentsType.FriendsSearchView:
				FriendsListViewer viewer = (FriendsListViewer)ContentsViewBase.GetView(ViewNo.FriendsListView);
				viewer.OpenView();
				break;
			case ContentsType.ItemWeaponInvView:
				ItemWeaponInvView view2 = (ItemWeaponInvView)ContentsViewBase.GetView(ViewNo.WeaponInventory);
				view2.OpenView();
				break;
			case ContentsType.WorldMapRuinsView:
				if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Ruins == true) {
					// Ruins and advent check the rank against StorageUser's unlock values, while
					// the number put into the lock text comes from TableInitData.
					if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockRuinsRank) {
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", new object[] { TableInitData.GetOpenRuinsRank(1) }), false);
					} else {
						// Ruins and advent share the event dungeon view and differ only in which
						// list it opens.
						EventDungeonModeView view = (EventDungeonModeView)ContentsViewBase.GetView(ViewNo.EventDungeonModeView);
						view.OpenRuinsDungeonList();
					}
				} else {
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				}
				break;
			case ContentsType.WorldMapAdventView:
				if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Advent == true) {
					if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockAdventRank) {
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("!", Util.Localize.GetLocalizeText("LockContents", new object[] { TableInitData.GetOpenAdventRank(1) }), false);
					} else {
						EventDungeonModeView view = (EventDungeonModeView)ContentsViewBase.GetView(ViewNo.EventDungeonModeView);
						view.OpenAdventDungeonList();
					}
				} else {
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				}
				break;
			case ContentsType.WorldMapHardView:
				if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Hard_mode == true) {
					// Hard mode needs the normal dungeons cleared, and hell mode needs the hard
					// ones. A blocked player gets a message key instead of the world.
					if (!GSingleton<StorageUser>.instance.IsClearNormalDungeon()) {
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("!", "NotClearHardMode", false);
					} else {
						// The story popup is opened first and then switched to the requested
						// world.
						StoryModeSelectPopup popup2 = (StoryModeSelectPopup)PopupBase.GetPopup(PopupUINo.StoryModeSelectPopup);
						popup2.OpenPopup(false);
						popup2.OpenHardWorld();
					}
				} else {
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				}
				break;
			case ContentsType.WorldMapHellView:
				if (GSingleton<StorageUser>.instance.contentsOnOff._isOpen_Hell_mode == true) {
					if (!GSingleton<StorageUser>.instance.IsClearHardDungeon()) {
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("!", "NotClearHellMode", false);
					} else {
						StoryModeSelectPopup popup2 = (StoryModeSelectPopup)PopupBase.GetPopup(PopupUINo.StoryModeSelectPopup);
						popup2.OpenPopup(false);
						popup2.OpenHellWorld();
					}
				} else {
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("!", "ComingSoon", false);
				}
				break;
			}
		}

		/// <summary>
		/// Confirmation callback for the not-a-member popup.
		/// </summary>
		private void OpenGuildMain() {
			GuildMainView view = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
			view.OpenView();
		}
	}
}
