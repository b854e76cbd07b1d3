/*
 * Caches message rows whose second cell lists string ids. Each id is resolved through
 * StringTemplate.Tem, so a message holds StringTemplate entries rather than raw text.
 * SetSerializeCsv stores the table and clears the flag. The next lookup runs Serialize, which
 * calls ConfigManager.Initialize, splits rows on "%-%" and cells on "%^%" and rebuilds msData.
 */
using System;
using System.Collections.Generic;

public class MessageTemplate
{
    protected static Dictionary<string,MessageTemplate> msData = new Dictionary<string, MessageTemplate>();

    public string key;
    public StringTemplate text;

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

            MessageTemplate data = new MessageTemplate();
            data.key = values[0];

            // Ids are comma separated and empty ones are skipped. For example, "a,,b" splits into
            // "a", "" and "b", and only two lookups are made.
            string[] textList = values[1].Split(new char[]{','});
            for (int i = 0; i < textList.Length; i++) {
                if(textList[i] != ""){
                    data.textList.Add(StringTemplate.Tem(textList[i]));
                }
            }

            // text holds the first entry and stays null when the cell lists no ids.
            if(data.textList.Count > 0){
                data.text = data.textList[0];
            }

            msData.Add(data.key,data);
        }
    }

    /// <summary>
    /// This field is set when each object is constructed, so Serialize can add to it even though it
    /// is declared below.
    /// </summary>
    public List<StringTemplate> textList = new List<StringTemplate>();

    /// <summary>
    /// Matches by prefix on whole ':' segments. With no arguments it returns every message.
    /// </summary>
    public static List<MessageTemplate> Lis(params object[] keys)
    {
        Serialize();

        string k = "";
        foreach (var item in keys) {
            k = k + item.ToString() + ":";
        }
        List<MessageTemplate> list = new List<MessageTemplate> ();
        foreach (KeyValuePair<string,MessageTemplate> item in msData) {
            if((item.Key.ToString() + ":").StartsWith(k)){
                list.Add (item.Value);
            }
        }
        return list;
    }

    public static Dictionary<string,MessageTemplate> Dic()
    {
        Serialize();
        return msData;
    }

    /// <summary>
    /// Looks up the exact key made by joining the parts with ':'. It returns null when the key is
    /// absent.
    /// </summary>
    public static MessageTemplate Tem(params object[] keys)
    {
        Serialize();

        string k = keys[0].ToString();
        if (keys.Length > 1) {
            for (int i = 1; i < keys.Length; i++) {
                k = k +":"+ keys[i].ToString();
            }
        }
        MessageTemplate data;
        if (msData.TryGetValue(k.ToString(), out data))
        {
            return data;
        }
        
        return null;
    }
}
