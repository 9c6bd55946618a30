/*
 * Runs a networked PvP duel on top of the shared DungeonProcessor. A fresh load or a reconnect
 * load sets the field-skill level to the lower of both leagues' levels, builds both teams from
 * StorageArena, runs the opening skills and sends LOADING_COMPLETE. A fresh load then polls until
 * the server's start notice arrives, or sends TIMEOUT_OPPONENT after 25 seconds. Server notices
 * reach OnNotifyDelegate, registered in OnEnable, which starts the game, plays opponent commands,
 * hands the enemy side to the AI on disconnect and applies the final result. The flags
 * _isWaitStartDuelNotify, _isNeedToSendSimpleSnapShot and _isReceivePvPResultPacket tie these
 * paths together; after a result arrives, no further move or sync packets are sent.
 */
using System.Collections;

namespace Creatures
{
public class DungeonProcessorPvP : DungeonProcessor 
{	
	#region Initialize.																									//
	//==============================================================================================================//
	// Initialize. 																									//
	//==============================================================================================================//
	private bool _isWaitStartDuelNotify;
	/// <summary>
	/// Stopped when an opponent's reconnect completes while a snapshot is still pending.
	/// </summary>
	private System.Diagnostics.Stopwatch _waitingStopWatch = new System.Diagnostics.Stopwatch();

	public void OnEnable()
	{
		// Registering on enable routes all arena server notices to this instance; the delegate
		// returns whether a notice was handled.
		NetSingleton<ArenaNetHandler_Clone>.instance.SetNotifyDelegate(OnNotifyDelegate);
	}

	private void OnDestroy()
	{
		Util.LOG.DebugUI("DungeonProcessorPvP.cs > OnDestroy()");
		base.OnDestroy();
	}
	
	/// DungeonProcessor에서 오버라이드해서 사용.
	protected override System.Collections.IEnumerator LoadingGameCoroutine()
	{
		/// 필드 스킬 레벨 저장.
		int myFieldSkillLevel = TableLeague.GetBattleFieldSkillLevel(GSingleton<StorageArena>.instance.duelPlayerInfo.league);
		// Both sides play with the lower field-skill level: league levels 3 and 5 give 3, and
		// equal levels give that same value.
		int enemyFieldSkillLevel = TableLeague.GetBattleFieldSkillLevel(GSingleton<StorageArena>.instance.duelEnemyInfo.league);
		
		if (myFieldSkillLevel < enemyFieldSkillLevel)
		{
			GameHandler.data.fieldSkillLevel = myFieldSkillLevel;
		}
		else 	
		{
			GameHandler.data.fieldSkillLevel = enemyFieldSkillLevel;
		}

		/// PlayerCreature Create.
		GameHandler.creature.CreateCreatureInBattleField(GSingleton<StorageArena>.instance.playerCreatureList, GSingleton<StorageArena>.instance.playerItemList, true);		
		// The same builder makes both teams; true marks the player's side and false the enemy's.
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);
		
		/// EnemyCreature Create.
		GameHandler.creature.CreateCreatureInBattleField(GSingleton<StorageArena>.instance.enemyCreatureList, GSingleton<StorageArena>.instance.enemyItemList, false);
		// The enemy portrait is set only after the enemy creatures exist.
		GameHandler.dungeonUI.SetEnemyCreaturePortrait();
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

		/// 던젼 오브젝트 생성.
		GameHandler.dungeon.CreateDungeonObject();	
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.dungeonValue._dungeonObjectCreateWaitTime);
		
		/// 리더 스킬 발동.
		CreatureSkill.UseLeaderSkillForTeam(TeamEnum.None);
		
		/// 던젼 반 엘리 스킬 발동.
		float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(-1);
		// Only 70% of the reverse-element skill's duration is waited before moving on.
		yield return new UnityEngine.WaitForSeconds(waitTime * 0.7f);
		
		/// 크리쳐 말풍선.
		GameHandler.data.blueTeamCreatures[0].AppearTalkBox();
		// Index 0 is read on both teams, so each team list needs at least one creature here.
		GameHandler.data.redTeamCreatures[0].AppearTalkBox();
		
		/// 아이템 옵션 발동.(파이터)
		ItemAbility.ActiveAllItemOption_Fighter();
		
		/// 듀얼 패킷 처리.
		SEND_LoadingComplete();
		
		/// 리플레이 셋팅.
		GameHandler.replay.InitReplayData(GSingleton<StorageArena>.instance.duelSnapshot);
		
		/// 듀얼 패킷 노티피하면 Start 호출.
		base.StartCoroutine(WaitStartDuelNotifyCoroutine());
	}
	
	/// <summary>
	/// Counts unscaled frame time, so the 25 s limit does not change with time scale. The loop ends
	/// when NOTIFY_START_DUEL or NOTIFY_DISCONNECTED_OPPONENT clears _isWaitStartDuelNotify.
	/// </summary>
	private System.Collections.IEnumerator WaitStartDuelNotifyCoroutine()
	{
		float waitTime = 0.0f;
		_isWaitStartDuelNotify = true;
		
		while (_isWaitStartDuelNotify)
		{
			waitTime += UnityEngine.Time.unscaledDeltaTime;
			
			// On timeout the request goes out with no response handler and the coroutine stops;
			// the wait flag stays set, so a later disconnect notice can still start the game with
			// the AI.
			if (waitTime > 25.0f)
			{
				/// TIMEOUT_OPPONENT 패킷 전송.
				creatures.Request rq = new creatures.Request();
				// Every request built in this file uses serial 1.
				rq.serial = 1;
				NetSingleton<ArenaNetHandler_Clone>.instance.Send(creatures.C2S_Command.TIMEOUT_OPPONENT, rq, null, true, NorreNor.EncryptionMode.kNone);
				
				yield break;
			}
			
			yield return null;
		}
	}
	#endregion
	
	
	#region PvP Game Reconnect.																							//
	//==============================================================================================================//
	// PvP Game Reconnect. 																							//
	//==============================================================================================================//
	protected override System.Collections.IEnumerator LoadingGameCoroutineByContinue()
	{
		Util.LOG.DebugInGame("########## LoadingGameCoroutineByContinue() : DungeonProcessorPvP");
		
		// The reconnect load polls once per frame until the duel snapshot for the reconnect has
		// arrived.
		while (!GSingleton<StorageArena>.instance.isReconnectReceiveDuelSnapShot)
		{
			yield return null;
		}
		
		/// 필드 스킬 레벨 저장.
		int myFieldSkillLevel = TableLeague.GetBattleFieldSkillLevel(GSingleton<StorageArena>.instance.duelPlayerInfo.league);
		int enemyFieldSkillLevel = TableLeague.GetBattleFieldSkillLevel(GSingleton<StorageArena>.instance.duelEnemyInfo.league);
		
		if (myFieldSkillLevel < enemyFieldSkillLevel)
		{
			GameHandler.data.fieldSkillLevel = myFieldSkillLevel;
		}
		else 	
		{
			GameHandler.data.fieldSkillLevel = enemyFieldSkillLevel;
		}
		
		/// PlayerCreature Create.
		GameHandler.creature.CreateCreatureInBattleField(GSingleton<StorageArena>.instance.playerCreatureList, GSingleton<StorageArena>.instance.playerItemList, true);		
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);
		
		/// EnemyCreature Create.
		GameHandler.creature.CreateCreatureInBattleField(GSingleton<StorageArena>.instance.enemyCreatureList, GSingleton<StorageArena>.instance.enemyItemList, false);
		GameHandler.dungeonUI.SetEnemyCreaturePortrait();
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);
		
		/// 던젼 오브젝트 생성.
		GameHandler.dungeon.CreateDungeonObjectByContinue();
		
		/// 리더 스킬 발동.
		CreatureSkill.UseLeaderSkillForTeam(TeamEnum.None);
		
		/// 던젼 반 엘리 스킬 발동.
		float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(-1);
		// Unlike the fresh load there is no dungeon-object pause and no talk boxes, and
		// LOADING_COMPLETE goes out last with no start-notice wait; a server notice drives
		// StartGame.
		yield return new UnityEngine.WaitForSeconds(waitTime * 0.7f);
		
		/// 아이템 옵션 발동.(파이터)
		ItemAbility.ActiveAllItemOption_Fighter();
		
		/// 리플레이 셋팅.
		GameHandler.replay.InitReplayData(GSingleton<StorageArena>.instance.duelSnapshot);
		
		// After a reconnect load, StartGame comes from the server's reconnect-complete or start
		// notice.
		SEND_LoadingComplete();
	}
	
	/// DungeonProcessor에서 오버라이드해서 사용.
	protected override System.Collections.IEnumerator StartGameCoroutine()
	{
		Util.LOG.DebugInGame("########## StartGameCoroutine() : StartGameCoroutine");
	
		// A fresh duel always opens on BlueTeam's turn, whichever team the player controls.
		GameHandler.data.currentTeam = TeamEnum.BlueTeam;
		GameHandler.direction.ShowAnimationText(AnimTextType.BattleStart);
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.textValue._startGameTextTime);
		
		/// 힐 필드 경고
		if (GameHandler.direction.PrintFieldSkillWarning()) 
		{
			// Unlike the arena variant, the range preview follows the warning at once, with no
			// separate warning-text wait.
			GameHandler.dungeon.ShowFieldSkillRange();
			yield return new UnityEngine.WaitForSeconds(GameHandler.direction.skillValue._showFieldSkillRangeTime);
			GameHandler.skillEffect.HideAllSkillRangeMark(true);
		}
		
		/// 팀 턴
		if (GameHandler.data.playerTeam == GameHandler.data.currentTeam) 
		{
			GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);			
		}
		else 
		{
			GameHandler.direction.ShowAnimationText(AnimTextType.EnemyTurn);			
		}
		
		// The battle timer starts before the turn arrow and the state change.
		StartBattleTimer();
		
		CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

		if (GameHandler.data.playerTeam == GameHandler.data.currentTeam)
		{
			ChangeCombatState(CombatState.SelectTile);
		}
		else
		{
			// On the enemy's turn, isEnemyAIMode (set from connected_opponent at start) picks
			// local AI, or SelectTileEnemy to wait for the opponent's commands.
			if (GameHandler.data.isEnemyAIMode)
			{
				ChangeCombatState(CombatState.AISkill);
			}
			else
			{
				ChangeCombatState(CombatState.SelectTileEnemy);
			}
		}
	}
	
	protected override System.Collections.IEnumerator StartGameReconnectCoroutine()
	{
		Util.LOG.DebugInGame("########## StartGameReconnectCoroutine()");
		
		/// 재접속에 필요한 데이터 셋팅.
		GameHandler.data.InitPvPDataReconnect();
		
		/// 팀 턴
		if (GameHandler.data.currentTeam == GameHandler.data.playerTeam) 
		{
			// On a reconnect the turn text plays at once, with no start text or field-skill
			// preview.
			GameHandler.direction.ShowAnimationText(AnimTextType.PlayerTurn);			
		}
		else 
		{
			GameHandler.direction.ShowAnimationText(AnimTextType.EnemyTurn);			
		}
		
		StartBattleTimer();
		
		CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();

		// Only the player's turn sets a state here; on the enemy's turn the state is left as it is
		// and incoming commands are waited for.
		if (GameHandler.data.currentTeam == GameHandler.data.playerTeam)
		{
			/// 턴 시작시에 서버에서 실시간으로 체크해서 준다.
			if (GameHandler.creature.IsCheckMoveableCreatures())
			{
				// When IsCheckMoveableCreatures reports true, the turn goes to Stay instead of
				// tile selection.
				ChangeCombatState(CombatState.Stay);
			}
			else
			{
				ChangeCombatState(CombatState.SelectTile);
			}
			
		}
		
		// Setting this last releases any ProcessReceiveCommand coroutines that were waiting for
		// the game to be ready.
		GameHandler.data.isReadyToStartGame = true;

		yield return null;
	}
	
	/// <summary>
	/// When an opponent has reconnected and the enemy's turn begins, the AI is turned off and a
	/// simple snapshot is sent. The coroutine then waits until a notice clears
	/// _isNeedToSendSimpleSnapShot before the turn goes on.
	/// </summary>
	protected override System.Collections.IEnumerator PrepareTurnCoroutine()
	{
		/// 재접속시 무승부 처리가 필요해서 내 상대편 모든 크리쳐가 죽은 상황에서는 처리 하지 않는다.
		if (_isNeedToSendSimpleSnapShot && GameHandler.data.currentTeam == GameHandler.data.enemyTeam)
		{
			GameHandler.data.isEnemyAIMode = false;
			
			SEND_SimpleSnapShot();
			
			// Cleared by NOTIFY_RECONNECTED_COMPLETE or NOTIFY_DISCONNECTED_OPPONENT in
			// OnNotifyDelegate.
			while (_isNeedToSendSimpleSnapShot)
			{
				yield return null;
			}
			
			// Closes the reconnect popup that SEND_SimpleSnapShot opened.
			MonoSingleton<InstancePopup>.instance.ForceCloseInstacnePopup();
		}
		
		CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();
		
		bool isStayMove = false;
		
		/// 턴 시작시에 서버에서 실시간으로 체크해서 준다.
		if (GameHandler.creature.IsCheckMoveableCreatures())	
		{
			isStayMove = true;
		}
		
		if (isStayMove)
		{
			// Even on a stay turn, if either dead check reports true the flow goes to
			// CheckAreaClear instead.
			if (GameHandler.creature.CheckDeadPlayerCreatures() || GameHandler.creature.CheckDeadEnemyCreatures())
			{
				ChangeCombatState(CombatState.CheckAreaClear);
				yield break;
			}
			
			// On a stay turn for a human opponent, no state is set here.
			if (GameHandler.data.currentTeam == GameHandler.data.playerTeam) 
			{
				ChangeCombatState(CombatState.Stay);
			}
			else if (GameHandler.data.isEnemyAIMode)
			{
				ChangeCombatState(CombatState.Stay);
			}
		}
		else 
		{
			// The battle timer restarts only on turns without a stay move.
			StartBattleTimer();
									
			if (GameHandler.data.currentTeam == GameHandler.data.playerTeam)
			{
				ChangeCombatState(CombatState.SelectTile);
			}
			/// PvE 일 때 인 것 처럼 사용중인 IsEnemyAIMode 값으로 조건 처리 해준다.
			else if (GameHandler.data.isEnemyAIMode)
			{
				ChangeCombatState(CombatState.AISkill);
			}
			/// 연결이 끊겼다가 다시 붙었을 때는 항상 이부분으로 들어와야 한다.
			else
			{
				ChangeCombatState(CombatState.SelectTileEnemy);
			}
		}
	}
	
	protected override void ChangeCombatState(CombatState state)
	{
		// While a restart is pending, every state request collapses to None, without the base
		// logic or any packet.
		if (_isHaveToRestart)
		{
			GameHandler.data.combatState = CombatState.None;
			return;
		}
		
		// The base transition runs first; MovePvP then also sends the MOVE command, stops the
		// timer and starts the move coroutine.
		base.ChangeCombatState(state);
		
		switch (state)
		{
		case CombatState.MovePvP:
			
			SEND_MoveCommand(creatures.Command.CommandType.MOVE);
			StopBattleTimer();
			
			base.StartCoroutine(CreatureMoveCoroutine());
			break;
		
		default :
			break;
		}
	}
	#endregion
	
	
	#region Packet.																										//
	//==============================================================================================================//
	// Packet. 																										//
	//==============================================================================================================//
	protected override void SEND_MoveCommand(creatures.Command.CommandType commandType)
	{
        // 결과 수신후 부터는 패킷을 보내지 않는다.
        if (_isReceivePvPResultPacket)
        {
            // Once the result has arrived, no more commands go out.
            return;
        }

	    // A MOVE request carries the picked creature's formation index and the selected tile id,
	    // so _pickedCreature and _selectedTile must be set beforehand. Other command types send
	    // only the type.
	    creatures.Request req = new creatures.Request();
	    req.command = new creatures.Command();
	    req.serial = 1;
	    req.command.type = commandType;

	    if (commandType == creatures.Command.CommandType.MOVE)
	    {
	        req.command.target_creature = (int)_pickedCreature.GetCreatureGameData().formation;
	        req.command.target_pos = _selectedTile._tileId;
	    }

	    // The command is appended to the duel snapshot after sending, so the snapshot lists local
	    // and received commands in the order they are handled here.
	    NetSingleton<ArenaNetHandler_Clone>.instance.Send(
	        creatures.C2S_Command.DUEL_COMMAND,
	        req,
	        Response_DUEL_COMMAND,
	        true,
	        NorreNor.EncryptionMode.kNone);
		
		/// 듀얼 스냅샷 저장.
		GSingleton<StorageArena>.instance.duelSnapshot.commands.Add(req.command);
	}
	
	protected override void SEND_SyncCheck()
	{
		// Sync checks are sent only when the stored processor type is ArenaDungeon.
		if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.ArenaDungeon)
		{
			return;
		}
	
        // 결과 수신후 부터는 패킷을 보내지 않는다.
        if (_isReceivePvPResultPacket)
        {
            return;
        }
		
		creatures.Request request = new creatures.Request();
		request.serial = 1;
		
		request.sync_check = new creatures.SyncCheck();
		// The counter goes up before use, so the first check sends serial 1. The same counter
		// becomes sync_serial in the simple snapshot.
		GameHandler.data.syncCount += 1;
		request.sync_check.serial = GameHandler.data.syncCount;
		request.sync_check.blue_hp = new System.Collections.Generic.List<int>();
		request.sync_check.red_hp = new System.Collections.Generic.List<int>();
		
		// Each team always reports four HP slots padded with zeros: a three-creature blue team
		// sends [hp0, hp1, hp2, 0].
		for (int i = 0 ; i < 4 ; i++)
		{
			if (i >= GameHandler.data.blueTeamCreatures.Count)
			{
				request.sync_check.blue_hp.Add(0);
			}
			else
			{
				request.sync_check.blue_hp.Add(GameHandler.data.blueTeamCreatures[i].GetCreatureHp());
			}
		}
		
		for (int i = 0 ; i < 4 ; i++)
		{
			if (i >= GameHandler.data.redTeamCreatures.Count)
			{
				request.sync_check.red_hp.Add(0);
			}
			else
			{
				request.sync_check.red_hp.Add(GameHandler.data.redTeamCreatures[i].GetCreatureHp());
			}
		}
		
		/// Response를 처리해서 보정 적용하지만 일단 이렇게 사용하기.
		NetSingleton<ArenaNetHandler_Clone>.instance.Send(
			creatures.C2S_Command.SYNC_CHECK,
			request,
			Response_SYNC_CHECK,
			true,
			NorreNor.EncryptionMode.kNone);
	}
	
	private void SEND_LoadingComplete()
	{
		creatures.Request request = new creatures.Request();
		// The request body is empty apart from its serial.
		request.serial = 1;
		
		NetSingleton<ArenaNetHandler_Clone>.instance.Send(
			creatures.C2S_Command.LOADING_COMPLETE,
			request,
			Response_LOADING_COMPLETE,
			true,
			NorreNor.EncryptionMode.kNone);
	}
	
	/// <summary>
	/// The simple snapshot carries the server-random sync count, the field-skill set index, the
	/// current sync serial, the field-skill ranges, each dungeon object's id and tile, and both
	/// troops.
	/// </summary>
	private void SEND_SimpleSnapShot()
	{
		creatures.Request request = new creatures.Request();
		request.serial = 1;
		
		request.simple_snapshot = new creatures.Request.SimpleSnapshot();
		request.simple_snapshot.random_count = GameHandler.data.serverRandom.sync_count_;
		request.simple_snapshot.skill_table_index = GameHandler.data.gameProcessData.fieldSkillSet.orderIndex;
		request.simple_snapshot.sync_serial = GameHandler.data.syncCount;
		
		request.simple_snapshot.field_skill_position = new System.Collections.Generic.List<int>();
		request.simple_snapshot.field_skill_position.AddRange(GameHandler.dungeon.GetFieldSkillRanges());
		
		// On a freshly built request this list is created here before objects are added.
		if (request.simple_snapshot.objects == null)
		{
			request.simple_snapshot.objects = new System.Collections.Generic.List<creatures.Object>();
		}
		
		foreach (TileObject tileObject in GameHandler.data.dungeonObjectList)
		{
			creatures.Object dObject = new creatures.Object();
			dObject.data_id = tileObject.objectId;
			dObject.position = tileObject.tileId;
			request.simple_snapshot.objects.Add(dObject);
		}
		
		request.simple_snapshot.blue_troop = new System.Collections.Generic.List<creatures.Creature>();
		request.simple_snapshot.red_troop = new System.Collections.Generic.List<creatures.Creature>();
		
		bool isSearch = false;

		// Troops are ordered by formation from Leader up to index 3, not by list order; a
		// formation with no creature gets a default Creature, so the server still sees four slots.
		for (Formation cFormation = Formation.Leader; (int)cFormation < 4; cFormation++)
		{
			isSearch = false;
			
			foreach (CreatureActivatior blueCreature in GameHandler.data.blueTeamCreatures)
			{
				if (blueCreature.GetCreatureGameData().formation == cFormation)
				{
					isSearch = true;
					request.simple_snapshot.blue_troop.Add(blueCreature.GetCreatureTroop());
				}
			}
			
			if (isSearch == false)
			{
				creatures.Creature dummyCreature = new creatures.Creature();
				request.simple_snapshot.blue_troop.Add(dummyCreature);
			}
		}
		
		for (Formation cFormation = Formation.Leader; (int)cFormation < 4; cFormation++)
		{
			isSearch = false;
			
			foreach (CreatureActivatior redCreature in GameHandler.data.redTeamCreatures)
			{
				if (redCreature.GetCreatureGameData().formation == cFormation)
				{
					isSearch = true;
					request.simple_snapshot.red_troop.Add(redCreature.GetCreatureTroop());
				}
			}
			
			if (isSearch == false)
			{
				creatures.Creature dummyCreature = new creatures.Creature();
				request.simple_snapshot.red_troop.Add(dummyCreature);
			}
		}
		
		NetSingleton<ArenaNetHandler_Clone>.instance.Send(
			creatures.C2S_Command.SNAPSHOT,
			request,
			Response_SNAPSHOT,
			true,
			NorreNor.EncryptionMode.kNone);
		
		// The popup stays open for up to 600 s and is closed by PrepareTurnCoroutine once the
		// snapshot wait ends.
		InstancePopup.OpenAndSetPopup("ReconnectArena_02", true, 600f);
	}
	#endregion
	
	
	
	#region Response.																									//
	//==============================================================================================================//
	// Response. 																									//
	//==============================================================================================================//
	private void Response_SYNC_CHECK(creatures.Response msg)
	{
		// Corrections apply only when the server flags an HP revision; entry i overwrites creature
		// i of the matching team list.
		if (msg.is_pvp_hp_revision)
		{
			if (msg.hp_revision_data.blue_hp != null)
			{
				for (int i = 0 ; i < msg.hp_revision_data.blue_hp.Count ; i++)
				{
					// Entries beyond the team's size are skipped: four red values for a
					// two-creature red team update indices 0 and 1 only.
					if (i > GameHandler.data.blueTeamCreatures.Count - 1)
					{
						continue;
					}
					GameHandler.data.blueTeamCreatures[i].SetCreatureHP(msg.hp_revision_data.blue_hp[i]);
				}
			}
			
			if (msg.hp_revision_data.red_hp != null)
			{
				for (int i = 0 ; i < msg.hp_revision_data.red_hp.Count ; i++)
				{
					if (i > GameHandler.data.redTeamCreatures.Count - 1)
					{
						continue;
					}
					GameHandler.data.redTeamCreatures[i].SetCreatureHP(msg.hp_revision_data.red_hp[i]);
				}
			}
		}
	}
	
	private void Response_DUEL_COMMAND(creatures.Response msg)
	{
		
	}
	
	private void Response_SNAPSHOT(creatures.Response msg)
	{
		
	}
	
	private void Response_LOADING_COMPLETE(creatures.Response msg)
	{
	}
	#endregion

	
	#region Notify.																										//
	//==============================================================================================================//
	// Notify. 																										//
	//==============================================================================================================//
	public bool OnNotifyDelegate(int rmiId, creatures.Response msg)
	{
		// The wait overlay closes on every notice, including ones this switch does not handle.
		WaitCollider.Close();

		switch ((creatures.S2C_Command)rmiId)
		{		
		// PvP 시작 콜.
		case creatures.S2C_Command.NOTIFY_START_DUEL:		
			/// 로딩 중일 때 처리.
			/// 로딩 끝나고 처리하는 방법도 있지만 로딩 중 일때 바로 처리((당연히 로딩 컨티뉴가 완료 되었을 시점).
			/// PvP Loading은 한쪽만 요청했을 때 바로 시작하지 않고 양쪽 다 요청했을 때 시작해야 한다.
			GameHandler.data.isReadyToStartGame = true;
			// If the opponent was not connected when the duel started, the enemy side is played by
			// the local AI.
			GameHandler.data.isEnemyAIMode = !msg.connected_opponent;
			// Clearing this ends WaitStartDuelNotifyCoroutine before its timeout.
			_isWaitStartDuelNotify = false;
			
			ChangeCombatState(CombatState.StartGame);
			break;
		
		/// 스킬 사용.
		case creatures.S2C_Command.NOTIFY_DUEL_COMMAND:	
			// Each received command gets its own coroutine, which waits until the game is ready
			// and the enemy's turn can take it.
			base.StartCoroutine(ProcessReceiveCommand(msg.command));
			break;
			
		/// 상대 연결 실패 콜.
		case creatures.S2C_Command.NOTIFY_DISCONNECTED_OPPONENT:
			// A disconnect while waiting for the start notice starts the game straight away with
			// the AI on the enemy side.
			if (_isWaitStartDuelNotify)
			{
				_isWaitStartDuelNotify = false;
				
				GameHandler.data.isReadyToStartGame = true;
				GameHandler.data.isEnemyAIMode = true;
				
				ChangeCombatState(CombatState.StartGame);
			}
			else
			{
				/// 로딩 중이면서 접속이 끊겨버린 경우. 무조건 처리해야 한다.
				if (_isNeedToSendSimpleSnapShot)
				{
					/// 이후 다시 재접속 할 경우 false로 체크하기 위해 false로.
					_isNeedToSendSimpleSnapShot = false;
					
					// Clearing the pending-snapshot flag also releases the wait loop in
					// PrepareTurnCoroutine.
					GameHandler.data.isEnemyAIMode = true;
				}
				else 
				{
					/// 중복 처리 안 되도록.
					if (GameHandler.data.isEnemyAIMode == false) 
					{
						// The AI switch happens once. The enemy's turn is force-started only if
						// the state is SelectTileEnemy or None and the enemy side is to move.
						GameHandler.data.isEnemyAIMode = true;
						
						if (GameHandler.data.combatState == CombatState.SelectTileEnemy 
						|| GameHandler.data.combatState == CombatState.None)
						{
							/// 현재 적군의 턴 일 경우 턴 강제 시작.
							if (GameHandler.data.currentTeam == GameHandler.data.enemyTeam) 
							{
								StartBattleTimer();
															
								if (GameHandler.creature.IsCheckMoveableCreatures()) 
								{
									ChangeCombatState(CombatState.Stay);
								}
								else 
								{
									ChangeCombatState(CombatState.AISkill);
								}
							}
						}
					}
				}
			}
			break;
			
		/// 상대 재연결 콜.
		case creatures.S2C_Command.NOTIFY_RECONNECTED_OPPONENT:
			// This flag is acted on at the start of the next enemy turn in PrepareTurnCoroutine.
			_isNeedToSendSimpleSnapShot = true;
			break;
			
		/// 상대 리컨텍트 완료 콜.
		case creatures.S2C_Command.NOTIFY_RECONNECTED_COMPLETE:
			// After the game has started, completion only clears a pending snapshot; before it has
			// started, this notice serves as the start signal.
			if (GameHandler.data.isReadyToStartGame)
			{
                if (_isNeedToSendSimpleSnapShot)
                {
                    /// 이후 다시 재접속 할 경우 false로 체크하기 위해 false로.
                    _isNeedToSendSimpleSnapShot = false;

                    /// 스냅샷 카운트 체크 중지.
                    _waitingStopWatch.Stop();
                }
			}
			else
			{
				GameHandler.data.isReadyToStartGame = true;
				ChangeCombatState(CombatState.StartGame);
			}
			break;
			
		/// PvP 결과 콜.
		case creatures.S2C_Command.NOTIFY_GAME_OVER:
			
			Util.LOG.DebugNetwork("InGameProcessorPvP.cs>> NOTIFY_GAME_OVER");
			
			// VICTORY and DEFEAT map directly; any other value is treated as a draw and also sends
			// a READ_DATA report.
			creatures.Response.DuelResult.Result dueltResult = msg.duel_result.victory_of_defeat;
			
			if (dueltResult == creatures.Response.DuelResult.Result.VICTORY)
			{
				GameHandler.data.resultState = ResultState.Victory;
			}
	        else if (dueltResult == creatures.Response.DuelResult.Result.DEFEAT)
			{
				GameHandler.data.resultState = ResultState.Defeat;
			}
			else
			{
				GameHandler.data.resultState = ResultState.Draw;
				
				/// WRITE_DATA로 무승부일 경우 처리 삽입.
				creatures.Request req = new creatures.Request();
				req.serial = 1;
				
				if (req.write_data == null)
				{
					req.write_data = new creatures.Request.WriteData();
				}
				
				if (req.write_data.blue_read_data == null)
				{
					req.write_data.blue_read_data = new System.Collections.Generic.List<creatures.Request.ReadData>();
				}
				
				if (req.write_data.red_read_data == null)
				{
					req.write_data.red_read_data = new System.Collections.Generic.List<creatures.Request.ReadData>();
				}
				
				req.write_data.duel_id = msg.duel_result.duel_id;
				
				// Blue and red ids and nicknames are filled according to which team the local
				// player controls.
				if (GameHandler.data.playerTeam == TeamEnum.BlueTeam)
				{
					req.write_data.blue_user_id = GSingleton<StorageArena>.instance.duelPlayerInfo.user_id;
					req.write_data.blue_nickname = GSingleton<StorageArena>.instance.duelPlayerInfo.nickname;
					
					req.write_data.red_user_id = GSingleton<StorageArena>.instance.duelEnemyInfo.user_id;
					req.write_data.red_nickname = GSingleton<StorageArena>.instance.duelEnemyInfo.nickname;	
				}
				else 
				{
					req.write_data.blue_user_id = GSingleton<StorageArena>.instance.duelEnemyInfo.user_id;
					req.write_data.blue_nickname = GSingleton<StorageArena>.instance.duelEnemyInfo.nickname;
					
					req.write_data.red_user_id = GSingleton<StorageArena>.instance.duelPlayerInfo.user_id;
					req.write_data.red_nickname = GSingleton<StorageArena>.instance.duelPlayerInfo.nickname;	
				}
				
				CreatureData creature = null;
				
				// Each creature's base attack, defence, HP, critical chance, level, upgrade and
				// transcendence levels are reported, in team-list order.
				for (int i = 0 ; i < GameHandler.data.blueTeamCreatures.Count ; i++)
				{
					creature = GameHandler.data.blueTeamCreatures[i].GetCreatureGameData().creaturedata;
					
					creatures.Request.ReadData readData = new creatures.Request.ReadData();
					readData.creature_id = creature.tableIndex;
					readData.attack = Util.GameContents.GetCreatureBaseAttack(creature);
					readData.defence = Util.GameContents.GetCreatureBaseDefense(creature);
					readData.hp = Util.GameContents.GetCreatureBaseHp(creature);
					readData.critical = Util.GameContents.GetCreatureCriticalChance(creature);
					
					readData.level = creature.level;
					readData.plus_level = creature.upgradePlus;
					readData.transcendence_level = creature.transLevel;

					req.write_data.blue_read_data.Add(readData);
				}
				
				for (int i = 0 ; i < GameHandler.data.redTeamCreatures.Count ; i++)
				{
					creature = GameHandler.data.redTeamCreatures[i].GetCreatureGameData().creaturedata;
					
					creatures.Request.ReadData readData = new creatures.Request.ReadData();
					readData.creature_id = creature.tableIndex;
					readData.attack = Util.GameContents.GetCreatureBaseAttack(creature);
					readData.defence = Util.GameContents.GetCreatureBaseDefense(creature);
					readData.hp = Util.GameContents.GetCreatureBaseHp(creature);
					readData.critical = Util.GameContents.GetCreatureCriticalChance(creature);
					
					readData.level = creature.level;
					readData.plus_level = creature.upgradePlus;
					readData.transcendence_level = creature.transLevel;
					
					req.write_data.red_read_data.Add(readData);
				}
				
				NetSingleton<ArenaNetHandler_Clone>.instance.Send(
						creatures.C2S_Command.READ_DATA,
						req,
						null,
						true,
						NorreNor.EncryptionMode.kNone);
			}		
			
		    // ladderScore holds the change in score, computed before SetDuelResultData runs
		    // (server 1250, stored 1220 → +30).
		    GameHandler.data.acquireGold = msg.duel_result.reward_gold;
	        GameHandler.data.acquireCp = msg.duel_result.reward_cp;
	        GameHandler.data.ladderScore = msg.duel_result.ladder_score - GSingleton<StorageUser>.instance.ladderPoint;

			GSingleton<DirectionFlags>.instance.ChangeLeagueDirectionInfo(GSingleton<StorageUser>.instance.leagueTableNo, msg.duel_result.league);

			GSingleton<StorageUser>.instance.SetDuelResultData(msg.duel_result);
            GameHandler.replay.SaveReplay(msg.duel_result.duel_id, GSingleton<StorageArena>.instance.commands, GameHandler.data.resultState);
			
			// From here on, move and sync sends and command processing all stop.
			_isReceivePvPResultPacket = true;
	        GameHandler.data.isPReceiveResult = true;

	        // 첫 PvP 달성.
	        if (GSingleton<StorageScenario>.instance.IsCompletedTutorial(TutorialNo.FirstPvP) == false)
	        {
	            GSingleton<StorageScenario>.instance.CompleteTutorial(TutorialNo.FirstPvP);
	        }

	        // Game speed is reset to 1 before the Result state.
	        GameHandler.data.baseGameSpeed = 1f;

	        ChangeCombatState(CombatState.Result);
			break;
		
		/// FriendList>MacroChatPanel.
		case creatures.S2C_Command.NOTIFY_MACRO_CHAT:
			GameHandler.dungeonUI.ShowPvPChatMacroBoxEnemy((PvpMacroChatType)msg.macro_chat_no);
			break;		
				
		default:
			// Unknown notice ids return false so the caller can see they were not handled; every
			// handled case returns true.
			return false;
		}
		
		return true;
	}
	#endregion
	
	
	#region Notify.																										//
	//==============================================================================================================//
	// Notify. 																										//
	//==============================================================================================================//
	private System.Collections.IEnumerator ProcessReceiveCommand(creatures.Command receiveCommand)
	{
        // Commands that arrive after the result are dropped.
        if (_isReceivePvPResultPacket)
        {
            yield break;
        }

		if (GameHandler.data.isReadyToStartGame == false)
		{
			// Waits frame by frame until a start or reconnect path marks the game ready.
			while (GameHandler.data.isReadyToStartGame == false)
			{
				yield return null;
			}	
		}
		
		// A command is played once the enemy's turn waits for it (after a reconnect: the start), not
		// in the middle of a turn change.
		while (GameHandler.data.combatState != CombatState.SelectTileEnemy && GameHandler.data.combatState != CombatState.PrepareTurn && GameHandler.data.combatState != CombatState.StartGame) yield return null;
		// The battle timer stops as soon as the command is accepted for processing.
		StopBattleTimer();

		if (receiveCommand != null)
		{
			#region CreatureMove.																						//
			/// 듀얼 스냅샷 저장.
			GSingleton<StorageArena>.instance.duelSnapshot.commands.Add(receiveCommand);
			
			/// !중요! 크리쳐 움직임은 서버에서 실시간으로 계산하는 것을 기준으로 움직여야 한다.
			Formation formation = (Formation)receiveCommand.target_creature;
			// The command's target_creature is read as a formation and looked up on the enemy
			// team.
			CreatureActivatior commandTargetCreature = GameHandler.data.GetCreature(formation, GameHandler.data.enemyTeam);
			
			if (receiveCommand.type == creatures.Command.CommandType.MOVE)
			{
				// MOVE sets the tile and creature fields that the move state reads, then switches
				// to PvPEnemyMove.
				_selectedTile = GameHandler.data.GetTileInfo(receiveCommand.target_pos);
				_pickedCreature = commandTargetCreature;
				
				ChangeCombatState(CombatState.PvPEnemyMove);
			}
			else if (receiveCommand.type == creatures.Command.CommandType.SKILL)
			{
				// SKILL triggers the creature's skill directly as an enemy PvP user, without a
				// state change.
				commandTargetCreature.GetCreatureskill().UseSkill(SkillUserType.EnemyPvP, false);
			}
            else
			{
				// Any other command type puts the flow into Stay.
				ChangeCombatState(CombatState.Stay);
			}
			#endregion
		}
	}
	#endregion
}
}
