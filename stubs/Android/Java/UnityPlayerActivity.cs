// Stand-in for the Java class com.word.game.fun.puzzle.prison.escape.captain.UnityPlayerActivity (the app's main activity).
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using AndroidStandIn;
using UnityEngine;

namespace com.word.game.fun.puzzle.prison.escape.captain
{
    /// <summary>
    /// The static methods AndroidAPI calls on the main activity: billing, store and share actions,
    /// app info, launch state, gift codes and time sync through the game server, progress records,
    /// remote-config backed test groups, and the EUD/EUDD encoding (which passes text unchanged).
    /// </summary>
    public class UnityPlayerActivity
    {
        public const string GiftCodeObject = "GiftCodeManager";
        public const string GiftCodeAnswerMethod = "OnGiftCodeVerificationCallback";
        public const string GiftCodeErrorMethod = "OnGiftCodeVerificationError";
        public const string SyncObject = "SyncData";
        public const string SyncMethod = "OnTimestampSynced";

        // ---- app ----

        public static void hideAndroidSplash()
        {
            Recorder.Record("app", "hideAndroidSplash");
        }

        public static string getAppName()
        {
            return "Word Story";
        }

        public static string getVersionName()
        {
            return Application.version;
        }

        public static void sendFeedback()
        {
            Recorder.Record("app", "sendFeedback");
        }

        public static void shareApp()
        {
            Recorder.Record("app", "shareApp");
        }

        public static void rateUs()
        {
            Recorder.Record("market", "rateUs", "market://details?id=" + Application.identifier);
        }

        public static void showFAQ(int type)
        {
            Recorder.Record("app", "showFAQ", type);
        }

        public static void performHapticFeedback()
        {
            Recorder.Record("haptic", "performHapticFeedback");
        }

        public static void logEvent(string name)
        {
            Recorder.Record("fb_app_event", name);
        }

        public static string getUserKeyword()
        {
            return Launch.UserKeyword;
        }

        public static string getLaunchURLString()
        {
            return Launch.Url;
        }

        public static bool isShowWelcomReward()
        {
            return DeviceState.IsWelcomeBack;
        }

        // ---- billing ----

        public static bool getRemoveAdsUnlocked()
        {
            return Billing.AdsRemoved;
        }

        public static bool isNoAdsPriceSku(string sku)
        {
            return Billing.IsNoAdsProduct(sku);
        }

        public static string getSkuPrice(string sku)
        {
            return Billing.PriceText(sku);
        }

        public static void buyCoins(string sku)
        {
            Billing.Buy(sku);
        }

        public static bool isSubscriptionAvailable()
        {
            return Billing.Owns("vip_membership");
        }

        // ---- gift codes and time, asked of the game server ----

        /// <summary>
        /// Asks the server about the code for this device; a frame later GiftCodeManager gets the
        /// server's JSON answer (OnGiftCodeVerificationCallback), or the error when the server was
        /// not reached or failed (OnGiftCodeVerificationError).
        /// </summary>
        public static void verifyGiftCode(string code)
        {
            var body = new JsonObject { ["code"] = code, ["deviceId"] = DeviceState.DeviceId };
            ServerConnection.Answer answer = ServerConnection.PostJson("giftcode/verify", body.ToJsonString());
            Recorder.Record("gift_code", "verify", code, answer.Ok ? answer.Text : answer.Error);
            if (answer.Ok)
            {
                Frames.SendMessage(GiftCodeObject, GiftCodeAnswerMethod, answer.Text);
            }
            else
            {
                Frames.SendMessage(GiftCodeObject, GiftCodeErrorMethod, answer.Error);
            }
        }

        /// <summary>
        /// Asks the server for its time; a frame later SyncData.OnTimestampSynced gets it in Unix
        /// seconds, or the device's own time when the server was not reached.
        /// </summary>
        public static void syncTimestamp()
        {
            ServerConnection.Answer answer = ServerConnection.Get("config/tssca");
            string ts = null;
            if (answer.Ok)
            {
                try
                {
                    JsonNode data = JsonNode.Parse(answer.Text)?["data"];
                    JsonNode node = data?["ts"];
                    if (node != null)
                    {
                        ts = node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
                    }
                }
                catch (JsonException)
                {
                }
            }
            if (ts == null)
            {
                ts = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            Recorder.Record("sync", "syncTimestamp", ts, answer.Ok ? "server" : "device: " + answer.Error);
            Frames.SendMessage(SyncObject, SyncMethod, ts);
        }

        // ---- encoding: text passes unchanged ----

        public static string EUD(string str)
        {
            return str;
        }

        public static string EUDD(string str)
        {
            return str;
        }

        // ---- launch from a notification ----

        public static bool isHintVideoNotify()
        {
            return Launch.IsFromNotify("hint_video");
        }

        public static bool isGamePlayNotify()
        {
            return Launch.IsFromNotify("game_play");
        }

        public static bool isLoginRewardNotify()
        {
            return Launch.IsFromNotify("login_reward");
        }

        public static bool isChallengeNotify()
        {
            return Launch.IsFromNotify("challenge");
        }

        public static bool isPlayAgainNotify()
        {
            return Launch.IsFromNotify("play_again");
        }

        public static bool isUnlockNextChapterNotify()
        {
            return Launch.IsFromNotify("unlock_next_chapter");
        }

        public static int getLevelFromGamePlayNotify()
        {
            return Launch.NotifyLevel;
        }

        // ---- progress the app keeps for its notifications ----

        public static void recordMaxLevelCount(int count)
        {
            Recorder.Record("progress", "recordMaxLevelCount", count);
        }

        public static void recordPassedLevelInfos(string info)
        {
            Recorder.Record("progress", "recordPassedLevelInfos", info);
        }

        public static void recordNone3StarPassedLevel(int level)
        {
            Recorder.Record("progress", "recordNone3StarPassedLevel", level);
        }

        public static void recordMaxPassedLevel(int level)
        {
            Recorder.Record("progress", "recordMaxPassedLevel", level);
        }

        public static void resetCurLevelRetryTimes()
        {
            Recorder.Record("progress", "resetCurLevelRetryTimes");
        }

        public static void recordCurLevelFailureTimes(int level)
        {
            Recorder.Record("progress", "recordCurLevelFailureTimes", level);
        }

        // ---- remote config and test groups ----

        /// <summary>The server config string (the arguments describe the player; see RemoteConfig.ConfigString).</summary>
        public static string getConfigString(string a0, string level, string diamonds, string a3, string a4, string a5, string a6, string a7, string a8, string a9, string force)
        {
            return RemoteConfig.ConfigString();
        }

        public static bool isUserBehaviorLogEnable()
        {
            return RemoteConfig.Flag("user_behavior_log");
        }

        public static int getPlayTestMode()
        {
            return RemoteConfig.Value("play_test_mode");
        }

        public static int GetLevelTestGroup()
        {
            return RemoteConfig.Value("level_test_group");
        }

        public static int GetFrozenTestGroup()
        {
            return RemoteConfig.Value("frozen_test_group");
        }

        public static int getColorHintMarkTestGroup()
        {
            return RemoteConfig.Value("color_hint_mark_test_group");
        }

        public static string getConfig()
        {
            return RemoteConfig.Text("test_config");
        }

        public static string getTestGroup()
        {
            return RemoteConfig.Text("test_group");
        }

        public static void qureyUserGroup(int level, int error, int hint)
        {
            Recorder.Record("analytics", "qureyUserGroup", level, error, hint);
        }

        public static bool isHill()
        {
            return RemoteConfig.Flag("is_hill");
        }
    }
}
