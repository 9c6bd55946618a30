// Stand-in for the game's servers: reads the game's tables (src/Resources/TableData/NNN_Name.txt, copied beside the binary).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// One table: the first line names the columns, each other line is a row keyed by its first
    /// column ("no"). Loaded once by name, e.g. TableFile.Get("110_Creature").
    /// </summary>
    public class TableFile
    {
        static readonly Dictionary<string, TableFile> _loaded = new Dictionary<string, TableFile>();

        public readonly List<TableRow> rows = new List<TableRow>();
        readonly Dictionary<int, TableRow> _rowsByNo = new Dictionary<int, TableRow>();

        public static TableFile Get(string name)
        {
            TableFile table;
            lock (_loaded)
            {
                if (!_loaded.TryGetValue(name, out table))
                {
                    table = new TableFile(Path.Combine(AppContext.BaseDirectory, "Resources", "TableData", name + ".txt"));
                    _loaded.Add(name, table);
                }
            }
            return table;
        }

        TableFile(string path)
        {
            string[] lines = File.ReadAllLines(path);
            string[] columns = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells.Length <= 1)
                    continue;
                var row = new TableRow(columns, cells);
                rows.Add(row);
                _rowsByNo[row.no] = row;
            }
        }

        /// <summary>
        /// The row whose first column is no, or null.
        /// </summary>
        public TableRow Find(int no)
        {
            TableRow row;
            return _rowsByNo.TryGetValue(no, out row) ? row : null;
        }
    }

    public class TableRow
    {
        readonly Dictionary<string, string> _cells = new Dictionary<string, string>();

        public readonly int no;

        public TableRow(string[] columns, string[] cells)
        {
            for (int i = 0; i < columns.Length && i < cells.Length; i++)
                _cells[columns[i]] = cells[i].Trim();
            no = Int(columns[0]);
        }

        public int Int(string column)
        {
            return (int)Double(column);
        }

        public string Text(string column)
        {
            return _cells[column];
        }

        /// <summary>
        /// A missing or empty cell reads -1, the tables' "none".
        /// </summary>
        public double Double(string column)
        {
            string cell;
            double value;
            return _cells.TryGetValue(column, out cell) && double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : -1;
        }

        /// <summary>
        /// A list column: column, column2, column3... up to the first missing one; -1 cells are left
        /// out.
        /// </summary>
        public List<int> Ints(string column)
        {
            var values = new List<int>();
            for (int i = 1; _cells.ContainsKey(i == 1 ? column : column + i); i++)
            {
                int value = Int(i == 1 ? column : column + i);
                if (value != -1)
                    values.Add(value);
            }
            return values;
        }

        /// <summary>
        /// The cell of a list column at index order (0 for column, 1 for column2...), -1 if none.
        /// </summary>
        public int IntAt(string column, int order)
        {
            return Int(order == 0 ? column : column + (order + 1));
        }
    }
}
