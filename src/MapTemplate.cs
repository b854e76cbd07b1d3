/*
 * Caches level rows parsed from a delimited text table and serves them by key. SetSerializeCsv
 * stores the text and clears the loaded flag. The next Lis, Dic or Tem call runs Serialize, which
 * first calls ConfigManager.Initialize, then splits rows on "%-%" and cells on "%^%" and rebuilds
 * msData.
 */
using System;
using System.Collections.Generic;

public class MapTemplate
{
    protected static Dictionary<string,MapTemplate> msData = new Dictionary<string, MapTemplate>();

    public string key;
    public int LevelIndex;
    public string LevelPrefab;
    public int BulletCount;
    public int OneStar;
    public int TowStar;
    public int ThreeStar;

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
            // Rows need seven cells, and a shorter row throws IndexOutOfRangeException. Number
            // cells that fail to parse become 0.
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            MapTemplate data = new MapTemplate();
            data.key = values[0];
            int.TryParse(values[1],out data.LevelIndex);
            data.LevelPrefab = values[2];
            int.TryParse(values[3],out data.BulletCount);
            int.TryParse(values[4],out data.OneStar);
            int.TryParse(values[5],out data.TowStar);
            int.TryParse(values[6],out data.ThreeStar);

            // Add throws ArgumentException if two rows share a key.
            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// Both sides end in ':', so matches cover whole segments. Lis(1) builds "1:" and matches "1"
    /// and "1:5" but not "12". With no arguments every row is returned.
    /// </summary>
    public static List<MapTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<MapTemplate> list = new List<MapTemplate> ();
        foreach (KeyValuePair<string,MapTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,MapTemplate> Dic()
    {
        Serialize();
        // Returns the cache itself, and a later Serialize clears and refills it.
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':'. It returns null when the key is
    /// absent.
    /// </summary>
    public static MapTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        MapTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
