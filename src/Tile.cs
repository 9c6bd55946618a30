using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// One tile of the battle grid: what stands on it, the dungeon object lying on it, and its
	/// move and target marks (child objects "MoveableMark" and "TargetMark").
	/// </summary>
	public class Tile : MonoBehaviour
	{
		public int _tileId;
		public TileAttr _attribute = TileAttr.Empty;
		public CreatureActivatior _linkedCreature;
		public TileObject _tileObjectInfo = new TileObject();

		public void EnableMoveableMark(bool isEnable)
		{
			transform.FindChild("MoveableMark").gameObject.SetActive(isEnable);
		}

		public void EnableTargetMark(bool isEnable)
		{
			transform.FindChild("TargetMark").gameObject.SetActive(isEnable);
		}
	}
}
