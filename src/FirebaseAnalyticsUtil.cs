/*
 * Sends analytics events to Firebase through the platform bridge, each with a JSON payload.
 */
using SimpleJSON;
using UnityEngine;

public static class FirebaseAnalyticsUtil
{
    public static void SendEvent(string eventName, string json)
    {
        Reg.PlatformAPI.ReportEventByFireBase(eventName, json);
    }

    /// <summary>
    /// Does nothing unless the platform enables behavior logging. The payload's "info" is
    /// "level@diamonds", e.g. "12@350" for level 12 with 350 diamonds.
    /// </summary>
    public static void recordUserBehavior(string eventName)
    {
        if (!Reg.PlatformAPI.IsUserBehaviorLogEnable())
        {
            return;
        }

        JSONObject jsonObject = new JSONObject();

        string info = string.Format("{0}@{1}", GameData.CurrentLevel, CurrencyManager.DiamondCount);
        jsonObject.Add("info", info);
        Reg.PlatformAPI.ReportEventByFireBase(eventName, jsonObject.ToString());
    }

    /// <summary>
    /// The payload has the keys "coins", "from" and "additional".
    /// </summary>
    public static void LogPurchase(string eventName, int coins, string from, string additional = "")
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.Add("coins", coins);
        jsonObject.Add("from", from);
        jsonObject.Add("additional", additional);
        Reg.PlatformAPI.ReportEventByFireBase(eventName, jsonObject.ToString());
    }
}
