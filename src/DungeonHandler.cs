using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// The dungeon around the fight: its background, the tiles' free places, the objects lying on
	/// tiles, its field skill, and the reversal of creatures whose element is weak against the
	/// dungeon's. No table in src/ lists dungeon objects or dungeon field skills, so none are made:
	/// the object and field-skill steps report no time spent.
	/// </summary>
	public class DungeonHandler : MonoBehaviour
	{
		Transform _dungeonObjectRoot;
		List<int> _fieldSkillRanges = new List<int>();

		/// <summary>Parent of the objects lying on tiles.</summary>
		public Transform dungeonObjectRoot
		{
			get
			{
				if (null == _dungeonObjectRoot)
				{
					_dungeonObjectRoot = new GameObject("DungeonObjectRoot").transform;
				}
				return _dungeonObjectRoot;
			}
		}

		public void CreateDungeonBackground()
		{
			new GameObject("DungeonBackground_" + TableDungeon.GetFieldIllustImg(GameHandler.data._currentDungeonNo));
		}

		public void FadeInTileGrid()
		{
		}

		public bool IsEmptyTile(int tileId)
		{
			Tile tile = GameHandler.data.GetTileInfo(tileId);
			return null != tile && null == tile._linkedCreature;
		}

		/// <summary>
		/// A free tile picked by the battle's random; -1 when every tile is taken.
		/// </summary>
		public int GetRandomEmptyTile()
		{
			List<int> emptyTiles = new List<int>();
			for (int i = 0; i < GameHandler.data.GetTileCount(); i++)
			{
				if (IsEmptyTile(i))
				{
					emptyTiles.Add(i);
				}
			}
			if (emptyTiles.Count == 0)
			{
				return -1;
			}
			return emptyTiles[Util.RANDOM.GetRandomInGame(0, emptyTiles.Count)];
		}

		public void CreateDungeonObject()
		{
		}

		public void CreateDungeonObjectByContinue()
		{
		}

		/// <summary>
		/// A continued dungeon has no dungeon objects saved: only its background.
		/// </summary>
		public void CreateTileObjectFromSaveFile()
		{
			CreateDungeonBackground();
		}

		/// <summary>Whether a consumable object appeared this turn.</summary>
		public bool CreateConsumableObject()
		{
			return false;
		}

		public void DestroyDungeonObjects()
		{
			foreach (TileObject tileObject in GameHandler.data.dungeonObjectList.ToArray())
			{
				tileObject.DestroyTileObject();
			}
		}

		public float UpdateConstructObjcectSkillByTurn(bool isApply)
		{
			return 0f;
		}

		public void UpdateFieldSkillTurn()
		{
		}

		public float UseFieldSkill(bool isApply)
		{
			return 0f;
		}

		public void ShowFieldSkillRange()
		{
		}

		public List<int> GetFieldSkillRanges()
		{
			return _fieldSkillRanges;
		}

		/// <summary>
		/// A player creature whose element is weak against the dungeon's (on tileId, or all of
		/// them for -1) may only move to the tiles around it. Returns how long the effect shows.
		/// </summary>
		public float UseDungeonReverseElementalSkill(int tileId)
		{
			ElementalType dungeonElemental = TableDungeon.GetElemental(GameHandler.data._currentDungeonNo);
			float time = 0f;
			foreach (CreatureActivatior creature in GameHandler.data.GetPlayerTeamList())
			{
				CreatureGameData data = creature.GetCreatureGameData();
				if ((tileId != -1 && data.tileIndexArray[0] != tileId) || creature.IsBigBoss())
				{
					continue;
				}
				if (CreatureDamageBase.GetElementalRate(dungeonElemental, data.elemental) <= 1f)
				{
					continue;
				}

				data.isOppositeElemental = true;
				creature.moveableTileIds.Clear();
				for (AttackDir dir = AttackDir.TopLeft; dir < AttackDir.End; ++dir)
				{
					int neighbour = GameHandler.skillFunc.GetTileIdByAttackDir(dir, data.tileIndexArray[0], GameHandler.data.tileXCount);
					if (TileHandler.VerifySkillTargetTileId(dir, data.tileIndexArray[0], neighbour))
					{
						creature.moveableTileIds.Add(neighbour);
					}
				}
				time = GameHandler.direction.skillValue._activeSkillRunTime;
			}
			return time;
		}
	}
}
