// Stand-in for the Android app's own stored state (its SharedPreferences): a JSON file under Application.persistentDataPath.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace AndroidStandIn
{
    /// <summary>
    /// The device id (GAME_DEVICE_ID, else one made on first use and kept), the notification switch,
    /// and the time of the previous app launch, kept in AndroidStandIn.json beside PlayerPrefs.
    /// Loaded once per run: loading records this run's launch time.
    /// </summary>
    public static class DeviceState
    {
        public const string DeviceIdVariable = "GAME_DEVICE_ID";
        public const string WelcomeBackHoursVariable = "GAME_WELCOME_BACK_HOURS";
        public const double DefaultWelcomeBackHours = 48;
        const string FileName = "AndroidStandIn.json";

        static JsonObject state;
        static string loadedPath;
        static long previousLaunch;

        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        public static string DeviceId
        {
            get
            {
                string fromSetting = Launch.Setting(DeviceIdVariable);
                if (fromSetting != null)
                {
                    return fromSetting;
                }
                JsonObject s = State;
                if (s["deviceId"] == null)
                {
                    s["deviceId"] = Guid.NewGuid().ToString("N");
                    Save();
                }
                return (string)s["deviceId"];
            }
        }

        public static bool NotificationOn
        {
            get { return State["notificationOn"] == null || (bool)State["notificationOn"]; }
            set
            {
                State["notificationOn"] = value;
                Save();
            }
        }

        /// <summary>
        /// True when the previous launch was at least GAME_WELCOME_BACK_HOURS (default 48) hours
        /// before this one; false on the first launch.
        /// </summary>
        public static bool IsWelcomeBack
        {
            get
            {
                JsonObject s = State;
                if (previousLaunch <= 0)
                {
                    return false;
                }
                double hours = DefaultWelcomeBackHours;
                string text = Launch.Setting(WelcomeBackHoursVariable);
                double parsed;
                if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                {
                    hours = parsed;
                }
                long launch = (long)s["launchedAt"];
                return launch - previousLaunch >= hours * 3600;
            }
        }

        /// <summary>Forgets what was loaded, so the next use reads the file again as a new launch.</summary>
        public static void Unload()
        {
            state = null;
            loadedPath = null;
            previousLaunch = 0;
        }

        static JsonObject State
        {
            get
            {
                string path = FilePath;
                if (state == null || loadedPath != path)
                {
                    Load(path);
                }
                return state;
            }
        }

        static void Load(string path)
        {
            JsonObject loaded = null;
            try
            {
                if (File.Exists(path))
                {
                    loaded = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Android] " + FileName + " unreadable, starting afresh: " + e.Message);
            }
            state = loaded ?? new JsonObject();
            loadedPath = path;
            previousLaunch = state["launchedAt"] != null ? (long)state["launchedAt"] : 0;
            state["launchedAt"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Save();
        }

        static void Save()
        {
            File.WriteAllText(loadedPath, state.ToJsonString());
        }
    }
}
