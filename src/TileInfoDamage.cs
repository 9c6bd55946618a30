/*
 * Holds a damage amount for a tile, optionally tied to a selected creature; the two-argument
 * constructor leaves the creature null.
 */
using UnityEngine;

namespace Creatures
{
    public struct TileInfoDamage
    {
		public CreatureActivatior _creature;
		public int _tileId;
		public float _damage;

		public TileInfoDamage(int tileId, float damage)
		{
			_creature = null;
			_tileId = tileId;
			_damage = damage;
		}

		public TileInfoDamage(CreatureActivatior selectCreature, int tileId, float damage)
		{
			_creature = selectCreature;
			_tileId = tileId;
			_damage = damage;
		}
    }
}
