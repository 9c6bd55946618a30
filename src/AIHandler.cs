using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	/// <summary>
	/// The enemy's (and the auto player's) choices: which creature moves to which tile, where a
	/// charged skill should be aimed, and whether a skill is worth using now.
	/// </summary>
	public class AIHandler : MonoBehaviour
	{
		public int chargedCreatureTargetTileId = -1;

		/// <summary>
		/// A skill is worth using when the other team has a living creature.
		/// </summary>
		public bool IsUseableSkillForAI(CreatureActivatior creature)
		{
			return GameHandler.data.GetAliveCreatureList(GameHandler.data.GetOppositeTeam(creature)).Count > 0;
		}

		/// <summary>
		/// The best tile for the charged creature to stand on before its skill fires, -1 to let
		/// the normal move decide.
		/// </summary>
		public void FindTileIdForChargedSkill(CreatureActivatior creature)
		{
			chargedCreatureTargetTileId = FindBestTile(creature).Value;
		}

		/// <summary>
		/// The move that lets a creature of the current team hit the most enemies; a creature that
		/// can hit none stays where it is.
		/// </summary>
		public AIResult ProcessAI()
		{
			AIResult best = new AIResult(null, -1);
			int bestCount = -1;
			foreach (CreatureActivatior creature in GameHandler.data.GetCurrentTeamList())
			{
				if (creature.GetCreatureHp() <= 0 || false == creature.IsMoveableSituation())
				{
					continue;
				}

				KeyValuePair<int, int> tile = FindBestTile(creature);
				if (tile.Key > bestCount)
				{
					bestCount = tile.Key;
					best = new AIResult(creature, tile.Value == -1 ? creature.GetCreatureGameData().tileIndexArray[0] : tile.Value);
				}
			}
			return best;
		}

		/// <summary>
		/// (number of enemies hit, tile) of the tile from which the creature hits the most.
		/// </summary>
		KeyValuePair<int, int> FindBestTile(CreatureActivatior creature)
		{
			int bestTile = creature.GetCreatureGameData().tileIndexArray[0];
			int bestCount = TileHandler.GetAttackableTargetListAtTile(bestTile, creature).Count;
			for (int tileId = 0; tileId < GameHandler.data.GetTileCount(); tileId++)
			{
				if (false == TileHandler.IsMoveableTile(creature, GameHandler.data.GetTileInfo(tileId)))
				{
					continue;
				}
				int count = TileHandler.GetAttackableTargetListAtTile(tileId, creature).Count;
				if (count > bestCount)
				{
					bestCount = count;
					bestTile = tileId;
				}
			}
			return new KeyValuePair<int, int>(bestCount, bestCount > 0 ? bestTile : -1);
		}
	}
}
