/*
 * Holds a dungeon number along with a settable state and open rank, and looks up the dungeon's
 * table row through TableDungeon.
 */
namespace Creatures
{
	public class DungeonSimpleData : DataStructBase
	{
		DungeonState _state;
		int _dungeonNo = -1;
		/// <summary>
		/// Remains -1 until the setter assigns it.
		/// </summary>
		int _dungeonOpenRank = -1;

		public DungeonSimpleData(int no)
		{
			_dungeonNo = no;
		}

		public DungeonSimpleData(int no, DungeonState state)
		{
			_dungeonNo = no;
			_state = state;
		}

		public int dungeonNo { get { return _dungeonNo; } }
		/// <summary>
		/// The lookup runs on each read, and the result is not cached.
		/// </summary>
		public TableDungeonData dungeonData { get { return TableDungeon.GetData(_dungeonNo); } }
		public DungeonState state { get { return _state; } set { _state = value; } }
		public int dungeonOpenRank { get { return _dungeonOpenRank; } set { _dungeonOpenRank = value; } }
	}
}
