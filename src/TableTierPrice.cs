/*
 * Parses TableData/524_TierPrice into rows keyed by tier number and returns the price in one of
 * four currencies, with one getter per currency. There is no localization step, so GetRow reads
 * the dictionary directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The local price of each store price tier.
/// </summary>
class TableTierPrice : GSingleton<TableTierPrice>
{
	private Dictionary<int, TableTierPriceData> _sheet = new Dictionary<int, TableTierPriceData>();

	public TableTierPrice()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/524_TierPrice", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		// Skips the header at index 0 and blank lines; '\r' is cut off before the tab split.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableTierPriceData data = new TableTierPriceData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	public static float GetCurrencyKRW(int tableNo)
	{ return GetRow(tableNo).currencyKRW; }

	public static float GetCurrencyUSD(int tableNo)
	{ return GetRow(tableNo).currencyUSD; }

	public static float GetCurrencyTWD(int tableNo)
	{ return GetRow(tableNo).currencyTWD; }

	public static float GetCurrencyVND(int tableNo)
	{ return GetRow(tableNo).currencyVND; }

	private static TableTierPriceData GetRow(int tableNo)
	{
		// An unknown tier number is only logged; the indexer then throws KeyNotFoundException.
		if (!instance._sheet.ContainsKey(tableNo))
		{
			Debug.LogError("The key is not valid : " + tableNo);
		}
		return instance._sheet[tableNo];
	}
}
