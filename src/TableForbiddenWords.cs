/*
 * Loads the forbidden words into a shared map by number and checks a text against every one of
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// The words that names and chat may not hold.
/// </summary>
class TableForbiddenWords : GSingleton<TableForbiddenWords>
{
	private Dictionary<int, TableForbiddenWordsData> _sheet = new Dictionary<int, TableForbiddenWordsData>();

	public TableForbiddenWords()
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource("TableData/108_ForbiddenWords", typeof(TextAsset));
		string[] lines = textAsset.text.Split('\n');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] splitData = lines[i].Split('\r')[0].Split('\t');
			if (splitData.Length <= 1)
			{
				continue;
			}
			TableForbiddenWordsData data = new TableForbiddenWordsData(splitData);
			_sheet.Add(data.no, data);
		}
	}

	/// <summary>
	/// Scans all words and returns true at the first that occurs as a substring; the match is
	/// ordinal and case-sensitive, so "Abc" does not match the word "abc", and a null text throws.
	/// </summary>
	public static bool IsContainForbiddenWords(string text)
	{
		foreach (TableForbiddenWordsData data in instance._sheet.Values)
		{
			if (text.Contains(data.word))
			{
				return true;
			}
		}
		return false;
	}
}
