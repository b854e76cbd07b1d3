/*
 * Loads award rows from a delimited text table into a static cache and serves them by key.
 * SetSerializeCsv stores the text and clears the loaded flag. The next Lis, Dic or Tem call runs
 * Serialize, which first calls ConfigManager.Initialize, then splits rows on "%-%" and cells on
 * "%^%" and rebuilds msData. All readers share that one cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class AwardTemplate
{
    protected static Dictionary<string,AwardTemplate> msData = new Dictionary<string, AwardTemplate>();

    public string key;
    public int AwardLevel;
    public int Probability;
    public string ModelName;
    public int Rank;
    public string AwardModel;
    public string SellPrice;
    public string SellPriceFloating;
    public string GiftGold;
    public string Earnings;
    public int Exp;
    public float AdsPriceSpread;
    public float OneStarDiscount;
    public int LevelCoefficientA;
    public int LevelCoefficientB;
    public float SellPriceCoefficient;
    public float EarningsCoefficient;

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
        // The flag is set before ConfigManager.Initialize is called. On its first run, that call
        // invokes SetSerializeCsv with the resource text, so the split below reads the loaded
        // table instead of the empty default.
        sInitialized = true;

        ConfigManager.Initialize();
        msData.Clear();

        string[] lines = sCSV.Split(new string[]{"%-%"}, System.StringSplitOptions.None);
        foreach (string l in lines)
        {
            // A row needs 17 cells, indexes 0 to 16. A row with fewer throws
            // IndexOutOfRangeException and stops the load.
            string[] values = l.Split(new string[] { "%^%" }, System.StringSplitOptions.None);

            AwardTemplate data = new AwardTemplate();
            data.key = values[0];
            // Numeric cells that fail to parse become 0. They do not raise. Decimals are read with a
            // dot whatever the device's culture.
            int.TryParse(values[1],out data.AwardLevel);
            int.TryParse(values[2],out data.Probability);
            data.ModelName = values[3];
            int.TryParse(values[4],out data.Rank);
            data.AwardModel = values[5];
            // The price, gift and earnings cells are kept as raw text and are not parsed.
            data.SellPrice = values[6];
            data.SellPriceFloating = values[7];
            data.GiftGold = values[8];
            data.Earnings = values[9];
            int.TryParse(values[10],out data.Exp);
            float.TryParse(values[11], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out data.AdsPriceSpread);
            float.TryParse(values[12], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out data.OneStarDiscount);
            int.TryParse(values[13],out data.LevelCoefficientA);
            int.TryParse(values[14],out data.LevelCoefficientB);
            float.TryParse(values[15], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out data.SellPriceCoefficient);
            float.TryParse(values[16], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out data.EarningsCoefficient);

            // Add throws ArgumentException on a repeated key, so the first cell of each row must
            // be unique.
            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// Matches whole key segments by prefix because both sides end in ':'. Lis(1) builds "1:",
    /// which matches keys "1" and "1:2" but not "10". With no arguments the prefix is empty and
    /// every row is returned.
    /// </summary>
    public static List<AwardTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<AwardTemplate> list = new List<AwardTemplate> ();
        foreach (KeyValuePair<string,AwardTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the cache itself, not a copy, and the next Serialize clears it.
    /// </summary>
    public static Dictionary<string,AwardTemplate> Dic()
    {
        Serialize();
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':', so Tem(3, 2) reads "3:2". An
    /// unknown key gives null, and calling with no arguments throws on keys[0].
    /// </summary>
    public static AwardTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        AwardTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
