using System.Collections.Generic;
using UnityEngine;
using Creatures;

/// <summary>
/// Reads a script text (dialogue, tutorial) from the resources as its lines.
/// </summary>
public static class ReadLineTXT
{
	public static List<string> LoadTxtForLines(string path, string fileName)
	{
		TextAsset textAsset = (TextAsset)ResourceLoader.LoadResource(path, fileName, typeof(TextAsset));
		List<string> lines = new List<string>();
		if (null != textAsset)
		{
			lines.AddRange(textAsset.text.Replace("\r", string.Empty).Split('\n'));
		}
		return lines;
	}
}
