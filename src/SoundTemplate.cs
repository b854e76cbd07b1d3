/*
 * Caches sound rows parsed from a delimited text table and serves them by key. SetSerializeCsv
 * stores the text and clears the flag. The next Lis, Dic or Tem call runs Serialize, which calls
 * ConfigManager.Initialize and then splits rows on "%-%" and cells on "%^%" into msData.
 */
using System;
using System.Collections.Generic;

public class SoundTemplate
{
    protected static Dictionary<string,SoundTemplate> msData = new Dictionary<string, SoundTemplate>();

    public string key;
    public string ClipPath;
    public float Delay;
    public float volume;
    public bool IsLoop;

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
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            SoundTemplate data = new SoundTemplate();
            data.key = values[0];
            data.ClipPath = values[1];
            // Delay and volume are parsed with the device's current culture, so which decimal mark
            // is read depends on that culture. A cell that fails to parse gives 0.
            float.TryParse(values[2],out data.Delay);
            float.TryParse(values[3],out data.volume);
            // bool.TryParse accepts only "true" or "false", ignoring case. A cell such as "1" or
            // "yes" leaves IsLoop false.
            bool.TryParse(values[4],out data.IsLoop);

            // Rows need five cells, and a repeated key makes Add throw ArgumentException.
            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// Matches by prefix on whole ':' segments: Lis("a") builds "a:", which matches "a" and "a:b"
    /// but not "ab".
    /// </summary>
    public static List<SoundTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<SoundTemplate> list = new List<SoundTemplate> ();
        foreach (KeyValuePair<string,SoundTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,SoundTemplate> Dic()
    {
        Serialize();
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':'. It returns null when the key is
    /// missing.
    /// </summary>
    public static SoundTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        SoundTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
