using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Runs the game in this process as one player's process does: the game's static state
    /// (singletons, tables, GameArchives) goes on from test to test, so each test arranges what it
    /// needs through the game's own calls and checks changes from the state it found.
    /// </summary>
    public static class InProcess
    {
        static bool started;

        /// <summary>The game at the home screen: started once from the start's own builders, then its style scene reloaded.</summary>
        public static void Game()
        {
            if (!started)
            {
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-inproc-" + Guid.NewGuid().ToString("N")));
                EngineHost.Reset();
                Program.RegisterScenes();
                Program.Start();
                started = true;
            }
            else
            {
                // Later tests start from a fresh style scene, as the game reloads it.
                UnityEngine.SceneManagement.SceneManager.LoadScene(GameSetting.Instance.lis_SceneStyle[0].SceneStyleName);
            }
            Wait(2);
        }

        public static void Wait(float seconds) => Program.Wait(seconds);

        public static GameObject Find(string name) => Program.FindActive(name);

        /// <summary>Runs body as on a device set to the named culture, then goes back to the one before.</summary>
        public static void InCulture(string name, Action body)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try { body(); }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }
}
