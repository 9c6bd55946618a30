// Stand-in for the game's servers: one of the game's tables (src/Resources/TableData/NNN_Name.txt), read by its file name.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// A tab-separated table: the first line names the columns, the first column holds each row's
    /// number. A list column X is the columns X, X2, X3... (the client's table readers read them
    /// so); -1 ends it. The files come with the Creatures project into the output folder.
    /// </summary>
    public class GameTable
    {
        static readonly Dictionary<string, GameTable> _loaded = new Dictionary<string, GameTable>();

        public readonly List<int> nos = new List<int>();

        readonly Dictionary<string, int> _columns = new Dictionary<string, int>();
        readonly Dictionary<int, string[]> _rows = new Dictionary<int, string[]>();

        GameTable(string name)
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "TableData", name + ".txt"));
            string[] header = lines[0].Split('\t');
            for (int i = 0; i < header.Length; i++) _columns[header[i].Trim()] = i;
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells.Length <= 1) continue;
                int no = int.Parse(cells[0]);
                nos.Add(no);
                _rows[no] = cells;
            }
        }

        /// <summary>
        /// name is the file name without ".txt", e.g. "521_Shop".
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

        public bool Has(int no)
        {
            return _rows.ContainsKey(no);
        }

        public string Text(int no, string column)
        {
            return _rows[no][_columns[column]].Trim();
        }

        public int Int(int no, string column)
        {
            return int.Parse(Text(no, column));
        }

        public List<int> Ints(int no, string column)
        {
            var values = new List<int>();
            for (int i = 1; _columns.ContainsKey(i == 1 ? column : column + i); i++)
            {
                int value = Int(no, i == 1 ? column : column + i);
                if (value == -1) break;
                values.Add(value);
            }
            return values;
        }
    }
}
