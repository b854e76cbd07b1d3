/*
 * Keeps key-value settings in a single in-memory LitJson object instead of Unity's PlayerPrefs.
 * Nothing is saved unless the caller stores ToJson's text and later passes it back to Serialize.
 */
using UnityEngine;
using System;
using LitJson;

public class MTPlayerPrefs {

    static JsonData sJsonRoot = new JsonData();

    public static float GetFloat (string key)
    {
        return GetFloat(key, 0);
    }
    public static float GetFloat (string key, float defaultValue)
    {
        // A read succeeds only when the stored value has the matching JSON type, otherwise the
        // default comes back. For example, a value set with SetInt reads as the default from
        // GetFloat.
        if (sJsonRoot.Keys.Contains(key) && sJsonRoot[key].IsDouble) {
            return (float)(double)sJsonRoot[key];
        }
        return defaultValue;
    }

    public static int GetInt (string key)
    {
        return GetInt (key, 0);
    }
    public static int GetInt (string key, int defaultValue)
    {
        if (sJsonRoot.Keys.Contains(key) && sJsonRoot[key].IsInt) {
            return (int)sJsonRoot[key];
        }
        return defaultValue;
    }

    public static string GetString (string key)
    {
        return GetString (key, "");
    }
    public static string GetString (string key, string defaultValue)
    {
        if (sJsonRoot.Keys.Contains(key) && sJsonRoot[key].IsString) {
            return sJsonRoot[key].ToString();
        }
        return defaultValue;
    }

    public static void SetFloat (string key, float value)
    {
        // Stored as a double so GetFloat's IsDouble check accepts it.
        sJsonRoot[key] = (double)(value);
    }

    public static void SetInt (string key, int value)
    {
        sJsonRoot[key] = value;
    }

    public static void SetString (string key, string value)
    {
        sJsonRoot[key] = value;
    }

    public static bool HasKey (string key)
    {
        return sJsonRoot.Keys.Contains(key);
    }

    public static void Clear () {
        sJsonRoot.Clear();
    }

    public static string ToJson()
    {
        return sJsonRoot.ToJson();
    }

    /// <summary>
    /// Replaces the whole store rather than merging into it.
    /// </summary>
    public static void Serialize (string json)
    {
        sJsonRoot = JsonMapper.ToObject(json);
    }

    public static void Serialize (JsonData jsonData)
    {
        sJsonRoot = jsonData;
    }
}
