using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// The shop tabs, by ShopCategory: the products each one lists and its tip text.
	/// </summary>
	class TableShopMain : GSingleton<TableShopMain>
	{
		private Language _localize;
		private Dictionary<int, TableShopMainData> _sheet = new Dictionary<int, TableShopMainData>();

		public TableShopMain()
		{
			TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/522_ShopMain", typeof(TextAsset));
			string[] lines = textAsset.text.Split('\n');
			for (int i = 1; i < lines.Length; ++i)
			{
				string[] splitData = lines[i].Split('\r')[0].Split('\t');
				if (splitData.Length <= 1)
				{
					continue;
				}
				TableShopMainData data = new TableShopMainData(splitData);
				_sheet.Add(data.no, data);
			}
			ReloadStringSheet(StringTableLoader.instance.curLanguage);
		}

		public static string GetShopDescription(int tableNo)
		{ return GetRow(tableNo).shopDescription; }

		/// <summary>
		/// A new list of the category's products, so a caller may change it.
		/// </summary>
		public static List<int> GetProductNoList(int tableNo)
		{
			return new List<int>(GetRow(tableNo).productNoList);
		}

		private static TableShopMainData GetRow(int tableNo)
		{
			if (!instance._sheet.ContainsKey(tableNo))
			{
				Debug.LogError("The key is not valid : " + tableNo);
			}
			instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
			return instance._sheet[tableNo];
		}

		/// <summary>
		/// Swaps in the texts of TableDataLocalize/522_ShopMain_Korean, _English... when the language changes.
		/// </summary>
		public void ReloadStringSheet(Language nation)
		{
			if (nation == Language.None || nation == _localize)
			{
				return;
			}
			_localize = nation;
			TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/522_ShopMain_" + nation.ToString(), typeof(TextAsset));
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
				_sheet[Convert.ToInt32(splitData[0])].ChangeLocalizeData(localizeString);
			}
		}
	}
}
