// Stand-in for NGUI's Localization: texts by key from the TAB-separated file "Localization" in Resources.
// Its first line is KEY<TAB>English<TAB>Korean...; each further line is one key, then its text in each
// language, in the header's order, separated by TABs; "\n" in a text stands for a line break. Get gives
// the first language's text, and the key itself for a key the file does not hold.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string[]> _dictionary;

    /// <summary>
    /// Each key's texts, one a language, read from the file on first use.
    /// </summary>
    public static Dictionary<string, string[]> dictionary
    {
        get
        {
            if (_dictionary == null)
                Load();
            return _dictionary;
        }
    }

    public static string Get(string key)
    {
        string[] texts;
        if (key != null && dictionary.TryGetValue(key, out texts) && texts.Length > 0)
            return texts[0];
        return key;
    }

    static void Load()
    {
        _dictionary = new Dictionary<string, string[]>();
        TextAsset file = Resources.Load<TextAsset>("Localization");
        if (file == null)
            return;
        string[] lines = file.text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] fields = lines[i].TrimEnd('\r').Split('\t');
            if (fields[0].Length == 0)
                continue;
            string[] texts = new string[fields.Length - 1];
            for (int language = 0; language < texts.Length; language++)
                texts[language] = fields[language + 1].Replace("\\n", "\n");
            _dictionary[fields[0]] = texts;
        }
    }
}
