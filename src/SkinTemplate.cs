/*
 * Loads skin rows lazily from one delimited string and serves them from a static dictionary shared
 * by all callers. Each accessor calls Serialize first, which parses once per string given to
 * SetSerializeCsv, so that string should be set before the first lookup. Lis picks rows by leading
 * key parts, Tem fetches one row by its exact key, and Dic hands out the whole table.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Keyed table of weapon skins ("weaponKey_index"). UnclockType 1 unlocks by bullet kills, 2 by
/// paying Condition gold, 5 by chapters passed; SkinName and UnlockExplain are StringTemplate keys.
/// </summary>
public class SkinTemplate
{
    protected static Dictionary<string,SkinTemplate> msData = new Dictionary<string, SkinTemplate>();

    public string key;
    public int UnclockType;
    public int Condition;
    public string SkinName;
    public string UnlockExplain;

    protected static string sCSV = "";
    protected static bool sInitialized = false;
    public static void SetSerializeCsv(string csv)
    {
        sCSV = csv;
        // Clearing the flag makes the next accessor parse again; the old rows stay until then.
        sInitialized = false;
    }

    protected static void Serialize()
    {
        if (sInitialized) {
            return;
        }
        sInitialized = true;

        ConfigManager.Initialize();
        msData.Clear();

        // Rows are split on "%-%" and fields on "%^%"; each row needs at least five fields, so an
        // empty string or an empty trailing row throws on values[1].
        string[] lines = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
        foreach (string l in lines)
        {
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            SkinTemplate data = new SkinTemplate();
            data.key = values[0];
            // A field that is not an integer leaves the value at 0.
            int.TryParse(values[1],out data.UnclockType);
            int.TryParse(values[2],out data.Condition);
            data.SkinName = values[3];
            data.UnlockExplain = values[4];

            // A repeated key makes Add throw.
            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// Returns rows whose key begins with the given whole parts.
    /// </summary>
    public static List<SkinTemplate> Lis(params object[] keys)
    {
        Serialize();

        // For example, Lis("gun", 2) builds "gun:2:". That matches the keys "gun:2" and "gun:2:1"
        // but not "gun:21", and a call with no arguments matches every row.
        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<SkinTemplate> list = new List<SkinTemplate> ();
        foreach (KeyValuePair<string,SkinTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,SkinTemplate> Dic()
    {
        Serialize();
        // This is the shared table itself, so any change made through it affects every later
        // lookup.
        return msData;
    }

    public static SkinTemplate Tem(params object[] keys)
    {
        Serialize();

        // Parts are joined with ':' for an exact match, so Tem("gun", 2) reads the key "gun:2"; a
        // call with no arguments throws on keys[0].
        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        SkinTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
