// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in PlayerPrefs.txt in the persistent data folder, one key, type and value a line.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>Key to (type, value); read from the file on first use.</summary>
        internal static Dictionary<string, (string, string)> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, (string, string)> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, (string, string)>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] fields = line.Split('\t');
                            if (fields.Length == 3)
                                values[Unescape(fields[0])] = (fields[1], Unescape(fields[2]));
                        }
                }
                return values;
            }
        }

        static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                    result.Append(text[i]);
            }
            return result.ToString();
        }

        static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out (string, string) entry) && entry.Item1 == type ? entry.Item2 : null;
        }

        static void Set(string key, string type, string value)
        {
            Values[key] = (type, value);
            // Unity keeps changes in memory until Save is called or the application quits; here
            // every Set writes the file.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value = Get(key, "int");
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        /// <summary>Writes the file; every change is also written at once.</summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, (string, string)> entry in Values)
                lines.Add(Escape(entry.Key) + "\t" + entry.Value.Item1 + "\t" + Escape(entry.Value.Item2));
            File.WriteAllLines(FilePath, lines);
        }
    }
}
