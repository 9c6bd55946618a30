/*
 * Shows the daily quest list and its milestone rewards, which depend on how many quests are
 * complete. OpenView sets up the four quest tabs and requests quest progress. The response sorts
 * the quests, counts the completed ones and redraws the reward buttons, the gauge and the tab
 * new-icons. Claiming a single quest or a milestone sends RECEIVE_QUEST_REWARD, and that response
 * requests the list again. _completeCount is written by the progress response and read by both the
 * milestone buttons and the milestone claim.
 */
namespace Creatures
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	public class QuestListViewer : ListViewerBase
	{
		enum ChildParts
		{
			AchievementsGauge = 1,
			RewardListPart = 2,
		}

		enum RewardParts
		{
			Icon = 0,
			Value = 1,
			Eff = 2,
		}

		enum RewardType
		{
			Normal = 0,
			Complete = 1,
			Get = 2,
		}

		private UISlider _achievementsGauge;

		/// <summary>
		/// Counts quests that are either claimable or already claimed; it is reset each time a
		/// progress response arrives.
		/// </summary>
		private int _completeCount;

		/// <summary>
		/// Milestone buttons, keyed by position; SetRewardList picks a button with functionValue -
		/// 1.
		/// </summary>
		Dictionary<int, UIButton> _rewardList = new Dictionary<int, UIButton>();

		public override void OnInitialize ()
		{
			base.OnInitialize();

			SetSimpleInfoGap(93, 1);

			_achievementsGauge = GetPart<UISlider>(ChildParts.AchievementsGauge);

			_rewardList = UI.GetUIChildList<UIButton>(GetPart<GameObject>(ChildParts.RewardListPart));				
		}

		public override void OpenView()
		{
			base.OpenView ();

			_contentsFrame.OpenTabFrame(0, "Tab_DailyQuest" ,"Tab_Achievement", "Tab_GuildQuest", "Tab_EventQuest");
			// The first delegate is null because tab 0 is this view itself; tab indices 0 to 3
			// match the ShowNewIcon checks.
			_contentsFrame.SetTabdelegate(null, GetView(ViewNo.AchievementsView).OpenView, OpenGuildQuestView, GetView(ViewNo.EventQuestView).OpenView);

			RequestQuestsList();
		}

		void OpenGuildMain()
		{
			GuildMainView guildMain = GetView<GuildMainView>(ViewNo.GuildMain);
			guildMain.OpenView();
		}

		void OpenGuildQuestView()
		{
			// Without a guild, a player below the unlock rank gets a popup with no follow-up. Any
			// other player gets a popup whose confirmation opens the guild main view. Only guild
			// members reach the guild quest view.
			if(StorageUser.instance.guildId <= 0)
			{
				if(StorageUser.instance.rank < StorageUser.instance.unlockGuildRank)
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup(
						"Title_LockGuild"
						, "Cont_LockGuild"
						, false);					
				}
				else
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup(
						"Title_NotGuildMember"
						, "Cont_NotGuildMember"
						, true);
					GlobalSystemPopup.SetConfirmationFunc(OpenGuildMain);				
				}

				return;
			}

			GetView(ViewNo.GuildQuestView).OpenView();
		}

		public void OpenTabView(ViewNo _value)
		{
			GetView(_value).OpenView();
		}

		public override void Refresh()
		{
			base.Refresh();
		}

		void RequestQuestsList()
		{
			var msg = new creatures.Request();
			msg.serial = 1;

			SendGameServer(
				creatures.C2S_Command.GET_QUEST_PROGRESS,
				msg,
				ResponseGetQuestsProgress);
		}

		public void RequestQuestReward()
		{
			// Claims the quest of the currently selected simple info, and only when its progress
			// value has reached the table's function value.
			var questData = (QuestData)(QuestSimpleInfo.current.infoData);

			int _limitValue = TableDailyQuest.GetFunctionValue(questData.tableNo);
			if(_limitValue > questData.value)
				return;

			var msg = new creatures.Request();

			QuestData _infoData = (QuestData)(QuestSimpleInfo.current.infoData);
			msg.quest_func = (int)(_infoData.funcNo);

			SendGameServer(
				creatures.C2S_Command.RECEIVE_QUEST_REWARD,
				msg,
				ResponseRecieveQuestReward);
		}

		public void RequestQuestRewardList(int index)
		{
			// Only rows with the DailyQuestCount function are milestones. The claim is sent only
			// once _completeCount reaches the row's function value, and index is sent as
			// quest_func.
			if(TableDailyQuest.GetQuestFunction(index) != DailyQuestFunction.DailyQuestCount)
				return;

			int _limitValue = TableDailyQuest.GetFunctionValue(index);
			if(_limitValue > _completeCount)
				return;

			var msg = new creatures.Request();
			msg.quest_func = index;

			SendGameServer(
				creatures.C2S_Command.RECEIVE_QUEST_REWARD,
				msg,
				ResponseRecieveQuestReward);
		}

		void ResponseGetQuestsProgress(creatures.Response msg)
		{
			var questDataList = new List<QuestData>();
			var emptyQuest = new List<QuestData>();

			StorageUser.instance.questRewardCount = 0;
			_completeCount = 0;

			for(int i = 0; i < msg.quest_progress.Count; i++)
			{
				var data = msg.quest_progress[i];
				// Rows with tier 0 or below are dropped. The rest end up as claimable quests
				// first, then in-progress quests in arrival order, then claimed ones (value -1).
				// Insert(0) reverses the claimable ones: the order A claimable, B in progress, C
				// claimed, D claimable gives D, A, B, C.
				if(0 >= data.tier)
					continue;

				var questSimpleData = new QuestData(data);

				//value == -1 은 보상 받은 퀘스트
				if(questSimpleData.value == -1)
				{
					emptyQuest.Add(questSimpleData);
					_completeCount += 1; // 완료
				}
				else
				{
					int _limitValue = TableDailyQuest.GetFunctionValue(questSimpleData.tableNo);
					if(_limitValue <= questSimpleData.value)
					{
						questDataList.Insert(0, questSimpleData);
						// This is set to 1, not incremented, so it only flags that at least one
						// reward is waiting.
						StorageUser.instance.questRewardCount = 1;
						_completeCount += 1; // 완료						
					}
					else
						questDataList.Add(questSimpleData);
				}
			}

			if(0 < emptyQuest.Count)
			{
				for(int i = 0; i < emptyQuest.Count; i++)
				{
					questDataList.Add(emptyQuest[i]);
				}
			}

			emptyQuest.Clear();

			SetDataListWithRefresh(ResponsePacketType.QuestSimpleInfo, questDataList);

			// Reward buttons are bound after SetDataListWithRefresh so that they attach to the
			// freshly filled info list.
			foreach(QuestSimpleInfo info in _simpleInfoList)
			{
				info.SetRewardButtonFunc(new EventDelegate(RequestQuestReward));
			}

			SetRewardList(msg.received_quest_achievement_rewards);

			ShowNewIcon();
		}

		void ResponseRecieveQuestReward(creatures.Response msg)
		{
			// The list is requested again at once; its response redraws the quests and milestones
			// after the claim.
			RequestQuestsList();

			bool _isNotGambleGet = true;
			ItemType _itemType = ItemType.None;

			for (int i = 0; i < msg.rewards.Count; i++)
			{
				_itemType = (ItemType) msg.rewards[i].type;
				// Gacha tickets of both kinds play their own direction popup, and an expansion
				// that returns gems shows its own message. Any of these stops the generic reward
				// popup at the end. Every reward is still added to storage.
				if (_itemType == ItemType.GachaTicket)
				{
					_isNotGambleGet = false;

					CreatureData _creatureData = new CreatureData(
						msg.rewards[i].creature.creature_id,
						msg.rewards[i].creature.creature_data_id,
						msg.rewards[i].creature.level,
						msg.rewards[i].creature.skill_level,
						msg.rewards[i].creature.exp,
						msg.rewards[i].creature.plus_level,
						msg.rewards[i].creature.plus_bonus_rate,
						false, 0, 0, 0,
						0,
						0,
						0,
						0,
						0);

					GambleDirectionPopup _popup = (GambleDirectionPopup) (PopupBase.GetPopup(PopupUINo.GambleDirectionPopup));
					_popup.OpenDirection(GambleType.NoRetry, _creatureData);
				}
				else if (_itemType == ItemType.ItemGachaTicket)
				{
					_isNotGambleGet = false;

					ItemData _itemData = new ItemData(msg.rewards[i].item);

					ItemGambleDirectionPopup _popup = (ItemGambleDirectionPopup) (PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup));
					_popup.OpenDirection(GambleType.NoRetry, _itemData);
				}
				else if (_itemType == ItemType.InventoryExpansion
					|| _itemType == ItemType.WeaponInventoryExpansion
					|| _itemType == ItemType.ProtectionInventoryExpansion
					|| _itemType == ItemType.AccessoryInventoryExpansion
					|| _itemType == ItemType.RuneInventoryExpansion
					)
				{
					if(0<msg.rewards[i].expansion_return_gem)
					{
						_isNotGambleGet = false;

						var popupTitle = Util.Localize.GetLocalizeText("Cont_GetExpansionItemReturnRuby", msg.rewards[i].expansion_return_gem);

						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup(
							"Title_GetItem"
							, popupTitle
							, false);
					}
				}

				StorageUser.instance.AddReward(msg.rewards[i]);
			}

			_topUserInfo.RefreshData();

			if(_isNotGambleGet)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup(
					"Title_DailyQuestReward",
					"Cont_DailyQuestReward",
					false);
			}
		}

		void SetRewardList(List<int> rewardList)
		{
			foreach(var obj in _rewardList.Values)
			{
				obj.gameObject.SetActive(false);
			}

			int _max = 0;

			foreach(var table in TableDailyQuest.GetSheet())
			{
				if(table.Value.questFunction == DailyQuestFunction.DailyQuestCount)
				{
					RewardType _type = RewardType.Normal;

					// Milestone state: Normal below its target, Get if the server lists the row as
					// already received, Complete otherwise. The button key is functionValue - 1,
					// so a target of 3 uses button 2; that key must exist in _rewardList.
					if(_completeCount >= table.Value.functionValue)
					{
						if(rewardList.Contains(table.Value.no))
						{
							_type = RewardType.Get;
						}
						else
						{
							_type = RewardType.Complete;
						}
					}
					else
					{
						_type = RewardType.Normal;
					}

					SetReward(_rewardList[table.Value.functionValue - 1], table.Value, _type);

					if(_max < table.Value.functionValue)
					{
						_max = table.Value.functionValue;
					}
				}
			}

			// The gauge fills against the largest milestone target, so 3 completed with a largest
			// target of 5 gives 0.6.
			_achievementsGauge.value = _completeCount / (float)(_max);
		}

		void SetReward(UIButton obj, TableDailyQuestData data, RewardType rewardType)
		{
			if(obj == null)
				return;

			obj.gameObject.SetActive(true);

			var _childIcon = UI.GetUIChildList<UISprite>(obj.gameObject)[(int)(RewardParts.Icon)];
			var _childIconValue = UI.GetUIChildList<UILabel>(obj.gameObject)[(int)(RewardParts.Value)];

			_childIcon.spriteName = Util.GameContents.GetItemTypeSpriteName(data.rewardType);
			_childIconValue.text = "x" + data.rewardAmount.ToString();

			switch(rewardType)
			{
				case RewardType.Normal :
				Util.ATLAS.ChangeAtlasGrayscale(_childIcon, "UI/UIGrayscaleAtlas/", false);
				UI.GetUIChildList<GameObject>(obj.gameObject)[(int)(RewardParts.Eff)].SetActive(false);
				// Click handlers are cleared in every state so that repeated refreshes do not
				// stack them. Only the Complete state binds a claim.
				obj.onClick.Clear();
				break;

				case RewardType.Complete:
				Util.ATLAS.ChangeAtlasGrayscale(_childIcon, "UI/UIGrayscaleAtlas/", false);
				UI.GetUIChildList<GameObject>(obj.gameObject)[(int)(RewardParts.Eff)].SetActive(true);
				obj.onClick.Clear();

				// The handler is bound by method name, and its first parameter carries the table
				// row number that RequestQuestRewardList receives as index.
				EventDelegate _event = new EventDelegate(this, "RequestQuestRewardList");
				_event.parameters[0].value = data.no;
				EventDelegate.Add(obj.onClick, _event);
				break;
				case RewardType.Get:
				// Only claimed milestones switch the icon to the grayscale atlas.
				Util.ATLAS.ChangeAtlasGrayscale(_childIcon, "UI/UIGrayscaleAtlas/", true);
				UI.GetUIChildList<GameObject>(obj.gameObject)[(int)(RewardParts.Eff)].SetActive(false);
				obj.onClick.Clear();
				break;
			}
		}

		void ShowNewIcon()
		{
			_contentsFrame.AllHideNewIcon();

			if (GSingleton<StorageUser>.instance.questRewardCount > 0)
			{
				_contentsFrame.ShowNewIcon(0);
			}

			if (GSingleton<StorageUser>.instance.achievementCount > 0)
			{
				_contentsFrame.ShowNewIcon(1);
			}

			if (GSingleton<StorageUser>.instance.guildQuestRewardCount > 0)
			{
				// The guild tab's icon stays hidden for a player without a guild, even when guild
				// rewards are counted.
				if(StorageUser.instance.guildId <= 0)
					_contentsFrame.HideNewIcon(2);
				else
					_contentsFrame.ShowNewIcon(2);
			}

			if (GSingleton<StorageUser>.instance.eventQuestRewardCount > 0)
			{
				_contentsFrame.ShowNewIcon(3);
			}
		}
	}
}
