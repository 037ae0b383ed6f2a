// Stand-in for the Android app's remote config (Firebase Remote Config and the server "trigger" config): defaults, overridden by REMOTE_CONFIG_<KEY>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace AndroidStandIn
{
    /// <summary>
    /// Each key answers its default unless the environment variable REMOTE_CONFIG_&lt;KEY&gt; (the key in
    /// capitals, e.g. REMOTE_CONFIG_EVT_FB_LFZ_ON, REMOTE_CONFIG_CROSS_MODE) gives a value.
    /// </summary>
    public static class RemoteConfig
    {
        public const string VariablePrefix = "REMOTE_CONFIG_";

        /// <summary>The switches the game asks with isKeyEnable, and other yes/no settings.</summary>
        static readonly Dictionary<string, bool> Flags = new Dictionary<string, bool>
        {
            { "evt_fb_lfz_on", true },
            { "evt_fb_lf4_on", true },
            { "evt_fb_fvi_on", true },
            { "evt_fb_rv1_on", true },
            { "evt_fb_rv2_on", true },
            { "evt_fb_hsi_on", true },
            { "evt_fb_hsv_on", true },
            { "evt_fb_ruf_on", true },
            { "user_behavior_log", true },
            { "is_hill", false },
        };

        /// <summary>The numbers the game asks with getValueByKey, and the A/B test groups.</summary>
        static readonly Dictionary<string, int> Values = new Dictionary<string, int>
        {
            { "evt_fb_lfz", 50 },
            { "evt_aw_lfz", 50 },
            { "evt_fb_lf4", 100 },
            { "evt_aw_lf4", 100 },
            { "evt_fb_fvi", 1 },
            { "evt_aw_fvi", 1 },
            { "evt_fb_rv1", 30 },
            { "evt_aw_rv1", 30 },
            { "evt_fb_rv2", 50 },
            { "evt_aw_rv2", 50 },
            { "evt_fb_hsi", 3 },
            { "evt_aw_hsi", 3 },
            { "evt_fb_hsv", 5 },
            { "evt_aw_hsv", 5 },
            { "play_test_mode", 0 },
            { "level_test_group", 0 },
            { "frozen_test_group", 0 },
            { "color_hint_mark_test_group", 0 },
        };

        /// <summary>The texts: the A/B test config and group.</summary>
        static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "test_config", "" },
            { "test_group", "" },
        };

        /// <summary>
        /// The sections of the config string (getConfigString). None has a default here: a section
        /// is sent only when its variable gives it (JSON, e.g. REMOTE_CONFIG_CROSS_MODE=1 or
        /// REMOTE_CONFIG_COIN={"init":100}), so the game's own fallbacks hold otherwise.
        /// </summary>
        static readonly string[] ConfigSections =
        {
            "interstial", "coin", "verify_iap", "signin_test", "video_interval", "cross_mode", "levelReward", "chapter", "video_reward",
        };

        /// <summary>A switch: its variable when set (1/true/yes/on), else its default; unknown keys are off.</summary>
        public static bool Flag(string key)
        {
            string text = Override(key);
            if (text != null)
            {
                text = text.Trim().ToLowerInvariant();
                return text == "1" || text == "true" || text == "yes" || text == "on";
            }
            bool value;
            return key != null && Flags.TryGetValue(key, out value) && value;
        }

        /// <summary>A number: its variable when set, else its default; unknown keys are 0.</summary>
        public static int Value(string key)
        {
            string text = Override(key);
            int parsed;
            if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            int value;
            return key != null && Values.TryGetValue(key, out value) ? value : 0;
        }

        public static string Text(string key)
        {
            string text = Override(key);
            if (text != null)
            {
                return text;
            }
            string value;
            return key != null && Texts.TryGetValue(key, out value) ? value : "";
        }

        /// <summary>
        /// The config string: a JSON object of the sections whose variables are set, or null when none
        /// is. A value that is not JSON is sent as a string.
        /// </summary>
        public static string ConfigString()
        {
            var json = new StringBuilder();
            foreach (string section in ConfigSections)
            {
                string text = Override(section);
                if (text == null)
                {
                    continue;
                }
                json.Append(json.Length == 0 ? "{" : ",");
                json.Append(JsonSerializer.Serialize(section)).Append(':').Append(IsJson(text) ? text.Trim() : JsonSerializer.Serialize(text));
            }
            return json.Length == 0 ? null : json.Append('}').ToString();
        }

        static string Override(string key)
        {
            return string.IsNullOrEmpty(key) ? null : Launch.Setting(VariablePrefix + key.ToUpperInvariant());
        }

        static bool IsJson(string text)
        {
            try
            {
                using (JsonDocument.Parse(text))
                {
                    return true;
                }
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
