/*
 * Parses one mix recipe row: number, recipe type, result number and name, then three groups of
 * five cells for materials, required creature levels and required upgrade tiers, and finally the
 * mix cost. Only the result name is replaced by ChangeLocalizeData.
 */
using System;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// One row of TableMixRecipe (TableData/123_MixRecipe).
/// </summary>
public class TableMixRecipeData
{
	protected int _no;
	protected MixRecipeType _recipeType;
	protected int _mixResult;
	protected string _mixResultName;
	protected List<int> _mixMaterialList = new List<int>();
	protected List<int> _requireCreatureLevelList = new List<int>();
	protected List<int> _requireUpgradeTierList = new List<int>();
	protected int _neededMixCost;

	/// <summary>
	/// A row needs at least 20 cells, because the cost cell sits after the three groups.
	/// </summary>
	public TableMixRecipeData(string[] splitData)
	{
		_no = Convert.ToInt32(splitData[0]);
		_recipeType = (MixRecipeType)Convert.ToInt32(splitData[1]);
		_mixResult = Convert.ToInt32(splitData[2]);
		_mixResultName = splitData[3];
		// Each group drops "-1" cells, so a material pairs with its level and tier by position
		// only when the same slots are empty in all three. For example, materials 10, 20, -1, -1,
		// -1 give two entries.
		for (int i = 4; i < 9; ++i)
		{
			if (splitData[i] != "-1") { _mixMaterialList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 9; i < 14; ++i)
		{
			if (splitData[i] != "-1") { _requireCreatureLevelList.Add(Convert.ToInt32(splitData[i])); }
		}
		for (int i = 14; i < 19; ++i)
		{
			if (splitData[i] != "-1") { _requireUpgradeTierList.Add(Convert.ToInt32(splitData[i])); }
		}
		_neededMixCost = Convert.ToInt32(splitData[19]);
	}

	public int no { get { return _no; } }
	public MixRecipeType recipeType { get { return _recipeType; } }
	public int mixResult { get { return _mixResult; } }
	public string mixResultName { get { return _mixResultName; } }
	public List<int> mixMaterialList { get { return _mixMaterialList; } }
	public List<int> requireCreatureLevelList { get { return _requireCreatureLevelList; } }
	public List<int> requireUpgradeTierList { get { return _requireUpgradeTierList; } }
	public int neededMixCost { get { return _neededMixCost; } }

	public void ChangeLocalizeData(List<string> localizeString)
	{
		// Uses only the first localized string and ignores any others.
		_mixResultName = localizeString[0];
	}
}
