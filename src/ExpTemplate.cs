/*
 * Caches experience rows parsed from a delimited text table and serves them by key.
 * SetSerializeCsv stores the text and clears the flag. The next Lis, Dic or Tem call runs
 * Serialize, which calls ConfigManager.Initialize first, then splits rows on "%-%" and cells on
 * "%^%" into msData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpTemplate
{
    protected static Dictionary<string,ExpTemplate> msData = new Dictionary<string, ExpTemplate>();

    public string key;
    public int Level;
    public int LastExp;
    public int MaxExp;
    public string GiftIcon;
    public string UnclockGift;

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
            // Each row needs six cells, and a row with fewer throws IndexOutOfRangeException.
            // Number cells that fail to parse become 0.
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            ExpTemplate data = new ExpTemplate();
            data.key = values[0];
            int.TryParse(values[1],out data.Level);
            int.TryParse(values[2],out data.LastExp);
            int.TryParse(values[3],out data.MaxExp);
            data.GiftIcon = values[4];
            data.UnclockGift = values[5];

            // A repeated key makes Add throw ArgumentException.
            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// Matches whole key segments by prefix: Lis(2) builds "2:" and matches "2" and "2:1" but not
    /// "20". With no arguments it returns every row.
    /// </summary>
    public static List<ExpTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<ExpTemplate> list = new List<ExpTemplate> ();
        foreach (KeyValuePair<string,ExpTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,ExpTemplate> Dic()
    {
        Serialize();
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':', so Tem(2, 1) reads "2:1". An
    /// unknown key returns null.
    /// </summary>
    public static ExpTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        ExpTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
