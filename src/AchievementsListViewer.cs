/*
 * Shows the achievement tab of a four-tab quest frame: each time it opens it requests achievement
 * progress from the game server and lists the entries, with rewards that can be claimed placed
 * first. OpenView opens tab 1, wires the other tabs to the daily, guild and event quest views, and
 * then sends the request. The response builds the list, binds each row's reward button to
 * RequestAchievementReward, and sets the tab new icons from counters kept on StorageUser. Claiming
 * sends the selected row's function number; the reply re-requests the list, shows the gem gain and
 * stores the new gem total.
 */
using System.Collections.Generic;

namespace Creatures
{
    public class AchievementsListViewer : ListViewerBase
    {
		#region Fields

		private UILabel _completeCount;

		#endregion
		#region Enums

		private enum ChildParts
		{
			/// <summary>
			/// Part index 4 holds the completed-count label that OnInitialize fetches through
			/// GetPart.
			/// </summary>
			AchievementsCount = 4,
		}
		#endregion

		#region Unity Events

		public override void OnInitialize()
		{
			base.OnInitialize();
			SetSimpleInfoGap(93, 1);
			
			_completeCount = GetPart<UILabel>(ChildParts.AchievementsCount);
		}
		
		#endregion
		#region View Functions

		public override void OpenView()
		{
			base.OpenView();

			_contentsFrame.OpenTabFrame(1, "Tab_DailyQuest", "Tab_Achievement", "Tab_GuildQuest", "Tab_EventQuest");
			// Delegates follow tab order; the null slot is this view's own tab.
			_contentsFrame.SetTabdelegate(GetView(ViewNo.QuestView).OpenView, null, OpenGuildQuestView, GetView(ViewNo.EventQuestView).OpenView);
			
			RequestAchievementsList();
		}
		#endregion
		#region Functions

		private void OpenGuildMain()
		{
			GuildMainView guildMainView = GetView<GuildMainView>(ViewNo.GuildMain);
			guildMainView.OpenView();
		}
		
		private void OpenGuildQuestView()
		{
			// A guildId of zero or below means no guild, and the quest view opens only for guild
			// members. Below unlockGuildRank the user gets only a lock notice; otherwise the
			// popup's confirm button opens the guild main view.
			if (0 >= GSingleton<StorageUser>.instance.guildId)
			{
				if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank)
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_LockGuild", "Cont_LockGuild", false);
				}
				else
				{
					GlobalSystemPopup.OpenPopup();
					GlobalSystemPopup.SetPopup("Title_NotGuildMember", "Cont_NotGuildMember", true);
					GlobalSystemPopup.SetConfirmationFunc(OpenGuildMain);
				}
				
				return;
			}
			
			GetView(ViewNo.GuildQuestView).OpenView();
		}
		
		public override void Refresh()
		{
			base.Refresh();
			
			SetSimpleInfoFunc(null);
		}
		
		// =========================
		// NETWORK
		// =========================
		private void RequestAchievementsList()
		{
			creatures.Request request = new creatures.Request();
			request.serial = 1;
			SendGameServer(creatures.C2S_Command.GET_ACHIEVEMENT_PROGRESS, request, ResponseGetAchievementProgress, false);
		}
		
		public void RequestAchievementReward()
		{
			// Reads the row currently selected in AchievementsSimpleInfo.current. With a table
			// target of 10 and a stored value of 7, it returns without sending anything.
			AchievementsData selectData = (AchievementsData)AchievementsSimpleInfo.current.infoData;
			
			int achieveValue = TableAchievement.GetValue(selectData.tableNo);
			if (achieveValue > selectData.value)
				return;
				
			creatures.Request request = new creatures.Request();
			request.achieve_func = ((AchievementsData)AchievementsSimpleInfo.current.infoData).funcNo;
					
			SendGameServer(creatures.C2S_Command.RECEIVE_ACHIEVEMENT_REWARD, request, ResponseRecieveAchievementReward, false);
		}
		#endregion

		#region Response Functions

		private void ResponseGetAchievementProgress(creatures.Response msg)
		{
			if (null == msg)
				return;
				
			List<AchievementsData> listCompletedData = new List<AchievementsData>();
			List<AchievementsData> listErrorData = new List<AchievementsData>();
			// achievementCount works as a flag: it is reset to 0 here and set to 1 once any entry
			// reaches its target, and ShowNewIcon reads it at the end.
			GSingleton<StorageUser>.instance.achievementCount = 0;
			for (int i = 0; i < msg.achievement_progress.Count; i++)
			{
				var achievementData = msg.achievement_progress[i];
				// Entries with tier zero or below are skipped, as are entries with table number
				// 191005001.
				if (0 >= achievementData.tier)
					continue;
					
				AchievementsData data = new AchievementsData(achievementData);
				if (data.tableNo == 191005001)
					continue;
				
				// A value of -1 sets the entry aside so that it is appended after all the others.
				if (-1 == data.value)
				{
					listErrorData.Add(data);
					continue;
				}
				
				int achievementValue = TableAchievement.GetValue(data.tableNo);
				// Completed entries are inserted at the front, so they appear in reverse arrival
				// order ahead of incomplete ones. For example, the arrivals A (done), B (not
				// done), C (done) end up as C, A, B.
				if (achievementValue <= data.value)
				{
					listCompletedData.Insert(0, data);
					GSingleton<StorageUser>.instance.achievementCount = 1;
				}
				else
					listCompletedData.Add(data);
			}
			
			if (0 < listErrorData.Count)
			{
				for (int i = 0; i < listErrorData.Count; i++)
				{
					listCompletedData.Add(listErrorData[i]);
				}
			}
				
			SetDataListWithRefresh(ResponsePacketType.AchievementsSimpleInfo, listCompletedData);
			// Each row that SetDataListWithRefresh leaves in _simpleInfoList gets its reward
			// button bound to RequestAchievementReward.
			foreach (AchievementsSimpleInfo simpleInfo in _simpleInfoList)
			{
				simpleInfo.SetRewardButtonFunc(new EventDelegate(RequestAchievementReward));
			}
			
			// 업적 뉴 아이콘
			ShowNewIcon();
		}
		
		private void ResponseRecieveAchievementReward(creatures.Response msg)
		{
			if (null == msg)
				return;
				
			// The list is requested again so that the claimed entry's progress is refreshed.
			RequestAchievementsList();
	
			// 업적 보상 팝업
			GlobalSystemPopup.OpenPopup();
			// The gain is server_gem minus the stored gem, so it must be computed before the
			// stored gem is overwritten below; for example, 150 − 100 shows 50.
			GlobalSystemPopup.SetPopup("Title_AchieveReward", Util.Localize.GetLocalizeText("Cont_AchieveReward", msg.server_gem - GSingleton<StorageUser>.instance.gem), false);
			GlobalSystemPopup.SetCloseAfterFunc(MonoSingleton<UIPopupDirectionHandler>.instance.CheckWithDirection);
			GSingleton<StorageUser>.instance.gem = msg.server_gem;
			_topUserInfo.RefreshData(new ItemType[0]);
			
			// 업적 NEW 아이콘 숨김
			_contentsFrame.HideNewIcon(1);
		}
		
		private void ShowNewIcon()
		{
			// All icons are hidden first, so only tabs with a pending count end up showing one.
			_contentsFrame.AllHideNewIcon();
		
			// 일일퀘스트
			if (0 < GSingleton<StorageUser>.instance.questRewardCount)
			{
				_contentsFrame.ShowNewIcon(0);
			}
			
			// 업적
			if (0 < GSingleton<StorageUser>.instance.achievementCount)
			{
				_contentsFrame.ShowNewIcon(1);
			}
			
			// 길드 퀘스트
			if (0 < GSingleton<StorageUser>.instance.guildQuestRewardCount)
			{
				// The guild quest icon shows only for users who have a guild.
				if (0 >= GSingleton<StorageUser>.instance.guildId)
					_contentsFrame.HideNewIcon(2);
				else
					_contentsFrame.ShowNewIcon(2);
			}
			
			// 이벤트 퀘스트
			if (0 < GSingleton<StorageUser>.instance.eventQuestRewardCount)
			{
				_contentsFrame.ShowNewIcon(3);
			}
		}
		#endregion
	}
}
