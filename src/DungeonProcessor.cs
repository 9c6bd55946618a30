/*
 * Runs one dungeon battle as a Unity component. Awake and Start set up shared game state, load the
 * dungeon and hand callbacks to the GameHandler subsystems. A loading coroutine then spawns
 * creatures and enters the combat state machine in ChangeCombatState, where each state starts one
 * coroutine or action and most coroutines finish by asking for the next state. FixedUpdate polls
 * pointer picking, dragging and dropping of the current team's creature, and ticks the PvP,
 * opponent, idle-speech and challenge-tower timers. The picking fields and
 * GameHandler.data.combatState are shared by all of these paths, and the Result state stays locked
 * until GoNextArea or GoNextWaveCoroutine write combatState directly.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using creatures;

namespace Creatures
{
	/// <summary>
	/// 던젼하나의 흐름을 조정하는 싱글턴 인스타스 관리 클래스
	/// 1. 시작
	/// 2. 중간
	/// 3. 끝
	/// </summary>
	public class DungeonProcessor : MonoBehaviour
	{
		// picking data
		protected CreatureActivatior		_pickedCreature;
		/// <summary>
		/// Holds whatever _pickedCreature held when a new pick replaced it, so the earlier
		/// creature's portrait animation can be stopped.
		/// </summary>
		protected CreatureActivatior		_pickedCreatureOld;
		protected CreatureActivatior		_chargedSkillCreature;	// reserved charged skill creature for AI
		/// <summary>
		/// Set by AISkillCoroutine to the first Charge-type creature that fires this turn. AILogic
		/// reads it on the next AI move to send that creature toward its charged-skill tile, then
		/// clears it. While it is set, no other Charge-type creature fires.
		/// </summary>
		protected CreatureActivatior		_chargedCreature;		// charged skill user
		/// <summary>
		/// Tile under the pointer when the drag started. ResetPickingData and UpdateTileSelect use
		/// it to clear the current-tile mark.
		/// </summary>
		protected Tile						_pickedTile;
		/// <summary>
		/// Drop target for a player move, or the tile chosen by AILogic and AIMoveCoroutine. Move,
		/// Jump and the mark coroutines read it.
		/// </summary>
		protected Tile						_selectedTile;
		protected Tile						_mousePickedTileOld;
		/// <summary>
		/// Tile under the dragged creature in the current physics step. It is compared against
		/// _mousePickedTileOld so that tile marks and the combat preview are only rebuilt when the
		/// hovered tile changes.
		/// </summary>
		protected Tile						_mousePickedTile;
		/// <summary>
		/// Separate raycast result for the buff-icon hover, so showing buffs never overwrites the
		/// drag tiles.
		/// </summary>
		protected Tile						_pickedTileForBuff;
		protected CreatureActivatior		_buffCreature;
		/// <summary>
		/// Written in Update, which sees every input frame, and read in FixedUpdate. This way a
		/// press or release is not lost when no physics step falls on the frame where it happened.
		/// </summary>
		protected bool 						_isMouseDown;
		/// <summary>
		/// Only AISkillCoroutine writes this. It is true when the big boss's skill range is exactly
		/// its own four tiles and no target was found.
		/// </summary>
		private   bool 						_isOutOfSkillScope = true;
		
		protected DialogPopup 				_dialogPopup;
		
		// dungeon sound data
		private SoundSource 				_dungeonGgmSoundSource;
		//시스템 데이터
		protected bool						_isStartTimer;
		/// <summary>
		/// Time.time when the arena turn timer started. StartChallengeTowerTimer reuses it with
		/// Time.unscaledTime instead.
		/// </summary>
		protected float						_startTime;
		/// <summary>
		/// Whole seconds the app spent out of focus. UpdateBattleTimer adds it to elapsed turn
		/// time, so time away still counts against the turn.
		/// </summary>
		protected float						_unFocusTime;
		/// <summary>
		/// Overwritten in LoadingGame by the table turn limit. After that it is reset to
		/// _limitBattleTime whenever the turn timer stops or expires.
		/// </summary>
		protected int 						_battleTime = 30;
		protected int 						_limitBattleTime;
		/// <summary>
		/// Measures real time while the app is out of focus. Time.time does not advance then, so it
		/// cannot be used for this.
		/// </summary>
		private   System.Diagnostics.Stopwatch _unFocusTimeStopWatch = new System.Diagnostics.Stopwatch();

		/// <summary>
		/// Second timer that watches the remote opponent's turn and reports a timeout to the server
		/// if it runs too long.
		/// </summary>
		protected bool						_isStartOpponentTimer;
		protected float						_startTimeOpponent;
		protected float						_processTimeOpponent;

		protected bool						_isNeedToSendSimpleSnapShot;
		protected bool						_isReceivePvPResultPacket;
		protected bool						_isCompleteSimpleSnapShot;

		// for childclass
		protected CreatureActivatior 		_freindCreature;

		// system data
		private   bool						_isInitPauseToggle;
		/// <summary>
		/// Toggled by PauseInGameProcessor. It decides whether timeScale goes to 0 or back to the
		/// normal speed.
		/// </summary>
		private   bool 						_isPause;
		/// <summary>
		/// Idle-speech timer. While set, UpdateSpeechWaitTimer makes a random living creature of
		/// the current team show its waiting talk box after about ten seconds without a pick.
		/// </summary>
		private   bool						_isSpeechWait;
		private   float						_startSpeechWaitTime;
		private   float						_speechWaitTime;

		// result
		protected bool						_isHaveToRestart;
		/// <summary>
		/// Set by AISkillCoroutine for the big boss only. It is tested with List.Exists against
		/// every tile the boss occupies.
		/// </summary>
		private   List<int> 				_skillTargetIds; //pickedSkillの範囲に入っているターゲット位置

		/// <summary>
		/// Saves game data only once the game has fully started. The option store is saved for
		/// every dungeon type except the tutorial.
		/// </summary>
		private void OnApplicationQuit()
		{
			if (GameHandler.data.isReadyToStartGame)
			{
				GameHandler.data.SaveGameData();
			}

			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon)
				GSingleton<StorageGameOption>.instance.Save();
		}

		/// <summary>
		/// Unity calls this with false when the app loses focus and true when it comes back.
		/// </summary>
		private void OnApplicationFocus(bool focusStatus)
		{
			if(focusStatus)
			{
				// The stopwatch only runs if focus was lost in BattleField or ChallengeArena. In
				// other regions _unFocusTime keeps its previous value.
				if(_unFocusTimeStopWatch.IsRunning)
				{
					_unFocusTimeStopWatch.Stop();
					// The cast drops fractions, so 12.8 seconds away is stored as 12.
					_unFocusTime = (int)_unFocusTimeStopWatch.Elapsed.TotalSeconds;
					_unFocusTimeStopWatch.Reset();
				}

				// Only BattleField outside the Result state forces a restart. The editor is
				// exempt, and absences of ten seconds or less are tolerated; eleven seconds
				// triggers the popup.
				if(GameHandler.data.regionType == RegionType.BattleField && GameHandler.data.combatState != CombatState.Result && !UnityEngine.Application.isEditor && _unFocusTime > 10f)
				{
					_isHaveToRestart = true;
					GameHandler.dungeonUI.OpenPvPFocusOutPopup();
				}
			}
			else
			{
				// Restarting from zero means each absence is measured on its own rather than added
				// to earlier ones.
				if(GameHandler.data.regionType == RegionType.BattleField || GameHandler.data.regionType == RegionType.ChallengeArena)
				{
					_unFocusTimeStopWatch.Reset();
					_unFocusTimeStopWatch.Start();
					_unFocusTime = 0f;
				}

				// Saves on every focus loss once the game is running, because the app may be
				// killed while in the background.
				if (GameHandler.data.isReadyToStartGame) {
					GameHandler.data.SaveGameData();

					if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon)
						GSingleton<StorageGameOption>.instance.Save();
				}

				// force open battle menu!
				GameHandler.dungeonUI.ForciblyOpenMenuPopup();
			}
		}

		/// <summary>
		/// Saves options and flushes the log when the component is destroyed. The tutorial's
		/// options are again left unsaved.
		/// </summary>
		protected void OnDestroy()
		{
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon)
				GSingleton<StorageGameOption>.instance.Save();

			Util.LOG.SaveLogFile();
		}

		/// <summary>
		/// Runs before Start. It clears the log, records the original multi-touch setting before
		/// turning multi-touch off so only one pointer drives picking, initializes the rules first,
		/// and registers this instance in GameHandler.data.dungeonProcessor.
		/// </summary>
		protected void Awake()
		{
			Util.LOG.ClearLogFile();

			GameHandler.data.isOriginMultiTouchEnabled = Input.multiTouchEnabled;
			Input.multiTouchEnabled = false;

			// 1. 전투에 필요한 룰을 초기화
			GameHandler.rule.Initialize();

			GameHandler.data.dungeonProcessor = this;
		}

		/// <summary>
		/// 1. 초기화
		/// 2. 던젼 초기화 하고
		/// 3. 로딩 게임 시작
		/// </summary>
		private void Start()
		{
			// Initialize returns false when dungeon data could not be prepared and it has already
			// left the game. In that case nothing is loaded.
			if (Initialize())
			{
				LoadingGame();
			}
		}

		/// <summary>
		/// Only tracks the primary button. Down and up in the same frame leave the flag false.
		/// </summary>
		protected void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				_isMouseDown = true;
			}

			if (Input.GetMouseButtonUp(0))
			{
				_isMouseDown = false;
			}
		}

		/// <summary>
		/// if you need some fixed update-able logic, you need it
		/// </summary>
		private void FixedUpdate()
		{
			// The order matters. A creature picked this step is moved in the same step, and a
			// release is handled after the move. Timers tick after input.
			UpdateCreatureSelect();
			UpdateMouseMove();
			UpdateTileSelect();
			UpdateShowBuffIcon();

			UpdateSpeechWaitTimer();
			UpdateBattleTimer();
			UpdateOpponentTimer();

			UpdateChallengeTowerTimer();
		}

		private void LateUpdate()
		{
			// Empty in this class. A subclass can override it to run its own timer after all
			// Update calls.
			UpdateBloodArenaTimer();
		}

		private bool Initialize()
		{
			_dialogPopup = MonoSingleton<DialogPopup>.instance;

			// Expects a scene object named "BGM" with a SoundSource component.
			_dungeonGgmSoundSource = GameObject.Find("BGM").GetComponent<SoundSource>();

			// When dungeon data fails to load, the PG market platform logs out through YcAccount
			// and every other platform restarts through the network handler. Start then skips
			// loading.
			if(!GameHandler.data.InitDungeonData())
			{
				if(CreaturesConfig.MarketPlatform == MarketPlatform.PG)
				{
					YcAccount.YcLogout();
				}
				else
				{
					NetSingleton<GameNetHandler_Clone>.instance.ReStartGame();
				}
				return false;
			}

			// A background is only built for a fresh run. A continued run gets its state from the
			// save file instead.
			if(!GameHandler.data.IsHaveSaveData())
			{
				GameHandler.dungeon.CreateDungeonBackground();
			}

			GameHandler.direction.Initialize();
			GameHandler.skillEffect.Initialize();

			string currentBgmName = TableDungeon.GetDungeonBgmName(GameHandler.data._currentDungeonNo);
			// The clip path is DungeonBGM/ followed by the table name and .ogg. The clip is
			// assigned before the sound manager checks and registers the source.
			AudioClip currentDungeonBgm = (AudioClip)ResourceLoader.LoadResource("DungeonBGM/", currentBgmName + ".ogg", typeof(AudioClip));
			_dungeonGgmSoundSource._audioSource.clip = currentDungeonBgm;
			GSingleton<SoundManager>.instance.CheckSoundState(_dungeonGgmSoundSource, false);
			GSingleton<SoundManager>.instance.AddSoundSource(_dungeonGgmSoundSource, SoundCategory.BgmDungeon);

			GSingleton<StorageDungeon>.instance.isOpenPostDungeonDialog = false;			
			return true;
		}

		/// <summary>
		/// 로딩 게임 시작
		/// </summary>
		private void LoadingGame()
		{
			// Opens the dungeon UI and registers this object's methods as callbacks in the combat,
			// UI and direction handlers before any creature exists. Later code relies on those
			// callbacks being in place.
			GameHandler.dungeonUI.OpenView();

			// Only these four dungeon types get area info on the top layout and the
			// ContinueDungeon handler.
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.StoryDungeon ||
				GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon ||
				GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ChallengeArenaDungeon ||
				GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ChallengeTowerDungeon)
			{
				GameHandler.dungeonUI.ResetTopLayoutInfomation(GameHandler.data.areaCount);
				GameHandler.dungeonUI.SetContinueDungeonFunc(ContinueDungeon);
			}

			// Handing over ChangeCombatState lets the combat handler move the state machine
			// forward after combat or charged skills.
			GameHandler.combat._changeCombatStateFunc = this.ChangeCombatState;
			GameHandler.dungeonUI._directRunPlayerAI = new EventDelegate.Callback(DirectRunPlayerAI);
			GameHandler.direction._onCompleteMoveAreaFunc = this.OnCompleteMoveArea;
			GameHandler.direction._onCompleteBigBossApeear = OnCompleteBigBossApeear;
			GameHandler.direction._aiProcessDelegate = this.AIProcessDelegate;

			GameHandler.dungeonUI.OpenAutoLoopSystemPopup();
			// The tutorial and replays keep their own speed. Every other dungeon applies the
			// stored auto speed.
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.TutorialDungeon &&
				GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.ReplayDungeon)
			{
				GameHandler.dungeonUI.ApplyAutoSpeed();
			}
			GameHandler.dungeonUI.ShowAutoButton(GameHandler.direction.uiValue._setTopUITweenTime);

			// PvP _battleTime setting
			_battleTime = _limitBattleTime = TableInitData.GetTurnLimitTime(1);

			// A PvP reconnect resumes through the subclass coroutine. Any other start may first
			// show the pre-dungeon dialogue, which takes RunLoadingGame as its continuation; when
			// no dialogue opens, RunLoadingGame is called directly.
			if (GameHandler.data.isPvPReconnectGame)
			{
				StartCoroutine(LoadingGameCoroutineByContinue());
			}
			else
			{
				if (!PreDungeonDialogue(RunLoadingGame))
				{
					RunLoadingGame();
				}
			}
		}

		private void RunLoadingGame()
		{
			StartCoroutine(LoadingGameCoroutine());
		}

		/// <summary>
		/// 던전갱신 시작
		/// 1. 아이템획득 연출
		/// </summary>
		protected virtual IEnumerator LoadingGameCoroutine()
		{
			// 저장된 게임데이터가 있을 경우
			if (GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				GameHandler.data.isContinuGameBySaveFile = true;
				GameHandler.creature.CreateSaveCreaturesInGame();
				GameHandler.dungeon.CreateTileObjectFromSaveFile();

				GameHandler.dungeonUI.RunAcquireDirection (ResDirectionType.All);
				yield return new WaitForSeconds (1.0f);

			}
			else
			{
				GameHandler.creature.CreatePlayerCreatureInGame ();
				yield return new WaitForSeconds (GameHandler.direction.creatureValue._appearTime);
				// Talk boxes are read from index 0 of both teams, so each team needs at least one
				// creature by now.
				GameHandler.creature.CreateEnemyCreaturesInStoryDungeon ();

				// 1. pc sync
				GameHandler.data.blueTeamCreatures [0].AppearTalkBox ();
				yield return new WaitForSeconds (0.15f);

				// 2. npc sync
				GameHandler.data.redTeamCreatures [0].AppearTalkBox ();

				// In Hard and Hell regions every enemy starts with its skill energy charged right
				// away.
				if(GameHandler.data.regionType == RegionType.Hard || GameHandler.data.regionType == RegionType.Hell)
				{
					for(int i = 0; i < GameHandler.data.redTeamCreatures.Count; i++)
						GameHandler.data.redTeamCreatures[i].GetCreatureskill().DirectChargeSkillEnergy(true);
				}

				// Dungeon objects are placed in normal areas only. Boss areas skip them.
				if(GameHandler.data.GetAreaType() != AreaType.BigBoss && GameHandler.data.GetAreaType() != AreaType.RaidBoss)
				{
					GameHandler.dungeon.CreateDungeonObject();
				}

				_freindCreature = GameHandler.creature.CreateFreindCreature();
				yield return new WaitForSeconds (GameHandler.direction.creatureValue._appearTime);

				// Polls each frame until OnCompleteBigBossApeear sets isCompleteBossApeear.
				// Without that callback this loop would never end.
				if(GameHandler.data.GetAreaType() == AreaType.BigBoss || GameHandler.data.GetAreaType() == AreaType.RaidBoss)
				{
					while(!GameHandler.direction.isCompleteBossApeear)
					{
						yield return null;
					}
				}
			}
			 
			// Passing TeamEnum.None to UseLeaderSkillForTeam; the meaning of that value is not
			// visible here.
			CreatureSkill.UseLeaderSkillForTeam (TeamEnum.None);
			CreatureSkill.UseGuildAbilitySkillMyTeam ();
			
			GameHandler.data.ApplyBuyingBuffSkillForPlayerCreature();
			
			if(!GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				// check reversal element
				float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(-1);
				yield return new WaitForSeconds (waitTime * 0.7f);

				// first move restriction tutorial
				if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.StoryDungeon)
				{
					// The FirstMoveRestriction tutorial dialogue shows once, and only in a story
					// dungeon where some player creature has isOppositeElemental set.
					bool isOppositeElemental = false;
					for(int i=0; i<GameHandler.data.blueTeamCreatures.Count; i++)
					{
						if(GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().isOppositeElemental)
						{
							isOppositeElemental = true;
							break;
						}
					}

					if(isOppositeElemental && !GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstMoveRestriction))
					{
						yield return new WaitForSeconds (0.25f);

						MonoSingleton<DialogPopup>.instance.LoadDialog("FirstMoveRestriction_001");
						MonoSingleton<DialogPopup>.instance.OpenDialogBox(false);

						// Waits until the player closes the dialog before marking the tutorial as
						// completed.
						while(MonoSingleton<DialogPopup>.instance.isOpen)
						{
							yield return null;
						}

						GSingleton<StorageScenario>.instance.CompleteTutorial(TutorialNo.FirstMoveRestriction);
					}
				}
			}

			// A saved run can be restored with one side already wiped out. That case goes straight
			// to Result instead of starting a turn.
			if(GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				// Player defeat is checked first, so if both sides are dead the outcome is Defeat.
				if(GameHandler.creature.CheckDeadPlayerCreatures() == true) // You Death
				{
					GameHandler.data.resultState = ResultState.Defeat;
					ChangeCombatState(CombatState.Result);
					yield break;
				}
				else if(GameHandler.creature.CheckDeadEnemyCreatures() == true) // enemy All Death!
				{
					// Every "all enemies dead" branch in this class follows the same rule.
					// ChallengeArena goes to the next wave. Other regions end with Victory in the
					// last area and GoNextArea before it. BattleField leaves resultState unchanged
					// before entering Result.
					if(GameHandler.data.regionType == RegionType.ChallengeArena)
					{
						GameHandler.data.resultState = ResultState.GoNextWave;
					}
					else if(GameHandler.data.regionType != RegionType.BattleField)
					{
						if(GameHandler.data.isLastArea)
						{
							GameHandler.data.resultState = ResultState.Victory;				//Kill All Enemies
						}
						else
						{
							GameHandler.data.resultState = ResultState.GoNextArea;
						}
					}
					ChangeCombatState(CombatState.Result);

					yield break;
				}
			}

			//던젼을 시작한다.
			ChangeCombatState(CombatState.StartGame);
		}

		/// <summary>
		/// 1. 최초 턴을 시작한다.
		/// </summary>
		private void StartGame()
		{
			// Shows the top UI and then starts either the reconnect coroutine or the normal
			// opening. The tile grid fades in while those coroutines run.
			GameHandler.dungeonUI.StartGameShowUICoroutine(GameHandler.direction.uiValue._setTopUITweenTime);

			if (GameHandler.data.isPvPReconnectGame)
			{
				StartCoroutine(StartGameReconnectCoroutine());
			}
			else
			{
				StartCoroutine(StartGameCoroutine());
			}

			GameHandler.dungeon.FadeInTileGrid();
		}

		//ChildClass For PVP Reconnect
		protected virtual IEnumerator LoadingGameCoroutineByContinue()
		{
			// Empty here. A PvP subclass overrides it to rebuild a reconnected game.
			yield return null;
		}

		//ChildClass For PVP Reconnect
		protected virtual IEnumerator StartGameCoroutine()
		{
			// In a Blitz area the enemy team acts first.
			if(GameHandler.data.GetAreaType() == AreaType.Blitz)
			{
				GameHandler.data.currentTeam = GameHandler.data.enemyTeam;
			}

			// The save cache is only reset for a fresh run, so a continued run keeps its cached
			// data.
			if(!GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				GameHandler.data.InitializeSaveCashingData();
			}

			//최초 한번부활 최초 시작에만 발동한다.
			if(GameHandler.data.isContinueGameByAllDie)
			{
				GameHandler.direction.RevivePlayerCreature();
				GameHandler.data.isReadyToStartGame = true;
				yield break;
			}

			GameHandler.direction.ShowAnimationText(AnimTextType.StartGame);

			yield return new WaitForSeconds(GameHandler.direction.textValue._startGameTextTime);

			// PrintFieldSkillWarning returns whether a warning was shown. Only then is the
			// field-skill range shown for a fixed time and hidden again.
			if(GameHandler.direction.PrintFieldSkillWarning())
			{
				yield return new WaitForSeconds(GameHandler.direction.textValue._fieldSkillWarningTextTime);
				GameHandler.dungeon.ShowFieldSkillRange();
				yield return new WaitForSeconds(GameHandler.direction.skillValue._showFieldSkillRangeTime);
				GameHandler.skillEffect.HideAllSkillRangeMark(true);
			}

			if(GameHandler.data.GetAreaType() == AreaType.Blitz)
			{
				GameHandler.direction.ShowAnimationText(AnimTextType.Blitz);
				yield return new WaitForSeconds(1.5f);
			}

			if(GameHandler.data.playerTeam == GameHandler.data.currentTeam)
			{
				GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);
			}
			else
			{
				GameHandler.direction.ShowAnimationText(AnimTextType.EnemyTurn);
			}

			yield return new WaitForSeconds(GameHandler.direction.textValue._setTeamTurnTextTime);

			CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

			// The player's team starts in SelectTile and waits for input. Otherwise the enemy
			// starts with its AI skill phase.
			if(GameHandler.data.playerTeam == GameHandler.data.currentTeam)
			{
				ChangeCombatState(CombatState.SelectTile);
			}
			else
			{
				ChangeCombatState(CombatState.AISkill);
			}

			// The tower timer starts here, and the same method is handed to the direction handler
			// as _reStartTimer so it can be restarted later.
			StartChallengeTowerTimer();
			GameHandler.direction._reStartTimer = StartChallengeTowerTimer;

			GameHandler.data.isReadyToStartGame = true;
		}

		protected virtual IEnumerator StartGameReconnectCoroutine()
		{
			yield return null;
		}

		/// <summary>
		/// Starts a drag when the pointer goes down on a creature of the current team. Every guard
		/// returns early: repeat battle, open macro popup or chat, button up, a creature already
		/// picked, a state other than SelectTile, a skill being cast, an AI-controlled red team
		/// outside the arena, a tutorial skill step, or an open menu.
		/// </summary>
		private void UpdateCreatureSelect()
		{
			if(GSingleton<StorageUser>.instance.IsRepetitionBattle)
			{
				return;
			}

			/// 1.if open pvp macro popup than return;
			if(GameHandler.dungeonUI.IsOpenPvPMacroPopup())
			{
				return;
			}

			if(GameHandler.dungeonUI.isOpenDungeonChatView)
			{
				return;
			}

			/// 1. if when mouse up than return and initialize
			if(!_isMouseDown)
			{
				return;
			}

			/// 2. if picked creature is already exist than return;
			if(_pickedCreature != null)
			{
				return;
			}

			/// 2.현재 _combatState가 객체선택가능인지 아닌지 구분하여 진행하도록 한다.
			if(GameHandler.data.combatState != CombatState.SelectTile)
			{
				return;
			}

			/// 3.current skill is run than return
			if(GameHandler.data.isCastingSkill)
			{
				return;
			}

			/// when it is red team, & story dungeon, than return;
			if(GameHandler.data.currentTeam == TeamEnum.RedTeam && GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.ArenaDungeon && GameHandler.data.isEnemyAIMode)
			{
				return;
			}

			/// 4.check tutorial state, if exist selected creature than only call it;
			if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
			{
				if(GameHandler.tutorial.tutorialState == TutorialState.PreprareUseSkill ||
					GameHandler.tutorial.tutorialState == TutorialState.AfterUseSkill)
				{
					return;
				}
			}

			/// 5.if exist open menu popup than return;
			if(GameHandler.dungeonUI.inGameMenuPopup != null && GameHandler.dungeonUI.inGameMenuPopup.isOpen)
			{
				return;
			}

			// The pick is only accepted if the tile holds a creature or a boss, its creature
			// exists and can move, and that creature belongs to the team whose turn it is.
			if(Util.Raycast.RayCastTagObject("Tile", 1000f, ref _pickedTile))
			{
				if(_pickedTile._attribute == TileAttr.Creature || _pickedTile._attribute == TileAttr.BigBoss)
				{
					if(_pickedTile._linkedCreature == null)
					{
						return;
					}

					// fail적인 요인을 미리 체크하여 drag action을 막는다.
					if(!_pickedTile._linkedCreature.IsMoveableSituation())
					{
						return;
					}

					// if tile creature's team is not same with dungeon's current team, than return;
					if(GameHandler.data.currentTeam != _pickedTile._linkedCreature.GetCreatureGameData().teamSide)
					{
						return;
					}

					GameHandler.dungeonUI.ClosePvPMacroPopup();

					_pickedCreatureOld = _pickedCreature;
					_pickedCreature = _pickedTile._linkedCreature;

					StopSpeechWaitTimer();

					if(_pickedCreatureOld != null)
					{
						_pickedCreatureOld.GetCreatureskill().StopPortraitAnimation();
					}

					//if tile creature is not match with tutorial target creature pass
					if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
					{
						if(GameHandler.tutorial.tutorialTargetCreature != null)
						{
							if(_pickedCreature != GameHandler.tutorial.tutorialTargetCreature)
							{
								_pickedCreature = null;
								return;
							}
						}
					}

					_pickedCreature.GetCreatureskill().RunPortraitAnimation();

					TileHandler.ShowMovableMark(_pickedCreature, true);
					GameHandler.direction.ShowCurrentTileMark(_pickedTile);

					// Raises the picked creature's attack arrow to a dedicated sorting layer while
					// it is dragged. UpdateSortingLayer puts it back on drop or cancel.
					_pickedCreature.GetAttackArrow().GetChildSortingLayer().UpdateSortingLayer("CreatureSelected");
					// MoveMouse is the state that UpdateMouseMove and UpdateTileSelect wait for.
					ChangeCombatState(CombatState.MoveMouse);
				}
			}
		}

		/// Mouse가Drag 중일때 location를 갱신하는 함수
		private void UpdateMouseMove()
		{
			if(GSingleton<StorageUser>.instance.IsRepetitionBattle)
			{
				return;
			}

			/// 1. if mouse up, or not exist picked creature, than return;
			if(!_isMouseDown || _pickedCreature == null)
			{
				return;
			}

			/// 2. current combat state is not mouse move than return;
			if(GameHandler.data.combatState != CombatState.MoveMouse)
			{
				return;
			}

			// 3.check picked creatured
			Vector3 touchedPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			touchedPosition.y += GameHandler.direction.creatureValue._selectHeight;
			_pickedCreature.transform.position = touchedPosition;

			/// 2. if exist picked tile, then cotinue, else move out of bondary, than reset and return;
			if(Util.Raycast.RayCastTagObject("Tile", 1000f, ref _mousePickedTile))
			{
				if(_mousePickedTileOld == _mousePickedTile)
				{
					return;
				}

				bool isMoveable = false;

				// An opposite-elemental creature must pass a second test. The tile must also be in
				// its own moveableTileIds list, which holds the restricted moves.
				if(TileHandler.IsMoveableTile(_pickedCreature, _mousePickedTile))
				{
					if(_pickedCreature.GetCreatureGameData().isOppositeElemental)
					{
						if(TileHandler.IsMoveableTile(_mousePickedTile._tileId, _pickedCreature.moveableTileIds))
						{
							// show old tile blue
							if(_mousePickedTileOld != null)
							{
								// tileIndexArray[0] is the creature's starting tile. That tile
								// never gets its moveable mark back, so it stays visually
								// distinct.
								if(_pickedCreature.GetCreatureGameData().tileIndexArray[0] != _mousePickedTileOld._tileId)
								{
									_mousePickedTileOld.EnableMoveableMark(true);
								}

								GameHandler.direction.ShowSelectedTileMark(_mousePickedTile);
								ShowExpectCombat(_pickedCreature, _mousePickedTile);

								isMoveable = true;
							}
						}
					}
					else
					{
						if(_mousePickedTileOld != null)
						{
							// show old tile blue
							if(_pickedCreature.GetCreatureGameData().tileIndexArray[0] != _mousePickedTileOld._tileId)
							{
								_mousePickedTileOld.EnableMoveableMark(true);
							}

							GameHandler.direction.ShowSelectedTileMark(_mousePickedTile);
							ShowExpectCombat(_pickedCreature, _mousePickedTile);

							isMoveable = true;
						}
					}
				}
				else
				{
					// Hovering a tile the creature cannot enter clears the selection mark, the
					// target marks, the damage preview and the attack arrows.
					GameHandler.direction.ShowSelectedTileMark(_mousePickedTile, false);
					GameHandler.direction.HideAllTargetMark();
					GameHandler.damage.HideExpectCombatDataFont();
					CreatureAttackArrow.StopArrowAnimationCurrentTeam();

					GameHandler.damage.HideExpectCombatDataFont();
				}

				// Stored before the charged-skill and mark updates, so the next step can tell
				// whether the hovered tile changed.
				_mousePickedTileOld = _mousePickedTile;

				// A charged creature's skill range is redrawn from the hovered tile. It is only
				// redrawn when that tile was accepted as a move.
				if(_pickedCreature.GetCreatureskill().isCharged)
				{
					_pickedCreature.GetCreatureskill().HideChargingSkillRange();

					if(isMoveable)
					{
						GameHandler.skillEffect.ShowAttackerSkillRangeDirectionCharged(_pickedCreature, _mousePickedTile._tileId);
					}
				}

				// Refreshes every moveable mark and then turns off the mark under the pointer, so
				// the hovered tile stands out.
				TileHandler.ShowMovableMark(_pickedCreature, true);
				_mousePickedTile.EnableMoveableMark(false);
			}
			else
			{
				// The pointer has left the grid. Nothing needs clearing unless a tile was hovered
				// in an earlier step.
				if(_mousePickedTileOld == null)
				{
					return;
				}
				else
				{
					_mousePickedTileOld = null;

					if(_pickedCreature.GetCreatureskill().isCharged)
					{
						_pickedCreature.GetCreatureskill().HideChargingSkillRange();
					}
				}

				GameHandler.direction.ShowSelectedTileMark(_mousePickedTile, false);
				if(_pickedCreature.GetCreatureGameData().tileIndexArray[0] != _mousePickedTile._tileId)
				{
					_mousePickedTile.EnableMoveableMark(true);
				}
				GameHandler.direction.HideAllTargetMark();
				GameHandler.damage.HideExpectCombatDataFont();
				CreatureAttackArrow.StopArrowAnimationCurrentTeam();

				GameHandler.damage.HideExpectCombatDataFont();
			}
		}

		/// <summary>
		/// 1. 유저가 Mouse를 Drag하여 어떤타일을 선택하면 해당 타일로 이동을 처리하도록 한다.
		/// </summary>
		private void UpdateTileSelect()
		{
			if(GSingleton<StorageUser>.instance.IsRepetitionBattle)
			{
				return;
			}

			/// 1. if mouse down or none exist picked creature, than return;
			if(_isMouseDown || _pickedCreature == null)
			{
				return;
			}

			/// 2. if current states is not after preperative operation, than return;
			if(GameHandler.data.combatState != CombatState.MoveMouse)
			{
				return;
			}

			/// 3. if target tile is exist, until ray traceing by tag as tile id.
			if(Util.Raycast.RayCastTagObject("Tile", 1000f, ref _selectedTile) && TileHandler.IsMoveableTile(_pickedCreature, _selectedTile))
			{
				// An opposite-elemental creature dropped outside its restricted tile list is
				// cancelled right away.
				if(_pickedCreature.GetCreatureGameData().isOppositeElemental && !TileHandler.IsMoveableTile(_selectedTile._tileId, _pickedCreature.moveableTileIds))
				{
					CancelTileSelect();
					return;
				}

				bool no_pass_condition = true;

				//if tutorial state selected tile is not tutorial target tile, than pass;
				if(GameHandler.tutorial.tutorialTargetTile != -1)
				{
					if(_selectedTile._tileId != GameHandler.tutorial.tutorialTargetTile)
					{
						no_pass_condition = false;
					}
				}

				if(no_pass_condition)
				{
					// Once the tutorial move is done, its hints and targets are cleared, so later
					// drops are no longer restricted.
					if(GameHandler.tutorial.tutorialTargetTile != -1)
					{
						GameHandler.tutorial.CloseTutorialHelpText();
						GameHandler.tutorial.HideTutorialArrow();
						GameHandler.tutorial.HideTutorialFinger();
						GameHandler.tutorial.tutorialTargetCreature = null;
						GameHandler.tutorial.tutorialTargetTile = -1;
					}

					/// relase all moveable tile mark;
					TileHandler.ShowMovableMark (null, false);

					/// hide all target mark;
					GameHandler.direction.HideAllTargetMark ();
					GameHandler.damage.HideExpectCombatDataFont ();

					/// release current position
					GameHandler.direction.ShowCurrentTileMark(_pickedTile, false);
					GameHandler.direction.ShowSelectedTileMark(_mousePickedTile, false);

					/// change soartitng layer to after update
					_pickedCreature.UpdateSortingLayer();
					_pickedCreature.GetCreatureskill().StopPortraitAnimation();

					CreatureAttackArrow.StopArrowAnimationCurrentTeam();

					/// move Selected creature to selected Tile, and chage to move state;
					if(GameHandler.data.regionType == RegionType.BattleField)
					{						
						ChangeCombatState(CombatState.MovePvP);
					}
					else
					{
						ChangeCombatState(CombatState.Move);
					}
					return;
				}
			}

			//if there is not effecting logic to outside, than return initialized value.
			CancelTileSelect();
		}

		/// <summary>
		// 4.특정상황에 어떤 타일도 선택되지 못하는 상황일때 원래타일로 되돌려보내는 방식
		/// </summary>
		private void CancelTileSelect()
		{
			if(_pickedCreature.GetCreatureskill().isCharged)
			{
				_pickedCreature.GetCreatureskill().HideChargingSkillRange();
			}

			// In the tutorial the current and target tile marks, and the moveable marks if the
			// tutorial wants them, are shown again so the player sees where to move.
			if(GameHandler.tutorial.tutorialTargetTile != -1)
			{
				GameHandler.direction.ShowCurrentTileMark(GameHandler.tutorial.tutorialTargetCreature.GetCreatureGameData().tileIndexArray[0]);
				GameHandler.direction.ShowSelectedTileMark(GameHandler.tutorial.tutorialTargetTile);

				if(GameHandler.tutorial.isShowMoveableMark)
				{
					TileHandler.ShowMovableMark (GameHandler.tutorial.tutorialTargetCreature, true);
				}
			}

			if (_pickedCreature != null)
			{
				_pickedCreature.GetCreatureskill().ShowBuffIcon(false);
			}

			/// release all moveable tile mark;
			TileHandler.ShowMovableMark (null, false);

			/// hide all target mark;
			GameHandler.direction.HideAllTargetMark ();
			GameHandler.damage.HideExpectCombatDataFont ();

			/// posion, alert sorting layer reset;
			_pickedCreature.ResetPosForCancelTileSelect();
			_pickedCreature.UpdateSortingLayer ();
			_pickedCreature.GetCreatureskill().StopPortraitAnimation();

			// Restarts the current team's turn-arrow animation that the drag had stopped.
			CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

			ChangeCombatState(CombatState.SelectTile);
			ResetPickingData();
		}

		/// <summary>
		/// While the button is held, shows the buff icon of whatever creature is under the pointer.
		/// Releasing it, or hovering an empty tile, hides the icon. Nothing happens while the
		/// dialog or the menu popup is open.
		/// </summary>
		private void UpdateShowBuffIcon()
		{
			if(_dialogPopup.isOpen)
			{
				return;
			}

			if(GameHandler.dungeonUI.inGameMenuPopup != null && GameHandler.dungeonUI.inGameMenuPopup.isOpen)
			{
				return;
			}

			if(!_isMouseDown)
			{
				HideBuffIconSelectedCreature();
				return;
			}

			if(Util.Raycast.RayCastTagObject("Tile", 1000f, ref _pickedTileForBuff))
			{
				if(_pickedTileForBuff._linkedCreature != null)
				{
					if(_buffCreature != _pickedTileForBuff._linkedCreature)			//마지막에 터치된 크리쳐와 다른계 검사한다.
					{
						HideBuffIconSelectedCreature();
					}
					
					_buffCreature = _pickedTileForBuff._linkedCreature;
					_buffCreature.GetCreatureskill().ShowBuffIcon(true);			//버프아이콘을 활성화시킬 크리쳐에게 알림;				
				}
				else
				{
					HideBuffIconSelectedCreature();
				}
			}
		}

		/// <summary>
		/// Hides and forgets the creature whose buff icon is showing. It can be called safely when
		/// none is shown.
		/// </summary>
		private void HideBuffIconSelectedCreature()
		{
			//버프아이콘을 사라지게함
			if(_buffCreature != null)
			{
				_buffCreature.GetCreatureskill().ShowBuffIcon(false);
				_buffCreature = null;
			}
		}

		/// <summary>
		/// Runs the AI skill phase for whichever team is acting. It first ends the battle if a side
		/// is already wiped out. A lone big boss uses its pattern skill. Other enemy teams, or the
		/// player team in auto mode, fire each usable skill in turn. It then waits for death and
		/// revive animations, checks the outcome again, and moves on to AIMove.
		/// </summary>
		private IEnumerator AISkillCoroutine()
		{
			if(GameHandler.creature.CheckDeadPlayerCreatures() == true)	//You Death
			{
				GameHandler.data.resultState = ResultState.Defeat;
				ChangeCombatState(CombatState.Result);
				yield break;
			}
			else if(GameHandler.creature.CheckDeadEnemyCreatures() == true)	//enemy All Death!
			{
				if(GameHandler.data.regionType == RegionType.ChallengeArena)
				{
					GameHandler.data.resultState = ResultState.GoNextWave;
				}
				else if(GameHandler.data.regionType != RegionType.BattleField)
				{
					if(GameHandler.data.isLastArea)
					{
						GameHandler.data.resultState = ResultState.Victory;				//Kill All Enemies
					}
					else
					{
						GameHandler.data.resultState = ResultState.GoNextArea;
					}
				}

				ChangeCombatState(CombatState.Result);
				yield break;
			}

			float directionTime = 0.0f;
			bool isSkillUsed = false;
			bool isRunAISkill = false;

			//스킬을 써서 끝낸다.
			if(GameHandler.data.currentTeam == GameHandler.data.enemyTeam)
			{
				//BigBoss의 패턴을 적용시킨다.
				if(GameHandler.data.redTeamCreatures.Count == 1 && GameHandler.data.redTeamCreatures[0].IsBigBoss())
				{
					CreatureActivatior bigBoss = GameHandler.data.redTeamCreatures[0];

					//보스가Dead상태일수 있다.Dead상태라면빠져나간다.
					if(bigBoss.GetCreatureHp() == 0)
						yield break;

					// The skill index comes from the current boss pattern step.
					int bigBossSkillIndex = GameHandler.data.bossPattern.currentBigBossPatternData._skillIndex;
					
					//-1일때 스킬을 실행시키지 않는다.버그방지코드
					if(bigBossSkillIndex == -1)
					{
						ChangeCombatState(CombatState.AIMove);
						yield break;
					}

					_skillTargetIds = GameHandler.skillFunc.FindSkillRangeTileIndexes(bigBoss, bigBoss.GetCreatureGameData().tileIndexArray[0], bigBoss.GetCreatureskill().skillId, -1);

					List<CreatureActivatior> targets = GameHandler.skillFunc.FindSkillTargets(bigBoss, _skillTargetIds, bigBoss.GetCreatureskill().skillId, -1);

					// When the range is exactly four tiles, holds no target, and every tile the
					// boss occupies lies inside it, the range is just the boss itself. The skill
					// is skipped and the boss moves instead. For a boss on tiles 8, 9, 14 and 15
					// and a range of those same four tiles, this branch goes to AIMove.
					if(targets.Count == 0 && _skillTargetIds.Count == 4)
					{
						_isOutOfSkillScope = true;

						for(int i = 0; i < bigBoss.GetCreatureGameData().tileIndexArray.Length; ++i)
						{
							if(!_skillTargetIds.Exists(x => x == bigBoss.GetCreatureGameData().tileIndexArray[i]))
							{
								_isOutOfSkillScope = false;
								break;
							}
						}

						if(_isOutOfSkillScope)
						{
							ChangeCombatState(CombatState.AIMove);
							yield break;
						}
					}

					// Each Use call returns how long its effect runs, and the coroutine waits that
					// long. The pattern skill is used first, then its chain skill.
					directionTime = bigBoss.GetCreatureskill().UseSkillBySkillId(bigBossSkillIndex, SkillUserType.AI);					
					if(directionTime > 0)
						yield return new WaitForSeconds(directionTime);

					directionTime = bigBoss.GetCreatureskill().UseChainSkill(SkillUserType.AI);
					if(directionTime > 0)
						yield return new WaitForSeconds(directionTime);

					isSkillUsed = true;
				}
				else if(GameHandler.data.regionType == RegionType.ChallengeArena || GameHandler.data.regionType == RegionType.Hard || GameHandler.data.regionType == RegionType.Hell || GameHandler.data.regionType == RegionType.BattleField)
				{
					if(GameHandler.data.isEnemyAIMode)
						isRunAISkill = true;
				}
				else
				{
					isRunAISkill = GameHandler.rule._isEnableSkillAIForSingle;
				}
			}
			else
			{
				if(GameHandler.data.isPlayerAIMode)
				{
					isRunAISkill = true;
				}
			}

			bool isChargeSkillUsed = false;
			// A charged skill still waiting from an earlier turn blocks every other Charge-type
			// creature from firing this turn.
			if(_chargedCreature != null)
			{
				isChargeSkillUsed = true;
			}

			if(isRunAISkill)
			{
				//스킬을 쓰기전에 hp 체크한다.
				List<CreatureActivatior> usableSkillCreatureList = GameHandler.data.GetUseableSkillCreatureList(GameHandler.data.currentTeam);
				for(int i=0; i<usableSkillCreatureList.Count; i++)
				{
					if(GameHandler.aiHandler.IsUseableSkillForAI(usableSkillCreatureList[i]) == false)
					{
						continue;
					}

					if(usableSkillCreatureList[i].GetCreatureskill().skillActiveType == ActiveType.Charge)
					{
						if(isChargeSkillUsed)
						{
							continue;
						}
						else
						{
							isChargeSkillUsed = true;
							_chargedCreature = usableSkillCreatureList[i];
						}
					}

					usableSkillCreatureList[i].GetCreatureskill().ShowSkillRange(true);
					yield return new WaitForSeconds(0.25f);

					directionTime = usableSkillCreatureList[i].GetCreatureskill().UseSkill(SkillUserType.AI, false);
					yield return new WaitForSeconds(directionTime);

					directionTime = usableSkillCreatureList[i].GetCreatureskill().UseSkill(SkillUserType.AI, true);	//chaindirect
					yield return new WaitForSeconds(directionTime);

					// The pause between two skills is only added when the next creature is not
					// Charge-type and will really fire.
					if(i+1 < usableSkillCreatureList.Count)
					{
						if(usableSkillCreatureList[i+1].GetCreatureskill().skillActiveType != ActiveType.Charge)
						{
							if(GameHandler.aiHandler.IsUseableSkillForAI(usableSkillCreatureList[i+1]))
							{
								yield return new WaitForSeconds(GameHandler.direction.skillValue._skillSerialDelay);
							}
						}
					}

					isSkillUsed = true;
				}
			}

			if(isSkillUsed)
			{
				//AI가 스킬을쓴후 다음행동까지 약간의 딜레이를준다.
				yield return new WaitForSeconds(1f);

				//죽을것 있는지체크
				if(GameHandler.creature.CheckCreatureHp() > 0)
				{
					int dyingCount = 0;
					int reviveCount = 0;
					
					//죽을 애니메이션이 끝나면 써치가 종료되도록 한다.
					float waitTime = 0;
					while(true)
					{
						dyingCount = 0;
						reviveCount = 0;
						
						for(int i=0; i<GameHandler.data.dyingCreatures.Count; i++)
						{
							if(GameHandler.data.dyingCreatures[i].dieState == DieState.EndDie) { dyingCount++; }
						}
						for(int i=0; i<GameHandler.data.reviveCreatures.Count; i++)
						{
							if(GameHandler.data.reviveCreatures[i].dieState == DieState.EndRevive) { reviveCount++; }
						}
						
						if(dyingCount == GameHandler.data.dyingCreatures.Count && reviveCount == GameHandler.data.reviveCreatures.Count)
						{
							break;
						}
						
						yield return null;
						waitTime += Time.smoothDeltaTime;
						if(waitTime >= 10f)
						{
							//죽는 애니메이션에서 펑하고 사라지지 않았을경우 그냥 넘어간다.
							break;
						}
					}
				}

				if(GameHandler.creature.CheckDeadPlayerCreatures() == true)	//You Death
				{
					GameHandler.data.resultState = ResultState.Defeat;
					ChangeCombatState(CombatState.Result);
					yield break;
				}
				else if(GameHandler.creature.CheckDeadEnemyCreatures() == true)	//enemy All Death!
				{
					if(GameHandler.data.regionType == RegionType.ChallengeArena)
					{
						GameHandler.data.resultState = ResultState.GoNextWave;
					}
					else if(GameHandler.data.regionType != RegionType.BattleField)
					{
						if(GameHandler.data.isLastArea)
						{
							GameHandler.data.resultState = ResultState.Victory;				//Kill All Enemies
						}
						else
						{
							GameHandler.data.resultState = ResultState.GoNextArea;
						}
					}

					ChangeCombatState(CombatState.Result);
					yield break;
				}
			}

			ChangeCombatState(CombatState.AIMove);
		}

		/// <summary>
		/// Enemy Team AI
		/// </summary>
		private void AILogic()
		{
			if(GameHandler.creature.CheckDeadPlayerCreatures() == true)	//You Death
			{
				GameHandler.data.resultState = ResultState.Defeat;
				ChangeCombatState(CombatState.Result);
				return;
			}
			else if(GameHandler.creature.CheckDeadEnemyCreatures() == true)	//enemy All Death!
			{
				if(GameHandler.data.regionType == RegionType.ChallengeArena)
				{
					GameHandler.data.resultState = ResultState.GoNextWave;
				}
				else if(GameHandler.data.regionType != RegionType.BattleField)
				{
					if(GameHandler.data.isLastArea)
					{
						GameHandler.data.resultState = ResultState.Victory;				//Kill All Enemies
					}
					else
					{
						GameHandler.data.resultState = ResultState.GoNextArea;
					}
				}

				ChangeCombatState(CombatState.Result);
				return;
			}

			//타일을 하이라이트해서 보이는 처리실시
			GameHandler.direction.HideAllTargetMark ();

			//if exist charged skill and skill user, target tile id was decide already, than after operation only process it
			AIResult aiResult = new AIResult (null, -1);

			if(_chargedCreature != null)
			{
				// The charged creature and its target tile id are cleared on both branches, so a
				// charged skill steers at most one move.
				GameHandler.aiHandler.FindTileIdForChargedSkill(_chargedCreature);

				if(GameHandler.aiHandler.chargedCreatureTargetTileId != -1)
				{
					_pickedCreature = _chargedCreature;
					_selectedTile = GameHandler.data.GetTileInfo(GameHandler.aiHandler.chargedCreatureTargetTileId);

					_chargedCreature = null;
					GameHandler.aiHandler.chargedCreatureTargetTileId = -1;
					return;
				}
				else
				{
					aiResult = GameHandler.aiHandler.ProcessAI ();
					_pickedCreature = aiResult._creature;
					_selectedTile = GameHandler.data.GetTileInfo (aiResult._tileId);

					_chargedCreature = null;
					GameHandler.aiHandler.chargedCreatureTargetTileId = -1;
					return;
				}

			}
			else
			{
				aiResult = GameHandler.aiHandler.ProcessAI ();
				_pickedCreature = aiResult._creature;
				_selectedTile = GameHandler.data.GetTileInfo (aiResult._tileId);
				return;
			}
		}

		/// <summary>
		/// 1. 랜덤하게 움직인다.
		/// </summary>
		private IEnumerator AIMoveCoroutine()
		{
			//RaidBoss의 경우 강제로 npc에게 움직이도록 처리한다.
			if(GameHandler.data.GetAreaType() == AreaType.RaidBoss && GameHandler.data.currentTeam == TeamEnum.RedTeam)
			{
				_pickedCreature = GameHandler.data.redTeamCreatures[0];
				switch(_pickedCreature.nextTileId)
				{
					case 16:	//stay
					{
						// Choosing the current tile as the target lets the mark coroutine show a
						// move to the same place. The flow then goes straight to RunChargedSkill
						// without a Move state.
						_selectedTile = GameHandler.data.GetTileInfo(_pickedCreature.GetCreatureGameData().tileIndexArray[0]);
						StartCoroutine(ShowMoveMarkCoroutine());
						yield return new WaitForSeconds(GameHandler.direction.combatValue._aiPostDelayTime);
						ChangeCombatState(CombatState.RunChargedSkill);
						yield break;
					}
					case 17:	//ai decides
					{
						AILogic();
						break;
					}
					default:	//specific tile
					{
						_selectedTile = GameHandler.data.GetTileInfo(_pickedCreature.nextTileId);
						break;
					}
				}
			}
			else
			{
				AILogic();
			}

			// if pickedTile can not go to selectedTile, than continue;
			if(_pickedCreature == null || _selectedTile == null)
			{
				if(GameHandler.creature.CheckDeadPlayerCreatures() == true || GameHandler.creature.CheckDeadEnemyCreatures() == true)
				{
					ChangeCombatState(CombatState.CheckAreaClear);
					yield break;
				}

				ChangeCombatState(CombatState.Stay);
				yield break;
			}

			// Marks are shown in parallel while this coroutine waits the same _aiPostDelayTime
			// before changing state.
			StartCoroutine(ShowMoveMarkCoroutine());
			yield return new WaitForSeconds(GameHandler.direction.combatValue._aiPostDelayTime);

			if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
			{
				ChangeCombatState(CombatState.MovePvP);
			}
			else if (_pickedCreature.IsBigBoss() && _pickedCreature.GetCreatureGameData().tileIndexArray[0] != _selectedTile._tileId)	//적이 Move하는 명령실행하고자할때 Boss라면 Jump / 2014-09-27수정적용.
			{
				ChangeCombatState(CombatState.Jump);
			}
			else
			{ 
				ChangeCombatState(CombatState.Move);
			}
		}

		/// <summary>
		/// Shows where the AI creature stands and where it will go, holds the marks for
		/// _aiPostDelayTime, then replaces them with the selected-tile mark. A big boss uses
		/// GetBigBossTilePos for the preview position because it covers several tiles.
		/// </summary>
		private IEnumerator ShowMoveMarkCoroutine()
		{
			TileHandler.ShowMovableMark (_pickedCreature, true);
			GameHandler.direction.ShowCurrentTileMark(_pickedCreature.GetCreatureGameData().tileIndexArray[0]);
			
			if(_pickedCreature.IsBigBoss())
			{
				GameHandler.direction.ProducePreviousTileMarkForAI(GameHandler.data.GetBigBossTilePos(_selectedTile._tileId));
			}
			else
			{
				GameHandler.direction.ProducePreviousTileMarkForAI(_selectedTile.transform.position);
			}
			
			yield return new WaitForSeconds (GameHandler.direction.combatValue._aiPostDelayTime);
			TileHandler.ShowMovableMark (null, false);

			GameHandler.direction.StopProducePreviousTileMarkForAI();
			GameHandler.direction.ShowCurrentTileMark(_selectedTile, false);
			GameHandler.direction.ShowSelectedTileMark(_selectedTile);

			CreatureAttackArrow.StopArrowAnimationCurrentTeam();
		}

		/// <summary>
		/// Prints the no-move warning for three seconds and then continues to RunChargedSkill. In
		/// the arena a STAY command is sent only by the client that controls the acting side: its
		/// own turn, or the enemy's turn when the enemy runs on AI.
		/// </summary>
		private IEnumerator CreatureStay_SamePlaceCoroutine()
		{
			GameHandler.damage.PrintWarningText(Vector3.zero, "BattleError_Nomove", new Color(1f, 1f, 0f, 1f), 3f, 26);
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
			{
				if (GameHandler.data.currentTeam == GameHandler.data.playerTeam)
				{
					SEND_MoveCommand(creatures.Command.CommandType.STAY);
				}
				else if (GameHandler.data.isEnemyAIMode)
				{
					SEND_MoveCommand(creatures.Command.CommandType.STAY);
				}
			}

			yield return new WaitForSeconds (3f);
			ChangeCombatState(CombatState.RunChargedSkill);
		}

		private IEnumerator RaidBigBossStay_SamePlace()
		{
			yield return new WaitForSeconds(1f);
			ChangeCombatState(CombatState.RunChargedSkill);
		}

		/// <summary>
		/// 2014-11-18 PVP에 상대편이step를실행한다.
		/// </summary>
		private IEnumerator PvPEnemyMoveCoroutine()
		{
			TileHandler.ShowMovableMark (_pickedCreature, true);
			CreatureGameData pickedcreatureGameData = _pickedCreature.GetCreatureGameData();
			GameHandler.direction.ShowCurrentTileMark(pickedcreatureGameData.tileIndexArray[0]);
			GameHandler.direction.ProducePreviousTileMarkForAI(_selectedTile.transform.position);

			yield return new WaitForSeconds(GameHandler.direction.combatValue._aiPostDelayTime);
			TileHandler.ShowMovableMark (null, false);

			GameHandler.direction.StopProducePreviousTileMarkForAI();
			GameHandler.direction.ShowCurrentTileMark(_selectedTile, false);
			GameHandler.direction.ShowSelectedTileMark(_selectedTile);

			ChangeCombatState(CombatState.Move);
		}

		/// Creature : Move
		protected IEnumerator CreatureMoveCoroutine()
		{
			_pickedCreature.Move(_selectedTile, false);

			//아이템사용으로인해생성된구조물에게 타겟타일를추가한다.
			yield return new WaitForSeconds(_pickedCreature.UpdateConsumableObjectSkill(_selectedTile, false));
			yield return new WaitForSeconds(_pickedCreature.UpdateConsumableObjectSkill(_selectedTile, true));

			GameHandler.direction.ShowSelectedTileMark(null, false);

			//방향성에손가락을연출시켜준다2014-08-14
			yield return new WaitForSeconds(GameHandler.direction.combatValue._fingerDelay);

			ChangeCombatState(CombatState.RunChargedSkill);
		}

		/// <summary>
		/// Jumps the picked creature onto _selectedTile, knocks every creature in the landing area
		/// to random empty tiles, and deals each of them half the jumper's attack as damage.
		/// </summary>
		protected IEnumerator CreatureJumpCoroutine()
		{
			List<CreatureActivatior> knockBackTargets = new List<CreatureActivatior>();
			TileHandler.GetKnockbackTargetByJump(_pickedCreature, _selectedTile._tileId, ref knockBackTargets);

			// A big boss covers a 2x2 block anchored at its tile id. All four old tiles are
			// emptied before the new block is claimed. With tileXCount 6 and a target of 8, the
			// boss takes tiles 8, 9, 14 and 15.
			if (_pickedCreature.IsBigBoss())
			{
				for (int i = 0; i < 4; ++i)
				{
					GameHandler.data.SetTileInfo(_pickedCreature.GetCreatureGameData().tileIndexArray[i], TileAttr.Empty, null);
				}
				GameHandler.data.SetTileInfo(_selectedTile._tileId, TileAttr.BigBoss, _pickedCreature);
				GameHandler.data.SetTileInfo(_selectedTile._tileId + 1, TileAttr.BigBoss, _pickedCreature);
				GameHandler.data.SetTileInfo(_selectedTile._tileId + GameHandler.data.tileXCount, TileAttr.BigBoss, _pickedCreature);
				GameHandler.data.SetTileInfo(_selectedTile._tileId + 1 + GameHandler.data.tileXCount, TileAttr.BigBoss, _pickedCreature);
			}
			else
			{
				GameHandler.data.SetTileInfo(_pickedCreature.GetCreatureGameData().tileIndexArray[0], TileAttr.Empty, null);
				GameHandler.data.SetTileInfo(_selectedTile._tileId, TileAttr.BigBoss, _pickedCreature);
			}
			
			float jumpUpDownTime = _pickedCreature.Jump(_selectedTile._tileId, true);
			yield return new WaitForSeconds(jumpUpDownTime);

			// Every target is pushed once after landing. A second pass pushes again any target
			// whose tile is still inside the boss block or on the anchor tile.
			for(int i=0; i<knockBackTargets.Count; i++)
			{
				knockBackTargets[i].Knockback(GameHandler.dungeon.GetRandomEmptyTile(), AttackDir.Start, -1);
			}

			yield return new WaitForSeconds(GameHandler.direction.skillValue._knockbackTime);

			for(int i=0; i<knockBackTargets.Count; i++)
			{
				//타겟이BigBoss라면 노멀보스의 타겟타일에 스킬충돌이 가능하도록 체크해준다.
				if(_pickedCreature.IsBigBoss())
				{
					for(int arridx=0; arridx<4; arridx++)
					{
						if(_pickedCreature.GetCreatureGameData().tileIndexArray[arridx] == knockBackTargets[i].GetCreatureGameData().tileIndexArray[0])
						{
							knockBackTargets[i].Knockback(GameHandler.dungeon.GetRandomEmptyTile(), AttackDir.Start, -1);
							yield return new WaitForSeconds(GameHandler.direction.skillValue._knockbackTime);
						}
					}
				}

				if(_selectedTile._tileId == knockBackTargets[i].GetCreatureGameData().tileIndexArray[0])
				{
					knockBackTargets[i].Knockback(GameHandler.dungeon.GetRandomEmptyTile(), AttackDir.Start, -1);
					yield return new WaitForSeconds(GameHandler.direction.skillValue._knockbackTime);
				}
			}

			for(int i=0; i<knockBackTargets.Count; i++)
			{
				// FloorToInt rounds down, so an attack of 25 deals 12 to each knocked-back
				// creature.
				int resultDamage = Mathf.FloorToInt(_pickedCreature.GetCreatureGameData().attack * 0.5f);
				knockBackTargets[i].DecreaseHP(resultDamage);
				knockBackTargets[i].SyncHPGauge();
				GameHandler.damage.PrintBigbossJumpDamage(_pickedCreature, knockBackTargets[i], resultDamage);
			}

			//아이템사용으로인해생성된구조물에게 타겟타일를추가한다.
			yield return new WaitForSeconds(_pickedCreature.UpdateConsumableObjectSkill(_selectedTile, false));
			yield return new WaitForSeconds(_pickedCreature.UpdateConsumableObjectSkill(_selectedTile, true));

			GameHandler.direction.ShowSelectedTileMark(null, false);

			//chargedskill순서는 Move하고runskill한다.2014-09-27
			ChangeCombatState(CombatState.RunChargedSkill);
		}

		/// <summary>
		/// Runs after an action. It waits for death and revive animations, advances the tutorial's
		/// move counter, and then either ends the battle or hands over to the field-skill phase.
		/// </summary>
		private IEnumerator CheckAreaClearCoroutine()
		{
			//죽을것 있는지체크
			if(GameHandler.creature.CheckCreatureHp() > 0)
			{
				int dyingCount = 0;
				int reviveCount = 0;
				
				//죽을 애니메이션이 끝나면 써치가 종료되도록 한다.
				float waitTime = 0;
				while(true)
				{
					dyingCount = 0;
					reviveCount = 0;
					
					for(int i=0; i<GameHandler.data.dyingCreatures.Count; i++)
					{
						if(GameHandler.data.dyingCreatures[i].dieState == DieState.EndDie) { dyingCount++; }
					}
					for(int i=0; i<GameHandler.data.reviveCreatures.Count; i++)
					{
						if(GameHandler.data.reviveCreatures[i].dieState == DieState.EndRevive) { reviveCount++; }
					}
					
					if(dyingCount == GameHandler.data.dyingCreatures.Count && reviveCount == GameHandler.data.reviveCreatures.Count)
					{
						break;
					}
					
					yield return null;
					waitTime += Time.smoothDeltaTime;
					if(waitTime >= 10f)
					{
						//죽는 애니메이션에서 펑하고 사라지지 않았을경우 그냥 넘어간다.
						break;
					}
				}
			}

			if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
			{
				//tutorialMoveState를 다음 단계로 진행시킨다.
				if(GameHandler.tutorial.tutorialState == TutorialState.None)
				{
					// Advances the tutorial move step by one. Any value of 3 or more is pinned to
					// ThirdMove.
					GameHandler.tutorial.tutorialMoveState += 1;
					if( (int)GameHandler.tutorial.tutorialMoveState >= 3 )
					{
						GameHandler.tutorial.tutorialMoveState = TutorialMoveState.ThirdMove;
					}
				}

				//튜토리얼은 커스텀턴을 사용하고 기본턴사용시 return시킨다.
				if(GameHandler.tutorial.tutorialState < TutorialState.FreeCombat)
				{
					yield break;
				}
			}
			
			if(GameHandler.creature.CheckDeadPlayerCreatures() == true)	//You Death
			{
				GameHandler.data.resultState = ResultState.Defeat;
				ChangeCombatState(CombatState.Result);
				yield break;
			}
			else if(GameHandler.creature.CheckDeadEnemyCreatures() == true)	//enemy All Death!
			{
				if(GameHandler.data.regionType == RegionType.ChallengeArena)
				{
					GameHandler.data.resultState = ResultState.GoNextWave;
				}
				else if(GameHandler.data.regionType != RegionType.BattleField)
				{
					if(GameHandler.data.isLastArea)
					{
						GameHandler.data.resultState = ResultState.Victory;				//Kill All Enemies
					}
					else
					{
						GameHandler.data.resultState = ResultState.GoNextArea;
					}
				}

				ChangeCombatState(CombatState.Result);
				yield break;
			}
			
			ChangeCombatState(CombatState.UpdateFieldSkill);
		}

		// 필드스킬 턴 처리
		private IEnumerator UpdateFieldSkillCoroutine()
		{
			float directionTime = 0.0f;
			float directionTimeTotal = 0.0f;

			directionTime = GameHandler.dungeon.UpdateConstructObjcectSkillByTurn(false);
			if(directionTime > 0.0f)
			{
				yield return new WaitForSeconds(directionTime);
				directionTimeTotal += directionTime;
			}

			directionTime = GameHandler.dungeon.UpdateConstructObjcectSkillByTurn(true);
			if(directionTime > 0.0f)
			{
				yield return new WaitForSeconds(directionTime);
				directionTimeTotal += directionTime;
			}

			directionTime = GameHandler.dungeon.UseFieldSkill(false);
			if(directionTime > 0.0f)
			{
				yield return new WaitForSeconds(directionTime);
				directionTimeTotal += directionTime;
			}

			directionTime = GameHandler.dungeon.UseFieldSkill(true);
			if(directionTime > 0.0f)
			{
				yield return new WaitForSeconds(directionTime);
				directionTimeTotal += directionTime;
			}

			if(directionTimeTotal > 0.0f)
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._fieldSkillDamageDealy);
			}

			//죽을것 있는지체크
			if(GameHandler.creature.CheckCreatureHp() > 0)
			{
				int dyingCount = 0;
				int reviveCount = 0;
				
				//죽을 애니메이션이 끝나면 써치가 종료되도록 한다.
				float waitTime = 0;
				while(true)
				{
					dyingCount = 0;
					reviveCount = 0;
					
					for(int i=0; i<GameHandler.data.dyingCreatures.Count; i++)
					{
						if(GameHandler.data.dyingCreatures[i].dieState == DieState.EndDie) { dyingCount++; }
					}
					for(int i=0; i<GameHandler.data.reviveCreatures.Count; i++)
					{
						if(GameHandler.data.reviveCreatures[i].dieState == DieState.EndRevive) { reviveCount++; }
					}
					
					if(dyingCount == GameHandler.data.dyingCreatures.Count && reviveCount == GameHandler.data.reviveCreatures.Count)
					{
						break;
					}
					
					yield return null;
					waitTime += Time.smoothDeltaTime;
					if(waitTime >= 10f)
					{
						//죽는 애니메이션에서 펑하고 사라지지 않았을경우 그냥 넘어간다.
						break;
					}
				}
			}

			if(GameHandler.creature.CheckDeadPlayerCreatures() == true)	//You Death
			{
				GameHandler.data.resultState = ResultState.Defeat;
				ChangeCombatState(CombatState.Result);
				yield break;
			}
			else if(GameHandler.creature.CheckDeadEnemyCreatures() == true)	//enemy All Death!
			{
				if(GameHandler.data.regionType == RegionType.ChallengeArena)
				{
					GameHandler.data.resultState = ResultState.GoNextWave;
				}
				else if(GameHandler.data.regionType != RegionType.BattleField)
				{
					if(GameHandler.data.isLastArea)
					{
						GameHandler.data.resultState = ResultState.Victory;				//Kill All Enemies
					}
					else
					{
						GameHandler.data.resultState = ResultState.GoNextArea;
					}
				}

				ChangeCombatState(CombatState.Result);
				yield break;
			}

			ChangeCombatState(CombatState.ChangeTurn);
		}

		/// <summary>
		/// Closes the acting team's turn and opens the other team's turn. It clears picks and
		/// effects, handles revived creatures, updates the boss pattern, charges energy and counts
		/// buff durations, switches currentTeam, runs per-turn items, objects and field skills,
		/// shows the turn text, and then updates buffs, leader and guild skills before PrepareTurn.
		/// </summary>
		private IEnumerator ChangeTurnCoroutine()
		{
			ResetPickingData();
			GameHandler.damage.HideExpectCombatDataFont();

			GameHandler.direction.DestroyEffectByCreatureTurn();

			//승패체크
			if(GameHandler.creature.CheckDeadPlayerCreatures() == true || GameHandler.creature.CheckDeadEnemyCreatures() == true)
			{
				ChangeCombatState(CombatState.CheckAreaClear);
				yield break;
			}

			// revived creatures
			if(GameHandler.data.reviveCreatureTileIds.Count > 0)
			{
				// waitTime keeps the value from the last revived opposite-elemental creature, and
				// the pause is 70% of it. Revived tiles with no creature are skipped.
				float waitTime = 0;

				for(int i=0; i<GameHandler.data.reviveCreatureTileIds.Count; i++)
				{
					Tile tile = GameHandler.data.GetTileInfo(GameHandler.data.reviveCreatureTileIds[i]);
					if(tile._linkedCreature == null)
					{
						continue;
					}

					if(tile._linkedCreature.GetCreatureGameData().isOppositeElemental)
					{
						waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(GameHandler.data.reviveCreatureTileIds[i]);
					}
				}

				yield return new WaitForSeconds(waitTime * 0.7f);

				// Cleared so that these revived tiles are only handled once.
				GameHandler.data.reviveCreatureTileIds.Clear();
			}

			// The boss pattern advances at the end of the enemy's turn, because currentTeam has
			// not been switched yet.
			if(GameHandler.data.currentTeam != GameHandler.data.playerTeam)
			{
				AreaType areaType = GameHandler.data.GetAreaType();

				if(areaType == AreaType.BigBoss || areaType == AreaType.RaidBoss)
				{
					UpdateBigBossPattern();
				}
			}

			CreatureSkill.ChargingSkillEnergyCurrentTeamByTurn ();
			CreatureSkill.UpdateAllBuffDurationByPhase();

			// arrow stop
			CreatureAttackArrow.StopArrowAnimationCurrentTeam();

			// healthgauge sync
			CreatureActivatior.CheckHealthGaugeForDead();

			// change dungeon current team
			GameHandler.data.currentTeam = GameHandler.data.GetCurrentOppositeTeam();

			// update raid boss
			if(GameHandler.data.currentTeam == TeamEnum.RedTeam)
			{
				if(GameHandler.dungeonUI.bossPortrait != null)
					GameHandler.dungeonUI.bossPortrait.UpdateRaidDamageGrade();
			}

			// processing
			if(GameHandler.data.currentTeam == GameHandler.data.playerTeam)
			{
				// playerTurnCount only grows when the turn passes to the player, so one increment
				// covers a full round.
				GameHandler.data.playerTurnCount++; // current team is player team, than increase turn;

				// change raid turn count
				GameHandler.dungeonUI.SetRaidTrunCount();
			}

			ItemAbility.UpdateAllItemOption();

			//turn에 발생시키는 dungeon소환object
			if (GameHandler.dungeon.CreateConsumableObject())
			{
				yield return new WaitForSeconds(GameHandler.direction.dungeonValue._dungeonObjectCreateWaitTime);
			}

			//// new field skill process
			GameHandler.dungeon.UpdateFieldSkillTurn();

			// item regeneration
			if(ItemAbility.UpdateRegenerationAbilityCurrentTeam())
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._abilityCastingTime);
			}

			if(GameHandler.direction.PrintFieldSkillWarning())
			{
				yield return new WaitForSeconds(GameHandler.direction.textValue._fieldSkillWarningTextTime);
				GameHandler.dungeon.ShowFieldSkillRange();
				yield return new WaitForSeconds(GameHandler.direction.skillValue._showFieldSkillRangeTime);
				GameHandler.skillEffect.HideAllSkillRangeMark(true);
			}

			// forcing refresh;
			GameHandler.creature.SyncCreatureTilePosition();

			//턴시작연출
			if(GameHandler.data.currentTeam == GameHandler.data.playerTeam)
			{
				GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);
			}
			else
			{
				GameHandler.direction.ShowAnimationText(AnimTextType.EnemyTurn);
			}
			yield return new WaitForSeconds(GameHandler.direction.textValue._setTeamTurnTextTime);

			// PvP Synchronize: just play to send
			SEND_SyncCheck();

			// 버프 해제
			if(CreatureSkill.UpdateAllBuffValue())
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._activeSkillRunTime);

				//죽을것 있는지체크
				if(GameHandler.creature.CheckCreatureHp() > 0)
				{
					int dyingCount = 0;
					int reviveCount = 0;

					//죽을 애니메이션이 끝나면 써치가 종료되도록 한다.
					float waitTime = 0;
					while(true)
					{
						dyingCount = 0;
						reviveCount = 0;

						for(int i=0; i<GameHandler.data.dyingCreatures.Count; i++)
						{
							if(GameHandler.data.dyingCreatures[i].dieState == DieState.EndDie) { dyingCount++; }
						}
						for(int i=0; i<GameHandler.data.reviveCreatures.Count; i++)
						{
							if(GameHandler.data.reviveCreatures[i].dieState == DieState.EndRevive) { reviveCount++; }
						}

						if(dyingCount == GameHandler.data.dyingCreatures.Count && reviveCount == GameHandler.data.reviveCreatures.Count)
						{
							break;
						}

						yield return null;
						waitTime += Time.smoothDeltaTime;
						if(waitTime >= 10f)
						{
							//죽는 애니메이션에서 펑하고 사라지지 않았을경우 그냥 넘어간다.
							break;
						}
					}
				}

				if(GameHandler.creature.CheckDeadPlayerCreatures() == true)	//You Death
				{
					GameHandler.data.resultState = ResultState.Defeat;
					ChangeCombatState(CombatState.Result);
					yield break;
				}
				else if(GameHandler.creature.CheckDeadEnemyCreatures() == true)	//enemy All Death!
				{
					if(GameHandler.data.regionType == RegionType.ChallengeArena)
					{
						GameHandler.data.resultState = ResultState.GoNextWave;
					}
					else if(GameHandler.data.regionType != RegionType.BattleField)
					{
						if(GameHandler.data.isLastArea)
						{
							GameHandler.data.resultState = ResultState.Victory;				//Kill All Enemies
						}
						else
						{
							GameHandler.data.resultState = ResultState.GoNextArea;
						}
					}

					ChangeCombatState(CombatState.Result);
					yield break;
				}
			}

			if(CreatureSkill.UpdateAllLeaderSkill())		//leaderskill ready;
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._buffSkillRunTime);
			}
			if(CreatureSkill.UpdateGuildAbilitySkillMyTeam())	//guildability ready;
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._buffSkillRunTime);
			}

			ChangeCombatState(CombatState.PrepareTurn);
		}

		/// <summary>
		/// 2. 미리 준비해야하는것들을 여기서 세팅하고 준비한다.
		/// </summary>
		protected virtual IEnumerator PrepareTurnCoroutine()
		{
			_freindCreature = GameHandler.creature.CreateFreindCreature();
			if(_freindCreature != null)
			{
				yield return new WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

				float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(_freindCreature.GetCreatureGameData().tileIndexArray[0]);
				yield return new WaitForSeconds(waitTime * 0.7f);

				GameHandler.data.ApplyBuyingBuffSkill(_freindCreature);
			}

			GameHandler.data.UpdateSaveCashingData();

			CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

			//행동할수 있는 NPC가 없다면 Stay상태로 변화한다.
			if(GameHandler.creature.IsCheckMoveableCreatures())
			{
				//만약 승패체크
				if(GameHandler.creature.CheckDeadPlayerCreatures() == true || GameHandler.creature.CheckDeadEnemyCreatures() == true)
				{
					ChangeCombatState(CombatState.CheckAreaClear);
					yield break;
				}

				ChangeCombatState(CombatState.Stay);
				yield break;
			}

			// The enemy team goes to AISkill only in enemy AI mode. Otherwise SelectTile waits for
			// input from the opponent. SelectTile itself redirects to AISkill when the player runs
			// on auto.
			if(GameHandler.data.currentTeam == GameHandler.data.playerTeam)
			{
				ChangeCombatState(CombatState.SelectTile);
			}
			else if(GameHandler.data.isEnemyAIMode)
			{
				ChangeCombatState(CombatState.AISkill);
			}
			else
			{
				ChangeCombatState(CombatState.SelectTile);
			}
		}

		/// <summary>
		/// Previews the fight that moving pickedCreature onto moveableTile would cause. Old marks
		/// and arrows are cleared first. A boss area uses the big-boss preview unless the boss is
		/// split, which uses the normal one. ClearAllCreatureCombatData then drops the temporary
		/// combat data the preview computed.
		/// </summary>
		protected void ShowExpectCombat(CreatureActivatior pickedCreature, Tile moveableTile)
		{
			GameHandler.damage.HideExpectCombatDataFont(); //if expect combat in a previous tile, than stop that operation;
			GameHandler.damage.HideExpectCombatDataFont();
			GameHandler.direction.HideAllTargetMark();
			CreatureAttackArrow.StopArrowAnimationCurrentTeam();

			CreatureActivatior.GetAllCreatureTargetListCurrentTeam(null, false);

			AreaType areaType = GameHandler.data.GetAreaType();

			if(areaType == AreaType.BigBoss || areaType == AreaType.RaidBoss)
			{
				if(GameHandler.data.bigBossDivideSaveData._isDivide)
				{
					GameHandler.combat.ExpectCombat_Normal(pickedCreature, moveableTile);
				}
				else
				{
					GameHandler.combat.ExpectCombat_BigBoss (pickedCreature, moveableTile);
				}
			}
			else
			{
				GameHandler.combat.ExpectCombat_Normal (pickedCreature, moveableTile);
			}


			CreatureActivatior.ClearAllCreatureCombatData ();
		}

		/// <summary>
		/// Wrapper without arguments so that PreBossDialogue can take it as its callback.
		/// </summary>
		private void PrepareNextArea()
		{
			StartCoroutine(PrepareNextAreaCoroutine());
		}

		/// <summary>
		/// 3.다음 area가 시작되면 이곳에서 AreaTrasition이 실행되도록 한다.
		/// </summary>
		private IEnumerator PrepareNextAreaCoroutine()
		{
			// A Blitz area starts with the enemy team; every other area starts with the player.
			if(GameHandler.data.GetAreaType() == AreaType.Blitz)
			{
				GameHandler.data.currentTeam = GameHandler.data.enemyTeam;
			}
			else
			{
				GameHandler.data.currentTeam = GameHandler.data.playerTeam; //이놈을 지우게되면 엘티밋 이후 한턴 넘기는 문제가 발생.
			}

			if(GameHandler.direction.PrintFieldSkillWarning())
			{
				yield return new WaitForSeconds(GameHandler.direction.textValue._fieldSkillWarningTextTime);
				GameHandler.dungeon.ShowFieldSkillRange();
				yield return new WaitForSeconds(GameHandler.direction.skillValue._showFieldSkillRangeTime);
				GameHandler.skillEffect.HideAllSkillRangeMark(true);
			}

			if(CreatureSkill.UpdateAllBuffValue())
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._activeSkillRunTime);
			}

			// 죽을것 있는지체크
			if(GameHandler.creature.CheckCreatureHp() > 0)
			{
				int dyingCount = 0;
				int reviveCount = 0;

				// 죽을 애니메이션이 끝나면 써치가 종료되도록 한다.
				float waitTime = 0;
				while(true)
				{
					dyingCount = 0;
					reviveCount = 0;

					for(int i=0; i<GameHandler.data.dyingCreatures.Count; i++)
					{
						if(GameHandler.data.dyingCreatures[i].dieState == DieState.EndDie) { dyingCount++; }
					}
					for(int i=0; i<GameHandler.data.reviveCreatures.Count; i++)
					{
						if(GameHandler.data.reviveCreatures[i].dieState == DieState.EndRevive) { reviveCount++; }
					}

					if(dyingCount == GameHandler.data.dyingCreatures.Count && reviveCount == GameHandler.data.reviveCreatures.Count)
					{
						break;
					}

					yield return null;
					waitTime += Time.smoothDeltaTime;
					if(waitTime >= 10f)
					{
						// 죽는 애니메이션에서 펑하고 사라지지 않았을경우 그냥 넘어간다.
						break;
					}
				}
			}

			// Only defeat is checked here. Enemies spawned for the new area are not expected to
			// die before the first turn.
			if(GameHandler.creature.CheckDeadPlayerCreatures() == true)	//You Death
			{
				GameHandler.data.resultState = ResultState.Defeat;
				ChangeCombatState(CombatState.Result);
				yield break;
			}

			if(CreatureSkill.UpdateAllLeaderSkill())		//leaderskill ready;
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._buffSkillRunTime);
			}
			if(CreatureSkill.UpdateGuildAbilitySkillMyTeam())	//guildability ready;
			{
				yield return new WaitForSeconds(GameHandler.direction.skillValue._buffSkillRunTime);
			}

			_freindCreature = GameHandler.creature.CreateFreindCreature();
			if(_freindCreature != null)
			{
				yield return new WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

				float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(_freindCreature.GetCreatureGameData().tileIndexArray[0]);
				yield return new WaitForSeconds(waitTime * 0.7f);

				GameHandler.data.ApplyBuyingBuffSkill(_freindCreature);
			}

			CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

			//다음 area가 갱신되면 Top UI, Portrait UI, Boss UI 오픈
			GameHandler.dungeonUI.ShowTopUI(true, GameHandler.direction.uiValue._setTopUITweenTime);
			GameHandler.dungeonUI.ShowPortraits(true, GameHandler.direction.uiValue._setTopUITweenTime);
			GameHandler.dungeonUI.ShowBossPortrait(true, GameHandler.direction.uiValue._setTopUITweenTime);

			// A Blitz area shows its banner and the enemy turn text, then enters AISkill. Other
			// areas start the player's SelectTile.
			if(GameHandler.data.GetAreaType() == AreaType.Blitz)
			{
				GameHandler.direction.ShowAnimationText(AnimTextType.Blitz);
				yield return new WaitForSeconds(1.5f);
				GameHandler.direction.ShowAnimationText(AnimTextType.EnemyTurn);
				yield return new WaitForSeconds(GameHandler.direction.textValue._setTeamTurnTextTime);
				ChangeCombatState(CombatState.AISkill);
			}
			else
			{
				GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);
				yield return new WaitForSeconds(GameHandler.direction.textValue._setTeamTurnTextTime);
				ChangeCombatState(CombatState.SelectTile);
			}
		}

		// 결과 처리
		private IEnumerator ResultCoroutine()
		{
			yield return new WaitForSeconds(GameHandler.direction.combatValue._areaClearDelay);

			GameHandler.damage.HideExpectCombatDataFont();
			GameHandler.direction.DestroyEffectByCreatureTurn();

			// 튜토리얼 결과 직접처리 2014-10-08
			if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.TutorialDungeon)
			{
				// The tutorial handles its own result when it is waiting for one, so nothing more
				// happens here.
				if(GameHandler.tutorial.isWaitTutorialResult)
				{
					yield break;
				}
			}

			// In the arena this waits until the server result arrives. After ten unscaled seconds
			// the network-error popup opens, with GotoContentsScene as its confirm action. The
			// loop itself only ends when isPReceiveResult is set.
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon)
			{
				float waitTime = 0.0f;
				SEND_SyncCheck();
				while (!GameHandler.data.isPReceiveResult)
				{
					yield return new WaitForSeconds(Time.unscaledDeltaTime);

					waitTime += Time.unscaledDeltaTime;
					if(waitTime >= 10f)
					{
						GlobalSystemPopup.OpenPopup();
						GlobalSystemPopup.SetPopup("Title_PvpNetworkError", "Cont_PvpNetworkError", false);
						GlobalSystemPopup.SetConfirmationFunc(GameHandler.dungeonUI.GotoContentsScene);
					}
				}
			}

			// Moving to the next area or wave keeps the current speed. Every other ending goes
			// back to the base game speed.
			if(GameHandler.data.resultState != ResultState.GoNextArea && GameHandler.data.resultState != ResultState.GoNextWave &&
				Time.timeScale != GameHandler.data.baseGameSpeed)
			{
				Time.timeScale = GameHandler.data.baseGameSpeed;
			}

			switch(GameHandler.data.resultState)
			{
				//다음 구역으로 진행
				case ResultState.GoNextArea:
				{
					//최후구역으로의 진행이아니므로 인자값으로 false를 넣어준다.
					GoNextArea(false);
					break;
				}

				case ResultState.GoNextWave:
				{
					StartCoroutine(GoNextWaveCoroutine());
					break;
				}

				//최후 구역까지 진행⇒승리
				case ResultState.Victory:
				{
					// In ChallengeArena the kill points are multiplied by the ratio of the first
					// bought buff of type PlusScoreRatio. Any later such buff is ignored because
					// of the break.
					if(GameHandler.data.regionType == RegionType.ChallengeArena)
					{
						SkillSecondaryType secondType = SkillSecondaryType.None;

						for(int i=0; i<GameHandler.data.userBuffSkillIdList.Count; i++)
						{
							secondType = TableCreatureSkill.GetSecondaryType(GameHandler.data.userBuffSkillIdList[i]);
							if(secondType == SkillSecondaryType.PlusScoreRatio)
							{
								GameHandler.data.enemyKillPoint *= TableCreatureSkill.GetRatio(GameHandler.data.userBuffSkillIdList[i]);
								break;
							}
						}
						
						GameHandler.direction.ProduceWin();
					}
					else if (GameHandler.data.regionType == RegionType.ChallengeTower)
					{
						GameHandler.direction.ProduceWin();
					}
					else
					{
						// A post-dungeon dialogue name that is empty or "none" leaves
						// isOpenPostDungeonDialog false.
						string dialogName = TableDungeon.GetPostDungeonDialogue(GameHandler.data._currentDungeonNo);
						if(!string.IsNullOrEmpty(dialogName) && !dialogName.Equals("none"))
						{
							GSingleton<StorageDungeon>.instance.isOpenPostDungeonDialog = true;
						}

						// ProduceWin runs as the dialogue's continuation when a post-boss dialogue
						// opens, and directly when none does.
						if(!PostBossDialogue(GameHandler.direction.ProduceWin))
						{
							GameHandler.direction.ProduceWin();
						}
					}

					break;
				}

				//패배
				case ResultState.Defeat:
				{
					// Defeat deletes the save, so the run cannot be resumed from this area.
					GameHandler.data.DeleteSaveData();
					StartCoroutine(GameHandler.direction.ProduceDefeatCoroutine());
					break;
				}

				case ResultState.ChallengeArenaTimeOver:
				{
					StartCoroutine(GameHandler.direction.ProduceDefeatCoroutine());
					break;
				}

				case ResultState.ChallengeArenaClear:
				{
					GameHandler.direction.ProduceWin();
					break;
				}

				case ResultState.Draw:
				{
					StartCoroutine(GameHandler.direction.ProduceDrawCoroutine());
					break;
				}

				case ResultState.Giveup:
				{
					StartCoroutine(GameHandler.direction.ProduceGiveupCoroutine());
					break;
				}

				case ResultState.Continue:
				{
					GameHandler.direction.ContinueGameByGEM();
					break;
				}
			}
		}

		/// <summary>
		/// 다음 구역으로 이동한다.
		/// </summary>
		/// <param name="isLastArea"> 마지막 구역으로 바로 이동할 때만 true</param>
		public void GoNextArea(bool isLastArea)
		{
			//현재_combatState를 Scene change_combatState로 강제로 변경시켜서 다른 이벤트가 일어나지 않도록 잠금상태를 건다.
			GameHandler.data.combatState = CombatState.MoveArea;

			//CriticalDirection 을 시행했다면 Scale을 되돌리는 처리를 실시한다.
			if(GameHandler.direction.isCriticalZoomIn)
			{
				// Undoes a critical-hit zoom so the area move starts from the normal camera scale.
				GameHandler.direction.CriticalDirectionZoomOut();
			}

			CreatureActivatior.CheckHealthGaugeForDead();

			//선택한 객체, 타일 관련 처리 초기화
			ResetPickingData();

			//죽은 Creature Destroy
			GameHandler.creature.DestroyDeadEnemyCreatures();
			//turn effect delete
			GameHandler.direction.DestroyEffectByCreatureTurn();

			//이펙트 Destroy
			GameHandler.direction.DestroyAllEffect();
			//선택한 객체, 타일 데미지 텍스트 숨기기
			GameHandler.damage.HideExpectCombatDataFont();

			//던전 오브젝트 Destroy
			GameHandler.dungeon.DestroyDungeonObjects();
			//드랍 오브젝트 Destroy
			GameHandler.direction.DestroyDropObjects();

			//Team Indicator 숨기기
			GameHandler.direction.HideTeamIndicator();

			//Area 다음으로 이동 전에 높이 정보 한 번의 갱신 처리 실시. (Creature Render Resource)
			GameHandler.creature.SyncCreatureTilePosition();

			//자신의 Phaze를 체크하여 다음으로 이동할 때 Phaze가 종료되는 버프 삭제
			CreatureSkill.UpdateAllBuffDurationByPhase();
			ItemAbility.UpdateAllItemOption();

			if(isLastArea)
			{
				// Jumping straight to the last area sets the order to areaCount - 1. With 3 areas
				// that is 2.
				GameHandler.data.currentAreaOrder = GameHandler.data.areaCount - 1;
			}
			else
			{
				GameHandler.data.currentAreaOrder++;

				// Clamps the order at the last area. With areaCount 3 and order 2, the increment
				// gives 3, which is set back to 2, and play resumes in SelectTile instead of
				// moving.
				if(GameHandler.data.currentAreaOrder > GameHandler.data.areaCount - 1)
				{
					GameHandler.data.currentAreaOrder = GameHandler.data.areaCount - 1;
					ChangeCombatState(CombatState.SelectTile);
					return;
				}
			}

			//BossAppearEffect를 preload하는 코드
			if(GameHandler.data.GetAreaType() == AreaType.BigBoss || GameHandler.data.GetAreaType() == AreaType.RaidBoss)
			{
				GameHandler.preLoad.PreLoadBossAppearEffect();
			}

			// 다음 Area로 갱신
			if(GameHandler.data.nextAreaNo > 0)
			{
				// 남아있는 red team 크리쳐 제거
				if(GameHandler.data.redTeamCreatures.Count > 0)
				{
					for(int i=0; i<GameHandler.data.redTeamCreatures.Count; i++)
					{
						UnityEngine.Object.Destroy(GameHandler.data.redTeamCreatures[i].gameObject);
					}

					GameHandler.data.redTeamCreatures.Clear();
					GameHandler.data.deadNpcCreatures.Clear();
				}

				// only challenge tower
				if(GameHandler.data.regionType == RegionType.ChallengeTower)
				{
					//current scale down and next scale up
					StartCoroutine (GameHandler.direction.ProduceGoNextAreaForChallengeTower ());
				}
				else
				{
					// background effect
					StartCoroutine(GameHandler.direction.ProduceJumpArea());

					// camera move
					StartCoroutine(GameHandler.direction.ProduceMoveArea());
				}

				// Clears the result so later outcome checks start fresh in the new area.
				GameHandler.data.resultState = ResultState.None;

				// next area, energy charge
				CreatureSkill.ChargingSkillEnergyCurrentTeamByTurn();
			}
			else
			{
				//nextarea가 없는데 gonextarea가 호출된경우는결과처리에서 처리된 경우이므로 바로결과처리로 넘어가도록 한다.
				GameHandler.data.resultState = ResultState.Victory;
				ChangeCombatState(CombatState.Result);
			}
		}

		/// <summary>
		/// Registered in LoadingGame as the direction handler's area-move callback. It starts the
		/// setup coroutine for the new area.
		/// </summary>
		private void OnCompleteMoveArea()
		{
			StartCoroutine(CompleteMoveAreaCoroutine());
		}

		/// <summary>
		/// 지역이 옮겨 지고 완료 되었을때 호출됨.
		/// </summary>
		private IEnumerator CompleteMoveAreaCoroutine()
		{
			// 마지막 구역이면 보스 등장 전에 기본 위치로 이동한다.
			if(GameHandler.data.isLastArea)
			{
				GameHandler.direction.isCompleteBossApeear = false;

				for(int i=0; i<GameHandler.data.blueTeamCreatures.Count; i++)
				{
					yield return new WaitForSeconds(GameHandler.data.blueTeamCreatures[i].MoveToBasePosByBigBossAppear());
				}
			}

			yield return new WaitForSeconds(GameHandler.direction.creatureValue._nextAreaEnemyAppearDelay);

			//Creature Next Area
			GameHandler.creature.CreateEnemyCreaturesInStoryDungeon();

			// Enemies of the new area in Hard and Hell start fully charged, the same as at dungeon
			// start.
			if(GameHandler.data.regionType == RegionType.Hard || GameHandler.data.regionType == RegionType.Hell)
			{
				for(int i=0; i<GameHandler.data.redTeamCreatures.Count; i++)
					GameHandler.data.redTeamCreatures[i].GetCreatureskill().DirectChargeSkillEnergy(true);
			}

			yield return new WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

			//2014-08-28코멘트:noneBoss가보스위치에 대기중일필요가 없으므로Boss가아닐때만실행함.
			if(GameHandler.data.GetAreaType() != AreaType.BigBoss)
			{
				yield return new WaitForSeconds(GameHandler.direction.jumpUpDownTime);
			}

			//리더스킬 미리 불러오기
			CreatureSkill.UseLeaderSkillForTeam( TeamEnum.RedTeam );

			// Dungeon Object
			if(!GameHandler.data.isLastArea)
			{
				yield return new WaitForSeconds(GameHandler.direction.dungeonValue._dungeonObjectCreatePrepareTime);
				GameHandler.dungeon.CreateDungeonObject();
				yield return new WaitForSeconds(GameHandler.direction.dungeonValue._dungeonObjectCreateWaitTime);
			}

			// Boss일 경우 Boss 등장할 때 까지 대기한다.
			if(GameHandler.data.GetAreaType() == AreaType.BigBoss || GameHandler.data.GetAreaType() == AreaType.RaidBoss)
			{
				while(!GameHandler.direction.isCompleteBossApeear)
				{
					yield return null;
				}
			}

			// Ⅰ. pc sync
			GameHandler.data.blueTeamCreatures[0].AppearTalkBox();
			yield return new WaitForSeconds(0.15f);

			//Ⅱ. npc sync
			GameHandler.data.redTeamCreatures[0].AppearTalkBox();

			// The pre-boss dialogue only opens in the last area. PrepareNextArea becomes its
			// continuation, or runs directly when no dialogue opens.
			if(!PreBossDialogue(PrepareNextArea))
			{
				PrepareNextArea();
			}			

			// Runs right after PrepareNextArea has been started, without waiting for the dialogue
			// or the area-start coroutine to finish.
			GameHandler.data.InitializeSaveCashingData();
		}

		/// <summary>
		/// ChallengeArena version of the area change. It clears the board and pays the wave reward,
		/// then either ends the run after the last wave or preloads and spawns the next wave and
		/// gives the turn to the player.
		/// </summary>
		private IEnumerator GoNextWaveCoroutine()
		{
			//현재_combatState를 Scene change_combatState로 강제로 변경시켜서 다른 이벤트가 일어나지 않도록 잠금상태를 건다.
			GameHandler.data.combatState = CombatState.MoveArea;

			//CriticalDirection 을 시행했다면 Scale을 되돌리는 처리를 실시한다.
			if(GameHandler.direction.isCriticalZoomIn)
			{
				GameHandler.direction.CriticalDirectionZoomOut();
			}

			CreatureActivatior.CheckHealthGaugeForDead();

			//선택한 객체, 타일 관련 처리 초기화
			ResetPickingData();

			//죽은 Creature Destroy
			GameHandler.creature.DestroyDeadEnemyCreatures();
			//turn effect delete
			GameHandler.direction.DestroyEffectByCreatureTurn();

			//이펙트 Destroy
			GameHandler.direction.DestroyAllEffect();
			//선택한 객체, 타일 데미지 텍스트 숨기기
			GameHandler.damage.HideExpectCombatDataFont();

			//던전 오브젝트 Destroy
			GameHandler.dungeon.DestroyDungeonObjects();
			//드랍 오브젝트 Destroy
			GameHandler.direction.DestroyDropObjects();

			//Team Indicator 숨기기
			GameHandler.direction.HideTeamIndicator();

			//Area 다음으로 이동 전에 높이 정보 한 번의 갱신 처리 실시. (Creature Render Resource)
			GameHandler.creature.SyncCreatureTilePosition();

			//차지 에너지 갱신 처리 실시
			CreatureSkill.ChargingSkillEnergyCurrentTeamByTurn();

			//자신의 Phase를 체크하여 다음으로 이동할 때 Phaze가 종료되는 버프 해제
			CreatureSkill.UpdateAllBuffDurationByPhase();

			ItemAbility.UpdateAllItemOption();

			//red team creature delete
			if(GameHandler.data.redTeamCreatures.Count > 0)
			{
				for(int i=0; i<GameHandler.data.redTeamCreatures.Count; i++)
				{
					UnityEngine.Object.Destroy(GameHandler.data.redTeamCreatures[i].gameObject);
				}

				GameHandler.data.redTeamCreatures.Clear();
				GameHandler.data.deadNpcCreatures.Clear();
			}

			// 결과값을 리셋해서 다음웨이브를 진행할수 있도록 한다.
			GameHandler.data.resultState = ResultState.None;

			// waveCount starts at 1, so wave 1 reads waveTableIndexList[0] for its reward row.
			int waveSetTableIndex = GSingleton<StorageDungeon>.instance.waveTableIndexList[GameHandler.data.waveCount - 1];
			//웨이브에서 획득할수 있는 보상값을 지급한다.
			GameHandler.data.acquireGold += TableChallengeArenaWaveSetting.GetWaveClearRewardGold(waveSetTableIndex);
			GameHandler.dungeonUI.RunAcquireDirection(ResDirectionType.Gold);

			++GameHandler.data.waveCount;

			//종료조건처리
			if(GameHandler.data.waveCount > TableInitData.GetChallengeArenaMaxWaveCount(1))
			{
				GameHandler.data.waveCount = TableInitData.GetChallengeArenaMaxWaveCount(1);
				GameHandler.data.resultState = ResultState.ChallengeArenaClear;
				ChangeCombatState(CombatState.Result);
				yield break;
			}
			
			GameHandler.dungeonUI.SetChallengeArenaWaveCout(GameHandler.data.waveCount);

			// 다음 웨이브 크리쳐를 미리 로드한다.
			StartCoroutine(GameHandler.creature.PreLoadEnemyCreaturesChallengeArena());
			// Polls each frame until the preload coroutine sets isCompleteWaveCreaturPreLoad. The
			// enemies are only created after that.
			while(!GameHandler.data.isCompleteWaveCreaturPreLoad)
			{
				yield return null;
			}

			//Creature Next Area
			GameHandler.creature.CreateEnemyCreaturesChallengeArena();

			yield return new WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

			//Npc sync
			GameHandler.data.redTeamCreatures[0].AppearTalkBox();
			yield return new WaitForSeconds(0.15f);

			if(!GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				// check reversal element
				float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill (-1);
				yield return new WaitForSeconds (waitTime * 0.7f);
			}

			yield return new WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

			// Every wave starts with the player's turn, whichever side finished the last one.
			GameHandler.data.currentTeam = GameHandler.data.playerTeam;

			//wave_start처리
			GameHandler.direction.ShowAnimationText(AnimTextType.NextWave);
			yield return new WaitForSeconds(GameHandler.direction.textValue._bossWarningTextTime);

			if(GameHandler.direction.PrintFieldSkillWarning())
			{
				yield return new WaitForSeconds(GameHandler.direction.textValue._fieldSkillWarningTextTime);
				GameHandler.dungeon.ShowFieldSkillRange();
				yield return new WaitForSeconds(GameHandler.direction.skillValue._showFieldSkillRangeTime);
				GameHandler.skillEffect.HideAllSkillRangeMark(true);
			}

			CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

			GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);
			yield return new WaitForSeconds(GameHandler.direction.textValue._setTeamTurnTextTime);

			ChangeCombatState(CombatState.SelectTile);
		}

		/// <summary>
		/// 보스 등장 완료시 호출됨
		/// </summary>
		private void OnCompleteBigBossApeear()
		{
			GameHandler.direction.isCompleteBossApeear = true;

			CreatureActivatior bossCreature = GameHandler.data.redTeamCreatures[0];
			bossCreature.CreateHealthGauge();
			bossCreature.SyncHPGauge();
		}

		/// <summary>
		/// Registered as the direction handler's AI callback in LoadingGame. It starts the AI skill
		/// phase.
		/// </summary>
		private void AIProcessDelegate()
		{
			ChangeCombatState(CombatState.AISkill);
		}

		/// <summary>
		///2014-09-03 BigBossPattern을 Phaze를 증가시키고 Damage를 보정한다.
		/// </summary>
		protected void UpdateBigBossPattern()
		{
			AreaType areaType = GameHandler.data.GetAreaType();
			if(areaType == AreaType.BigBoss || areaType == AreaType.RaidBoss)
			{
				if(GameHandler.data.bossPattern.isInitialize)
				{
					CreatureGameData redCreatureData = GameHandler.data.redTeamCreatures[0].GetCreatureGameData();
					GameHandler.data.bossPattern.UpdatePatternSet(GameHandler.data.redTeamCreatures[0].GetCreatureHp(), TableCreature.GetCreatureHP(redCreatureData.creaturedata,true, true, true));
					GameHandler.data.bossPattern.ApplyPatternToBigBoss(GameHandler.data.redTeamCreatures[0]);

					CreatureActivatior bigBossCreature = GameHandler.data.redTeamCreatures[0];
					CreatureAttackArrow bigBossAttackArrow = bigBossCreature.GetAttackArrow();
					bigBossAttackArrow.UpdateAttackArrowCount();
					bigBossAttackArrow.UpdateAttackArrowColor();
				}
			}
		}

		/// <summary>
		/// only child class
		/// </summary>
		protected void ContinueDungeon()
		{
			//VIP의 추가 횟수를 -1 해줍니다.
			if(GameHandler.data.vipContinueCount > 0)
			{
				GameHandler.data.vipContinueCount--;
			}
			if(GameHandler.data.isPlayerAIMode)
				Time.timeScale = GameHandler.dungeonUI.autoSpeed;
			else
				Time.timeScale = GameHandler.data.baseGameSpeed;

			//선택한 객체, 타일 관련 처리 초기화
			ResetPickingData();

			GameHandler.direction.ContinueGameByGEM();
		}

		#region pvp timer
		/// <summary>
		/// Arena only. Shows the full turn time, records the start, and starts the opponent
		/// watchdog when the enemy is a remote player.
		/// </summary>
		protected void StartBattleTimer()
		{
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.ArenaDungeon)
			{
				return;
			}

			GameHandler.dungeonUI.SetTimer(_battleTime);

			_startTime = Time.time;
			_isStartTimer = true;

			StartOpponentTimer();
		}

		/// <summary>
		/// Arena only. Resets elapsed and away time and refills _battleTime, so the next turn
		/// starts with the full limit.
		/// </summary>
		protected void StopBattleTimer()
		{
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.ArenaDungeon)
			{
				return;
			}

			_isStartTimer = false;
			GameHandler.data.gameProcessTime = 0.0f;
			_unFocusTime = 0.0f;
			_battleTime = _limitBattleTime;

			StopOpponentTimer();
		}

		/// <summary>
		/// Arena turn countdown. Elapsed time is Time.time minus the start plus time away. With a
		/// 30-second limit, a start at 100, a clock at 112.4 and 5 seconds away, elapsed is 17.4
		/// and the timer shows 13.
		/// </summary>
		protected void UpdateBattleTimer()
		{
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.ArenaDungeon)
			{
				return;
			}

			if(!_isStartTimer)
			{
				return;
			}

			GameHandler.data.gameProcessTime = Time.time - _startTime;
			GameHandler.data.gameProcessTime += _unFocusTime;
			GameHandler.dungeonUI.SetTimer(_battleTime - (int)GameHandler.data.gameProcessTime);

			// When time runs out, the timer stops. On the player's turn any drag is undone and the
			// UI is reset, and the AI plays the turn through AISkill.
			if(GameHandler.data.gameProcessTime >= _limitBattleTime)
			{
				_isStartTimer = false;
				GameHandler.data.gameProcessTime = 0.0f;
				_unFocusTime = 0.0f;
				_battleTime = _limitBattleTime;

				//선택중이라면 원래위치로 되돌려보내고, 강제로 AI가 대처하도록 한다.
				if(GameHandler.data.currentTeam == GameHandler.data.playerTeam)
				{
					//if select tile creature, than initialize data processing;
					TileHandler.ShowMovableMark(null, false);
					GameHandler.direction.HideAllTargetMark();
					GameHandler.damage.HideExpectCombatDataFont();

					if(_pickedCreature != null)
					{
						_pickedCreature.ResetPosForCancelTileSelect();
						_pickedCreature.UpdateSortingLayer();
						_pickedCreature.GetCreatureskill().StopPortraitAnimation();
					}

					ResetPickingData();
					GameHandler.dungeonUI.OnCancelClickUserPortrait();
					ChangeCombatState(CombatState.AISkill);
				}
			}
		}

		/// <summary>
		/// Records the tower start on unscaled time, so slow motion and speed-up do not change the
		/// measured run time.
		/// </summary>
		private void StartChallengeTowerTimer()
		{
			if(GameHandler.data.regionType != RegionType.ChallengeTower)
			{
				return;
			}
			
			// Shares _startTime and _isStartTimer with the arena timer. This is why
			// UpdateBattleTimer and this timer each check their own dungeon or region type first.
			_startTime = Time.unscaledTime;
			_isStartTimer = true;
		}

		private void UpdateChallengeTowerTimer()
		{
			if (GameHandler.data.regionType != RegionType.ChallengeTower)
			{
				return;
			}

			if(!_isStartTimer)
			{
				return;
			}

			// The tower clock freezes when the result is Defeat or Giveup, and keeps the
			// elapsed time in continueTime; a later start adds it back so a continued run keeps
			// its total.
			if(GameHandler.data.resultState == ResultState.Defeat || GameHandler.data.resultState == ResultState.Giveup)
			{
				_isStartTimer = false;
				GameHandler.data.continueTime = GameHandler.data.gameProcessTime;
				return;
			}

			// While the UI is paused the time is not refreshed.
			if(GameHandler.dungeonUI.isPause)
			{
				return;
			}

			// Adds the time saved in continueTime to the current run. For example, 40 seconds
			// before a defeat plus 15 seconds since the restart shows 55.
			GameHandler.data.gameProcessTime = Time.unscaledTime - _startTime + GameHandler.data.continueTime;
			GameHandler.dungeonUI.SetChallengeModeTimer(GameHandler.data.gameProcessTime);
		}

		protected virtual void UpdateBloodArenaTimer() {}

		/// <summary>
		/// Only starts when the enemy is a remote player. An AI enemy cannot time out.
		/// </summary>
		protected void StartOpponentTimer()
		{
			if (GameHandler.data.currentTeam == GameHandler.data.enemyTeam && GameHandler.data.isEnemyAIMode == false)
			{
				_startTimeOpponent = Time.time;
				_isStartOpponentTimer = true;
			}
		}

		protected void StopOpponentTimer()
		{
			_isStartOpponentTimer = false;
			_processTimeOpponent = 0.0f;
		}

		/// <summary>
		/// Watches the remote opponent. If the enemy switches to AI the watch stops. When elapsed
		/// time reaches the turn limit plus ten seconds, for example 40 seconds with a 30-second
		/// limit, TIMEOUT_OPPONENT is sent once and the watch stops.
		/// </summary>
		private void UpdateOpponentTimer()
		{
			if (!_isStartOpponentTimer)
			{
				return;
			}

			if (GameHandler.data.isEnemyAIMode)
			{
				StopOpponentTimer();
				return;
			}

			_processTimeOpponent = Time.time - _startTimeOpponent;

			if (_processTimeOpponent >= _limitBattleTime + 10.0f)
			{
				_isStartOpponentTimer = false;
				_processTimeOpponent = 0.0f;

				if (GameHandler.data.isEnemyAIMode == false)
				{
					Request request = new Request();
					request.serial = 1;

					NetSingleton<ArenaNetHandler_Clone>.instance.Send(C2S_Command.TIMEOUT_OPPONENT, request, null, true, NorreNor.EncryptionMode.kNone);
				}
			}
		}

		/// <summary>
		/// Started on each entry to SelectTile and stopped when a creature is picked, so the talk
		/// box only appears while the player is idle.
		/// </summary>
		private void StartSpeechWaitTimer()
		{
			_startSpeechWaitTime = Time.time;
			_speechWaitTime = 0f;
			_isSpeechWait = true;
		}

		protected void StopSpeechWaitTimer()
		{
			_isSpeechWait = false;
			_startSpeechWaitTime = 0f;
			_speechWaitTime = 0f;
		}
		#endregion pvp timer

		private void UpdateSpeechWaitTimer()
		{
			if (!_isSpeechWait)
			{
				return;
			}

			// Whole seconds since the start. The test "greater than 10" first passes at 11
			// seconds, because 10.9 is truncated to 10.
			int processTimer = (int)(Time.time - _startSpeechWaitTime);
			if (_speechWaitTime != processTimer)
			{
				_speechWaitTime = processTimer;
			}

			if (_speechWaitTime > 10.0f) //입력없을경우 10초 후 대기 말풍선.
			{
				List<CreatureActivatior> aliveCrtList = GameHandler.data.GetAliveCreatureList(GameHandler.data.currentTeam);
				if (aliveCrtList.Count == 0)
				{
					return;
				}

				// The index is clamped to the last element, so an upper bound that includes Count
				// still picks a valid creature.
				int randomValue = Util.RANDOM.GetRandom(0, aliveCrtList.Count);
				if (randomValue >= aliveCrtList.Count)
				{
					randomValue = aliveCrtList.Count - 1;
				}
				aliveCrtList[randomValue].CommandWaitTalkBox();

				// Restarting the clock repeats the talk box about every eleven seconds while the
				// player stays idle.
				_startSpeechWaitTime = Time.time;
				_speechWaitTime = 0f;
			}
		}

		/// <summary>
		/// Toggles pause by setting timeScale to 0. Resuming restores the auto speed in player AI
		/// mode and the base speed otherwise. With no combat state it does nothing.
		/// </summary>
		private void PauseInGameProcessor()
		{
			//_combatState가 없는 상태에서는 pause를 처리하지 않는다.
			if(GameHandler.data.combatState == CombatState.None)
				return;

			_isPause = !_isPause;

			if(_isPause)
			{
				Time.timeScale = 0;
			}
			else
			{
				if (GameHandler.data.isPlayerAIMode)
				{
					Time.timeScale = GameHandler.dungeonUI.autoSpeed;
				}
				else
				{
					Time.timeScale = GameHandler.data.baseGameSpeed;
				}
			}
		}

		/// <summary>
		/// Registered with the dungeon UI in LoadingGame, so turning on auto can start the AI skill
		/// phase at once.
		/// </summary>
		public void DirectRunPlayerAI()
		{
			ChangeCombatState(CombatState.AISkill);
		}
		
		//ChildClass For PVP
		protected virtual void SEND_SyncCheck()
		{
		}

		//ChildClass For PVP
		protected virtual void SEND_MoveCommand(creatures.Command.CommandType type)
		{
		}
		
		/// <summary>
		/// Make Combat State & Logic
		/// </summary>
		protected virtual void ChangeCombatState(CombatState state)
		{
			/// if current state is result, than state lock!
			if(GameHandler.data.combatState == CombatState.Result)
			{
				return;
			}

			/// if state is same, than pass;
			if(state == GameHandler.data.combatState)
			{
				return;
			}

			GameHandler.data.combatState = state;
			switch(GameHandler.data.combatState)
			{
				case CombatState.StartGame:				StartGame();															break;
				case CombatState.SelectTile:			StartSpeechWaitTimer();
														if(GameHandler.data.isPlayerAIMode)
														{
															ChangeCombatState(CombatState.AISkill);
														}
														break;
				case CombatState.SelectTileEnemy:		StartBattleTimer();
														StartSpeechWaitTimer();													break;
				case CombatState.Move:					StopBattleTimer();
														StartCoroutine(CreatureMoveCoroutine());								break;
				case CombatState.PvPEnemyMove:			StopBattleTimer();
														StartCoroutine(PvPEnemyMoveCoroutine());								break;
				case CombatState.Jump:					StopBattleTimer();
														StartCoroutine(CreatureJumpCoroutine());								break;
				case CombatState.Stay:					StopBattleTimer();
														StartCoroutine(CreatureStay_SamePlaceCoroutine());						break;
				case CombatState.AISkill:				StartCoroutine(AISkillCoroutine());										break;
				case CombatState.AIMove:				StartCoroutine(AIMoveCoroutine());										break;
				case CombatState.RunChargedSkill:		StartCoroutine(GameHandler.combat.RunChargedSkillCoroutine(_pickedCreature));							break;
				case CombatState.Combat:				GameHandler.combat.RunCombat(_pickedCreature);							break;
				case CombatState.CheckAreaClear:		StartCoroutine(CheckAreaClearCoroutine());								break;
				case CombatState.UpdateFieldSkill:		StartCoroutine(UpdateFieldSkillCoroutine());							break;
				case CombatState.ChangeTurn:			StartCoroutine(ChangeTurnCoroutine());									break;
				case CombatState.PrepareTurn:			StartCoroutine(PrepareTurnCoroutine());									break;
				// StopAllCoroutines ends every running phase coroutine of this component,
				// including the one that asked for Result, before ResultCoroutine starts. That is
				// why it is started after the stop.
				case CombatState.Result:
				{
					StopBattleTimer();
					StopSpeechWaitTimer();
					StopAllCoroutines();
					StartCoroutine(ResultCoroutine());
					break;
				}
			}
		}

		/// <summary>
		/// 1. 선택객체, 타일과 관련된 모든것을 초기화 해준다.
		/// </summary>
		protected void ResetPickingData()
		{
			GameHandler.direction.ShowCurrentTileMark(_pickedTile, false);
			GameHandler.direction.ShowSelectedTileMark(_mousePickedTile, false);
			TileHandler.ShowMovableMark (null, false);

			//replay는 picking data를 초기화하면 pickedcrt가 사라지는 문제가 있다.2018.04.10
			if(GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.ReplayDungeon)
			{
				_pickedCreature = null;
				_selectedTile = null;
			}

			_mousePickedTile = null;
			_isMouseDown = false;
		}

		/// <summary>
		/// Opens the named dialogue only if its scenario is not already complete, and records it in
		/// storyDialogList. Callers pass their next step as func and only call it themselves when
		/// this returns false, so a continuation runs once whether or not a dialogue opens.
		/// </summary>
		private bool OpenDialog(string dialogName, bool isPause, params EventDelegate.Callback[] func)
		{
			if(!GSingleton<StorageScenario>.instance.IsCompleteScenario(dialogName))
			{
				_dialogPopup.LoadDialog(dialogName, func);
				_dialogPopup.OpenDialogBox(isPause);

				GameHandler.data.storyDialogList.Add(dialogName);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Skipped for a saved run, so a continued game does not replay the intro. A table name of
		/// "none" means no dialogue.
		/// </summary>
		private bool PreDungeonDialogue(params EventDelegate.Callback[] funcs)
		{
			if(GSingleton<StorageDungeon>.instance.IsHaveSaveData())
			{
				return false;
			}

			string dialogName = TableDungeon.GetPreDungeonDialogue(GameHandler.data._currentDungeonNo);

			if(dialogName.Equals("none"))
			{
				return false;
			}

			return OpenDialog(dialogName, false, funcs);
		}

		/// <summary>
		/// Only applies in the last area, where the boss stands.
		/// </summary>
		private bool PreBossDialogue(params EventDelegate.Callback[] funcs)
		{
			if(!GameHandler.data.isLastArea)
			{
				return false;
			}

			string dialogName = TableDungeon.GetPreBossDialogue(GameHandler.data._currentDungeonNo);
			if(dialogName.Equals("none"))
			{
				return false;
			}

			return OpenDialog(dialogName, false, funcs);
		}

		/// <summary>
		/// Unlike the other two, it does not check the area or save data. It only depends on the
		/// table name and whether the scenario is complete.
		/// </summary>
		private bool PostBossDialogue(params EventDelegate.Callback[] funcs)
		{
			string dialogName = TableDungeon.GetPostBossDialogue(GameHandler.data._currentDungeonNo);

			if(dialogName.Equals("none"))
			{
				return false;
			}

			return OpenDialog(dialogName, false, funcs);
		}
	}
}
