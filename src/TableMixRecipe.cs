using System;
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The special mix recipes: the creature made, the five materials with the level and reinforce tier
/// each needs, and the shop product that prices the mix.
/// </summary>
class TableMixRecipe : GSingleton<TableMixRecipe>
{
	private Language _localize;
	private Dictionary<int, TableMixRecipeData> _sheet = new Dictionary<int, TableMixRecipeData>();

	public TableMixRecipe()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/123_MixRecipe", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableMixRecipeData data = new TableMixRecipeData(splitData);
			_sheet.Add(data.no, data);
		}
		ReloadStringSheet(StringTableLoader.instance.curLanguage);
	}

	public static Dictionary<int, TableMixRecipeData> GetSheet()
	{
		instance.ReloadStringSheet(StringTableLoader.instance.curLanguage);
		return instance._sheet;
	}

	/// <summary>
	/// Swaps in the texts of TableDataLocalize/123_MixRecipe_Korean, _English... when the language changes.
	/// </summary>
	public void ReloadStringSheet(Language nation)
	{
		if (nation == Language.None || nation == _localize)
		{
			return;
		}
		_localize = nation;
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableDataLocalize/123_MixRecipe_" + nation.ToString(), typeof(TextAsset));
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
