using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The helpers offered before a dungeon when the player has no friends: a name and a leader
/// creature.
/// </summary>
class TableDummyFriend : GSingleton<TableDummyFriend>
{
	private Dictionary<int, TableDummyFriendData> _sheet = new Dictionary<int, TableDummyFriendData>();

	public TableDummyFriend()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/209_DummyFriend", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableDummyFriendData data = new TableDummyFriendData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static Dictionary<int, TableDummyFriendData> GetSheet()
	{ return instance._sheet; }
}
