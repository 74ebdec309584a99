/*
 * Reads a CSV table from Resources as a list of rows: the first line names the columns and each
 * later line becomes a dictionary from column name to value. A value that parses as an int is kept
 * as an int, else as a float (invariant culture) as a float, else as a string, so callers unbox
 * the value directly. A field may be wrapped in double quotes to hold commas.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class CSVReader
{
    //따옴표 밖의 쉼표로만 나눈다
    static readonly Regex SplitRe = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

    public static List<Dictionary<string, object>> Read(string name)
    {
        var list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(name);
        string[] lines = data.text.Replace("\r", "").Split('\n');
        string[] header = SplitRe.Split(lines[0]);

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == "")
                continue;

            string[] values = SplitRe.Split(lines[i]);
            var row = new Dictionary<string, object>();
            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                string value = values[j];
                if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
                    value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");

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
