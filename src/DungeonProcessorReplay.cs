using System.Collections;

namespace Creatures
{
/// <summary>
/// Plays a kept duel (ReplayHandler.currentReplay) on the battle field: both teams as the duel had
/// them, and each turn the duel's next commands on the side whose turn it is: its skills, then a
/// move or a stay. The end of the duel opens the replay result popup, whose confirm plays the
/// replay again.
/// </summary>
public class DungeonProcessorReplay : DungeonProcessor
{
	int _nextCommand;

	/// <summary>
	/// Before the dungeon is set up: the battle field of the duel, the season's, as for the duel.
	/// </summary>
	public void OnEnable()
	{
		GSingleton<StorageArena>.instance.SetBattleFieldData(GameHandler.replay.currentReplay._snapshot);
	}

	protected override IEnumerator LoadingGameCoroutine()
	{
		ReplayData replay = GameHandler.replay.currentReplay;
		creatures.Response.DuelSnapshot.DuelerInfo player = replay._isBlueTeam ? replay._snapshot.blue_dueler : replay._snapshot.red_dueler;
		creatures.Response.DuelSnapshot.DuelerInfo enemy = replay._isBlueTeam ? replay._snapshot.red_dueler : replay._snapshot.blue_dueler;
		// Both sides use the lower of the two leagues' field skill levels, as in the duel.
		GameHandler.data.fieldSkillLevel = System.Math.Min(TableLeague.GetBattleFieldSkillLevel(player.league), TableLeague.GetBattleFieldSkillLevel(enemy.league));
		GameHandler.dungeonUI.SetRewindReplayFunc(() => SceneChanger.ChangeScene(SceneList.Dungeon));
		GameHandler.dungeonUI.ResetReplaySpeed();

		GameHandler.creature.CreateCreatureInBattleField(player.creature_list, player.item_list, true);
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);
		GameHandler.creature.CreateCreatureInBattleField(enemy.creature_list, enemy.item_list, false);
		GameHandler.dungeonUI.SetEnemyCreaturePortrait();
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.creatureValue._appearTime);

		GameHandler.dungeon.CreateDungeonObject();
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.dungeonValue._dungeonObjectCreateWaitTime);
		CreatureSkill.UseLeaderSkillForTeam(TeamEnum.None);
		float waitTime = GameHandler.dungeon.UseDungeonReverseElementalSkill(-1);
		yield return new UnityEngine.WaitForSeconds(waitTime * 0.7f);
		ItemAbility.ActiveAllItemOption_Fighter();

		GameHandler.data.isReadyToStartGame = true;
		ChangeCombatState(CombatState.StartGame);
	}

	/// <summary>
	/// The duel opened on the blue team's turn.
	/// </summary>
	protected override IEnumerator StartGameCoroutine()
	{
		GameHandler.data.currentTeam = TeamEnum.BlueTeam;
		GameHandler.direction.ShowAnimationText(AnimTextType.BattleStart);
		yield return new UnityEngine.WaitForSeconds(GameHandler.direction.textValue._startGameTextTime);
		ChangeCombatState(CombatState.PrepareTurn);
	}

	/// <summary>
	/// The turn's commands: skills (a second one of the same creature in a row is its duel skill,
	/// as the battle AI casts them), then a move or a stay. With no command left the replay ends.
	/// </summary>
	protected override IEnumerator PrepareTurnCoroutine()
	{
		CreatureAttackArrow.StartTurnArrowAnimationCurrnetTeam();
		creatures.Command command = NextCommand();
		int lastSkillCreature = -1;
		while (null != command && command.type == creatures.Command.CommandType.SKILL)
		{
			float directionTime = GameHandler.data.GetCreature((Formation)command.target_creature, GameHandler.data.currentTeam).GetCreatureskill().UseSkill(SkillUserType.AI, command.target_creature == lastSkillCreature);
			yield return new UnityEngine.WaitForSeconds(directionTime);
			lastSkillCreature = command.target_creature;
			command = NextCommand();
		}

		if (GameHandler.creature.CheckDeadPlayerCreatures() || GameHandler.creature.CheckDeadEnemyCreatures())
		{
			ChangeCombatState(CombatState.CheckAreaClear);
		}
		else if (null == command)
		{
			ChangeCombatState(CombatState.Result);
		}
		else if (command.type == creatures.Command.CommandType.MOVE)
		{
			_pickedCreature = GameHandler.data.GetCreature((Formation)command.target_creature, GameHandler.data.currentTeam);
			_selectedTile = GameHandler.data.GetTileInfo(command.target_pos);
			ChangeCombatState(CombatState.PvPEnemyMove);
		}
		else
		{
			ChangeCombatState(CombatState.Stay);
		}
	}

	creatures.Command NextCommand()
	{
		var commands = GameHandler.replay.currentReplay._snapshot.commands;
		return _nextCommand < commands.Count ? commands[_nextCommand++] : null;
	}

	/// <summary>
	/// The duel's result came from the arena server; the replay's comes from the board: a win when
	/// the enemy side is down, else (the player's side down is a defeat already) a draw.
	/// </summary>
	protected override void ChangeCombatState(CombatState state)
	{
		if (state == CombatState.Result && GameHandler.data.resultState == ResultState.None)
		{
			GameHandler.data.resultState = GameHandler.creature.CheckDeadEnemyCreatures() ? ResultState.Victory : ResultState.Draw;
		}
		base.ChangeCombatState(state);
	}
}
}
