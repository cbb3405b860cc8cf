/*
 * Reads a comma-separated table from a Resources TextAsset (path relative to Resources, no extension).
 * The first line names the columns; every other non-blank line becomes one dictionary, in file order,
 * mapping each column to the cell text as a string (so ToString() gives the text unchanged).
 */
using System.Collections.Generic;
using UnityEngine;

public static class CSVReader
{
    static readonly char[] LINE_SPLIT = new char[] { '\r', '\n' };
    static readonly char[] CELL_SPLIT = new char[] { ',' };

    public static List<Dictionary<string, object>> Read(string file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        TextAsset data = Resources.Load(file, typeof(TextAsset)) as TextAsset;
        if (data == null)
        {
            Debug.LogError("CSVReader: no table at Resources/" + file);
            return list;
        }

        string[] lines = data.text.TrimStart('\uFEFF').Split(LINE_SPLIT, System.StringSplitOptions.RemoveEmptyEntries);
        if (lines.Length <= 1) return list;

        string[] header = lines[0].Split(CELL_SPLIT);
        for (int i = 0; i < header.Length; i++)
        {
            header[i] = header[i].Trim();
        }

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0) continue;

            string[] values = lines[i].Split(CELL_SPLIT);
            Dictionary<string, object> entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Length; j++)
            {
                entry[header[j]] = j < values.Length ? values[j].Trim() : string.Empty;
            }
            list.Add(entry);
        }

        return list;
    }
}
