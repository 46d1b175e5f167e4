// Stand-in for NGUI's Localization: the words of the "Localization" text asset in Resources, a table
// whose first line is "KEY,<language>" and each other line a key and its words.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> mDictionary;

    // The key's words; the key itself when the table has none.
    public static string Get(string key)
    {
        if (mDictionary == null)
        {
            mDictionary = new Dictionary<string, string>();
            TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
            string[] lines = asset != null ? asset.text.Split('\n') : new string[0];
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].TrimEnd('\r').Split(',');
                if (cells.Length > 1) mDictionary[cells[0]] = cells[1];
            }
        }
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }
}
