/*
 * Runs the timed challenge-arena version of a dungeon battle on top of the shared
 * DungeonProcessor. LoadingGameCoroutine swaps in the arena deck, spawns the player and then the
 * enemy creatures with appearance pauses, and may create dungeon objects. It then fires the
 * opening team skills, shows the full time limit and switches to StartGame. StartGameCoroutine
 * plays the start and turn texts, hands the first turn to tile selection or the AI, and starts a
 * stopwatch. From then on, UpdateBloodArenaTimer turns the stopwatch reading into the remaining
 * time, refreshes the UI and ends the match as a time-over result once it reaches zero.
 */
namespace Creatures
{
public class DungeonProcessorChallengeArena : DungeonProcessor 
{	
	#region MonoBehaviour.																								//
	//==============================================================================================================//
	// MonoBehaviour. 																								//
	//==============================================================================================================//
	
	private void Awake()
	{
		// Both lifecycle hooks only forward to the base class, so all shared setup and per-frame
		// work stays in DungeonProcessor.
		base.Awake();
	}
	
	private void Update()
	{
		base.Update();
	}
	#endregion


	#region Initialize.																									//
	//==============================================================================================================//
	// Initialize. 																									//
	//==============================================================================================================//
	private float _challengeArenaLimitTime;
	/// <summary>
	/// Seconds counted so far, capped at the limit; the remaining time shown is the limit minus
	/// this value.
	/// </summary>
	private float _elapsedTime;
	protected override System.Collections.IEnumerator LoadingGameCoroutine()
	{
 		/// PlayerCreature Create.
		// The run's team is the arena deck.
		GSingleton<StorageUser>.instance.ChangeToArenaDeck();
 		GameHandler.creature.CreatePlayerCreatureInGame();		
		// WaitForSeconds runs on scaled game time, so these spawn pauses get longer or shorter
		// with Time.timeScale.
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

		/// EnemyCreature Create.
		GameHandler.creature.CreateEnemyCreaturesChallengeArena();
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);
		
		/// 던젼 오브젝트 생성.
		if (GameHandler.data.GetAreaType() != AreaType.BigBoss && GameHandler.data.GetAreaType() != AreaType.RaidBoss)	
		{
			// Dungeon objects are made, and their wait applied, for every area type except BigBoss
			// and RaidBoss.
			GameHandler.dungeon.CreateDungeonObject();	
			yield return new UnityEngine.WaitForSeconds(GameHandler.direction.dungeonValue._dungeonObjectCreateWaitTime);
		}
		
		/// 리더 스킬 발동.
 		CreatureSkill.UseLeaderSkillForTeam(TeamEnum.None);
 		
 		/// 아이템 택티컬 셋 발동.
 		GameHandler.data.ApplyBuyingBuffSkillForPlayerCreature();

		/// 던젼 반 엘리 스킬 발동.
		if (GSingleton<StorageDungeon>.instance.IsHaveSaveData() == false)
		{
			// The skill only fires when StorageDungeon has no saved data. Its returned duration is
			// waited only in part (a 2 s effect gives a 1.4 s pause), so the next step overlaps
			// the end of the effect.
			float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(-1);
			yield return new UnityEngine.WaitForSeconds(waitTime * 0.7f);
		}
		
		/// 블러드 아레나.
		_challengeArenaLimitTime = TableInitData.GetChallengeArenaLimitTime(1);
		// The timer UI shows the full limit before the clock starts; the limit comes from the
		// table lookup with key 1.
		GameHandler.dungeonUI.SetChallengeModeTimer(_challengeArenaLimitTime);
		
		// Loading ends by moving to StartGame, which leads on to StartGameCoroutine below.
		ChangeCombatState(CombatState.StartGame);

		yield return null;
	}
	
	protected override System.Collections.IEnumerator StartGameCoroutine()
	{
		GameHandler.direction.ShowAnimationText(AnimTextType.StartGame);
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.textValue._startGameTextTime);
		
		// When a field-skill warning is printed, the warning text, the range preview and the
		// hiding of the range marks play before the turn text.
		if(GameHandler.direction.PrintFieldSkillWarning())
		{
			yield return  new UnityEngine.WaitForSeconds(GameHandler.direction.textValue._fieldSkillWarningTextTime);
			GameHandler.dungeon.ShowFieldSkillRange();
			yield return new UnityEngine.WaitForSeconds(GameHandler.direction.skillValue._showFieldSkillRangeTime);
			GameHandler.skillEffect.HideAllSkillRangeMark(true);
		}
		
		if (GameHandler.data.playerTeam == GameHandler.data.currentTeam)
		{
			GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);			
		}
		else
		{
			GameHandler.direction.ShowAnimationText(AnimTextType.EnemyTurn);			
		}
		
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.textValue._setTeamTurnTextTime);
		
		CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

		// The side that moves first decides the opening state: the player's side selects a tile,
		// the other side goes straight to the AI skill step.
		if (GameHandler.data.playerTeam == GameHandler.data.currentTeam)
		{
			ChangeCombatState(CombatState.SelectTile);
		}
		else
		{
			ChangeCombatState(CombatState.AISkill);
		}
		
		/// 블러드 아레나.
		StartBloodArenaTimer();

        // Set only after the timer has started, so anything waiting on this flag sees a running
        // clock.
        GameHandler.data.isReadyToStartGame = true;
	}
	#endregion



	/// 블러드 아레나 전용.
	#region BattleTimer.																									//
	//==============================================================================================================//
	// BattleTimer. 																								//
	//==============================================================================================================//
	private void StartBloodArenaTimer()
	{
		// The arena countdown does not use _startTime; it reads only the stopwatch.
		_startTime = UnityEngine.Time.time;	// 일단 유지.
		// This flag gates UpdateBloodArenaTimer; until it is set, every call returns at once.
		GameHandler.data.isStartChallengeArenaTimer = true;
		// The Stopwatch counts real wall-clock time, unaffected by Time.timeScale.
		GameHandler.data.elapsedTimeStopWatch.Start();
	}
	
	protected override void UpdateBloodArenaTimer()
	{
		// The early returns below only skip this update. The stopwatch keeps running through them.
		if (GameHandler.data.isStartChallengeArenaTimer == false) 
		{
			return;
		}
		
		if (GameHandler.data.combatState == CombatState.Result) 
		{
			return;
		}
		
		if (GameHandler.dungeonUI.isPause) 
		{
			return;
		}
		
		// Once the stopwatch reaches the limit it is frozen and elapsed is pinned to the limit
		// (limit 180, reading 181.2 → elapsed 180 → 0 left).
		if (GameHandler.data.elapsedTimeStopWatch.Elapsed.TotalSeconds >= _challengeArenaLimitTime) 
		{
			GameHandler.data.elapsedTimeStopWatch.Stop();
			_elapsedTime = _challengeArenaLimitTime;
		}
		else 
		{
			// Below the limit, elapsed is the stopwatch reading plus _unFocusTime (100 + 5 = 105
			// s, so 75 s are left with a 180 s limit).
			_elapsedTime = (float)GameHandler.data.elapsedTimeStopWatch.Elapsed.TotalSeconds;
			_elapsedTime += _unFocusTime;
		}

		// Stopwatch클래스를 와이파이 공유기 Off로 테스트 시.
		if (_elapsedTime < 0.0f) 
		{
			// A negative elapsed value is handled the same way as running out of time.
			GameHandler.data.elapsedTimeStopWatch.Stop();
			_elapsedTime = _challengeArenaLimitTime;
		}

		// This can go below zero when _unFocusTime pushes elapsed past the limit; the check below
		// clamps it to 0.
		GameHandler.data.gameProcessTime = _challengeArenaLimitTime - _elapsedTime;
		GameHandler.dungeonUI.SetChallengeModeTimer(GameHandler.data.gameProcessTime);
		
		if (GameHandler.data.gameProcessTime <= 0.0f) 
		{
			GameHandler.data.gameProcessTime = 0.0f;
			_unFocusTime = 0.0f;
			// Clearing the flag makes later calls return at the first check, so the time-over
			// result is raised only once.
			GameHandler.data.isStartChallengeArenaTimer = false;
			
			GameHandler.data.resultState = ResultState.ChallengeArenaTimeOver;
			// Time-over is recorded as its own result state before the switch to Result.
			ChangeCombatState(CombatState.Result);
		}
	}
	#endregion
}
}
