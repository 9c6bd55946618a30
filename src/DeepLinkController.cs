/*
 * Holds one pending deep-link target and opens the matching screen, tab or popup. SetSelet stores
 * an integer as a DeepLink value and GetDeepLink reports whether one is pending. GoDeepLink sends
 * it to view and popup lookups on ContentsViewBase and PopupBase, then clears it. Guild and PvP
 * targets first check tutorial progress in StorageScenario, and some guild targets also read the
 * player's guildId from StorageUser.
 */
namespace Creatures
{
	public class DeepLinkController : MonoSingleton<DeepLinkController>
	{
		/// <summary>
		/// Pending target; DeepLink.None (0) means there is nothing to open, and GoDeepLink resets
		/// it to None after each dispatch.
		/// </summary>
		private DeepLink m_SelectNumber;
		/// <summary>
		/// SetSelet casts an integer straight to this enum, so the numeric values pick the target
		/// and the listed order does not: Guild_Shop is 14 though it sits after 6, and no member
		/// has the value 1.
		/// </summary>
		public enum DeepLink
		{
			None = 0,
			Inventory  = 2,
			Guild_Main = 3,
			Guild_Rade = 4,
			Guild_Member = 5,
			Guild_WantLevelUp = 6,
			Guild_Shop =14,
			PVP_Main = 7,
			PVP_MyLeague = 8,
			PVP_TopList = 9,
			PVP_SaveData = 10,
			Shop_Main = 11,
			Shop_Gem = 12,
			Shop_Gold = 13,
			Shop_APBP = 15,
			Shop_VIP = 16,
			Shop_EVENT =17,
			Chat_All = 18,
			Chat_Guild = 19,
			EventDungeon = 20,
			EventDungeon_Infinity = 21,
			EventDungeon_Blood = 22,
			Ruins = 23,
			Ruins_Raid = 24,
			Ruins_Material = 25,
			Quest_Day = 26,
			Quest_Main = 27,
			Quest_Event = 28,
			CretureBook = 29,
			Mail = 30,
			GameOption = 31,
			Friend = 32,
			LogInReward = 33,		
			VIP = 34,
			Roulette = 35,			
			Ranking = 36,	
			Ranking_PVP = 37,
			Ranking_Blood = 38,
			WebView = 39,
		};

		/// <summary>
		/// Returns true for any stored value above zero, including integers with no named member,
		/// which GoDeepLink then ignores.
		/// </summary>
		public bool GetDeepLink()
		{
			if((int)m_SelectNumber > 0)
			{
				return true;
			}
				return false;	

		}
		/// <summary>
		/// Stores the integer as the pending target without a range check; for example, 12 selects
		/// Shop_Gem, and a later GoDeepLink opens the gem shop.
		/// </summary>
		public void SetSelet(int _number)
		{
			if (_number == 1) 
			{
				m_SelectNumber = DeepLink.None;
			}

			m_SelectNumber = (DeepLink)_number;
		}

		/// <summary>
		/// Opens the screen for the pending target; a value with no matching case does nothing, and
		/// after the switch the target is reset to None.
		/// </summary>
		public void GoDeepLink()
		{
			switch (m_SelectNumber) 
			{
				case DeepLink.Inventory  :
					CreatureContentsView creatureContentsView = ContentsViewBase.GetView<CreatureContentsView>(ViewNo.Creature);
					creatureContentsView.OpenView();
					break;

				case DeepLink.Guild_Main:
					{
						// Guild screens open once either the FirstGuild or the GuildJoin tutorial
						// is completed; with neither, the case breaks without opening anything.
						if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGuild) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.GuildJoin))
							break;
						GuildMainView roomMainView = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
						roomMainView.OpenView();
					}
					break;

				case DeepLink.Guild_Rade:
					{
						if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGuild) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.GuildJoin))
							break;
						GuildMainView mainView = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
						mainView.OpenView();
						// The raid tab opens only for a player whose guildId is above zero;
						// otherwise only the guild main view is opened.
						if(Creatures.GSingleton<StorageUser>.instance.guildId > 0)
							mainView.OpenTabView(ViewNo.GuildRaidView);
					}
					break;

				case DeepLink.Guild_Member:
					{
						// Same tutorial gate as Guild_Main; the member list tab follows only when
						// guildId is above zero.
						if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGuild) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.GuildJoin))
							break;
						GuildMainView mainView = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
						mainView.OpenView();
						if(Creatures.GSingleton<StorageUser>.instance.guildId > 0)
							mainView.OpenTabView(ViewNo.GuildMemberListViewer);
					}
					break;

				case DeepLink.Guild_WantLevelUp:
					{
						// Same gate and guildId rule, ending on the guild upgrade request tab.
						if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstGuild) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.GuildJoin))
							break;
						GuildMainView mainView = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
						mainView.OpenView();
						if(Creatures.GSingleton<StorageUser>.instance.guildId > 0)
							mainView.OpenTabView(ViewNo.GuildRequestUpgradeView);
					}
					break;

					// Unlike the other guild cases, this one checks no tutorial; it opens the
					// guild main view and then, for a guildId above zero, the shop popup on its
					// Guild category.
					case DeepLink.Guild_Shop:
					{
						GuildMainView mainView = ContentsViewBase.GetView<GuildMainView>(ViewNo.GuildMain);
						mainView.OpenView();
						if(Creatures.GSingleton<StorageUser>.instance.guildId > 0)
						{
							ShopPopup itemShop = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
							itemShop.OpenPopup(CreaturesEnumData.ShopCategory.Guild , true);
						}
						
					}
					break;

				case DeepLink.PVP_Main :
					// PvP targets require either the FirstPvP or the FirstPvPEnd tutorial to be
					// completed; otherwise the case breaks.
					if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvPEnd))
						break;
					PvPMainView pvpMainView = ContentsViewBase.GetView<PvPMainView>(ViewNo.PVP);
					pvpMainView.OpenView();
					break;

				case DeepLink.PVP_MyLeague:
					if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvPEnd))
						break;
					// Each PvP sub-target opens the PvP main view first, then selects its tab: own
					// league, top list or battle records.
					PvPMainView mainView1 = ContentsViewBase.GetView<PvPMainView>(ViewNo.PVP);
					mainView1.OpenView();
					mainView1.OpenTabView(ViewNo.LeagueMyListViewer);
					break;

				case DeepLink.PVP_TopList:
					if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvPEnd))
						break;
					PvPMainView leagueTopList = ContentsViewBase.GetView<PvPMainView>(ViewNo.PVP);
					leagueTopList.OpenView();
					leagueTopList.OpenTabView(ViewNo.LeagueTopListViewer);
					break;

				case DeepLink.PVP_SaveData:
					if(!Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) && !Creatures.GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvPEnd))
						break;
					PvPMainView saveDataList = ContentsViewBase.GetView<PvPMainView>(ViewNo.PVP);
					saveDataList.OpenView();
					saveDataList.OpenTabView(ViewNo.BattleRecordListViewer);
					break;

				case DeepLink.Shop_Main:
					ShopItemView shopItemView = (ShopItemView)ContentsViewBase.GetView(ViewNo.ShopItemView);
					shopItemView.OpenView();
					break;

				case DeepLink.Shop_Gem:
					{
						// Shop targets share one ShopPopup and differ only in the category passed:
						// Charge for gems, GoldShop, ApBp, Vip or Event.
						ShopPopup itemShop = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
						itemShop.OpenPopup(CreaturesEnumData.ShopCategory.Charge , true);
					}
					break;

				case DeepLink.Shop_Gold:
					{
						ShopPopup itemShop = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
						itemShop.OpenPopup(CreaturesEnumData.ShopCategory.GoldShop , true);
					}
					break;

				case DeepLink.Shop_APBP:
					{
						ShopPopup itemShop = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
						itemShop.OpenPopup(CreaturesEnumData.ShopCategory.ApBp , true);
					}
					break;

				case DeepLink.Shop_VIP:
					{
						ShopPopup itemShop = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
						itemShop.OpenPopup(CreaturesEnumData.ShopCategory.Vip , true);
					}
					break;

				case DeepLink.Shop_EVENT:
				{
					ShopPopup itemShop = PopupBase.GetPopup(PopupUINo.ShopPopup) as ShopPopup;
					itemShop.OpenPopup(CreaturesEnumData.ShopCategory.Event , true);
				}
				break;

				case DeepLink.Chat_All:
					// The chat window is opened and then refreshed with the chosen channel, either
					// all players or guild.
					ContentsViewBase._chatView.OpenChat();
					ContentsViewBase._chatView.RefreshChat(Creatures.ChattingView.ChatType.AllChat);
					break;

				case DeepLink.Chat_Guild:
					ContentsViewBase._chatView.OpenChat();
					ContentsViewBase._chatView.RefreshChat(Creatures.ChattingView.ChatType.GuildChat);
					break;

				case DeepLink.EventDungeon :
					// Dungeon targets go through the main UI view's challenge mode; the
					// sub-targets then ask ChallengeModeView for the tower list or the arena view.
					MainUIView uIView = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
					uIView.OpenChallengeMode();
					break;

				case DeepLink.EventDungeon_Infinity :
					{
						MainUIView uIView1= (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						uIView1.OpenChallengeMode();
						ChallengeModeView challengeModeView2 = (ChallengeModeView)ContentsViewBase.GetView(ViewNo.ChallengeModeView);
						challengeModeView2.OpenTowerList();
					}
					break;

				case DeepLink.EventDungeon_Blood :
					{
						MainUIView uIView1 = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						uIView1.OpenChallengeMode();
						ChallengeModeView challengeModeView2 = (ChallengeModeView)ContentsViewBase.GetView(ViewNo.ChallengeModeView);
						challengeModeView2.OpenArenaView();
					}
					break;

				case DeepLink.Ruins :
					// Ruins targets open the event dungeon mode from the main UI view; the
					// sub-targets then pick the advent or ruins dungeon list on
					// EventDungeonModeView.
					MainUIView uIView2 = (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
					uIView2.OpenEventDungeonMode();
					break;

				case DeepLink.Ruins_Raid :
					{
						MainUIView uIView1= (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						uIView1.OpenEventDungeonMode();
						EventDungeonModeView eventDungeonModeView2 = (EventDungeonModeView)ContentsViewBase.GetView(ViewNo.EventDungeonModeView);
						eventDungeonModeView2.OpenAdventDungeonList();
					}
					break;

				case DeepLink.Ruins_Material :
					{
						MainUIView uIView1= (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						uIView1.OpenEventDungeonMode();
						EventDungeonModeView eventDungeonModeView2 = (EventDungeonModeView)ContentsViewBase.GetView(ViewNo.EventDungeonModeView);
						eventDungeonModeView2.OpenRuinsDungeonList();
					}
					break;

				case DeepLink.Quest_Day:
					// Quest_Day opens the quest view on its default tab; Quest_Main and
					// Quest_Event switch to the achievements tab or the event quest tab.
					QuestListViewer dialyList = ContentsViewBase.GetView<QuestListViewer>(ViewNo.QuestView);
					dialyList.OpenView();
					break;

				case DeepLink.Quest_Main:
					QuestListViewer mainQuestList = ContentsViewBase.GetView<QuestListViewer>(ViewNo.QuestView);
					mainQuestList.OpenView();
					mainQuestList.OpenTabView(ViewNo.AchievementsView);
					break;

				case DeepLink.Quest_Event:
					QuestListViewer eventQuestList = ContentsViewBase.GetView<QuestListViewer>(ViewNo.QuestView);
					eventQuestList.OpenView();
					eventQuestList.OpenTabView(ViewNo.EventQuestView);
					break;

				case DeepLink.CretureBook: 
					CreatureBookView creView = ContentsViewBase.GetView<CreatureBookView>(ViewNo.CreatureBook);
					creView.OpenView();	
					break;
				
				case DeepLink.Mail:		
					MailListViewer mailView = ContentsViewBase.GetView<MailListViewer>(ViewNo.Mail);
					mailView.OpenView();	
					break;

				case DeepLink.GameOption:
					OptionSettingView gameOptionView = ContentsViewBase.GetView<OptionSettingView>(ViewNo.OptionSettingView);
					gameOptionView.OpenView();	
					break;

				case DeepLink.Friend:
					FriendsListViewer friendView = ContentsViewBase.GetView<FriendsListViewer>(ViewNo.FriendsListView);
					friendView.OpenView();	
					break;
	
				case DeepLink.LogInReward:
					{
						// The login reward target opens the special box on the main UI view and
						// then the day reward.
						MainUIView uIView1= (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						uIView1.OpenSpecialBox();
						uIView1.OpenDayReward();
					}
					break;

				case DeepLink.VIP:
					{
						MainUIView uIView1= (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						uIView1.OpenVipButton();
					}
					break;

				case DeepLink.Roulette:
					{
						// Roulette also opens the special box first, then the bonus roulette popup
						// in a separate block.
						MainUIView uIView1= (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						uIView1.OpenSpecialBox();
					}
					{
						BonusRoulettePopup roulettePopup = (BonusRoulettePopup)PopupBase.GetPopup(PopupUINo.BonusRoulettePopup);
						roulettePopup.OpenPopup(true);
					}
					break;	
				
				case DeepLink.Ranking:
					{
						// Ranking opens the user rank list on its default tab; the PvP and Blood
						// variants then select the PvP top list tab or the arena tab.
						RankingUserRankListView rankingView = (RankingUserRankListView)ContentsViewBase.GetView(ViewNo.RankingUserRankListView);	
						rankingView.OpenView();
					}
					break;
				case DeepLink.Ranking_PVP:
					{
						RankingUserRankListView rankingView = (RankingUserRankListView)ContentsViewBase.GetView(ViewNo.RankingUserRankListView);	
						rankingView.OpenView();
						rankingView.OpenTabView(ViewNo.RankingPvpTopListView);
					}
					break;
				case DeepLink.Ranking_Blood:
					{ 
						RankingUserRankListView rankingView = (RankingUserRankListView)ContentsViewBase.GetView(ViewNo.RankingUserRankListView);	
						rankingView.OpenView();
						rankingView.OpenTabView(ViewNo.RankingArenaListView);
					}
					break;
				case DeepLink.WebView:
					{ 
						MainUIView uIView1= (MainUIView)ContentsViewBase.GetView(ViewNo.MainUIView);
						// The WebView target is served by the main UI view's game event screen.
						uIView1.OpenGameEvent();
					}
					break;
			}
			// Clearing the target here makes each stored link run at most once, so GetDeepLink
			// returns false until SetSelet is called again.
			m_SelectNumber = DeepLink.None;
		}
	}


}
