using UnityEngine;
using Creatures;

/// <summary>
/// The dungeon object lying on a tile (a consumable such as a heal, or a construct): its table
/// number and tile. objectId 0 means the tile holds none.
/// </summary>
public class TileObject
{
	public int objectId;
	public int tileId = -1;
	GameObject _object;

	public void CreateTileObject(int tileId, int objectId, Vector3 position, Transform root)
	{
		this.tileId = tileId;
		this.objectId = objectId;
		_object = new GameObject("DungeonObject_" + objectId);
		_object.transform.parent = root;
		_object.transform.position = position;

		if (false == GameHandler.data.dungeonObjectList.Contains(this))
		{
			GameHandler.data.dungeonObjectList.Add(this);
		}
	}

	public void DestroyTileObject()
	{
		if (null != _object)
		{
			Object.Destroy(_object);
		}
		_object = null;
		objectId = 0;
		GameHandler.data.dungeonObjectList.Remove(this);
	}
}
