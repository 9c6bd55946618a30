using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// Puts the battle's creatures on the field (the player's deck, the friend, the area's enemies,
	/// duel teams, tutorial creatures) and checks who is still alive. The player's team stands on
	/// the lowest row, the enemies on the highest ones.
	/// </summary>
	public class CreatureHandler : MonoBehaviour
	{
		public PrevCreatureGameData prevCreatureGameData = new PrevCreatureGameData();

		List<int> _preLoadedWaveCreatures = new List<int>();

		int GetPlayerTileId(Formation formation)
		{
			return (GameData.TileYCount - 1) * GameHandler.data.tileXCount + (int)formation;
		}

		int GetEnemyTileId(int order)
		{
			return order;
		}

		/// <summary>
		/// Makes one creature: the object with its battle parts, its stats, its tile and its team.
		/// </summary>
		CreatureActivatior CreateCreature(int creatureId, int tableIndex, int tileId, int level, int skillLevel, int plusLevel, int transcendenceLevel, CreatureType creatureType, Formation formation, TeamEnum team)
		{
			GameObject creatureObject = new GameObject("Creature_" + team + "_" + tableIndex + "_" + tileId);
			GameObject jumpObject = new GameObject("creature_jump_position");
			jumpObject.transform.parent = creatureObject.transform;

			CreatureGameData gameData = creatureObject.AddComponent<CreatureGameData>();
			gameData.InitCreatureGameData(creatureId, tableIndex, tileId, level, skillLevel, plusLevel, transcendenceLevel, creatureType, formation, team);
			return PlaceCreature(creatureObject, tileId, team);
		}

		CreatureActivatior PlaceCreature(GameObject creatureObject, int tileId, TeamEnum team)
		{
			CreatureGameData gameData = creatureObject.GetComponent<CreatureGameData>();
			gameData.baseTileId = tileId;
			// The rig's root (Puppet2D's global control, with the sorting of its sprites) under the
			// jump position, as the creature's prefab holds it.
			new GameObject("Global_CTRL").transform.parent = creatureObject.transform.FindChild("creature_jump_position");
			creatureObject.AddComponent<CreatureAbility>();
			creatureObject.AddComponent<ItemAbility>();
			CreatureActivatior creature = creatureObject.AddComponent<CreatureActivatior>();
			creatureObject.AddComponent<CreatureAttackArrow>();
			creatureObject.AddComponent<CreatureHealthGauge>();
			creatureObject.AddComponent<CreatureSkill>();

			creature.UpdateAttackDirection(TableCreature.GetAttackDirection(gameData.tableIndex), team == TeamEnum.RedTeam);
			creature.SetTileIndex(tileId);
			foreach (int standTile in gameData.tileIndexArray)
			{
				GameHandler.data.SetTileInfo(standTile, creature.IsBigBoss() ? TileAttr.BigBoss : TileAttr.Creature, creature);
			}
			creature.ResetPosForCancelTileSelect();

			GameHandler.data.GetTeamList(team).Add(creature);
			creature.GetItemAbility().Initialize();
			creature.GetCreatureskill().Initialize();
			if (team == GameHandler.data.playerTeam)
			{
				GameHandler.dungeonUI.SetUserCreaturePortrait();
			}
			return creature;
		}

		public void CreatePlayerCreatureInGame()
		{
			for (Formation formation = Formation.Leader; formation < Formation.Max; ++formation)
			{
				CreatureData data = FormationDeck.current.GetCreatureData(formation);
				if (null == data)
				{
					continue;
				}
				CreateCreature(data.creatureId, data.tableIndex, GetPlayerTileId(formation), data.level, data.skillLevel, data.upgradePlus, data.transLevel,
					CreatureType.Player, formation, GameHandler.data.playerTeam);
			}
		}

		/// <summary>
		/// The borrowed friend creature joins once, on the first free tile of the player's row, in
		/// the first deck slot that holds no living creature (an empty or a fallen one): its
		/// portrait and its result slot. While every slot stands, it waits.
		/// </summary>
		public CreatureActivatior CreateFreindCreature()
		{
			CreatureData friend = GSingleton<StorageDungeon>.instance.friendCreature;
			List<CreatureActivatior> team = GameHandler.data.GetPlayerTeamList();
			if (null == friend || team.Exists(creature => creature.GetCreatureGameData().creatureType == CreatureType.Friend))
			{
				return null;
			}
			Formation formation = Formation.Leader;
			while (formation < Formation.Max && team.Exists(creature => creature.GetCreatureGameData().formation == formation && creature.GetCreatureHp() > 0))
			{
				formation++;
			}
			if (formation == Formation.Max)
			{
				return null;
			}

			prevCreatureGameData._creatureId = friend.creatureId;
			prevCreatureGameData._level = friend.level;
			prevCreatureGameData._plusLevel = friend.upgradePlus;
			prevCreatureGameData._transcendenceLevel = friend.transLevel;

			int tileId = GetPlayerTileId(Formation.Leader);
			while (false == GameHandler.dungeon.IsEmptyTile(tileId) && tileId < GameHandler.data.GetTileCount() - 1)
			{
				tileId++;
			}
			return CreateCreature(friend.creatureId, friend.tableIndex, tileId, friend.level, friend.skillLevel, friend.upgradePlus, friend.transLevel,
				CreatureType.Friend, formation, GameHandler.data.playerTeam);
		}

		/// <summary>
		/// The creatures of the current area; a boss area holds one big boss on the 2x2 block in
		/// the middle of the top rows.
		/// </summary>
		public void CreateEnemyCreaturesInStoryDungeon()
		{
			List<int> creatureNos = TableArea.GetCreatureNoList(GameHandler.data.nextAreaNo);
			AreaType areaType = GameHandler.data.GetAreaType();
			if (areaType == AreaType.BigBoss || areaType == AreaType.RaidBoss)
			{
				int bossTile = GameHandler.data.tileXCount / 2 - 1;
				CreateCreature(0, creatureNos[0], bossTile, 1, 1, 0, 0, CreatureType.BigBossNPC, Formation.Leader, GameHandler.data.enemyTeam);
				GameHandler.direction._onCompleteBigBossApeear();
			}
			else
			{
				for (int i = 0; i < creatureNos.Count; i++)
				{
					CreateCreature(0, creatureNos[i], GetEnemyTileId(i), 1, 1, 0, 0, CreatureType.NormalNPC, (Formation)System.Math.Min(i, (int)Formation.Joker), GameHandler.data.enemyTeam);
				}
			}
			GameHandler.data.isLoadedArea = true;
		}

		/// <summary>
		/// Reads the creatures of the next challenge arena wave before they are needed.
		/// </summary>
		public IEnumerator PreLoadEnemyCreaturesChallengeArena()
		{
			GameHandler.data.isCompleteWaveCreaturPreLoad = false;
			_preLoadedWaveCreatures = TableArea.GetCreatureNoList(GameHandler.data.nextAreaNo);
			yield return null;
			GameHandler.data.isCompleteWaveCreaturPreLoad = true;
		}

		public void CreateEnemyCreaturesChallengeArena()
		{
			if (_preLoadedWaveCreatures.Count == 0)
			{
				_preLoadedWaveCreatures = TableArea.GetCreatureNoList(GameHandler.data.nextAreaNo);
			}
			for (int i = 0; i < _preLoadedWaveCreatures.Count; i++)
			{
				CreateCreature(0, _preLoadedWaveCreatures[i], GetEnemyTileId(i), 1, 1, 0, 0, CreatureType.NormalNPC, (Formation)System.Math.Min(i, (int)Formation.Joker), GameHandler.data.enemyTeam);
			}
			// The list is the area table's own: let it go rather than empty it.
			_preLoadedWaveCreatures = new List<int>();
		}

		/// <summary>
		/// A duel team from the server's creature records, on its own side of the field.
		/// </summary>
		public void CreateCreatureInBattleField(List<creatures.Creature> creatureList, List<creatures.Item> itemList, bool isPlayer)
		{
			TeamEnum team = isPlayer ? GameHandler.data.playerTeam : GameHandler.data.enemyTeam;
			for (int i = 0; i < creatureList.Count; i++)
			{
				Formation formation = (Formation)i;
				int tileId = isPlayer ? GetPlayerTileId(formation) : GetEnemyTileId(i);
				if (GameHandler.data.isPvPReconnectGame)
				{
					tileId = creatureList[i].position;
				}

				GameObject creatureObject = new GameObject("Creature_" + team + "_" + creatureList[i].creature_data_id + "_" + tileId);
				GameObject jumpObject = new GameObject("creature_jump_position");
				jumpObject.transform.parent = creatureObject.transform;
				CreatureGameData gameData = creatureObject.AddComponent<CreatureGameData>();
				gameData.InitPvPCreatureGameData(creatureList[i], tileId, isPlayer ? CreatureType.Player : CreatureType.Enemy, formation, team, GameHandler.data.isPvPReconnectGame);
				PlaceCreature(creatureObject, tileId, team);
			}
		}

		/// <summary>
		/// A game saved in the middle goes on: the saved creatures of both teams with their HP and
		/// tiles; a big boss appears at once, as in CreateEnemyCreaturesInStoryDungeon.
		/// </summary>
		public void CreateSaveCreaturesInGame()
		{
			GameSaveDataForCreature save = new GameSaveDataForCreature();
			save.LoadFile();
			foreach (GameSaveDataForCreature.SavedCreature saved in save.creatureList)
			{
				CreatureActivatior creature = CreateCreature(saved.creatureId, saved.tableIndex, saved.tileId, saved.level, saved.skillLevel, saved.plusLevel,
					saved.transcendenceLevel, saved.creatureType, saved.formation, saved.team);
				creature.SetCreatureHP(saved.hp);
				if (saved.creatureType == CreatureType.BigBossNPC)
				{
					GameHandler.direction._onCompleteBigBossApeear();
				}
				creature.GetCreatureskill().skillEnergy = saved.skillEnergy;
				List<ItemAbilityData> abilities = creature.GetItemAbility().itemOptionDataList;
				for (int i = 0; i < abilities.Count && i < saved.abilityStates.Count; i++)
				{
					abilities[i]._abilityState = (AbilityState)saved.abilityStates[i];
				}
			}
			GameHandler.data.isLoadedArea = true;
		}

		public void CreatePlayerByTutorial(int tableIndex, Formation formation, int level)
		{
			CreateCreature(0, tableIndex, GetPlayerTileId(formation), level, 1, 0, 0, CreatureType.TestPlayer, formation, GameHandler.data.playerTeam);
		}

		public void CreatePlayerByTutorial(List<int> tableIndexList)
		{
			for (int i = 0; i < tableIndexList.Count && i < (int)Formation.Max; i++)
			{
				CreatePlayerByTutorial(tableIndexList[i], (Formation)i, 1);
			}
		}

		/// <summary>
		/// Starts the death of every creature whose HP reached 0; returns how many are dying or
		/// reviving.
		/// </summary>
		public int CheckCreatureHp()
		{
			CreatureActivatior.CheckHealthGaugeForDead();
			foreach (CreatureActivatior creature in GameHandler.data.dyingCreatures.ToArray())
			{
				if (creature.GetCreatureHp() == 0 && creature.GetItemAbility().GetAbilityTableIndex(ItemOptionType.Revive) != -1)
				{
					creature.GetItemAbility().Revive();
					if (creature.GetCreatureHp() > 0)
					{
						GameHandler.data.dyingCreatures.Remove(creature);
						GameHandler.data.reviveCreatures.Add(creature);
						creature.dieState = DieState.EndRevive;
					}
				}
			}
			return GameHandler.data.dyingCreatures.Count + GameHandler.data.reviveCreatures.Count;
		}

		static bool IsAllDead(List<CreatureActivatior> team)
		{
			return false == team.Exists(creature => creature.GetCreatureHp() > 0);
		}

		public bool CheckDeadPlayerCreatures()
		{
			return IsAllDead(GameHandler.data.GetPlayerTeamList());
		}

		public bool CheckDeadEnemyCreatures()
		{
			return IsAllDead(GameHandler.data.GetEnemyTeamList());
		}

		/// <summary>
		/// True when both teams have fallen together.
		/// </summary>
		public bool CheckOppositeTeamsHP()
		{
			return CheckDeadPlayerCreatures() && CheckDeadEnemyCreatures();
		}

		/// <summary>
		/// True when no creature of the current team can act this turn.
		/// </summary>
		public bool IsCheckMoveableCreatures()
		{
			return false == GameHandler.data.GetCurrentTeamList().Exists(creature => creature.IsMoveableSituation() || creature.IsAttackableCreature());
		}

		/// <summary>
		/// The dead enemies leave the field.
		/// </summary>
		public void DestroyDeadEnemyCreatures()
		{
			List<CreatureActivatior> enemies = GameHandler.data.GetEnemyTeamList();
			foreach (CreatureActivatior creature in enemies.FindAll(enemy => enemy.GetCreatureHp() <= 0))
			{
				enemies.Remove(creature);
				Destroy(creature.gameObject);
			}
			GameHandler.data.dyingCreatures.Clear();
			GameHandler.data.reviveCreatures.Clear();
		}

		/// <summary>
		/// Every creature stands on the position of its tile again.
		/// </summary>
		public void SyncCreatureTilePosition()
		{
			foreach (CreatureActivatior creature in GameHandler.data.blueTeamCreatures)
			{
				creature.ResetPosForCancelTileSelect();
			}
			foreach (CreatureActivatior creature in GameHandler.data.redTeamCreatures)
			{
				creature.ResetPosForCancelTileSelect();
			}
		}
	}
}
