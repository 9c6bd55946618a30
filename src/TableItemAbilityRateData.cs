/*
 * Parses one tab-split row into a number and four groups of three cells: option numbers, icon
 * infos, tooltips and grades. Each group keeps only the cells that are not "-1". Tooltips can
 * later be replaced with localized text through ChangeLocalizeData.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableItemAbilityRate (TableData/163_ItemAbilityRate).
/// </summary>
public class TableItemAbilityRateData
{
	protected int _no;
	protected List<int> _creatureItemOptionList = new List<int>();
	protected List<string> _creatureItemIconInfoList = new List<string>();
	protected List<string> _creatureItemOptionToolTipList = new List<string>();
	protected List<GradeType> _creatureItemOptionGradeList = new List<GradeType>();

	/// <summary>
	/// A row needs at least 13 cells. A shorter row throws IndexOutOfRangeException, and a
	/// non-numeric number cell throws FormatException.
	/// </summary>
	public TableItemAbilityRateData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		// Skipping "-1" compacts each list, so list index i is the i-th filled cell, not column
		// 1+i. For example, cells 5, -1, 7 give [5, 7].
		for (int i = 1; i < 4; ++i)
		{
			if (splitData[i] != "-1") { _creatureItemOptionList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 4; i < 7; ++i)
		{
			if (splitData[i] != "-1") { _creatureItemIconInfoList.Add(splitData[i]); }
		}
		for (int i = 7; i < 10; ++i)
		{
			if (splitData[i] != "-1") { _creatureItemOptionToolTipList.Add(splitData[i]); }
		}
		for (int i = 10; i < 13; ++i)
		{
			if (splitData[i] != "-1") { _creatureItemOptionGradeList.Add((GradeType)Convert.ToInt32(splitData[i])); }
		}
	}

	public int no { get { return _no; } }
	public List<int> creatureItemOptionList { get { return _creatureItemOptionList; } }
	public List<string> creatureItemIconInfoList { get { return _creatureItemIconInfoList; } }
	public List<string> creatureItemOptionToolTipList { get { return _creatureItemOptionToolTipList; } }
	public List<GradeType> creatureItemOptionGradeList { get { return _creatureItemOptionGradeList; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// Replaces the tooltip list with the first three localized strings, so it always has three
		// entries, even where the row had "-1". Fewer than three strings throws ArgumentException.
		_creatureItemOptionToolTipList = localizeString.GetRange(0, 3);
	}
}
