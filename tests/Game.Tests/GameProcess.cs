using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Game.Tests
{
    /// <summary>Runs the built start (example/) as a player would, with its own empty save folder.</summary>
    public sealed class GameProcess
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        public string Output = "";

        /// <summary>Starts the chapter with a shot, then ends its three levels with the debug key.</summary>
        public static readonly string[] WinChapter =
        {
            "down TouchPanel", "wait 0.5", "up", "wait 6", "key n", "wait 5", "key n", "wait 5", "key n", "wait 3",
        };

        /// <summary>Commands and lists of commands, flattened in order.</summary>
        public static string[] Cmds(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

        /// <summary>A player whose save already holds these prefs (JSON members, ints as {"i":n}): a state play can reach.</summary>
        public static GameProcess WithSave(string prefs)
        {
            GameProcess game = new GameProcess();
            Directory.CreateDirectory(game.DataDir);
            File.WriteAllText(Path.Combine(game.DataDir, "playerprefs.json"), "{" + prefs + "}");
            return game;
        }

        static string ExampleDll
        {
            get
            {
                string dll = Path.Combine(AppContext.BaseDirectory, "Example.dll");
                return File.Exists(dll) ? dll : throw new FileNotFoundException(dll);
            }
        }

        /// <summary>Types the commands (one a line) into a fresh run and returns what it printed.</summary>
        public string Run(params string[] commands)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + ExampleDll + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            psi.Environment["GAME_DATA_DIR"] = DataDir;
            using Process p = Process.Start(psi);
            var err = p.StandardError.ReadToEndAsync();
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            Output = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(240000)) p.Kill();
            Output += err.Result;
            return Output;
        }

        /// <summary>The saved PlayerPrefs of this run.</summary>
        public Dictionary<string, JsonElement> Prefs()
        {
            string json = File.ReadAllText(Path.Combine(DataDir, "playerprefs.json"));
            return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json);
        }

        public string Pref(string key)
        {
            if (!Prefs().TryGetValue(key, out JsonElement v)) return null;
            if (v.ValueKind != JsonValueKind.Object) return v.GetString();
            foreach (JsonProperty p in v.EnumerateObject()) return p.Value.ToString();
            return null;
        }

        /// <summary>The text after the last echo of the given command.</summary>
        public string After(string command)
        {
            int i = Output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            return i < 0 ? "" : Output.Substring(i);
        }
    }
}
