/*
 * Loads every config table once from Resources and hands each text to its template through
 * SetSerializeCsv. The device language, optionally rewritten by onLanguageConvert, decides between
 * the Chinese and the default string table. Reset reloads everything, so each template reparses on
 * its next access.
 */
using System;
using UnityEngine;

public class ConfigManager
{
    public static System.Func<string, string> onLanguageConvert = null;

    static bool sInitialized = false;

    private ConfigManager() {
    }

    private static string GetConfigText(string name) {
        TextAsset ta = Resources.Load<TextAsset>(name);
        // The text is copied out before UnloadAsset. A missing resource makes Load return null,
        // and reading .text then throws.
        string txt = ta.text;
        Resources.UnloadAsset(ta);
        return txt;
    }

    public static void Reset() {
        sInitialized = false;
        Initialize();
    }

    public static void Initialize() {

        if (sInitialized) {
            return;
        }

        // The flag is set first, so later calls return at once, including those made from each
        // template's Serialize.
        sInitialized = true;
        string type;
        type = MTUtils.GetLanguage();
        if (onLanguageConvert != null) {
            type = onLanguageConvert.Invoke(type);
        }
        AwardTemplate.SetSerializeCsv(GetConfigText("AwardTemplate"));
ExpTemplate.SetSerializeCsv(GetConfigText("ExpTemplate"));
MapTemplate.SetSerializeCsv(GetConfigText("MapTemplate"));
MessageTemplate.SetSerializeCsv(GetConfigText("MessageTemplate"));
PasswordTemplate.SetSerializeCsv(GetConfigText("PasswordTemplate"));
SkinTemplate.SetSerializeCsv(GetConfigText("SkinTemplate"));
SoundTemplate.SetSerializeCsv(GetConfigText("SoundTemplate"));
if (type == "chinese") {
StringTemplate.SetSerializeCsv(GetConfigText("StringTemplate_Chinese"));
} else {
	StringTemplate.SetSerializeCsv(GetConfigText("StringTemplate"));
}
WeaponTemplate.SetSerializeCsv(GetConfigText("WeaponTemplate"));
    }
}
