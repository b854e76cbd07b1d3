/*
 * Caches weapon rows parsed from a delimited text table and serves them by key. SetSerializeCsv
 * stores the text and clears the loaded flag. The next Lis, Dic or Tem call runs Serialize, which
 * calls ConfigManager.Initialize first, then splits rows on "%-%" and cells on "%^%" and rebuilds
 * msData.
 */
using System;
using System.Collections.Generic;

public class WeaponTemplate
{
    protected static Dictionary<string,WeaponTemplate> msData = new Dictionary<string, WeaponTemplate>();

    public string key;
    public int Level;
    public string WeaponPrefab;
    public string BulletPrefab;
    public string GunSightPrefab;
    public bool DefaultUnlock;
    public int GetProgress;
    public int SkinCount;
    public int UnlockCount;
    public bool ReloadBullet;
    public string ShotSound;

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
            // Rows need eleven cells, indexes 0 to 10. A shorter row throws
            // IndexOutOfRangeException, and unparsable numbers become 0.
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            WeaponTemplate data = new WeaponTemplate();
            data.key = values[0];
            int.TryParse(values[1],out data.Level);
            data.WeaponPrefab = values[2];
            data.BulletPrefab = values[3];
            data.GunSightPrefab = values[4];
            // DefaultUnlock and ReloadBullet are true only for "true" in any letter case. "1",
            // "yes" or an empty cell gives false.
            bool.TryParse(values[5],out data.DefaultUnlock);
            int.TryParse(values[6],out data.GetProgress);
            int.TryParse(values[7],out data.SkinCount);
            int.TryParse(values[8],out data.UnlockCount);
            bool.TryParse(values[9],out data.ReloadBullet);
            data.ShotSound = values[10];

            // Add throws ArgumentException if two rows share a key.
            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// Both sides end in ':', so the prefix matches whole segments. Lis("gun") matches "gun" and
    /// "gun:2" but not "gun2". With no arguments every row is returned.
    /// </summary>
    public static List<WeaponTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<WeaponTemplate> list = new List<WeaponTemplate> ();
        foreach (KeyValuePair<string,WeaponTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,WeaponTemplate> Dic()
    {
        Serialize();
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':', so Tem("gun", 2) reads "gun:2".
    /// An unknown key returns null, and calling with no arguments throws on keys[0].
    /// </summary>
    public static WeaponTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        WeaponTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
