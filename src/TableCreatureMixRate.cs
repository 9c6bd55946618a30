/*
 * Loads the creature mix rate table from a tab-separated text resource into a dictionary of
 * TableCreatureMixRateData keyed by the no column, reachable through static getters on the
 * singleton instance. Each row gives a seed rarity and gacha type, up to four result mix types
 * with up to four rarities, and a result level and enforce value. The mix types and rarities are
 * kept in two separate packed lists, which the ByOrder getters index. The per-field getters log an
 * unknown key and then throw from the dictionary indexer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	// par값 데이터 테이블
	public class TableCreatureMixRateData
	{
		protected int _no;
		protected int _seedRarity;
		protected int _seedGachaType;
		protected List<CreatureMixType> _getCreatureMixList = new List<CreatureMixType>();
		protected List<int> _getCreatureRarityList = new List<int>();
		protected int _mixResultCreatureLv;
		protected int _mixResultCreatureEnforce;
		
		/// <summary>
		/// Needs thirteen fields, columns 0 to 12; columns 3 to 10 alternate mix type and rarity
		/// and are read as four pairs.
		/// </summary>
		public TableCreatureMixRateData(string[] splitData)
		{
			_no = System.Convert.ToInt32(splitData[0]);
			_seedRarity = System.Convert.ToInt32(splitData[1]);
			_seedGachaType = System.Convert.ToInt32(splitData[2]);
			// Each optional column is dropped on its own when it reads "-1", so the two lists can
			// differ in length, and a position in one need not match the same pair in the other.
			// Example: columns 3 to 6 as "1", "-1", "2", "5" give a mix list [1, 2] and a rarity
			// list [5], where rarity 5 belongs with mix type 2 at mix order 1 but sits at rarity
			// order 0.
			if(splitData[3] != "-1")
                _getCreatureMixList.Add((CreatureMixType) System.Convert.ToInt32(splitData[3]));
			if(splitData[4] != "-1")
                _getCreatureRarityList.Add(System.Convert.ToInt32(splitData[4]));
			if(splitData[5] != "-1")
                _getCreatureMixList.Add((CreatureMixType) System.Convert.ToInt32(splitData[5]));
			if(splitData[6] != "-1")
                _getCreatureRarityList.Add(System.Convert.ToInt32(splitData[6]));
			if(splitData[7] != "-1")
                _getCreatureMixList.Add((CreatureMixType) System.Convert.ToInt32(splitData[7]));
			if(splitData[8] != "-1")
                _getCreatureRarityList.Add(System.Convert.ToInt32(splitData[8]));
			if(splitData[9] != "-1")
                _getCreatureMixList.Add((CreatureMixType) System.Convert.ToInt32(splitData[9]));
			if(splitData[10] != "-1")
                _getCreatureRarityList.Add(System.Convert.ToInt32(splitData[10]));
			// Columns 11 and 12 are always required and parsed, whatever the optional pairs held.
			_mixResultCreatureLv = System.Convert.ToInt32(splitData[11]);
			_mixResultCreatureEnforce = System.Convert.ToInt32(splitData[12]);
		}
		
		public int no { get { return _no; } }
		public int seedRarity { get { return _seedRarity; } }
		public int seedGachaType { get { return _seedGachaType; } }
		/// <summary>
		/// Both list properties hand out the live lists, so a caller's edits change the stored row.
		/// </summary>
		public List<CreatureMixType> getCreatureMixList { get { return _getCreatureMixList; } }
		public List<int> getCreatureRarityList { get { return _getCreatureRarityList; } }
		public int mixResultCreatureLv { get { return _mixResultCreatureLv; } }
		public int mixResultCreatureEnforce { get { return _mixResultCreatureEnforce; } }
	}
	
	// par값 데이터 테이블
	class TableCreatureMixRate : GSingleton<TableCreatureMixRate>
	{
		private Language _localize;
		private Dictionary<int, TableCreatureMixRateData> _sheet = new Dictionary<int, TableCreatureMixRateData>();

		public TableCreatureMixRate()
		{
			TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/516_CreatureMixRate", typeof(TextAsset));
			string[] texts = textAsset.text.Split('\n');

			// Row 0 is the header and is skipped.
			for (int i = 1; i < texts.Length; ++i)
			{
				string[] texts1 = texts[i].Split('\r');
				
				string[] splitData = texts1[0].Split('\t');
				// Blank lines split into a single field and are passed over.
				if (splitData.Length <= 1)
					continue;
				
				TableCreatureMixRateData data = new TableCreatureMixRateData(splitData);
				// A duplicate no throws from Add and ends loading.
				_sheet.Add(data.no, data);
			}
		}
		
		public Language localize
		{
			get { return _localize; }
		}
		
		public static int GetTableCount()
		{ return GSingleton<TableCreatureMixRate>.instance._sheet.Count; }
		
		public static TableCreatureMixRateData GetData(int tableNo)
		{ return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo]; }
		
		public static Dictionary<int, TableCreatureMixRateData> GetSheet()
		{ return GSingleton<TableCreatureMixRate>.instance._sheet; }

		public static int GetNo(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].no; 
		}
		
		public static int GetSeedRarity(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].seedRarity; 
		}
		
		public static int GetSeedGachaType(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].seedGachaType; 
		}
		
		public static List<CreatureMixType> GetGetCreatureMixList(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].getCreatureMixList; 
		}
		
		/// <summary>
		/// order counts the entries kept in the mix list; past its end this throws
		/// ArgumentOutOfRangeException even when the row exists.
		/// </summary>
		public static CreatureMixType GetGetCreatureMixByOrder(int tableNo, int order)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].getCreatureMixList[order]; 
		}
		
		public static List<int> GetGetCreatureRarityList(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].getCreatureRarityList; 
		}
		
		/// <summary>
		/// Indexes the rarity list separately, so when some columns held "-1" the same order can
		/// refer to a different pair than GetGetCreatureMixByOrder does.
		/// </summary>
		public static int GetGetCreatureRarityByOrder(int tableNo, int order)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].getCreatureRarityList[order]; 
		}
		
		public static int GetMixResultCreatureLv(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].mixResultCreatureLv; 
		}
		
		public static int GetMixResultCreatureEnforce(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixRate>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixRate>.instance._sheet[tableNo].mixResultCreatureEnforce; 
		}
	}
}
