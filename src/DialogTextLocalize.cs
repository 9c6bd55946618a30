using System.Collections.Generic;
using UnityEngine;

namespace Creatures
{
    /// <summary>
    /// Translations of the dialog scripts' lines. "DialogText_Language" in Resources holds one line
    /// a row: the script's line, TAB, its text in that language ("\n" stands for a line break).
    /// </summary>
    public static class DialogTextLocalize
    {
        private static Language _language = Language.None;
        private static Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static void LoadDialogText(Language language)
        {
            _language = language;
            _texts.Clear();

            TextAsset asset = Resources.Load<TextAsset>("DialogText_" + language.ToString());
            if (asset == null)
            {
                return;
            }

            foreach (string line in asset.text.Split('\n'))
            {
                string[] fields = line.TrimEnd('\r').Split('\t');
                if (fields.Length > 1)
                {
                    _texts[fields[0]] = fields[1].Replace("\\n", "\n");
                }
            }
        }

        /// <summary>
        /// A line without a translation is shown as the script wrote it.
        /// </summary>
        public static string GetText(string key, Language language)
        {
            if (language != _language)
            {
                LoadDialogText(language);
            }

            string text;
            return _texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
