using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The attack directions of the creatures: how many attacks each has toward each of the eight
/// directions, TopLeft first.
/// </summary>
class TableDirection : GSingleton<TableDirection>
{
	private Dictionary<int, TableDirectionData> _sheet = new Dictionary<int, TableDirectionData>();

	public TableDirection()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/120_Direction", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableDirectionData data = new TableDirectionData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static int GetAttackDirectionCount(AttackDir attackDir, int tableNo)
	{
		return GetRow(tableNo).attackDirectionCountList[attackDir - AttackDir.TopLeft];
	}

	/// <summary>
	/// The direction seen in a mirror: left and right swap.
	/// </summary>
	public static AttackDir GetFlipDirection(AttackDir attackDir)
	{
		return (AttackDir)Enum.Parse(typeof(AttackDir), attackDir.ToString().Replace("Left", "_").Replace("Right", "Left").Replace("_", "Right"));
	}

	private static TableDirectionData GetRow(int tableNo)
	{
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
