/*
 * Loads guild quest progress from the game server each time the guild quest tab opens, and shows
 * it as a list. ResponseGetQuestsProgress drops entries with tier 0 or below and orders the rest:
 * quests that reached their table target come first, in-progress ones next, and value -1 ones
 * last. It also sets the shared guild reward flag in StorageUser and wires every row's reward
 * button to RequestQuestReward. A reward request reads its row from GuildQuestSimpleInfo.current,
 * so it relies on that being the clicked row; the reward response stores the rewards, asks for the
 * list again and updates the guild's experience.
 */
#define ENABLE_LOG
using UnityEngine;
using Facebook.MiniJSON;
using creatures;
using System;
using System.Collections.Generic;
using static Util;

// 길드 퀘스트 리스트 뷰어.
namespace Creatures
{
    public class GuildQuestListViewer : ListViewerBase
    {
        public override void OnInitialize()
        {
            base.OnInitialize();

            SetSimpleInfoGap(93, 1);
        }

        public override void OpenView()
        {
            base.OpenView();

            // Tab index 2 is Tab_GuildQuest, this view's own tab, which is why the matching
            // delegate slot below is null; the other three tabs open their own views.
            _contentsFrame.OpenTabFrame(2,
                "Tab_DailyQuest", "Tab_Achievement", "Tab_GuildQuest", "Tab_EventQuest");
            _contentsFrame.SetTabdelegate(GetView(ViewNo.QuestView).OpenView,
                GetView(ViewNo.AchievementsView).OpenView, null, GetView(ViewNo.EventQuestView).OpenView);
                
            // The list is requested again on every open, and rows appear only once
            // ResponseGetQuestsProgress runs.
            RequestQuestsList();
        }

        public void OpenTabView(ViewNo _value)
        {
            GetView(_value).OpenView();
        }

        public override void Refresh()
        {
            base.Refresh();
		}

        //----------길드 퀘스트 리스트 요청----------
        private void RequestQuestsList()
        {
            Request req = new Request();
            req.serial = 1;

            SendGameServer(C2S_Command.GET_GUILD_QUEST_PROGRESS, req, ResponseGetQuestsProgress);
        }

        // 길드 퀘스트 리스트 응답
        private void ResponseGetQuestsProgress(Response msg)
        {
            // questList holds claimable and in-progress quests, lastQuestList holds quests with
            // value -1, which are appended after everything else.
            List<GuildQuestData> questList = new List<GuildQuestData>();
            List<GuildQuestData> lastQuestList = new List<GuildQuestData>();

            //길드 퀘스트 보상 개수 카운팅
            GSingleton<StorageUser>.instance.guildQuestRewardCount = 0;

            for (int i = 0; i < msg.guild_quest_progress.Count; ++i)
            {
                var achievement = msg.guild_quest_progress[i];

                // Entries with tier 0 or below are never shown and never set the reward flag.
                if (achievement.tier <= 0)
                {
                    continue;
                }
                
                GuildQuestData guildQuest = new GuildQuestData(achievement);

                //value =-1 이면 항상 리스트 맨 뒤에 놓기. 
                if (guildQuest.value == -1)
                {
                    lastQuestList.Add(guildQuest);
                    continue;
                }

                // The table target for this quest; the quest counts as complete once its value
                // reaches it.
                int compValue = TableGuildQuest.GetFunctionValue(guildQuest.tableNo);

                // Each completed quest is inserted at index 0, so completed quests end up in
                // reverse arrival order: if A and then B complete, the list starts B, A, followed
                // by the in-progress quests in arrival order.
                if (compValue <= guildQuest.value)
                {
                    // 100%는 앞에 추가.
                    questList.Insert(0, guildQuest);
                    GSingleton<StorageUser>.instance.guildQuestRewardCount = 1;
                    continue;
                }

                questList.Add(guildQuest);
            }

            // Appending the value -1 quests after the loop keeps them behind both completed and
            // in-progress quests.
            if (0 < lastQuestList.Count)
            {
                for (int j = 0; j < lastQuestList.Count; ++j)
                {
                    questList.Add(lastQuestList[j]);
                }
            }
            lastQuestList.Clear();

            // Rows are built by this call, so the button wiring below has to come after it; the
            // loop relies on every row being a GuildQuestSimpleInfo.
            SetDataListWithRefresh<GuildQuestData>(ResponsePacketType.GuildQuestSimpleInfo, questList);

            foreach (var iter in _simpleInfoList)
            {
                GuildQuestSimpleInfo item = iter as GuildQuestSimpleInfo;

                item.SetRewardButtonFunc(new EventDelegate(RequestQuestReward));
            }

            // Runs after the reward flag is final, so the guild tab badge matches this response.
            ShowNewIcon();
        }

        //----------길드 퀘스트 보상 요청----------
        public void RequestQuestReward()
        {
            //길드 min 달성값 세팅
            GuildQuestData data = GuildQuestSimpleInfo.current.infoData as GuildQuestData;

            // Same completion test as in the list response, and nothing is sent when it fails.
            // Example: with target 10, a value of 7 returns here, while a value of 10 sends the
            // request.
            int min = TableGuildQuest.GetFunctionValue(data.tableNo);

            if (min > data.value)
            {
                return;
            }

            Request req = new Request();
            GuildQuestData guildData = GuildQuestSimpleInfo.current.infoData as GuildQuestData;
            // The server identifies the quest by its function number, not by its table number.
            req.quest_func = (int)guildData.funcNo;

            SendGameServer(C2S_Command.RECEIVE_GUILD_QUEST_REWARD, req, ResponseRecieveQuestReward);
        }

        // 퀘스트 보상 받기 응답
        private void ResponseRecieveQuestReward(Response msg)
        {
            //서버에 요청
            RequestQuestsList();

            // The list was re-requested just above; its new rows arrive later through
            // ResponseGetQuestsProgress, while the rewards below are stored right away.
            ItemType rewardType = ItemType.None;
            for (int i = 0; i < msg.rewards.Count; ++i)
            {
                rewardType = (ItemType)msg.rewards[i].type;

                // Creature rewards are added through AddCreature from the creature's own fields
                // instead of through AddReward.
                if (rewardType == ItemType.Creature)
                {
                    Creature creature = msg.rewards[i].creature;

                    GSingleton<StorageUser>.instance.AddCreature(
                        creature.creature_id, creature.creature_data_id, creature.level, creature.exp, creature.skill_level );
                }
                // 가챠 티켓
                else if (rewardType == ItemType.GachaTicket)
                {
                    // A gacha ticket opens the draw animation, then the loop moves on to the
                    // remaining rewards in msg.rewards.
                    CreatureData data = new CreatureData(
                        msg.rewards[i].creature.creature_id,
                        msg.rewards[i].creature.creature_data_id,
                        msg.rewards[i].creature.level,
                        msg.rewards[i].creature.skill_level,
                        msg.rewards[i].creature.exp,
                        msg.rewards[i].creature.plus_level,
                        msg.rewards[i].creature.plus_bonus_rate);

                    // A draw popup is opened for each ticket reward in turn and shows the creature
                    // built above.
                    var popup = PopupBase.GetPopup(PopupUINo.GambleDirectionPopup) as GambleDirectionPopup;

                    popup.OpenDirection(GambleType.NoRetry, data, 0);

                    // Each ticket is stored and the top bar refreshed as that ticket is handled,
                    // not only once after the loop.
                    GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                    _topUserInfo.RefreshData();
                    continue;
                }
                // 아이템 가챠 티켓
                else if (rewardType == ItemType.ItemGachaTicket)
                {
                    ItemData data = new ItemData(msg.rewards[i].item);

                    var popup = PopupBase.GetPopup(PopupUINo.ItemGambleDirectionPopup) as ItemGambleDirectionPopup;

                    popup.OpenDirection(GambleType.NoRetry, data, -1);

                    GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                    _topUserInfo.RefreshData();
                    continue;
                }
                else
                {
                    GSingleton<StorageUser>.instance.AddReward(msg.rewards[i]);
                }
            }

            //상단에 보상정보 갱신. 
            _topUserInfo.RefreshData();

            //길드 경험치 
            GSingleton<StorageUser>.instance.guildData.guildExp = msg.server_guild_exp;

            // The notice opens only after every reward and the guild experience have been stored.
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_GuildQuest", "Cont_BasicGuildQuestReward");
        }

        private void ShowNewIcon()
        {
            // All badges are cleared first, so any tab whose count is 0 stays without a badge.
            _contentsFrame.AllHideNewIcon();

            //일일퀘스트
            if ( 0 < GSingleton<StorageUser>.instance.questRewardCount)
            {
                _contentsFrame.ShowNewIcon(0);
            }
            //업적퀘스트
            if (0 < GSingleton<StorageUser>.instance.achievementCount)
            {
                _contentsFrame.ShowNewIcon(1);
            }

            //길드퀘스트
            if (0 < GSingleton<StorageUser>.instance.guildQuestRewardCount)
            {
                // The guild badge also needs a guild id above 0; with no guild it stays hidden
                // even when the reward flag is set.
                if (0 >= GSingleton<StorageUser>.instance.guildId)
                {
                    _contentsFrame.HideNewIcon(2);
                }
                else
                {
                    _contentsFrame.ShowNewIcon(2);
                }
               
            }

            //이벤트퀘스트
            if (0 < GSingleton<StorageUser>.instance.eventQuestRewardCount)
            {
                _contentsFrame.ShowNewIcon(3);
            }
        }
    }
}
