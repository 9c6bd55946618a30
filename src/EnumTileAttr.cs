/*
 * Tile occupancy kinds, plus value records tying a tile id to a target count or object id.
 */
namespace Creatures
{
    public enum TileAttr
    {
        Empty = 0,
        Creature = 1,
        BigBoss = 2,        // 보스 들어감
        KnockBackTarget = 3, // 넉백 타겟
        /// <summary>
        /// Count follows the last kind, so its value, 4, equals the number of kinds above.
        /// </summary>
        Count,
    }

    public struct TileInfoChargingTarget
    {
        public int _tileId;
        public int _targetCount;
    }

    public struct TileObjectData
    {
        public int _tileId;
        public int _objectId;
    }

}
