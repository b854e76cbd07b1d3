// Plain stand-in for Unity's engine parts Debug, Application, Input, PlayerPrefs, JsonUtility and RemoteSettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
        }
        public static void Log(object message) { Write("[Log] ", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace == null ? "" : " " + exception.StackTrace.Split('\n')[0].Trim();
            Write("[Exception] ", exception.GetType().Name + ": " + exception.Message + at);
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName; }
        }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool isEditor { get { return false; } }
        public static string identifier { get { return "com.example.game"; } }
        public static void OpenURL(string url) { Console.Out.WriteLine("[OpenURL] " + url); }
    }

    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
        internal static void Press(string key) { pressed.Add(key.ToLowerInvariant()); }
        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            multiTouchEnabled = true;
        }
    }

    public static class PlayerPrefs
    {
        // Values are kept as JSON numbers/strings in one file: persistentDataPath/playerprefs.json.
        static Dictionary<string, JsonElement> data;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (data == null)
                {
                    data = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                }
                return data;
            }
        }
        static void Set(string key, object value)
        {
            Data[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        static bool TryGet(string key, JsonValueKind kind, out JsonElement e)
        {
            return Data.TryGetValue(key, out e) && e.ValueKind == kind;
        }

        public static void SetInt(string key, int value) { Set(key, new Dictionary<string, int> { { "i", value } }); }
        public static void SetFloat(string key, float value) { Set(key, new Dictionary<string, float> { { "f", value } }); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return TryGet(key, JsonValueKind.Object, out JsonElement e) && e.TryGetProperty("i", out JsonElement v) ? v.GetInt32() : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return TryGet(key, JsonValueKind.Object, out JsonElement e) && e.TryGetProperty("f", out JsonElement v) ? v.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return TryGet(key, JsonValueKind.String, out JsonElement e) ? e.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
        }
        internal static void Reload() { data = null; }
    }

    public static class JsonUtility
    {
        // Like Unity's: public (or [SerializeField]) fields only, never properties.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
            }
        }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class RemoteSettings
    {
        public static int GetInt(string key, int defaultValue = 0) { return defaultValue; }
    }
}
