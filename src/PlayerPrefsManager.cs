using System;
using System.Globalization;
using UnityEngine;

namespace JaldeRix
{
    /// <summary>
    /// Saved values over PlayerPrefs, plus time keys on the wall clock: an action time (when
    /// something last happened) and a remaining time (a window that closes at a set moment). Both
    /// are stored under the key itself as UTC ticks, so DeleteKey clears them too.
    /// </summary>
    public class PlayerPrefsManager
    {
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        /// <summary> Records now as the time of the action key. </summary>
        public static void SetActionTime(string key)
        {
            SetTicks(key, DateTime.UtcNow);
        }

        public static bool HasTimeKey(string key)
        {
            long ticks;
            return TryGetTicks(key, out ticks);
        }

        /// <summary> Seconds since SetActionTime(key), or defaultValue when none is recorded. </summary>
        public static double GetActionTime(string key, double defaultValue = 0)
        {
            long ticks;
            if (!TryGetTicks(key, out ticks))
            {
                return defaultValue;
            }
            return (DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary> Opens a window of the key that closes seconds from now. </summary>
        public static void SetRemainingTime(string key, double seconds)
        {
            SetTicks(key, DateTime.UtcNow.AddSeconds(seconds));
        }

        /// <summary>
        /// True while the window of the key is open. A remaining time above maxSeconds means the
        /// clock was set back, and counts as closed.
        /// </summary>
        public static bool IsRemainingTimeing(string key, double maxSeconds)
        {
            long ticks;
            if (!TryGetTicks(key, out ticks))
            {
                return false;
            }
            double remaining = (new DateTime(ticks, DateTimeKind.Utc) - DateTime.UtcNow).TotalSeconds;
            return remaining > 0 && remaining <= maxSeconds;
        }

        private static void SetTicks(string key, DateTime time)
        {
            PlayerPrefs.SetString(key, time.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        private static bool TryGetTicks(string key, out long ticks)
        {
            return long.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks);
        }
    }
}

/// <summary> The same PlayerPrefsManager for files without `using JaldeRix`. </summary>
public class PlayerPrefsManager : JaldeRix.PlayerPrefsManager
{
}
