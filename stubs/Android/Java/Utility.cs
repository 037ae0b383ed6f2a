// Stand-in for the Java class com.word.game.fun.puzzle.prison.escape.captain.util.Utility (device and store helpers).
using System;
using System.Text;
using System.Text.Json.Nodes;
using AndroidStandIn;
using UnityEngine;

namespace com.word.game.fun.puzzle.prison.escape.captain.util
{
    public class Utility
    {
        /// <summary>Device and app details for request headers: Base64 of a JSON object.</summary>
        public static string getHttpHeader()
        {
            var header = new JsonObject
            {
                ["uid"] = DeviceState.DeviceId,
                ["versionName"] = Application.version,
                ["package"] = Application.identifier,
            };
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(header.ToJsonString()));
        }

        /// <summary>Whether the package is installed (GAME_INSTALLED_APPS lists them).</summary>
        public static bool isAppInstalled(string pkg_appStoreId)
        {
            return Launch.IsAppInstalled(pkg_appStoreId);
        }

        public static bool openInMarketWithUrl(string url)
        {
            Recorder.Record("market", "openInMarketWithUrl", url);
            return !string.IsNullOrEmpty(url);
        }

        public static void trackTrVideoAdClickLog(string appId, string pkg, string analyticsCate, string adId)
        {
            Recorder.Record("analytics", "trackTrVideoAdClickLog", appId, pkg, analyticsCate, adId);
        }
    }
}
