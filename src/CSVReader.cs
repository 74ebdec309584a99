/*
 * Reads a CSV table from Resources as a list of rows: the first line names the columns and each
 * later line becomes a dictionary from column name to value. A value that parses as an int is kept
 * as an int, else as a float (invariant culture) as a float, else as a string, so callers unbox
 * the value directly.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CSVReader
{
    public static List<Dictionary<string, object>> Read(string name)
    {
        var list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(name);
        string[] lines = data.text.Replace("\r", "").Split('\n');
        string[] header = lines[0].Split(',');

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == "")
                continue;

            string[] values = lines[i].Split(',');
            var row = new Dictionary<string, object>();
            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                string value = values[j];
                int n;
                float f;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                    row[header[j]] = n;
                else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    row[header[j]] = f;
                else
                    row[header[j]] = value;
            }
            list.Add(row);
        }
        return list;
    }
}
