using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

namespace Creatures
{
	/// <summary>
	/// State of the running battle: the dungeon and its areas, the tile grid, both teams, whose
	/// turn it is, the combat state and result, and what the battle has won so far.
	/// InitDungeonData fills it from StorageDungeon when the Dungeon scene starts.
	/// </summary>
	public class GameData : MonoBehaviour
	{
		public const int TileYCount = 6;

		// dungeon
		public int _currentDungeonNo;
		public int _currentRegionNo;
		public int _currentWorldNo;
		public RegionType regionType = RegionType.None;
		public DungeonProcessor dungeonProcessor;
		public List<int> areaList = new List<int>();
		public int currentAreaOrder;
		public bool isLoadedArea;
		public int waveCount;
		public int fieldSkillLevel = 1;
		public List<string> storyDialogList = new List<string>();
		public List<int> userBuffSkillIdList = new List<int>();
		public bool isEnableBuyingUserBuff = true;
		public int vipContinueCount;
		public BossPattern bossPattern = new BossPattern();
		public BigBossDivideSaveData bigBossDivideSaveData = new BigBossDivideSaveData();
		public GameProcessData gameProcessData = new GameProcessData();
		public ServerRandom serverRandom = new ServerRandom();
		public int syncCount;

		// tiles
		public int tileXCount = 5;
		List<Tile> _tiles = new List<Tile>();
		public List<TileObject> dungeonObjectList = new List<TileObject>();

		// teams
		public List<CreatureActivatior> blueTeamCreatures = new List<CreatureActivatior>();
		public List<CreatureActivatior> redTeamCreatures = new List<CreatureActivatior>();
		public List<CreatureActivatior> dyingCreatures = new List<CreatureActivatior>();
		public List<CreatureActivatior> reviveCreatures = new List<CreatureActivatior>();
		public List<CreatureActivatior> deadNpcCreatures = new List<CreatureActivatior>();
		public List<int> reviveCreatureTileIds = new List<int>();
		public TeamEnum playerTeam = TeamEnum.BlueTeam;
		public TeamEnum enemyTeam = TeamEnum.RedTeam;
		public TeamEnum currentTeam = TeamEnum.BlueTeam;

		// flow
		public CombatState combatState = CombatState.None;
		public CombatState combatStatePrev = CombatState.None;
		public ResultState resultState = ResultState.None;
		public bool isReadyToStartGame;
		public bool isContinuGameBySaveFile;
		public bool isContinueGameByAllDie;
		public bool isPvPReconnectGame;
		public bool isPReceiveResult;
		public bool isPlayerAIMode;
		public bool isEnemyAIMode = true;
		public bool isCastingSkill;
		public bool isCompleteWaveCreaturPreLoad;
		public bool isStartChallengeArenaTimer;
		public bool isOriginMultiTouchEnabled;
		public float baseGameSpeed = 1f;
		public float gameProcessTime;
		public float continueTime;
		public Stopwatch elapsedTimeStopWatch = new Stopwatch();
		public int playerTurnCount;

		// result
		public int acquireGold;
		public int acquireCp;
		public int ladderScore;
		public List<int> acquireDropDataList = new List<int>();
		public int deadCreatureCount;
		public int enemyKillCount;
		public float enemyKillPoint;
		public float challengeArenaScoreBonusRate;
		/// <summary>The stars a win earns: 3 with no creature lost, 2 with one, else 1 (as CLEAR_DUNGEON grades it).</summary>
		public int starAcivementCount { get { return System.Math.Max(1, 3 - deadCreatureCount); } }

		public int areaCount { get { return areaList.Count; } }
		public bool isLastArea { get { return currentAreaOrder >= areaList.Count - 1; } }
		/// <summary>The area at the current order, or 0 when the order is past the areas.</summary>
		public int nextAreaNo { get { return currentAreaOrder < areaList.Count ? areaList[currentAreaOrder] : 0; } }

		/// <summary>
		/// Reads the dungeon the player entered from StorageDungeon and builds the tile grid. False
		/// when no dungeon was set, which sends the caller back to the title.
		/// </summary>
		public bool InitDungeonData()
		{
			StorageDungeon storage = GSingleton<StorageDungeon>.instance;
			GameSaveDataForProcess save = new GameSaveDataForProcess();
			save.LoadFile();
			_currentDungeonNo = storage.currentDungeonNo;
			_currentRegionNo = storage.currentRegionNo;
			_currentWorldNo = storage.currentWorldNo;

			if (storage.dungeonProcessorType == DungeonProcessorType.ArenaDungeon ||
				storage.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
			{
				regionType = RegionType.BattleField;
			}
			else
			{
				if (_currentDungeonNo <= 0)
				{
					return false;
				}
				regionType = TableRegion.GetType(_currentRegionNo);
			}

			areaList.Clear();
			if (null != storage.currentAreaList)
			{
				areaList.AddRange(storage.currentAreaList);
			}
			currentAreaOrder = save.currentAreaOrder;
			currentTeam = save.currentTeam;
			playerTurnCount = save.playerTurnCount;
			acquireGold = save.acquireGold;
			deadCreatureCount = save.deadCreatureCount;
			enemyKillCount = save.enemyKillCount;
			waveCount = 1;

			userBuffSkillIdList.Clear();
			foreach (int shopId in storage.userBuffList)
			{
				userBuffSkillIdList.Add(TableShop.GetItemIndex(shopId));
			}
			// No table holds the number of continues; one continue a battle.
			vipContinueCount = 1;

			CreateTiles();
			return true;
		}

		/// <summary>
		/// A reconnected duel goes on from the snapshot: the field skill and the sync serial.
		/// </summary>
		public void InitPvPDataReconnect()
		{
			isPvPReconnectGame = true;
			regionType = RegionType.BattleField;
			CreateTiles();
		}

		void CreateTiles()
		{
			if (_tiles.Count > 0)
			{
				return;
			}

			GameObject tileRoot = new GameObject("TileRoot");
			for (int i = 0; i < tileXCount * TileYCount; i++)
			{
				GameObject tileObject = new GameObject("Tile_" + i);
				tileObject.transform.parent = tileRoot.transform;
				tileObject.transform.position = new Vector3(i % tileXCount, -(i / tileXCount), 0f);
				// A press finds its tile by a ray (Util.Raycast.RayCastTagObject).
				tileObject.tag = "Tile";
				tileObject.AddComponent<BoxCollider>();
				Tile tile = tileObject.AddComponent<Tile>();
				tile._tileId = i;
				_tiles.Add(tile);
			}
		}

		#region tiles
		public int GetTileCount()
		{
			return _tiles.Count;
		}

		public Tile GetTileInfo(int tileId)
		{
			if (tileId < 0 || tileId >= _tiles.Count)
			{
				return null;
			}
			return _tiles[tileId];
		}

		public void SetTileInfo(int tileId, TileAttr attribute, CreatureActivatior creature)
		{
			Tile tile = GetTileInfo(tileId);
			if (null == tile)
			{
				return;
			}
			tile._attribute = attribute;
			tile._linkedCreature = creature;
		}

		public Vector3 GetTilePos(int tileId)
		{
			return GetTileInfo(tileId).transform.position;
		}

		/// <summary>
		/// A big boss stands on the 2x2 block whose top left is tileId: its middle.
		/// </summary>
		public Vector3 GetBigBossTilePos(int tileId)
		{
			return (GetTilePos(tileId) + GetTilePos(tileId + 1 + tileXCount)) * 0.5f;
		}
		#endregion

		#region teams
		public List<CreatureActivatior> GetTeamList(TeamEnum team)
		{
			return team == TeamEnum.RedTeam ? redTeamCreatures : blueTeamCreatures;
		}

		public List<CreatureActivatior> GetCurrentTeamList()
		{
			return GetTeamList(currentTeam);
		}

		public List<CreatureActivatior> GetPlayerTeamList()
		{
			return GetTeamList(playerTeam);
		}

		public List<CreatureActivatior> GetEnemyTeamList()
		{
			return GetTeamList(enemyTeam);
		}

		public TeamEnum GetOppositeTeam(CreatureActivatior creature)
		{
			return creature.GetCreatureGameData().teamSide == TeamEnum.BlueTeam ? TeamEnum.RedTeam : TeamEnum.BlueTeam;
		}

		public TeamEnum GetCurrentOppositeTeam()
		{
			return currentTeam == TeamEnum.BlueTeam ? TeamEnum.RedTeam : TeamEnum.BlueTeam;
		}

		public CreatureActivatior GetCreature(Formation formation, TeamEnum team)
		{
			foreach (CreatureActivatior creature in GetTeamList(team))
			{
				if (creature.GetCreatureGameData().formation == formation)
				{
					return creature;
				}
			}
			return null;
		}

		public List<CreatureActivatior> GetAliveCreatureList(TeamEnum team)
		{
			return GetTeamList(team).FindAll(creature => creature.GetCreatureHp() > 0);
		}

		public List<CreatureActivatior> GetUseableSkillCreatureList(TeamEnum team)
		{
			return GetTeamList(team).FindAll(creature => creature.GetCreatureHp() > 0 && creature.GetCreatureskill().IsEnableUseSkill());
		}
		#endregion

		public AreaType GetAreaType()
		{
			if (nextAreaNo <= 0)
			{
				return default(AreaType);
			}
			return TableArea.GetType(nextAreaNo);
		}

		/// <summary>
		/// Arena and replay draws come from the duel's shared random, so both sides draw the same.
		/// </summary>
		public int GetRandomByServer(int minValue, int maxValue)
		{
			return serverRandom.Next(minValue, maxValue);
		}

		/// <summary>
		/// The buffs bought before the battle act on the whole player team; the friend creature
		/// that joins later gets them through ApplyBuyingBuffSkill.
		/// </summary>
		public void ApplyBuyingBuffSkillForPlayerCreature()
		{
			foreach (CreatureActivatior creature in GetPlayerTeamList())
			{
				ApplyBuyingBuffSkill(creature);
			}
		}

		public void ApplyBuyingBuffSkill(CreatureActivatior creature)
		{
			foreach (int skillId in userBuffSkillIdList)
			{
				if (creature.GetCreatureskill().IsApplyableBuffSkill(skillId))
				{
					creature.GetCreatureskill().AddBuffSkillToUpdater(skillId, -1, 1, 0, 0f);
				}
			}
		}

		#region save
		/// <summary>
		/// The battle is saved whole at each turn (GameSaveDataForProcess) so that a lost
		/// connection or a closed game can go on later.
		/// </summary>
		public bool IsHaveSaveData()
		{
			return GSingleton<StorageDungeon>.instance.IsHaveSaveData();
		}

		public void InitializeSaveCashingData()
		{
			syncCount = 0;
			gameProcessTime = 0f;
			continueTime = 0f;
		}

		/// <summary>
		/// At the start of each turn the battle is saved as it stands.
		/// </summary>
		public void UpdateSaveCashingData()
		{
			continueTime = gameProcessTime;
			SaveGameData();
		}

		/// <summary>
		/// Only a story dungeon goes on from a save (RequestGameInfoProcessor); a battle with its
		/// result is over. A guild raid runs on the story processor but is not a story dungeon.
		/// </summary>
		public void SaveGameData()
		{
			if (GSingleton<StorageDungeon>.instance.dungeonProcessorType != DungeonProcessorType.StoryDungeon || combatState == CombatState.Result || regionType == RegionType.Raid)
			{
				return;
			}
			new GameSaveDataForProcess().SaveFile();
			new GameSaveDataForCreature().SaveFile();
		}

		public void DeleteSaveData()
		{
			GameSaveDataForProcess.DeleteSaveFile();
			GameSaveDataForCreature.DeleteSaveFile();
		}
		#endregion
	}
}
