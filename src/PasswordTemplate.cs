/*
 * Caches password rows parsed from a delimited text table and serves them by key. SetSerializeCsv
 * stores the text and clears the loaded flag. The next Lis, Dic or Tem call runs Serialize, which
 * calls ConfigManager.Initialize first, then splits rows on "%-%" and cells on "%^%" and refills
 * msData.
 */
using System;
using System.Collections.Generic;

public class PasswordTemplate
{
    protected static Dictionary<string,PasswordTemplate> msData = new Dictionary<string, PasswordTemplate>();

    public string key;
    public int PasswordCount;
    public string HintConundrum;
    public int PasswordA;
    public int PasswordB;
    public int PasswordC;
    public int PasswordD;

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
            // Rows need seven cells, and fewer throw IndexOutOfRangeException. The number cells
            // become 0 when they fail to parse, and the hint cell is kept as text.
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            PasswordTemplate data = new PasswordTemplate();
            data.key = values[0];
            int.TryParse(values[1],out data.PasswordCount);
            data.HintConundrum = values[2];
            int.TryParse(values[3],out data.PasswordA);
            int.TryParse(values[4],out data.PasswordB);
            int.TryParse(values[5],out data.PasswordC);
            int.TryParse(values[6],out data.PasswordD);

            // Add throws ArgumentException on a repeated key.
            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// The trailing ':' on both sides makes the prefix match whole segments. Lis(4) builds "4:" and
    /// matches "4" and "4:2" but not "40". With no arguments every row is returned.
    /// </summary>
    public static List<PasswordTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<PasswordTemplate> list = new List<PasswordTemplate> ();
        foreach (KeyValuePair<string,PasswordTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,PasswordTemplate> Dic()
    {
        Serialize();
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':', so Tem(4, 2) reads "4:2". An
    /// unknown key gives null.
    /// </summary>
    public static PasswordTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        PasswordTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
