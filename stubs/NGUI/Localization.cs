// Stand-in for NGUI's Localization: reads the game's own string table, the text resource
// "Localization" (lines KEY,Text; a text with commas goes in double quotes), and answers the text
// of a key, or the key itself when the table has no such key.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> s_Table;

    public static string Get(string key)
    {
        if (s_Table == null) s_Table = Read();
        return s_Table.TryGetValue(key, out string text) ? text : key;
    }

    static Dictionary<string, string> Read()
    {
        var table = new Dictionary<string, string>();
        var asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("Localization: the string table is missing");
            return table;
        }
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            int comma = line.IndexOf(',');
            if (comma <= 0) continue;
            string text = line.Substring(comma + 1);
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                text = text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
            table[line.Substring(0, comma)] = text.Replace("\\n", "\n");
        }
        return table;
    }
}
