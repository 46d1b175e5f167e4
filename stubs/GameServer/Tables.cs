// Stand-in for the game's servers: the game's own data tables (resources/staticdata/NAME.unity3d
// under the assets folder), read the way CStaticDownload reads them, so that prices, costs and
// recipes come from the same rows the client shows.
using System.Collections.Generic;
using System.IO;

namespace StandIn
{
    public class Tables
    {
        private readonly Dictionary<string, Dictionary<uint, string[]>> m_tables = new Dictionary<string, Dictionary<uint, string[]>>();

        // The assets folder; null or a missing table gives no rows.
        public string AssetsPath;

        // The row of that key, or null.
        public string[] Row(string table, uint key)
        {
            string[] row;
            return Rows(table).TryGetValue(key, out row) ? row : null;
        }

        public Dictionary<uint, string[]> Rows(string table)
        {
            Dictionary<uint, string[]> rows;
            if (m_tables.TryGetValue(table, out rows)) return rows;
            rows = new Dictionary<uint, string[]>();
            string path = AssetsPath == null ? null : Path.Combine(AssetsPath, "resources", "staticdata", table + ".unity3d");
            if (path != null && File.Exists(path))
            {
                foreach (string raw in File.ReadAllLines(path))
                {
                    if (raw.Length == 0 || raw[0] == '#') continue;
                    string[] cols = raw.Split('\t');
                    uint key;
                    if (uint.TryParse(cols[0].Trim(), out key)) rows[key] = cols;
                }
            }
            m_tables[table] = rows;
            return rows;
        }

        // Column i as a number (0 when absent or not a number).
        public static uint U(string[] row, int i)
        {
            uint v;
            return row != null && i < row.Length && uint.TryParse(row[i].Trim(), out v) ? v : 0;
        }

        // Column i as '$'-separated groups of '~'-separated numbers ("7~2$8~1": {7,2}, {8,1}).
        public static List<uint[]> Groups(string[] row, int i)
        {
            List<uint[]> groups = new List<uint[]>();
            if (row == null || i >= row.Length) return groups;
            foreach (string group in row[i].Split('$'))
            {
                string[] parts = group.Split('~');
                uint[] values = new uint[parts.Length];
                bool ok = true;
                for (int j = 0; j < parts.Length && ok; j++) ok = uint.TryParse(parts[j].Trim(), out values[j]);
                if (ok && values.Length > 0 && values[0] != 0) groups.Add(values);
            }
            return groups;
        }
    }
}
