/*
 * Loads the shop sheet TableData/521_Shop into TableShopData rows keyed by product number and
 * exposes each column through static getters. GetRow applies StringTableLoader's current language
 * before returning a row, as in the other localized tables. ReloadStringSheet reads a localized
 * file only when that language differs from the last one applied. The localized rows then replace
 * the product name and tooltip of rows loaded by the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// Shop products: what a product gives (item, itemIndex, itemValue) and what it costs. For a Cash
	/// product buyCostAmount is the TableStoreInfo number.
	/// </summary>
	class TableShop : GSingleton<TableShop>
	{
		/// <summary>
		/// Last language applied by ReloadStringSheet; used to skip rereading the same localized
		/// file.
		/// </summary>
		private Language _localize;
		private Dictionary<int, TableShopData> _sheet = new Dictionary<int, TableShopData>();

		public TableShop()
		{
			TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/521_Shop", typeof(TextAsset));
			string[] lines = textAsset.text.Split('\n');
			// Skips the header at index 0; '\r' is removed and blank lines, which split into a
			// single field, are ignored.
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] splitData = lines[i].Split('\r')[0].Split('\t');
				if (splitData.Length <= 1)
				{
					continue;
				}
				TableShopData data = new TableShopData(splitData);
				// A duplicated product number makes Dictionary.Add throw ArgumentException and
				// stops the load.
				_sheet.Add(data.no, data);
			}
			ReloadStringSheet(StringTableLoader.instance.curLanguage);
		}

		public static TableShopData GetData(int tableNo)
		{ return GetRow(tableNo); }

		/// <summary>
		/// Rows are stored under their own no, so this returns the number passed in; it still logs
		/// and throws for a missing product.
		/// </summary>
		public static int GetNo(int tableNo)
		{ return GetRow(tableNo).no; }

		public static ItemType GetItem(int tableNo)
		{ return GetRow(tableNo).item; }

		public static int GetItemIndex(int tableNo)
		{ return GetRow(tableNo).itemIndex; }

		public static int GetItemValue(int tableNo)
		{ return GetRow(tableNo).itemValue; }

		public static ItemType GetBuyCostType(int tableNo)
		{ return GetRow(tableNo).buyCostType; }

		public static int GetBuyCostAmount(int tableNo)
		{ return GetRow(tableNo).buyCostAmount; }

		public static string GetProductName(int tableNo)
		{ return GetRow(tableNo).productName; }

		public static string GetProductToolTip(int tableNo)
		{ return GetRow(tableNo).productToolTip; }

		public static string GetProductImage(int tableNo)
		{ return GetRow(tableNo).productImage; }

		public static string GetSaleType(int tableNo)
		{ return GetRow(tableNo).saleType; }

		public static ShopCategory GetLinkedShop(int tableNo)
		{ return GetRow(tableNo).linkedShop; }

		public static ProductType GetShopEventGroup(int tableNo)
		{ return GetRow(tableNo).shopEventGroup; }

		public static int GetProductChainIndex(int tableNo)
		{ return GetRow(tableNo).productChainIndex; }

		public static int GetStoreTableId(int tableNo)
		{ return GetRow(tableNo).storeTableId; }

		private static TableShopData GetRow(int tableNo)
		{
			// An unknown product number is only logged; the indexer below then throws
			// KeyNotFoundException.
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
			return instance._sheet[tableNo];
		}

		/// <summary>
		/// Swaps in the texts of TableDataLocalize/521_Shop_Korean, _English... when the language changes.
		/// </summary>
		public void ReloadStringSheet(Language nation)
		{
			// Language.None or the already applied language leaves the current texts untouched.
			if (nation == Language.None || nation == _localize)
			{
				return;
			}
			_localize = nation;
			TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/521_Shop_" + nation.ToString(), typeof(TextAsset));
			string[] lines = textAsset.text.Split('\n');
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] splitData = lines[i].Split('\r')[0].Split('\t');
				if (splitData.Length <= 1)
				{
					continue;
				}
				List<string> localizeString = new List<string>(splitData);
				localizeString.RemoveAt(0);
				// The localized row is found by its number in column 0; after RemoveAt(0),
				// localizeString[0] is the name and [1] the tooltip.
				_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
			}
		}
	}
}
