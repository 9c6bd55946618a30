using UnityEngine;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// Rules of the tile grid (row-major, GameData.tileXCount tiles a row): which direction one tile
/// lies from another, what a creature can attack from a tile, where it may move, and the move
/// marks.
/// </summary>
public static class TileHandler
{
	static int Column(int tileId) { return tileId % GameHandler.data.tileXCount; }
	static int Row(int tileId) { return tileId / GameHandler.data.tileXCount; }

	/// <summary>
	/// True when targetTileId is on the board and lies from tileId in the given direction
	/// without wrapping round a row end.
	/// </summary>
	public static bool VerifySkillTargetTileId(AttackDir attackDir, int tileId, int targetTileId)
	{
		if (targetTileId < 0 || targetTileId >= GameHandler.data.GetTileCount())
		{
			return false;
		}

		int columnStep = Column(targetTileId) - Column(tileId);
		int rowStep = Row(targetTileId) - Row(tileId);
		switch (attackDir)
		{
			case AttackDir.TopLeft:		return columnStep < 0 && rowStep < 0;
			case AttackDir.Top:			return columnStep == 0 && rowStep < 0;
			case AttackDir.TopRight:	return columnStep > 0 && rowStep < 0;
			case AttackDir.Left:		return columnStep < 0 && rowStep == 0;
			case AttackDir.Right:		return columnStep > 0 && rowStep == 0;
			case AttackDir.BottomLeft:	return columnStep < 0 && rowStep > 0;
			case AttackDir.Bottom:		return columnStep == 0 && rowStep > 0;
			case AttackDir.BottomRight:	return columnStep > 0 && rowStep > 0;
		}
		return false;
	}

	/// <summary>
	/// The direction of the neighbouring tile targetTileId from tileId; Start when they are not
	/// neighbours.
	/// </summary>
	static AttackDir GetNeighbourDirection(int tileId, int targetTileId)
	{
		for (AttackDir dir = AttackDir.TopLeft; dir < AttackDir.End; ++dir)
		{
			int neighbour = GameHandler.skillFunc.GetTileIdByAttackDir(dir, tileId, GameHandler.data.tileXCount);
			if (neighbour == targetTileId && VerifySkillTargetTileId(dir, tileId, neighbour))
			{
				return dir;
			}
		}
		return AttackDir.Start;
	}

	static int[] GetStandTiles(int standTileId, CreatureGameData creature)
	{
		if (creature.creatureType == CreatureType.BigBossNPC || creature.creatureType == CreatureType.BigBossCombineNPC)
		{
			int x = GameHandler.data.tileXCount;
			return new int[] { standTileId, standTileId + 1, standTileId + x, standTileId + x + 1 };
		}
		return new int[] { standTileId };
	}

	/// <summary>
	/// The direction in which one of the attacker's tiles (when it stands on standTileId) touches
	/// one of the target tiles; with isCheckArrow only a direction the attacker has arrows for.
	/// </summary>
	static AttackDir FindDirection(int[] attackerTiles, int[] targetTiles, CreatureGameData attacker, bool isCheckArrow)
	{
		foreach (int from in attackerTiles)
		{
			foreach (int to in targetTiles)
			{
				AttackDir dir = GetNeighbourDirection(from, to);
				if (dir == AttackDir.Start)
				{
					continue;
				}
				if (false == isCheckArrow || attacker.GetAttackDirCount(dir) > 0)
				{
					return dir;
				}
			}
		}
		return AttackDir.Start;
	}

	public static AttackDir GetAttackDirection(CreatureActivatior attacker, CreatureActivatior target, bool isCheckArrow = true)
	{
		return FindDirection(attacker.GetCreatureGameData().tileIndexArray, target.GetCreatureGameData().tileIndexArray, attacker.GetCreatureGameData(), isCheckArrow);
	}

	public static AttackDir GetAttackDirection(CreatureGameData attacker, int targetTileId, bool isCheckArrow = true)
	{
		return FindDirection(attacker.tileIndexArray, new int[] { targetTileId }, attacker, isCheckArrow);
	}

	/// <summary>The attacker as if it stood on standTileId.</summary>
	public static AttackDir GetAttackDirection(int standTileId, CreatureGameData attacker, CreatureActivatior target)
	{
		return FindDirection(GetStandTiles(standTileId, attacker), target.GetCreatureGameData().tileIndexArray, attacker, true);
	}

	/// <summary>The attacker as if it stood on standTileId.</summary>
	public static AttackDir GetAttackDirection(int standTileId, int targetTileId, CreatureGameData attacker)
	{
		return FindDirection(GetStandTiles(standTileId, attacker), new int[] { targetTileId }, attacker, true);
	}

	/// <summary>
	/// The living enemies the creature would attack from standTileId.
	/// </summary>
	public static List<CreatureActivatior> GetAttackableTargetListAtTile(int standTileId, CreatureActivatior creature)
	{
		List<CreatureActivatior> targets = new List<CreatureActivatior>();
		foreach (Tile tile in GetAttackableTileListAtTile(standTileId, creature))
		{
			if (false == targets.Contains(tile._linkedCreature))
			{
				targets.Add(tile._linkedCreature);
			}
		}
		return targets;
	}

	/// <summary>
	/// The tiles of living enemies the creature's arrows point at from standTileId.
	/// </summary>
	public static List<Tile> GetAttackableTileListAtTile(int standTileId, CreatureActivatior creature)
	{
		List<Tile> tiles = new List<Tile>();
		CreatureGameData data = creature.GetCreatureGameData();
		foreach (int from in GetStandTiles(standTileId, data))
		{
			for (AttackDir dir = AttackDir.TopLeft; dir < AttackDir.End; ++dir)
			{
				if (data.GetAttackDirCount(dir) <= 0)
				{
					continue;
				}
				int tileId = GameHandler.skillFunc.GetTileIdByAttackDir(dir, from, GameHandler.data.tileXCount);
				if (false == VerifySkillTargetTileId(dir, from, tileId))
				{
					continue;
				}
				Tile tile = GameHandler.data.GetTileInfo(tileId);
				CreatureActivatior other = tile._linkedCreature;
				if (null != other && other != creature && other.GetCreatureGameData().teamSide != data.teamSide &&
					other.GetCreatureHp() > 0 && false == tiles.Contains(tile))
				{
					tiles.Add(tile);
				}
			}
		}
		return tiles;
	}

	/// <summary>
	/// The creatures standing on the 2x2 block a big boss lands on are knocked away.
	/// </summary>
	public static void GetKnockbackTargetByJump(CreatureActivatior bigBoss, int tileId, ref List<CreatureActivatior> knockbackTargets)
	{
		foreach (int standTile in GetStandTiles(tileId, bigBoss.GetCreatureGameData()))
		{
			Tile tile = GameHandler.data.GetTileInfo(standTile);
			if (null != tile && null != tile._linkedCreature && tile._linkedCreature != bigBoss && false == knockbackTargets.Contains(tile._linkedCreature))
			{
				knockbackTargets.Add(tile._linkedCreature);
			}
		}
	}

	/// <summary>
	/// A creature may move onto an empty tile or stay on its own; a big boss needs its whole
	/// 2x2 block free and on the board.
	/// </summary>
	public static bool IsMoveableTile(CreatureActivatior creature, Tile tile)
	{
		if (null == creature || null == tile || false == creature.IsMoveableSituation())
		{
			return false;
		}

		int[] standTiles = GetStandTiles(tile._tileId, creature.GetCreatureGameData());
		if (standTiles.Length > 1 && (Column(tile._tileId) == GameHandler.data.tileXCount - 1 || tile._tileId + GameHandler.data.tileXCount + 1 >= GameHandler.data.GetTileCount()))
		{
			return false;
		}
		foreach (int standTile in standTiles)
		{
			Tile stand = GameHandler.data.GetTileInfo(standTile);
			if (null == stand || (null != stand._linkedCreature && stand._linkedCreature != creature))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsMoveableTile(int tileId, List<int> moveableTileIds)
	{
		return moveableTileIds.Contains(tileId);
	}

	/// <summary>
	/// Marks the tiles the creature may move to; a null creature or false hides every mark.
	/// </summary>
	public static void ShowMovableMark(CreatureActivatior creature, bool isShow)
	{
		for (int i = 0; i < GameHandler.data.GetTileCount(); i++)
		{
			Tile tile = GameHandler.data.GetTileInfo(i);
			tile.EnableMoveableMark(isShow && null != creature && IsMoveableTile(creature, tile));
		}
	}

	/// <summary>
	/// The first tile holding a dungeon object that heals, -1 if none.
	/// </summary>
	public static int FindHealObjectTile()
	{
		foreach (TileObject tileObject in GameHandler.data.dungeonObjectList)
		{
			if (tileObject.objectId > 0)
			{
				return tileObject.tileId;
			}
		}
		return -1;
	}
}
