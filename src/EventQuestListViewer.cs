/*
 * Lists event quests and claims their rewards, inside a four-tab frame shared with daily quests,
 * achievements and guild quests. OpenView sets up the tabs and requests quest progress.
 * ResponseGetQuestsProgress sorts the reply into completed, in-progress and ended groups, fills
 * the list and wires each entry's reward button to RequestQuestReward. A successful claim
 * re-requests the progress list, applies each reward to StorageUser by type and then shows a
 * confirmation popup. ShowNewIcon marks the tabs that have something to collect.
 */
using UnityEngine;
using System.Collections.Generic;
using creatures;
using NorreNor;
using ReadyOnlyTables;


namespace Creatures
{
	public class EventQuestListViewer : ListViewerBase 
	{
		public override void OnInitialize()
		{
			base.OnInitialize();
			SetSimpleInfoGap(93);
		}

		public override void OpenView()
		{
			base.OpenView();
			// The tab names and the delegates on the next line share index order; the fourth
			// delegate is null because Tab_EventQuest is this view.
			ContentsViewBase._contentsFrame.OpenTabFrame(3, new string[]{"Tab_DailyQuest", "Tab_Achievement", "Tab_GuildQuest", "Tab_EventQuest"});
			ContentsViewBase._contentsFrame.SetTabdelegate(new EventDelegate.Callback[]{ContentsViewBase.GetView(ViewNo.QuestView).OpenView, ContentsViewBase.GetView(ViewNo.AchievementsView).OpenView, OpenGuildQuestView, null});
			RequestQuestsList();
		}

		private void OpenGuildMain()
		{
			Creatures.GuildMainView guildMainView = ContentsViewBase.GetView<Creatures.GuildMainView>(Creatures.ViewNo.GuildMain);
			guildMainView.OpenView();
		}

		private void OpenGuildQuestView()
		{
			// With guildId zero or less, a rank below unlockGuildRank gets the lock popup;
			// otherwise a popup appears whose confirmation opens the guild main view.
			if(0 >= GSingleton<StorageUser>.instance.guildId)
			{
				if(GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank)
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_LockGuild", "Cont_LockGuild", false);
				}
				else
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_NotGuildMember", "Cont_NotGuildMember");
					GlobalSystemPopup.SetConfirmationFunc(OpenGuildMain);
				}
			}
			else
			{
				ContentsViewBase.GetView(ViewNo.GuildQuestView).OpenView();
			}
		}

		public override void Refresh()
		{
			base.Refresh();
		}

		private void RequestQuestsList()
		{
			creatures.Request request = new creatures.Request();
			request.serial = 1;
			SendGameServer(C2S_Command.GET_EVENT_QUEST_PROGRESS, request, ResponseGetQuestsProgress, false);
		}

		public void RequestQuestReward()
		{
			// The claim is checked here too: if the quest's value is below the table requirement
			// for its tier, the method returns without sending.
			EventQuestData questData = (EventQuestData)EventQuestSimpleInfo.current.infoData;

			int need = TableEventQuest.GetFunctionValue(questData.tier);
			if(need > questData.value)
			{
				return;
			}

			creatures.Request request = new creatures.Request();
			EventQuestData eventQuestData = (EventQuestData)EventQuestSimpleInfo.current.infoData;
			// Only the entry's eventSeq goes into the request.
			request.event_seq = eventQuestData.eventSeq;
			SendGameServer(C2S_Command.RECEIVE_EVENT_QUEST_REWARD, request, ResponseRecieveQuestReward, false);
		}

		private void ResponseGetQuestsProgress(Response msg)
		{
			// 완료(태그표시) + 진행중
			List<EventQuestData> listQuests = new List<EventQuestData>();
			// 비활성화(취소선)
			List<EventQuestData> listEndQuests = new List<EventQuestData>();
			GSingleton<StorageUser>.instance.eventQuestRewardCount = 0;

			for(int i = 0; i < msg.event_quest_progress.Count; ++i)
			{
				var tempQuest = msg.event_quest_progress[i];
				// Entries with a tier of zero or below are skipped and never listed.
				if(tempQuest.tier <= 0)
					continue;
				
				EventQuestData eventQuestData = new EventQuestData(tempQuest);
				
				// A value of -1 puts the quest in the ended group, which is listed last.
				if(eventQuestData.value == -1)
				{
					// 비활성화(취소선)
					listEndQuests.Add(eventQuestData);
					continue;
				}

				int need = TableEventQuest.GetFunctionValue(eventQuestData.tier);
				
				// Completed quests are inserted at the front, so they end up in reverse server
				// order: A done, B in progress, C done and D at -1 give C, A, B, D.
				if(need <= eventQuestData.value)
				{
					// 완료
					listQuests.Insert(0, eventQuestData);
					// This is set to 1 rather than counted, so it only tells ShowNewIcon that some
					// reward is ready.
					GSingleton<StorageUser>.instance.eventQuestRewardCount = 1;
				}
				else
				{
					// 진행중
					listQuests.Add(eventQuestData);
				}
			}
			
			if(0 < listEndQuests.Count)
			{
				// 비활성화(취소선) 표시
				for(int i = 0; i < listEndQuests.Count; ++i)
				{
					listQuests.Add(listEndQuests[i]);
				}
			}
			listEndQuests.Clear();
			
			SetDataListWithRefresh<EventQuestData>(ResponsePacketType.EventQuestSimpleInfo, listQuests);
			
			// Wires every entry in _simpleInfoList to RequestQuestReward after the list has been
			// refreshed.
			foreach(EventQuestSimpleInfo simpleInfo in _simpleInfoList)
			{
				simpleInfo.SetRewardButtonFunc(new EventDelegate(RequestQuestReward));
			}
			// The no-data texts depend on the raw reply count, not on how many quests passed the
			// filter.
			if(0 >= msg.event_quest_progress.Count)
			{
				UILabel[]	labels = _noData.GetComponentsInChildren<UILabel>();
				labels[0].text = Localization.Get("NoList_EventQuest");
				labels[1].text = Localization.Get("NoList_EventQuestDescription");
			}
			else
			{
				_noData.gameObject.SetActive(false);
			}

			ShowNewIcon();
		}

		private void ResponseRecieveQuestReward(Response msg)
		{
			// 퀘스트 데이터 갱신을 위해서 퀘스트 리스트를 갱신한다.
			RequestQuestsList();
			
			// Each reward is applied according to its type field; both gacha ticket kinds also
			// play a draw popup before being added.
			ItemType type = ItemType.None;
			
			for(int i = 0; i < msg.rewards.Count; ++i)
			{
				type = (ItemType)msg.rewards[i].type;
				if(type == ItemType.Creature)
				{
					Creature rewardCreature = msg.rewards[i].creature;
					// Creature rewards are added with the reply's id, data id, level, exp and
					// skill level, and zero or false for the remaining arguments.
					GSingleton<StorageUser>.instance.AddCreature(rewardCreature.creature_id, rewardCreature.creature_data_id, rewardCreature.level, rewardCreature.exp,
					                                             rewardCreature.skill_level, 0, 0, false, 0, 0);
				}
				else if(type == ItemType.CreatureItem)
				{
					Item rewardItem = msg.rewards[i].item;
					GSingleton<StorageUser>.instance.AddItem(rewardItem);
					// Creature items are also registered for the new mark.
					GSingleton<StorageUser>.instance.AddCreatureItemForNewMark(rewardItem);
				}
				else if(type == ItemType.GachaTicket)
				{
					// GachaTicket builds its popup data from the reward's creature fields, while
					// ItemGachaTicket below uses the reward's item and passes -1.
					CreatureData creatureData = new CreatureData(msg.rewards[i].creature.creature_id, msg.rewards[i].creature.creature_data_id, 
					                                             msg.rewards[i].creature.level, msg.rewards[i].creature.skill_level,
					                                             msg.rewards[i].creature.exp, msg.rewards[i].creature.plus_level, msg.rewards[i].creature.plus_bonus_rate);

					GambleDirectionPopup gambleDirectionPopup = (GambleDirectionPopup)PopupBase.GetPopup(PopupUINo.GambleDirectionPopup);
					gambleDirectionPopup.OpenDirection(GambleType.NoRetry, creatureData, 0);
	
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					ContentsViewBase._topUserInfo.RefreshData();

					// A gacha ticket reward plays its draw animation, then the loop moves on to the
					// remaining rewards in the same response.
					continue;
				}
				else if(type == ItemType.ItemGachaTicket)
				{
					ItemData itemData = new ItemData(msg.rewards[i].item);

					ItemGambleDirectionPopup gambleDirectionPopup = (ItemGambleDirectionPopup)PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup);
					gambleDirectionPopup.OpenDirection(GambleType.NoRetry, itemData, -1);

					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
					ContentsViewBase._topUserInfo.RefreshData();
					
					continue;
				}
				else
				{
					GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
				}
			}
			
			// The top user info is refreshed once more after the loop, and then the reward popup
			// opens.
			ContentsViewBase._topUserInfo.RefreshData();
			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup("Title_EventQuestReward", "Cont_EventQuestReward", false);
		}

		private void ShowNewIcon()
		{
			// All icons are hidden first and then shown per tab index, in the order of the tab
			// names in OpenView.
			ContentsViewBase._contentsFrame.AllHideNewIcon();
			if(0 < GSingleton<StorageUser>.instance.questRewardCount)
			{
				ContentsViewBase._contentsFrame.ShowNewIcon(0);
			}
			
			if(0 < GSingleton<StorageUser>.instance.achievementCount)
			{
				ContentsViewBase._contentsFrame.ShowNewIcon(1);
			}

			if(0 < GSingleton<StorageUser>.instance.guildQuestRewardCount)
			{
				// The guild quest tab's icon is hidden when guildId is zero or less, even if guild
				// rewards are counted.
				if(0 >= GSingleton<StorageUser>.instance.guildId)
				{
					ContentsViewBase._contentsFrame.HideNewIcon(2);
				}
				else
				{
					ContentsViewBase._contentsFrame.ShowNewIcon(2);
				}
			}

			if(0 < GSingleton<StorageUser>.instance.eventQuestRewardCount)
			{
				ContentsViewBase._contentsFrame.ShowNewIcon(3);
			}
		}
	}
}
