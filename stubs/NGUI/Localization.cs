// Stand-in for the NGUI plug-in: Localization, the keyed strings read from a CSV table.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    private static readonly List<string> mLanguages = new List<string>();
    private static string mLanguage;

    /// <summary>
    /// The language that Get reads; the first column of the table until one is set.
    /// </summary>
    public static string language
    {
        get { return mLanguage ?? (mLanguages.Count > 0 ? mLanguages[0] : null); }
        set { mLanguage = value; }
    }

    public static bool LoadCSV(TextAsset asset, bool merge = false)
    {
        return asset != null && LoadCSV(asset.bytes, merge);
    }

    /// <summary>
    /// Reads a table whose first line is "KEY,Language1,Language2,..." and whose other lines are a
    /// key with one text per language. Without merge the table replaces the one held; with merge
    /// its keys and languages are added to it.
    /// </summary>
    public static bool LoadCSV(byte[] bytes, bool merge = false)
    {
        if (bytes == null)
        {
            return false;
        }
        List<List<string>> rows = ParseCSV(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
        if (rows.Count == 0 || rows[0].Count < 2)
        {
            return false;
        }
        if (!merge)
        {
            mDictionary.Clear();
            mLanguages.Clear();
        }
        List<string> header = rows[0];
        int[] columns = new int[header.Count];
        for (int i = 1; i < header.Count; i++)
        {
            columns[i] = mLanguages.IndexOf(header[i]);
            if (columns[i] < 0)
            {
                columns[i] = mLanguages.Count;
                mLanguages.Add(header[i]);
            }
        }
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
            {
                continue;
            }
            string[] values;
            if (!mDictionary.TryGetValue(row[0], out values) || values.Length < mLanguages.Count)
            {
                string[] grown = new string[mLanguages.Count];
                if (values != null)
                {
                    values.CopyTo(grown, 0);
                }
                values = grown;
                mDictionary[row[0]] = values;
            }
            for (int i = 1; i < header.Count && i < row.Count; i++)
            {
                values[columns[i]] = row[i];
            }
        }
        return true;
    }

    /// <summary>
    /// The text of the key in the current language, or the key itself when there is none.
    /// </summary>
    public static string Get(string key)
    {
        string[] values;
        int index = mLanguages.IndexOf(language);
        if (key != null && index >= 0 && mDictionary.TryGetValue(key, out values) && index < values.Length
            && values[index] != null)
        {
            return values[index];
        }
        return key;
    }

    /// <summary>
    /// Splits the text into rows of fields: fields are separated by commas; a field in double
    /// quotes may hold commas, line breaks and doubled quotes.
    /// </summary>
    private static List<List<string>> ParseCSV(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"')
                {
                    field.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"' && field.Length == 0)
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Length = 0;
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(field.ToString());
                field.Length = 0;
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                field.Append(c);
            }
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
