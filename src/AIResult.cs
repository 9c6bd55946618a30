/*
 * Pairs a creature with a tile id in one value.
 */
using UnityEngine;

namespace Creatures
{
	public struct AIResult
	{
		public CreatureActivatior _creature;
		public int _tileId;


		public AIResult(CreatureActivatior creature, int tileID)
		{
			_creature = creature;
			_tileId = tileID;
		}
	}
}
