/*
 * Caches text entries by key from a two-cell delimited table. ConfigManager picks which language
 * table it passes to SetSerializeCsv, and MessageTemplate resolves its ids through Tem. As with
 * the other tables, the first lookup after new text runs Serialize, which splits rows on "%-%" and
 * cells on "%^%" and rebuilds msData.
 */
using System;
using System.Collections.Generic;

public class StringTemplate
{
    protected static Dictionary<string,StringTemplate> msData = new Dictionary<string, StringTemplate>();

    public string key;
    public string text;

    protected static string sCSV = "";
    protected static bool sInitialized = false;
    public static void SetSerializeCsv(string csv)
    {
        sCSV = csv;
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

        string[] lines = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
        foreach (string l in lines)
        {
            // Each row needs a key and a text cell. A row with one cell throws
            // IndexOutOfRangeException, and a repeated key throws ArgumentException.
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            StringTemplate data = new StringTemplate();
            data.key = values[0];
            data.text = values[1];

            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// Matches by prefix on whole ':' segments, so Lis("ui") matches "ui" and "ui:title" but not
    /// "uix". With no arguments it returns everything.
    /// </summary>
    public static List<StringTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<StringTemplate> list = new List<StringTemplate> ();
        foreach (KeyValuePair<string,StringTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,StringTemplate> Dic()
    {
        Serialize();
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':'. It returns null when the key is
    /// absent.
    /// </summary>
    public static StringTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        StringTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
