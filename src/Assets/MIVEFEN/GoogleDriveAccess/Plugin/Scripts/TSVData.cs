using System;
using System.Collections.Generic;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    // One table: its rows in file order, each mapping a column name (any case) to the cell text.
    // Layout as InGameTSVManager.LoadFile: lines 0-1 ignored, line 2 the tab-separated header with the ID in column 0,
    // then one row per line; a row whose ID is not an integer is skipped, an empty or missing cell reads "0".
    public class TSVData
    {
        private readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

        public int Count
        {
            get { return rows.Count; }
        }

        public Dictionary<string, string> this[int row]
        {
            get { return rows[row]; }
        }

        public static TSVData Parse(string text)
        {
            TSVData data = new TSVData();
            string[] lines = text.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 3)
            {
                return data;
            }

            string[] header = lines[2].Split('\t');
            for (int i = 3; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                int id;
                if (!int.TryParse(cells[0], out id))
                {
                    continue;
                }

                var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int j = 1; j < header.Length; j++)
                {
                    string name = string.IsNullOrEmpty(header[j]) ? "Name " + j : header[j];
                    row[name] = j < cells.Length && !string.IsNullOrEmpty(cells[j]) ? cells[j] : "0";
                }
                data.rows.Add(row);
            }
            return data;
        }
    }
}
