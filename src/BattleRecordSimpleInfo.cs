/*
 * BattleRecordData copies a server duel record, and BattleRecordSimpleInfo renders one as a list
 * row showing the opponent, leader portrait, ladder score, result, and the age of the local replay
 * file. The replay and share buttons are enabled only when a replay file exists locally. Replay
 * stores dungeon settings and fades the screen before switching to the dungeon scene. For guild
 * members, share asks for a message and sends the replay snapshot to the server, and the share
 * cooldown starts only once the server answers.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Creatures
{
	public class BattleRecordData : DataStructBase
	{
		public long	duelID;
		public int	leagueDataID;
		public string enemyNickName;
		public int leaderDataID;
		public creatures.Response.DuelRecord.Result resultType;
		public int rewardLadderScore;
		public long date;
		
		public BattleRecordData(creatures.Response.DuelRecord record)
		{
			duelID = record.duel_id;
			leagueDataID = record.league;
			enemyNickName = record.nickname;
			leaderDataID = record.leader_data_id;
			resultType = record.victory_of_defeat;
			rewardLadderScore = record.reward_ladder_score;
			date = record.date;
		}
	}
	
	public class BattleRecordSimpleInfo : SimpleInfoBase
	{
		#region Fields
		private BattleRecordData	_recordData;
		private UILabel 			_rank;
		private UILabel 			_userName;
		private Transform			_portraitParent;
		private UILabel 			_resultPoint;
		private UILabel 			_resultType;
		private UILabel 			_timeAgo;
		private UIButton			_replayButton;
		private UIButton			_shareButton;
		
		private IconPortrait		_portrait;
		
		/// <summary>
		/// Holds the earliest time another share is allowed; OnInitialize sets it to now, so the
		/// first share is open.
		/// </summary>
		private DateTime _shareCooltime = new DateTime();
		#endregion
		
		#region Enums
		private enum Parts
		{
			Background = 0,
			Rank,
			UserName,
			PortraitParent,
			ResultAddedPoint,
			ResultType,
			TimeAgo,
			/// <summary>
			/// Index 7 is skipped, so these values must match the child order of the row prefab.
			/// </summary>
			ReplayButton = 8,
			ShareButton,
		}
		#endregion
		#region Functions
		protected void StartCoolTime()
		{
			// A table value of 60 makes the cooldown end 61 seconds after the share response.
			double targetCashShopCoolTime = TableInitData.GetGuildShareCooldown(1) + 1; //서버 시간 동기화 딜레이
			_shareCooltime = DateTime.Now.AddSeconds(targetCashShopCoolTime);
		}
		#endregion
		
		#region Unity Functions
		
		protected override void OnInitialize()
		{
			_rank 			= GetPart<UILabel>(Parts.Rank);
			_userName 		= GetPart<UILabel>(Parts.UserName);
			
			_portraitParent	= GetPart<Transform>(Parts.PortraitParent);
			
			_resultPoint 	= GetPart<UILabel>(Parts.ResultAddedPoint);
			_resultType 	= GetPart<UILabel>(Parts.ResultType);
			_timeAgo 		= GetPart<UILabel>(Parts.TimeAgo);

			_replayButton	= GetPart<UIButton>(Parts.ReplayButton);
			_replayButton.onClick.Clear();
			EventDelegate.Add(_replayButton.onClick, RunReplay);
			_shareButton = GetPart<UIButton>(Parts.ShareButton);
			// The share handler is chosen once, at initialization, from guild membership.
			if (0 < GSingleton<StorageUser>.instance.guildId)
			{
				EventDelegate.Add(_shareButton.onClick, OpenRequestInputPopup);
			}
			else
			{
				EventDelegate.Add(_shareButton.onClick, OpenNoGuildPopup);
			}
			_shareCooltime = DateTime.Now;
		
		}

		protected override void OnSetSimpleInfo(DataStructBase data)
		{
			_recordData = (BattleRecordData)data;

			_userName.text = _recordData.enemyNickName;
			
			// The portrait prefab is created on first use and reused each time the row is
			// refilled.
			if (null == _portrait)
			{
				GameObject go = ResourceLoader.CreatePrefab("UI", "Portrait", _portraitParent.transform);
				_portrait = go.GetComponent<IconPortrait>();
			}
			
            _portrait.SetPortraitFromTableIndex(_recordData.leaderDataID, -1);

			_resultPoint.text = _recordData.rewardLadderScore.ToString();
			// WIN styling is the default, so any result other than DEFEAT or DRAW shows as WIN.
			// The bracketed prefix is a color tag inside the label text.
			string resultText = "[9ad5ff]WIN";
			Color color = new Color();
			color.r = 0.15f;
			color.g = 0.28f;
			color.b = 0.53f;
			color.a = 1.0f;
			if (_recordData.resultType == creatures.Response.DuelRecord.Result.DEFEAT)
			{
				resultText = "[ffa6a6]LOSE";
				color.r = 0.39f;
				color.g = 0.21f;
				color.b = 0f;
			}
			else if (_recordData.resultType == creatures.Response.DuelRecord.Result.DRAW)
			{
				resultText = "[94ff80]DRAW";
				color.r = 0.07f;
				color.g = 0.39f;
				color.b = 0f;
			}
			_resultType.text = resultText;
			_resultType.effectColor = color;
			
			_replayButton.isEnabled = true;
			_shareButton.isEnabled = true;
			DateTime lastModifiedDateTime;
			// Age is measured from the replay file's last modification time and shown in its
			// largest whole unit: 1 day 5 hours shows days with 1, 3 hours 20 minutes shows hours
			// with 3, and anything under an hour shows minutes.
			if (true == GSingleton<ReplayHandler>.instance.IsExistReplayFile(_recordData.duelID, out lastModifiedDateTime))
			{
				TimeSpan span = new TimeSpan(DateTime.Now.Ticks - lastModifiedDateTime.Ticks);
				if (span.Days > 0)
				{
					_timeAgo.text = Util.Localize.GetLocalizeText("DaysAgo", span.Days);
				}
				
				else if (span.Hours > 0)
				{
					_timeAgo.text = Util.Localize.GetLocalizeText("HoursAgo", span.Hours);
				}
				
				else
				{
					_timeAgo.text = Util.Localize.GetLocalizeText("MinsAgo", span.Minutes);
				}
			}
			else
			{
				// Without a local replay file there is nothing to play or share, so both buttons
				// are disabled.
				_timeAgo.text = string.Empty;
				_replayButton.isEnabled = false;
				_shareButton.isEnabled = false;
			}
		}
		#endregion
		// =========================
		// FUNCTION
		// =========================
		private void OpenRequestInputPopup()
		{
			InputPopup popup = (InputPopup)PopupBase.GetPopup(PopupUINo.InputMiddlePopup);
			popup.OpenPopup(false);
			popup.SetConfirmationFunc(RequestShareReplay);
			popup.SetPopupLabel("Tilte_ShareReplay", "Input_ShareReplay", "Cont_ShareReplay");
		}
		
		private void OpenNoGuildPopup()
		{
			GuildMainView guildMainPopup = (GuildMainView)ContentsViewBase.GetView(ViewNo.GuildMain);
			GlobalSystemPopup.OpenPopup();
			if (GSingleton<StorageUser>.instance.rank < GSingleton<StorageUser>.instance.unlockGuildRank)
			{
				GlobalSystemPopup.SetPopup("Title_NotGuildMember", "Cont_LockGuild", false);
			}
			else
			{
				GlobalSystemPopup.SetConfirmationFunc(guildMainPopup.OpenView);
				GlobalSystemPopup.SetPopup("Title_NotGuildMember","Cont_NotGuildMember", true);
			}
		}
		
		private void RequestShareReplay()
		{
			string valueText = InputPopup.GetValue(0);
			valueText = valueText.Trim();
			// An empty message after trimming is replaced by the localized default text.
			if (valueText.Length <= 0)
			{
				valueText = Localization.Get("Input_ShareReplay");
			}
			
			// A positive gap means the cooldown is still running; a cooldown ending 30 seconds
			// from now gives a gap of 30 and blocks the share.
			double gap = _shareCooltime.Subtract(DateTime.Now).TotalSeconds;
			if (gap > 0.0f)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_CoolTime", "Cont_CoolTime", false);
				return;
			}
			
			// IsStringCheckToByte limits the message for the ReplayShareInput chat type; too long
			// a message only shows a popup.
			if (false == Util.Text.IsStringCheckToByte(ChatType.ReplayShareInput, valueText))
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup("Title_OverText", "Cont_OverText", false);
				return;
			}
			else
			{
				if (string.IsNullOrEmpty(valueText))
				{
					valueText = Localization.Get("Input_ShareReplay");
				}
				
				byte[] snapData = GSingleton<ReplayHandler>.instance.GetReplayData(_recordData.duelID);

				creatures.Request request = new creatures.Request();
				request.replay_info = new creatures.Request.ReplayInfo();
				request.replay_info.duel_id =				_recordData.duelID;
				request.replay_info.ment =					valueText;
				// The opponent nickname is sent with a color tag prefixed.
				request.replay_info.nickname =				"[ef5e5f]" + _recordData.enemyNickName;
				request.replay_info.reward_ladder_score =	_recordData.rewardLadderScore;
				request.replay_info.snapshot =				snapData;
				// Sent directly through GameNetHandler_Clone with encryption mode kNone;
				// ResponseShareReplay then starts the cooldown.
				NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.SHARE_REPLAY, request, ResponseShareReplay, true, NorreNor.EncryptionMode.kNone);
			}
		}

		/// <summary>
		/// 리플레이를 확인하러 전투셋씬으로 갑니다.
		/// </summary>
		private void RunReplay()
		{
			// lastViewNo records this list as the view to return to, and the replay is loaded
			// before the dungeon processor type is set to ReplayDungeon.
			GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.BattleRecordListViewer;
			BattleRecordData data = (BattleRecordData)infoData;
			GSingleton<ReplayHandler>.instance.LoadReplay(data.duelID);
			GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.ReplayDungeon;
			StartCoroutine(GoToDungeonCoroutine());
		}
		
		IEnumerator GoToDungeonCoroutine()
		{
			Color colFrom	= new Color(0f,0f,0f,0.0f);
			Color colTo		= new Color(0f,0f,0f,1.0f);
			// Fades to opaque black over 0.1 seconds, then waits 0.2 seconds so the fade finishes
			// before the scene changes.
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.1f, 0.0f);
			Directors._isFadeOut = true;
			
			yield return new WaitForSeconds(0.2f);
			SceneChanger.ChangeScene(SceneList.Dungeon);
		}
		
		/// <summary>
		/// 서버에 리플레이 정보를 저장했을 때의 응답입니다.
		/// </summary>
		/// <param name="msg">통신 정보.</param>
		private void ResponseShareReplay(creatures.Response msg)
		{
			StartCoolTime();
		}
			

	}
}
