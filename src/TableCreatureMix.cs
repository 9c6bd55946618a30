/*
 * Loads the creature mix table, a tab-separated text resource, into a dictionary keyed by each
 * row's no column when the singleton instance is built. Static getters expose the rows through
 * GSingleton<TableCreatureMix>.instance, and each row becomes a TableCreatureMixData. The
 * per-field getters log an unknown key before indexing, so a bad key both logs and then throws
 * KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	// par값 데이터 테이블
	class TableCreatureMix : GSingleton<TableCreatureMix>
	{
		private Language _localize;
		private Dictionary<int, TableCreatureMixData> _sheet = new Dictionary<int, TableCreatureMixData>();

		public TableCreatureMix()
		{
			TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/116_CreatureMix", typeof(TextAsset));
			string[] texts = textAsset.text.Split('\n');

			// Starts at 1 so the first line, the column header row, is never parsed as data.
			for (int i = 1; i < texts.Length; ++i)
			{
				// Splitting on '\r' and keeping the first part drops a Windows line ending, so the
				// last column parses the same for CRLF and LF files.
				string[] texts1 = texts[i].Split('\r');
				
				string[] splitData = texts1[0].Split('\t');
				// A blank line, such as the empty string after a trailing newline, splits into one
				// field and is skipped here.
				if (splitData.Length <= 1)
					continue;
				
				TableCreatureMixData mixData = new TableCreatureMixData(splitData);
				// Dictionary.Add throws on a repeated no, so two rows with the same number stop
				// the constructor.
				_sheet.Add(mixData.no, mixData);
			}
		}
		
		public Language localize
		{
			get { return _localize; }
		}
		
		public static int GetTableCount()
		{ return GSingleton<TableCreatureMix>.instance._sheet.Count; }
		
		/// <summary>
		/// No key check or log here: an unknown tableNo goes straight to a KeyNotFoundException.
		/// </summary>
		public static TableCreatureMixData GetData(int tableNo)
		{ return GSingleton<TableCreatureMix>.instance._sheet[tableNo]; }
		
		/// <summary>
		/// Returns the shared dictionary itself, so changes a caller makes show up in every later
		/// lookup.
		/// </summary>
		public static Dictionary<int, TableCreatureMixData> GetSheet()
		{ return GSingleton<TableCreatureMix>.instance._sheet; }

		public static int GetNo(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMix>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMix>.instance._sheet[tableNo].no; 
		}

		public static int GetRequireCreatureLevel(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMix>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMix>.instance._sheet[tableNo].requireCreatureLevel; 
		}
		
		public static int GetRequireUpgradeTier(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMix>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMix>.instance._sheet[tableNo].requireUpgradeTier; 
		}
		
		public static int GetRequireSkillLevel(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMix>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMix>.instance._sheet[tableNo].requireSkillLevel; 
		}
		
		public static int GetResultRate(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMix>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMix>.instance._sheet[tableNo].resultRate; 
		}
		
		public static int GetRemixResultRate(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMix>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMix>.instance._sheet[tableNo].remixResultRate; 
		}

		public static string GetCreatureStoneIconName(int tableNo)
		{ 
			if (!GSingleton<TableCreatureMix>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);
			return GSingleton<TableCreatureMix>.instance._sheet[tableNo].creatureStoneIconName; 
		}
	}
}
