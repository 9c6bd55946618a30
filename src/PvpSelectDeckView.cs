/*
 * Runs the PvP deck-selection screen before an arena match. OpenView sets up the screen and starts
 * a countdown coroutine; the ready button, or the countdown running out, sends the filled
 * formation slots to the arena server once. While the component is enabled it receives arena
 * notifications, and the start-loading notice opens the coin-side popup. Closing that popup fades
 * the screen to black and loads the Dungeon scene in arena mode. The _isClickReadyButton flag is
 * shared by the click handler and the countdown loop, and it stops both once the player is ready.
 */
namespace Creatures
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class PvpSelectDeckView : ContentsViewBase
	{
		public enum Parts
		{
			EnemyDeckBackground = 0,
			MyDeckViewPage = 3,               // 보유한 크리처장로 Bundle UIView를 담은 페이지
			MyLeaderSkillLabel = 5,           // Leader 스킬이 무엇인지 알려줌

			LimitTimeProgress = 7,      // 카운터로 보여지는 Progress
			LimitTimeLabel = 8,         // 카운터로 보여지는 Label
			MapName,            // 맵 이름
			MapImage,           // 맵 그림
			ReadyButton,        // 준비완료 버튼
			EnemyLadder,        // 상대방 정보창
			HoldCollider,       // 잠금 Collider
			EnemyState = 15,
			MapInfo,
		}

		UISprite _enemyBackground;
		// bundle 들을 담을 곳
		CreatureDeck _myDeckViewPage;
		Transform _myDeckViewTrs;

		UISprite _limitTimeProgress;

		UILabel _limitTimeLabel;

		// 맵 정보
		UILabel _mapName;
		UISprite _mapImage;

		UIButton _readyButton;

		GameObject _holdCollider;

		UILabel _mapInfo;

		PvpEnemySimpleInfo _pvpEnemySimpleInfo;

		public PvpEnemySimpleInfo pvpEnemySimpleInfo
		{
			get{return _pvpEnemySimpleInfo;}
		}

		public override void OnInitialize ()
		{
			// 뒷배경
			_enemyBackground = GetPart<UISprite>(Parts.EnemyDeckBackground);

			// Only the Transform of this part is kept; the CreatureDeck itself is attached under
			// it each time OpenView runs.
			_myDeckViewTrs = GetPart<Transform>(Parts.MyDeckViewPage);

			_limitTimeProgress = GetPart<UISprite>(Parts.LimitTimeProgress);
			_limitTimeLabel = GetPart<UILabel>(Parts.LimitTimeLabel);

			_mapName = GetPart<UILabel>(Parts.MapName);
			_mapImage = GetPart<UISprite>(Parts.MapImage);

			_readyButton = GetPart<UIButton>(Parts.ReadyButton);

			_holdCollider = GetPart<GameObject>(Parts.HoldCollider);

			_pvpEnemySimpleInfo = GetPart<PvpEnemySimpleInfo>(Parts.EnemyLadder);

			_mapInfo = GetPart<UILabel>(Parts.MapInfo);

			// The handler is registered once here, so OpenView can run again without adding a
			// second handler.
			EventDelegate.Add(_readyButton.onClick, OnClickReadyButton);
		}

		public override void CloseView ()
		{
			base.CloseView ();
		}

		public override void OpenView ()
		{
			base.OpenView ();

			if(PopupBase.isOpenPopup)
				PopupBase.CloseAllPopup();

			if(_chatView.isOpen)
				_chatView.CloseChat();

			// The back key stays blocked until GoToDungeonCoroutine clears this flag just before
			// the scene change.
			_backController.isNotBackKey = true;

			MonoSingleton<TutorialHandler>.instance.SetActiveBackCollider(false);

			int _attackDpRandom = Util.RANDOM.GetRandom(1, 5);
			// D2 pads the number to two digits, so 3 gives "img_deck_03".
			_enemyBackground.spriteName = string.Format("img_deck_{0:D2}", _attackDpRandom);

			_holdCollider.SetActive(false);

			// The deck UI is attached under the page transform and raised to panel depth 102 so it
			// draws at that depth inside this view.
			_myDeckViewPage = (CreatureDeck) AddAttachUI(AttachUINo.CreatureDeck, _myDeckViewTrs);
			_myDeckViewPage.GetComponent<UIPanel>().depth = 102;

			_mapName.text = TableDungeon.GetDungeonName(GSingleton<StorageDungeon>.instance.currentDungeonNo);
			_mapImage.spriteName = TableDungeon.GetFieldIllustImg(GSingleton<StorageDungeon>.instance.currentDungeonNo);
			_mapInfo.text = TableDungeon.GetDungeonDescription(GSingleton<StorageDungeon>.instance.currentDungeonNo);

			StartCoroutine(UpdateLimitTimer());
		}

		void OnClickReadyButton()
		{
			// Stops a second READY request, whether it comes from another click or from the
			// countdown calling this method after a manual click.
			if(_isClickReadyButton)
				return;

			_readyButton.isEnabled = false;
			_readyButton.GetComponentInChildren<UILabel>().text = Localization.Get("WaitingBattle");
			_holdCollider.SetActive(true);

			_isClickReadyButton = true;

			// A friend match sets lastViewNo to None and clears the shared flag so the next search
			// does not count as a friend match; any other match returns to the PVP view.
			if(SearchPopup.isFriendMatch)
			{
				GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.None;
				SearchPopup.isFriendMatch = false;
			}
			else
			{
				GSingleton<StorageDungeon>.instance.lastViewNo = ViewNo.PVP;
			}

			SendReady();
		}

		void SendReady()
		{
			var msg = new creatures.Request ();
			msg.serial = 1;

			if(msg.read_data == null)
				msg.read_data = new List<creatures.Request.ReadData>();

			var deck = FormationDeck.current;

			CreatureData creature = null;
			// Walks the formation slots from Leader up to, but not including, the slot whose
			// integer value is 4. Empty slots are skipped, so read_data holds one entry per filled
			// slot.
			for (var _form = Formation.Leader; (int)_form < 4; ++_form)
			{
				creature = deck.GetCreatureData(_form);
				if(creature == null)
					continue;

				var readData = new creatures.Request.ReadData();
				readData.creature_id = creature.tableIndex;
				readData.attack = Util.GameContents.GetCreatureBaseAttack(creature);
				readData.defence = Util.GameContents.GetCreatureBaseDefense(creature);
				readData.hp = Util.GameContents.GetCreatureBaseHp(creature);
				readData.critical = Util.GameContents.GetCreatureCriticalChance(creature);
				readData.level = creature.level;

				// 강화 단계
				readData.plus_level = creature.upgradePlus;

				// 돌파 단계
				readData.transcendence_level = creature.transLevel;

				msg.read_data.Add(readData);
			}

			SendArenaServer(
				creatures.C2S_Command.READY,
				msg,
				ResponseReady);
		}

		void ResponseReady(creatures.Response msg)
		{
			// On error code 600 a system popup opens. Its confirmation logs out on the PG market
			// platform and restarts the game everywhere else; any other response does nothing
			// here.
			if(msg.error_code == 600)
			{
				GlobalSystemPopup.OpenPopup();
				GlobalSystemPopup.SetPopup(
					"Title_DetectHackWarning"
					, "Cont_PlayPvPHack"
					, false);

				if(CreaturesConfig.MarketPlatform == MarketPlatform.PG)
					GlobalSystemPopup.SetConfirmationFunc(YcAccount.YcLogout);
				else
					GlobalSystemPopup.SetConfirmationFunc(NetSingleton<ArenaNetHandler_Clone>.instance.ReStartGame);
			}
		}

		void ResponseChangeDeck(creatures.Response msg)
		{

		}

		public void OnEnable()
		{
			// Arena notifications reach OnNotifyDelegate only while this component is enabled;
			// OnDisable removes the delegate again.
			NetSingleton<ArenaNetHandler_Clone>.instance.SetNotifyDelegate(OnNotifyDelegate);
		}

		public void OnDisable()
		{
			NetSingleton<ArenaNetHandler_Clone>.instance.ResetNotifyDelegate();
		}

		//------------------------------------------------------------------------------------
		// 한정 시간 제어
		IEnumerator UpdateLimitTimer()
		{
			// Waits one second, then reads the ready time. It polls every 0.05 s but redraws only
			// when the whole elapsed second changes. For example, with 30 s and 12 s elapsed, the
			// fill is 18/30 = 0.6 and the label shows "18".
			yield return new WaitForSeconds(1);

			_limitTime = TableInitData.GetBattleReadyTime(1);
			_limitTimeLabel.text = ((int)(_limitTime)).ToString();

			_startTime = Time.time;
			while (_isClickReadyButton == false)
			{
				int _elapsedTime = (int)(Time.time - _startTime);

				if (_processTime != _elapsedTime)
				{
					_processTime = _elapsedTime;

					_limitTimeProgress.fillAmount = (_limitTime - _processTime) / _limitTime;
					_limitTimeLabel.text = ((int)(_limitTime) - (int)(_processTime)).ToString();
				}

				// When the elapsed seconds reach the table value, the fields are zeroed and the
				// ready click is sent for the player. The loop also stops as soon as a manual
				// click sets _isClickReadyButton.
				if (_processTime == TableInitData.GetBattleReadyTime(1))
				{
					_startTime = 0;
					_limitTime = 0;
					_processTime = 0;

					OnClickReadyButton();

					break;
				}

				yield return new WaitForSeconds(0.05f);
			}
		}

		private float _startTime = 0;
		private float _limitTime = 0;
		private float _processTime = 0;
		private bool _isClickReadyButton = false;

		/// <summary>
		/// Returns true for the two arena commands and false for any other id. NOTIFY_CHANGE_DECK is
		/// accepted but does nothing here.
		/// </summary>
		public bool OnNotifyDelegate(int rmiId, creatures.Response msg)
		{
			switch (rmiId)
			{
				case (int)creatures.S2C_Command.NOTIFY_CHANGE_DECK:
					break;
				// The popup gets GoToArenaDungeon as its close callback, so closing it starts the
				// fade and scene change. If the popup is null nothing opens, but the command still
				// counts as handled.
				case (int)creatures.S2C_Command.NOTIFY_START_LOADING_ARENA:
					PvPAttackChoicePopup _popup = (PvPAttackChoicePopup) (PopupBase.GetPopup(PopupUINo.PvPAttackChoicePopup));
					if (_popup != null)
					{
						_popup._closeCallback = GoToArenaDungeon;

						_popup.SetCardSide(
							GSingleton<StorageArena>.instance.selectedCoinSide,
							GSingleton<StorageArena>.instance.playerCoinSide,
							GSingleton<StorageArena>.instance.enemyCoinSide);

						_popup.OpenPopup();
					}
					break;
				default:
					return false;
			}
			return true;
		}

		void GoToArenaDungeon()
		{
			StartCoroutine(GoToDungeonCoroutine());
		}

		IEnumerator GoToDungeonCoroutine()
		{
			Color colFrom = new Color(0f, 0f, 0f, 0f);
			Color colTo = new Color(0f, 0f, 0f, 1f);
			// Fades from clear to opaque black over 0.1 s. The 0.2 s wait lets the fade finish
			// before the back key is released and the scene loads.
			Directors.instance.ScreenColorTo(colFrom, colTo, 0.1f, 0.0f);
			Directors._isFadeOut = true;

			yield return new WaitForSeconds(0.2f);

			_backController.isNotBackKey = false;
			// The processor type is set before ChangeScene so that it is in place when the Dungeon
			// scene loads.
			GSingleton<StorageDungeon>.instance.dungeonProcessorType = DungeonProcessorType.ArenaDungeon;
			SceneChanger.ChangeScene(SceneList.Dungeon);
		}
	}

}
