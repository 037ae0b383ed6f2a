// Stand-in for how the Android app was opened and what the device holds: read from environment variables.
using System;
using System.Globalization;
using System.Linq;

namespace AndroidStandIn
{
    /// <summary>
    /// The launch settings: GAME_LAUNCH_URL (the app link the app was opened with),
    /// GAME_LAUNCH_NOTIFY (the notification it was opened from: hint_video, game_play, login_reward,
    /// challenge, play_again, unlock_next_chapter or word_page), GAME_LAUNCH_NOTIFY_LEVEL (the level a
    /// game_play notification names), GAME_USER_KEYWORD (the install keyword), GAME_INSTALLED_APPS
    /// (comma-separated package names installed on the device), GAME_DEVICE_ID.
    /// </summary>
    public static class Launch
    {
        public const string UrlVariable = "GAME_LAUNCH_URL";
        public const string NotifyVariable = "GAME_LAUNCH_NOTIFY";
        public const string NotifyLevelVariable = "GAME_LAUNCH_NOTIFY_LEVEL";
        public const string KeywordVariable = "GAME_USER_KEYWORD";
        public const string InstalledAppsVariable = "GAME_INSTALLED_APPS";

        public static string Url
        {
            get { return Setting(UrlVariable); }
        }

        public static bool IsFromNotify(string kind)
        {
            string notify = Setting(NotifyVariable);
            return notify != null && string.Equals(notify.Trim(), kind, StringComparison.OrdinalIgnoreCase);
        }

        public static int NotifyLevel
        {
            get
            {
                int level;
                string text = Setting(NotifyLevelVariable);
                return text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out level) ? level : 0;
            }
        }

        public static string UserKeyword
        {
            get { return Setting(KeywordVariable) ?? ""; }
        }

        public static bool IsAppInstalled(string package)
        {
            string apps = Setting(InstalledAppsVariable);
            return apps != null && !string.IsNullOrEmpty(package)
                && apps.Split(',').Any(a => string.Equals(a.Trim(), package, StringComparison.Ordinal));
        }

        /// <summary>The variable's value, or null when unset or empty.</summary>
        public static string Setting(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
