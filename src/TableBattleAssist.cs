/*
 * Loads the battle assist sheet once into a dictionary by row number. Each static getter looks up
 * one row through GetRow and returns a single rate from it. The getters only read; the table is
 * built entirely in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Battle rates by number: as the attacker's element (ElementalType) the damage rate against each
/// defending element, as a combo count the combo damage rate and energy.
/// </summary>
class TableBattleAssist : GSingleton<TableBattleAssist>
{
	private Dictionary<int, TableBattleAssistData> _sheet = new Dictionary<int, TableBattleAssistData>();

	public TableBattleAssist()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/121_BattleAssist", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Starts at 1 because the first line is the column header.
		for (int i = 1; i < lines.Length; ++i)
		{
			// Text after a carriage return is dropped so Windows line ends don't stick to the last
			// column.
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableBattleAssistData data = new TableBattleAssistData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Each vs getter gives the rate for one defending element from the row the caller picks.
	/// </summary>
	public static float GetvsFire(int tableNo)
	{ return GetRow(tableNo).vsFire; }

	public static float GetvsWater(int tableNo)
	{ return GetRow(tableNo).vsWater; }

	public static float GetvsForest(int tableNo)
	{ return GetRow(tableNo).vsForest; }

	public static float GetvsLight(int tableNo)
	{ return GetRow(tableNo).vsLight; }

	public static float GetvsDark(int tableNo)
	{ return GetRow(tableNo).vsDark; }

	public static float GetvsNeutral(int tableNo)
	{ return GetRow(tableNo).vsNeutral; }

	public static float GetComboRate(int tableNo)
	{ return GetRow(tableNo).comboRate; }

	public static float GetComboEnergyCharge(int tableNo)
	{ return GetRow(tableNo).comboEnergyCharge; }

	private static TableBattleAssistData GetRow(int tableNo)
	{
		// The log only reports the bad number; the dictionary lookup still throws when the number
		// is absent.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
