/*
 * Reads values from the platform's config string, parsed as JSON keyed by feature name, and falls
 * back to hardcoded defaults when GetTrigger returns null. Each getter calls GetTrigger, which
 * fetches and parses the whole string again on every call, so results follow the current config
 * string.
 */
using SimpleJSON;
using UnityEngine;

public class ConfigController
{
    public static JSONNode GetServerTrigger(string key)
    {
        return ConfigController.GetTrigger(key);
    }

	public static JSONNode GetTrigger(string key)
    {
        string configString = Reg.PlatformAPI.GetConfigString(false);
        if (string.IsNullOrEmpty(configString))
        {
            return null;
        }
        JSONNode jsonNode = null;
        // A parse or lookup exception is swallowed and returned as null, so callers treat it the
        // same as a missing key and use their defaults.
        try
        {
            jsonNode = JSON.Parse(configString);
            jsonNode = jsonNode[key];
        }
        catch
        {
            jsonNode = null;
        }
        return jsonNode;
    }

    public static int GetInterstialInterval()
    {
        JSONNode trigger = ConfigController.GetTrigger("interstial");
        // Reads the "interval" field of the "interstial" object; 60 is used when that object is
        // absent.
        if (trigger != null)
            return trigger["interval"].AsInt;
        return 60;
    }

    public static int GetInterstialIntervalEnable()
    {
        JSONNode trigger = ConfigController.GetTrigger("interstial");
        if (trigger != null)
            return trigger["interval_enable"].AsInt;
        return 1;
    }

    public static int GetInitCoinCount()
    {
        JSONNode trigger = ConfigController.GetTrigger("coin");
        if (trigger == null)
            return 100;
        return trigger["init"].AsInt;
    }

    public static int GetLevelClearCoinCount()
    {
        JSONNode trigger = ConfigController.GetTrigger("coin");
        if (trigger != null)
            return trigger["level_clear"].AsInt;
        return 100;
    }

    public static int GetChapterClearCoinCount()
    {
        JSONNode trigger = ConfigController.GetTrigger("coin");
        if (trigger != null)
            return trigger["chapter_clear"].AsInt;
        return 20;
    }

    public static int GetFreeCoinsCount()
    {
        JSONNode trigger = ConfigController.GetTrigger("coin");
        if (trigger != null)
            return trigger["free_coin"].AsInt;
        return 50;
    }

    public static int GetVerifyIAPEnabled()
    {
        JSONNode trigger = ConfigController.GetTrigger("verify_iap");
        if (trigger == null)
            return 1;
        // Unlike the coin values, verify_iap is read as a plain number at the top level, not as an
        // object with fields.
        return trigger.AsInt;
    }

    public static bool IsSignInTest()
    {
        JSONNode trigger = ConfigController.GetTrigger("signin_test");
        // Only exactly 1 counts as on here, while IsCrossModeEnabled below treats any nonzero
        // value as on.
        return (trigger != null ? trigger.AsInt : 0) == 1;
    }

    public static bool IsVideoAdInterval()
    {
        JSONNode trigger = ConfigController.GetTrigger("video_interval");
        return (trigger != null ? trigger.AsInt : 0) == 1;
    }

    public static bool IsCrossModeEnabled()
    {
        JSONNode trigger = ConfigController.GetTrigger("cross_mode");
        if (trigger != null)
            return trigger.AsInt != 0;
        return false;
    }
}
