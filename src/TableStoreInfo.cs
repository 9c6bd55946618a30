/*
 * Parses TableData/523_StoreInfo into rows keyed by store product number and serves the price tier
 * columns and the iOS product id through static getters. The table has no localized texts, so
 * neither GetSheet nor GetRow reloads anything before reading.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The store products behind the Cash shop products: their store and price tier.
/// </summary>
class TableStoreInfo : GSingleton<TableStoreInfo>
{
	private Dictionary<int, TableStoreInfoData> _sheet = new Dictionary<int, TableStoreInfoData>();

	public TableStoreInfo()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/523_StoreInfo", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Index 0 is the header; '\r' is removed and lines with one field or fewer are skipped.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableStoreInfoData data = new TableStoreInfoData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Returns the live dictionary, so changes made by a caller are seen by every later lookup.
	/// </summary>
	public static Dictionary<int, TableStoreInfoData> GetSheet()
	{ return instance._sheet; }

	public static string GetPriceTier(int tableNo)
	{ return GetRow(tableNo).priceTier; }

	public static int GetPriceTierNo(int tableNo)
	{ return GetRow(tableNo).priceTierNo; }

	public static string GetProductIdForIOS(int tableNo)
	{ return GetRow(tableNo).productIdForIOS; }

	private static TableStoreInfoData GetRow(int tableNo)
	{
		// An unknown number is only logged; the indexer below still throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
