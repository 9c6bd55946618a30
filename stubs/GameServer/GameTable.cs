// Stand-in for the game's servers: one of the game's tables (Resources/TableData/NNN_Name.txt, the client's own data) read by column name.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// A tab-separated table: the first line names the columns, the first column is the row's no.
    /// Loaded once, on first use, from the Resources folder beside the program.
    /// </summary>
    public class GameTable
    {
        static readonly Dictionary<string, GameTable> _loaded = new Dictionary<string, GameTable>();

        public readonly List<string[]> rows = new List<string[]>();
        readonly Dictionary<string, int> _columns = new Dictionary<string, int>();

        GameTable(string name)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "TableData", name + ".txt"));
            string[] header = lines[0].Split('\t');
            for (int i = 0; i < header.Length; i++) _columns[header[i]] = i;
            for (int i = 1; i < lines.Length; i++)
                if (lines[i].Contains('\t')) rows.Add(lines[i].Split('\t'));
        }

        /// <summary>
        /// The table by file name without extension, e.g. "501_League".
        /// </summary>
        public static GameTable Get(string name)
        {
            lock (_loaded)
            {
                GameTable table;
                if (!_loaded.TryGetValue(name, out table)) _loaded[name] = table = new GameTable(name);
                return table;
            }
        }

        /// <summary>
        /// The row whose no is the given one, or null.
        /// </summary>
        public string[] Row(int no)
        {
            return rows.Find(row => row[0] == no.ToString());
        }

        public string Text(string[] row, string column)
        {
            return row[_columns[column]];
        }

        public int Int(string[] row, string column)
        {
            return (int)double.Parse(Text(row, column), System.Globalization.CultureInfo.InvariantCulture);
        }

        public int Int(int no, string column)
        {
            return Int(Row(no), column);
        }
    }
}
