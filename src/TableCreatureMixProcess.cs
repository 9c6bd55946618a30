/*
 * Loads the creature mix process table from a tab-separated text resource into a dictionary of
 * TableCreatureMixProcessData keyed by the no column, and serves it through static getters on the
 * singleton instance. Each row holds requirements for creature level, upgrade tier and skill
 * level, plus a rarity, a result rate and up to two creature grades gathered into a list. Loading
 * skips the header row, strips a trailing '\r' and passes over blank lines. The per-field getters
 * log an unknown key before the dictionary indexer throws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	// par값 데이터 테이블
	public class TableCreatureMixProcessData
	{
		protected int _no;
		protected int _rarity;
		protected int _requireCreatureLevel;
		protected int _requireUpgradeTier;
		protected int _requireSkillLevel;
		protected List<CreatureGrade> _mixCreatureGradeList = new List<CreatureGrade>();
		protected int _resultMixRate;
		
		/// <summary>
		/// Expects at least eight fields, columns 0 to 7, in a fixed order; fewer throws
		/// IndexOutOfRangeException, and a non-numeric number column throws FormatException.
		/// </summary>
		public TableCreatureMixProcessData(string[] splitData)
		{
			_no = System.Convert.ToInt32(splitData[0]);
			_rarity = System.Convert.ToInt32(splitData[1]);
			_requireCreatureLevel = System.Convert.ToInt32(splitData[2]);
			_requireUpgradeTier = System.Convert.ToInt32(splitData[3]);
			_requireSkillLevel = System.Convert.ToInt32(splitData[4]);
			// Columns 5 and 6 are optional grades: the exact text "-1" leaves a slot out, so the
			// list ends with zero, one or two entries in column order.
			if(splitData[5] != "-1")
                _mixCreatureGradeList.Add((CreatureGrade) System.Convert.ToInt32(splitData[5]));
			if(splitData[6] != "-1")
                _mixCreatureGradeList.Add((CreatureGrade) System.Convert.ToInt32(splitData[6]));
			_resultMixRate = System.Convert.ToInt32(splitData[7]);
		}
		
		public int no { get { return _no; } }
		public int rarity { get { return _rarity; } }
		public int requireCreatureLevel { get { return _requireCreatureLevel; } }
		public int requireUpgradeTier { get { return _requireUpgradeTier; } }
		public int requireSkillLevel { get { return _requireSkillLevel; } }
		/// <summary>
		/// Returns the list itself, not a copy.
		/// </summary>
		public List<CreatureGrade> mixCreatureGradeList { get { return _mixCreatureGradeList; } }
		public int resultMixRate { get { return _resultMixRate; } }
	}
	
	// par값 데이터 테이블
	class TableCreatureMixProcess : GSingleton<TableCreatureMixProcess>
	{
		private Language _localize;
		private Dictionary<int, TableCreatureMixProcessData> _sheet = new Dictionary<int, TableCreatureMixProcessData>();

		public TableCreatureMixProcess()
		{
			TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/151_CreatureMixProcess", typeof(TextAsset));
			string[] texts = textAsset.text.Split('\n');

			// Index 0 is the header row and is not read.
			for (int i = 1; i < texts.Length; ++i)
			{
				string[] texts1 = texts[i].Split('\r');
				
				string[] splitData = texts1[0].Split('\t');
				if (splitData.Length <= 1)
					continue;
				
				TableCreatureMixProcessData data = new TableCreatureMixProcessData(splitData);
				// A repeated no makes Add throw and stops loading.
				_sheet.Add(data.no, data);
			}
		}
		
		public Language localize
		{
			get { return _localize; }
		}
		
		public static int GetTableCount()
		{ return GSingleton<TableCreatureMixProcess>.instance._sheet.Count; }
		
		/// <summary>
		/// Indexes without a check or log; a missing key throws at once.
		/// </summary>
		public static TableCreatureMixProcessData GetData(int tableNo)
		{ return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo]; }
		
		public static Dictionary<int, TableCreatureMixProcessData> GetSheet()
		{ return GSingleton<TableCreatureMixProcess>.instance._sheet; }

		public static int GetNo(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].no; 
		}
		
		public static int GetRarity(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].rarity; 
		}
		
		public static int GetRequireCreatureLevel(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].requireCreatureLevel; 
		}
		
		public static int GetRequireUpgradeTier(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].requireUpgradeTier; 
		}
		
		public static int GetRequireSkillLevel(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].requireSkillLevel; 
		}
		
		/// <summary>
		/// Returns the row's own list, so changes made by a caller alter the table.
		/// </summary>
		public static List<CreatureGrade> GetMixCreatureGradeList(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].mixCreatureGradeList; 
		}
		
		/// <summary>
		/// order indexes the packed list, not the sheet column: for a row with "-1" in column 5 and
		/// "4" in column 6 the list is [(CreatureGrade)4], so order 0 returns it and order 1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static CreatureGrade GetMixCreatureGradeByOrder(int tableNo, int order)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].mixCreatureGradeList[order]; 
		}
		
		public static int GetResultMixRate(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMixProcess>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMixProcess>.instance._sheet[tableNo].resultMixRate; 
		}
	}
}
