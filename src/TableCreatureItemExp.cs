/*
 * Loads the creature item experience table from a tab-separated text resource into a process-wide
 * singleton of TableCreatureItemExpData rows keyed by their number column. Each row turns up to
 * one hundred numeric columns into a compact list, dropping every column whose text is exactly
 * "-1", so later values move down to fill the gap. Static getters look rows up through the
 * singleton instance. The whole file is parsed once, in the constructor, and nothing in this code
 * reloads or localizes it, so changes to the resource are not seen by an existing instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// One parsed experience row: its number and the ordered list of values kept from columns 1 to
	/// 100.
	/// </summary>
	public class TableCreatureItemExpData  
	{

		/// <summary>
		/// Row number from column 0, also the dictionary key in TableCreatureItemExp.
		/// </summary>
		protected int _no = 0;

		/// <summary>
		/// Holds only the kept columns, in column order; its length is 100 minus the number of "-1"
		/// columns, so list indexes stop matching column positions once a column is dropped.
		/// </summary>
		protected List<int> _nextItemLevelExpList = new List<int>();



		/// <summary>
		/// Requires at least 101 columns, since indexes 1 through 100 are read unconditionally; a
		/// shorter row throws IndexOutOfRangeException. Every column from 1 to 100 goes through the
		/// same test below.
		/// </summary>
		public TableCreatureItemExpData(string[] splitData)  
		{
			// Column 0 must parse as an integer; it becomes the row key.
			_no = System.Convert.ToInt32(splitData[0]);
	
			// The skip test compares text exactly: only the literal "-1" is dropped, and any other
			// text goes to Convert.ToInt32, so "-1" with surrounding spaces is parsed and stored
			// as -1.
			if(splitData[1] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[1]));
	
			// For example, if columns 1 to 4 read "100", "-1", "250", "400", the list becomes
			// [100, 250, 400], and 250 sits at index 1 though it came from column 3.
			if(splitData[2] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[2]));
	
			if(splitData[3] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[3]));
	
			if(splitData[4] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[4]));
	
			if(splitData[5] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[5]));
	
			if(splitData[6] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[6]));
	
			if(splitData[7] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[7]));
	
			if(splitData[8] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[8]));
	
			if(splitData[9] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[9]));
	
			if(splitData[10] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[10]));
	
			if(splitData[11] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[11]));
	
			if(splitData[12] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[12]));
	
			if(splitData[13] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[13]));
	
			if(splitData[14] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[14]));
	
			if(splitData[15] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[15]));
	
			if(splitData[16] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[16]));
	
			if(splitData[17] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[17]));
	
			if(splitData[18] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[18]));
	
			if(splitData[19] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[19]));
	
			if(splitData[20] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[20]));
	
			if(splitData[21] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[21]));
	
			if(splitData[22] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[22]));
	
			if(splitData[23] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[23]));
	
			if(splitData[24] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[24]));
	
			if(splitData[25] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[25]));
	
			if(splitData[26] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[26]));
	
			if(splitData[27] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[27]));
	
			if(splitData[28] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[28]));
	
			if(splitData[29] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[29]));
	
			if(splitData[30] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[30]));
	
			if(splitData[31] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[31]));
	
			if(splitData[32] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[32]));
	
			if(splitData[33] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[33]));
	
			if(splitData[34] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[34]));
	
			if(splitData[35] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[35]));
	
			if(splitData[36] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[36]));
	
			if(splitData[37] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[37]));
	
			if(splitData[38] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[38]));
	
			if(splitData[39] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[39]));
	
			if(splitData[40] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[40]));
	
			if(splitData[41] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[41]));
	
			if(splitData[42] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[42]));
	
			if(splitData[43] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[43]));
	
			if(splitData[44] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[44]));
	
			if(splitData[45] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[45]));
	
			if(splitData[46] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[46]));
	
			if(splitData[47] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[47]));
	
			if(splitData[48] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[48]));
	
			if(splitData[49] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[49]));
	
			if(splitData[50] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[50]));
	
			if(splitData[51] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[51]));
	
			if(splitData[52] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[52]));
	
			if(splitData[53] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[53]));
	
			if(splitData[54] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[54]));
	
			if(splitData[55] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[55]));
	
			if(splitData[56] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[56]));
	
			if(splitData[57] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[57]));
	
			if(splitData[58] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[58]));
	
			if(splitData[59] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[59]));
	
			if(splitData[60] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[60]));
	
			if(splitData[61] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[61]));
	
			if(splitData[62] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[62]));
	
			if(splitData[63] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[63]));
	
			if(splitData[64] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[64]));
	
			if(splitData[65] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[65]));
	
			if(splitData[66] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[66]));
	
			if(splitData[67] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[67]));
	
			if(splitData[68] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[68]));
	
			if(splitData[69] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[69]));
	
			if(splitData[70] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[70]));
	
			if(splitData[71] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[71]));
	
			if(splitData[72] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[72]));
	
			if(splitData[73] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[73]));
	
			if(splitData[74] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[74]));
	
			if(splitData[75] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[75]));
	
			if(splitData[76] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[76]));
	
			if(splitData[77] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[77]));
	
			if(splitData[78] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[78]));
	
			if(splitData[79] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[79]));
	
			if(splitData[80] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[80]));
	
			if(splitData[81] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[81]));
	
			if(splitData[82] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[82]));
	
			if(splitData[83] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[83]));
	
			if(splitData[84] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[84]));
	
			if(splitData[85] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[85]));
	
			if(splitData[86] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[86]));
	
			if(splitData[87] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[87]));
	
			if(splitData[88] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[88]));
	
			if(splitData[89] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[89]));
	
			if(splitData[90] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[90]));
	
			if(splitData[91] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[91]));
	
			if(splitData[92] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[92]));
	
			if(splitData[93] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[93]));
	
			if(splitData[94] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[94]));
	
			if(splitData[95] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[95]));
	
			if(splitData[96] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[96]));
	
			if(splitData[97] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[97]));
	
			if(splitData[98] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[98]));
	
			if(splitData[99] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[99]));
	
			// Last column read; anything past column 100 is ignored.
			if(splitData[100] != "-1")
				_nextItemLevelExpList.Add(System.Convert.ToInt32(splitData[100]));
	
		}
		 

		public int no { get { return _no; } }

		/// <summary>
		/// Returns the stored list itself, so changes made by callers persist in the cached table.
		/// </summary>
		public List<int> nextItemLevelExpList { get { return _nextItemLevelExpList; } }

	}


	class TableCreatureItemExp : GSingleton<TableCreatureItemExp>
	{
		Language _localize = Language.None;

		/// <summary>
		/// Rows keyed by number; filled only in the constructor.
		/// </summary>
		Dictionary<int, TableCreatureItemExpData> _sheet = new Dictionary<int, TableCreatureItemExpData>();


		public TableCreatureItemExp()
		{

			// Loaded in the constructor, so every getter sees the table as parsed at that time.
			TextAsset csvFile = (TextAsset)ResourceLoader.LoadResource("TableData/161_CreatureItemExp", typeof(TextAsset));
			// Splitting on LF leaves a CR at the end of each line in CRLF files; that CR is
			// removed per line below.
			string[] lines = csvFile.text.Split('\n');

			// Starts at 1 so the header row is skipped.
			for (int i=1; i<lines.Length; i++)
			{
					// Keeps only the text before the first CR, so LF and CRLF files parse alike.
					string[] split1 = lines[i].Split('\r');
					string[] splitData = split1[0].Split('\t');
					// Empty lines, such as the piece after a trailing newline, yield one empty
					// field and are skipped.
					if (splitData.Length <= 1)
							continue;

					TableCreatureItemExpData data = new TableCreatureItemExpData(splitData);
					// A repeated number throws ArgumentException from Add.
					_sheet.Add(data.no, data);
			}
		}


		public Language localize { get { return _localize; } }


		/// <summary>
		/// Counts parsed rows, not the highest number.
		/// </summary>
		public static int GetTableCount()
		{
			return GSingleton<TableCreatureItemExp>.instance._sheet.Count;
		}


		/// <summary>
		/// No key check or log here; an unknown number throws KeyNotFoundException.
		/// </summary>
		public static TableCreatureItemExpData GetData(int tableNo)
		{
			return GSingleton<TableCreatureItemExp>.instance._sheet[tableNo];
		}


		/// <summary>
		/// Returns the live dictionary, not a copy.
		/// </summary>
		public static Dictionary<int, TableCreatureItemExpData> GetSheet()
		{
			return GSingleton<TableCreatureItemExp>.instance._sheet;
		}

		/// <summary>
		/// Returns tableNo itself for a present key, since rows are keyed by their own number; a
		/// missing key is logged and then the lookup throws.
		/// </summary>
		public static int GetNo(int tableNo)
		{
			if(!GSingleton<TableCreatureItemExp>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemExp>.instance._sheet[tableNo].no;
		}

		/// <summary>
		/// Gives the compacted list, so its length can be less than 100 and positions count only
		/// kept columns.
		/// </summary>
		public static System.Collections.Generic.List<int> GetNextItemLevelExpList(int tableNo)
		{
			if(!GSingleton<TableCreatureItemExp>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemExp>.instance._sheet[tableNo].nextItemLevelExpList;
		}

		/// <summary>
		/// order is a zero-based index into the compacted list, not a column number. With kept
		/// values [100, 250, 400], order 2 gives 400, while order 3 or a negative order throws
		/// ArgumentOutOfRangeException. The key check only logs, so a missing tableNo still throws
		/// KeyNotFoundException.
		/// </summary>
		public static int GetNextItemLevelExpByOrder(int tableNo, int order)
		{
			if(!GSingleton<TableCreatureItemExp>.instance._sheet.ContainsKey(tableNo))
				Debug.LogError("The key is not valid : " + tableNo);

			return GSingleton<TableCreatureItemExp>.instance._sheet[tableNo].nextItemLevelExpList[order];
		}
	}
}
