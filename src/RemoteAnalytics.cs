/*
 * Sends one-time milestone events to the Facebook SDK and Firebase Analytics when a player passes
 * a threshold in levels finished, reward videos watched or login days, or gives a rating. Each
 * threshold comes from a remote key read through PlatformAPI. A Facebook event also needs its own
 * remote on-switch, while a Firebase event needs only its threshold. Once an event fires, a flag
 * named from a prefix and the threshold is stored in CPlayerPrefs, so the same milestone is not
 * sent again. The video and login counters also live in CPlayerPrefs, and LogLogin reads the video
 * counter that LogVideoAdShow2 keeps.
 */
using UnityEngine;
using static Reg;

public static class RemoteAnalytics
{
    /// <summary>
    /// Checks four independent milestones against the finished level, and several can fire in one
    /// call. Example with thresholds 50 and 100 on a fresh install: finishing level 120 sends both
    /// Facebook events (if their switches are on) and both level_finish_50 and level_finish_100 to
    /// Firebase.
    /// </summary>
    public static void OnLevelFinish(int level) {
        int lowLevel = GetFBLevelFinishValue();
        int highLevel = GetFBHighLevelFinishValue();
        // Both keys use the same prefix, so if the low and high thresholds are equal they become
        // one key and only the first block of the pair can fire. Changing a remote threshold, say
        // from 50 to 60, gives a new key fb_lf_60, which can fire again.
        string keyFB = GetRecordLog ("fb_lf", lowLevel.ToString ());
        string keyFBHigh = GetRecordLog ("fb_lf", highLevel.ToString ());
        //fb
        if (!IsRecordLog (keyFB) && IsLevelFinishLogEnable () && level >= lowLevel) {
            PlatformAPI.RecordFbAppEvent (AppEventConstants.EVENT_NAME_LEVEL_FINISH);
            SetRecordLog (keyFB);
            UnityEngine.Debug.LogError ("OnLevelFinish fb log send EVENT_NAME_LEVEL_FINISH level:" + level);
            PlatformAPI.PrintLog ("OnLevelFinish fb log send EVENT_NAME_LEVEL_FINISH level:" + level);
        }

        if (!IsRecordLog (keyFBHigh) && IsHighLevelFinishLogEnable () && level >= highLevel) {
            PlatformAPI.RecordFbAppEvent (AppEventConstants.EVENT_NAME_HIGH_LEVEL_FINISH);
            SetRecordLog (keyFBHigh);
            UnityEngine.Debug.LogError ("OnLevelFinish fb log send EVENT_NAME_HIGH_LEVEL_FINISH level:" + level);
            PlatformAPI.PrintLog ("OnLevelFinish fb log send EVENT_NAME_HIGH_LEVEL_FINISH level:" + level);
        }

        //adwords
        int adwordsLowLevel = GetAdWordsLevelFinishValue();
        int adwordsHighLevel = GetAdWordsHighLevelFinishValue();
        string keyAdwords = GetRecordLog ("adw_lf", adwordsLowLevel.ToString ());
        string keyAdwords2 = GetRecordLog ("adw_lf", adwordsHighLevel.ToString ());
        // The Firebase branch has no remote on-switch; only the threshold and the stored flag gate
        // it. The event name carries the threshold, not the level reached.
        if (!IsRecordLog (keyAdwords) && level >= adwordsLowLevel) {
            FirebaseAnalyticsUtil.SendEvent ("level_finish_" + adwordsLowLevel, GetFirebaseInfo ());
            SetRecordLog (keyAdwords);
            UnityEngine.Debug.LogError ("OnLevelFinish firebase log send EVENT_LEVEL_FINISH level:" + level);
            PlatformAPI.PrintLog ("OnLevelFinish firebase log send EVENT_LEVEL_FINISH level:" + level);
        }

        if (!IsRecordLog (keyAdwords2) && level >= adwordsHighLevel) {
            FirebaseAnalyticsUtil.SendEvent ("level_finish_" + adwordsHighLevel, GetFirebaseInfo ());
            SetRecordLog (keyAdwords2);
            UnityEngine.Debug.LogError ("OnLevelFinish firbase log send EVENT_NAME_HIGH_LEVEL_FINISH level:" + level);
            PlatformAPI.PrintLog ("OnLevelFinish firbase log send EVENT_NAME_HIGH_LEVEL_FINISH level:" + level);
        }

        UnityEngine.Debug.LogError ("OnLevelFinish level:" + level + " fbLowLevelValue:" + lowLevel + " adwordsLowLevelValue：" + adwordsLowLevel + " fbHighLevelValue：" + highLevel + " adwordsHighLevelValue:" + adwordsHighLevel + " IsLevelFinishLogEnable:" + IsLevelFinishLogEnable());
        PlatformAPI.PrintLog ("OnLevelFinish level:" + level + " fbLowLevelValue:" + lowLevel + " adwordsLowLevelValue：" + adwordsLowLevel + " fbHighLevelValue：" + highLevel + " adwordsHighLevelValue:" + adwordsHighLevel + " IsLevelFinishLogEnable:" + IsLevelFinishLogEnable());
    }

    /// <summary>
    /// Counts calls in the lf_video_cnt preference and fires the first-tier video milestones. The
    /// counter stops at 5001: a stored 5000 becomes 5001 and is saved, and every later call returns
    /// before doing anything.
    /// </summary>
    public static void LogLFVideoAdShow() {
        int count = CPlayerPrefs.GetInt ("lf_video_cnt", 0);

        if (count > 5000) {
            return;
        } else {
            // The incremented value is checked before it is saved, so with a threshold of 1 the
            // very first call can fire both events.
            count++;
        }

        int fbVideoAdValue = GetFBVideoAdValue ();
        string keyFB = GetRecordLog ("fb_vas", fbVideoAdValue.ToString());
        // The Facebook check needs the remote switch as well as the count. While the switch is off
        // the flag stays unset, so turning it on later still fires on the next call at or above
        // the threshold.
        if (!IsRecordLog (keyFB) && IsVideoAdLogEnable () && count >= fbVideoAdValue) {
            PlatformAPI.RecordFbAppEvent (AppEventConstants.EVENT_LEVEL_FINISH_VIDEO);
            SetRecordLog (keyFB);
            UnityEngine.Debug.LogError ("LogLFVideoAdShow fb log record count:" + count);
            PlatformAPI.PrintLog ("LogLFVideoAdShow fb log record count:" + count);
        }

        int adwordsVideoAdValue = GetAdWordsVideoAdValue ();
        string keyAdwords = GetRecordLog ("adw_vas", adwordsVideoAdValue.ToString());
        if (!IsRecordLog (keyAdwords) && count >= adwordsVideoAdValue) {
            FirebaseAnalyticsUtil.SendEvent ("finish_video_" + adwordsVideoAdValue, GetFirebaseInfo ());
            SetRecordLog (keyAdwords);
            UnityEngine.Debug.LogError ("LogLFVideoAdShow firebase log record count:" + count);
            PlatformAPI.PrintLog ("LogLFVideoAdShow firebase log record count:" + count);
        }

        UnityEngine.Debug.LogError ("LogLFVideoAdShow count:" + count + " fbVideoAdValue:" + fbVideoAdValue + " IsVideoAdLogEnable:" + IsVideoAdLogEnable () + " adwordsVideoAdValue:" + adwordsVideoAdValue);
        PlatformAPI.PrintLog ("LogLFVideoAdShow count:" + count + " fbVideoAdValue:" + fbVideoAdValue + " IsVideoAdLogEnable:" + IsVideoAdLogEnable () + " adwordsVideoAdValue:" + adwordsVideoAdValue);
        // The count is written only after both checks. The early return above leaves the stored
        // value untouched.
        CPlayerPrefs.SetInt ("lf_video_cnt", count);
        CPlayerPrefs.Save ();
    }

    /// <summary>
    /// Uses the same counting scheme as LogLFVideoAdShow, but on free_coins_video_cnt_new with its
    /// own keys fb_rv1 and adw_rv1. It hands the new count to LogVideoAdShow3, so this one counter
    /// drives two tiers of milestones; 30 and 50 are the numbers passed to their remote lookups.
    /// </summary>
    public static void LogVideoAdShow2() {
        int count = CPlayerPrefs.GetInt ("free_coins_video_cnt_new", 0);

        if (count > 5000) {
            return;
        } else {
            count++;
        }

        int fbVideoAdValue = GetFBVideoAdValue2 ();
        string keyFB = GetRecordLog ("fb_rv1", fbVideoAdValue.ToString());
        if (!IsRecordLog (keyFB) && IsVideoAdLogEnable2 () && count >= fbVideoAdValue) {
            PlatformAPI.RecordFbAppEvent (AppEventConstants.EVENT_VIDEO_SHOWN1);
            SetRecordLog (keyFB);
            UnityEngine.Debug.LogError ("LogVideoAdShow2 fb log record count:" + count);
            PlatformAPI.PrintLog ("LogVideoAdShow2 fb log record count:" + count);
        }

        int adwordsVideoAdValue = GetAdWordsVideoAdValue2 ();
        string keyAdwords = GetRecordLog ("adw_rv1", adwordsVideoAdValue.ToString());
        if (!IsRecordLog (keyAdwords) && count >= adwordsVideoAdValue) {
            FirebaseAnalyticsUtil.SendEvent ("reward_video_" + adwordsVideoAdValue, GetFirebaseInfo ());
            SetRecordLog (keyAdwords);
            UnityEngine.Debug.LogError ("LogVideoAdShow2 firebase log record count:" + count);
            PlatformAPI.PrintLog ("LogVideoAdShow2 firebase log record count:" + count);
        }

        // This call comes before the count is saved. LogVideoAdShow3 never reads the preference
        // itself, so it depends on this already-incremented value.
        LogVideoAdShow3 (count);

        UnityEngine.Debug.LogError ("LogVideoAdShow2 count:" + count + " fbVideoAdValue:" + fbVideoAdValue + " IsVideoAdLogEnable:" + IsVideoAdLogEnable () + " adwordsVideoAdValue:" + adwordsVideoAdValue);
        PlatformAPI.PrintLog ("LogVideoAdShow2 count:" + count + " fbVideoAdValue:" + fbVideoAdValue + " IsVideoAdLogEnable:" + IsVideoAdLogEnable () + " adwordsVideoAdValue:" + adwordsVideoAdValue);
        CPlayerPrefs.SetInt ("free_coins_video_cnt_new", count);
        CPlayerPrefs.Save ();
    }

    /// <summary>
    /// Second tier of the reward-video milestones. It has no counter of its own and records under
    /// fb_rv2 and adw_rv2, so its flags are kept apart from the first tier's.
    /// </summary>
    public static void LogVideoAdShow3(int count) {
        int fbVideoAdValue = GetFBVideoAdValue3 ();
        string keyFB = GetRecordLog ("fb_rv2", fbVideoAdValue.ToString());
        if (!IsRecordLog (keyFB) && IsVideoAdLogEnable3 () && count >= fbVideoAdValue) {
            PlatformAPI.RecordFbAppEvent (AppEventConstants.EVENT_VIDEO_SHOWN2);
            SetRecordLog (keyFB);
            UnityEngine.Debug.LogError ("LogVideoAdShow3 fb log record count:" + count);
            PlatformAPI.PrintLog ("LogVideoAdShow3 fb log record count:" + count);
        }

        int adwordsVideoAdValue = GetAdWordsVideoAdValue3 ();
        string keyAdwords = GetRecordLog ("adw_rv2", adwordsVideoAdValue.ToString());
        if (!IsRecordLog (keyAdwords) && count >= adwordsVideoAdValue) {
            FirebaseAnalyticsUtil.SendEvent ("reward_video_" + adwordsVideoAdValue, GetFirebaseInfo ());
            SetRecordLog (keyAdwords);
            UnityEngine.Debug.LogError ("LogVideoAdShow3 firebase log record count:" + count);
            PlatformAPI.PrintLog ("LogVideoAdShow3 firebase log record count:" + count);
        }

        UnityEngine.Debug.LogError ("LogVideoAdShow3 count:" + count + " fbVideoAdValue:" + fbVideoAdValue + " IsVideoAdLogEnable:" + IsVideoAdLogEnable () + " adwordsVideoAdValue:" + adwordsVideoAdValue);
        PlatformAPI.PrintLog ("LogVideoAdShow3 count:" + count + " fbVideoAdValue:" + fbVideoAdValue + " IsVideoAdLogEnable:" + IsVideoAdLogEnable () + " adwordsVideoAdValue:" + adwordsVideoAdValue);
    }

    /// <summary>
    /// Counts login days in login_daynum. Milestones fire once the day count reaches the remote
    /// threshold and at least two reward videos have been watched, read from the counter that
    /// LogVideoAdShow2 keeps.
    /// </summary>
    public static void LogLogin() {
        int count = CPlayerPrefs.GetInt ("login_daynum", 0);
        int videoCount = CPlayerPrefs.GetInt ("free_coins_video_cnt_new", 0);
        var lastRecordTime = CPlayerPrefs.GetDateTime ("last_record_login_datetime", System.DateTime.MinValue);
        var now = System.DateTime.Now;
        // The count and the stored date move together. When CalculateDays reports less than 1,
        // neither changes, so repeated launches add nothing.
        if (TimeUtil.CalculateDays(now, lastRecordTime) >= 1) {
            count++;

            CPlayerPrefs.SetDateTime("last_record_login_datetime", now);
        }

        // From 100 days on, the method returns before any check and before login_daynum is written
        // back.
        if (count>=100) {
            return;
        }

        //fb
        int fbLoginValue = GetLoginFBValue ();
        string keyFB = GetRecordLog ("fb_lgn", fbLoginValue.ToString());
        // Both conditions must hold at once. With threshold 3 and only one video watched by day 3,
        // nothing fires; because the check is >=, the event fires on a later login once the video
        // count reaches 2.
        if (!IsRecordLog (keyFB) && IsLoginFBLogEnable () && count >= fbLoginValue && videoCount >= 2) {
            PlatformAPI.RecordFbAppEvent (AppEventConstants.EVENT_LOGIN);
            SetRecordLog (keyFB);
            UnityEngine.Debug.LogError ("LogChestClick record fb event count:" + count);
        }

        //adwords
        int adwordsLogValue = GetLoginAdWordsValue ();
        string keyAdwords = GetRecordLog ("adw_lgn", adwordsLogValue.ToString());
        if (!IsRecordLog (keyAdwords) && count >= adwordsLogValue && videoCount >= 2) {
            FirebaseAnalyticsUtil.SendEvent ("home_start_" + adwordsLogValue, GetFirebaseInfo ());
            SetRecordLog (keyAdwords);
            UnityEngine.Debug.LogError ("LogChestClick record firebase event count:" + count);
        }

        UnityEngine.Debug.LogError ("LogLogin count:" + count + " videoCount:" + videoCount + " IsLoginFBLogEnable:" + IsLoginFBLogEnable () + " loginFBLogValue:" + fbLoginValue + " adwordsLogValue:" + adwordsLogValue);
        PlatformAPI.PrintLog ("LogLogin count:" + count + " videoCount:" + videoCount + " IsLoginFBLogEnable:" + IsLoginFBLogEnable () + " loginFBLogValue:" + fbLoginValue + " adwordsLogValue:" + adwordsLogValue);
        CPlayerPrefs.SetInt ("login_daynum", count);
        CPlayerPrefs.Save ();
    }

    /// <summary>
    /// Fires the rating events once per install. There is no counter or threshold, and the constant
    /// suffix gives the fixed keys fb_rate_us_5 and adw_rate_us_5.
    /// </summary>
    public static void LogRateUs() {
        string keyFB = GetRecordLog ("fb_rate_us", "5");
        if (!IsRecordLog (keyFB) && IsFBRateusLogEnable ()) {
            PlatformAPI.RecordFbAppEvent (AppEventConstants.EVENT_RATE_US);
            SetRecordLog (keyFB);
            UnityEngine.Debug.LogError ("LogRateUs record fb event");
            PlatformAPI.PrintLog ("LogRateUs record fb event");
        }

        string keyAdwords = GetRecordLog ("adw_rate_us", "5");
        if (!IsRecordLog (keyAdwords)) {
            FirebaseAnalyticsUtil.SendEvent ("rate_us_5", GetFirebaseInfo ());
            SetRecordLog (keyAdwords);
            UnityEngine.Debug.LogError ("LogRateUs record firebase event");
            PlatformAPI.PrintLog ("LogRateUs record firebase event");
        }

        UnityEngine.Debug.LogError ("LogRateUs IsFBRateusLogEnable:" + IsFBRateusLogEnable ());
        PlatformAPI.PrintLog ("LogRateUs IsFBRateusLogEnable:" + IsFBRateusLogEnable ());
    }

    /// <summary>
    /// Builds the parameter payload attached to every Firebase event: a JSON object with one info
    /// field of the form level@diamonds. For example, level 12 with 340 diamonds gives info set to
    /// 12@340.
    /// </summary>
    private static string GetFirebaseInfo() {
        SimpleJSON.JSONObject jsonObject = new SimpleJSON.JSONObject();
        string info = string.Format ("{0}@{1}", GameData.CurrentLevel, CurrencyManager.DiamondCount);
        jsonObject.Add ("info", info);
        return jsonObject.ToString();
    }

    //fb level finish
    private static bool IsLevelFinishLogEnable () {
        // Remote on-switch for the low level-finish Facebook event; the high one is gated by its
        // own switch below.
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_FB_LEVEL_FINISH_LOG_ENABLE);
    }

    private static int GetFBLevelFinishValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_FB_LEVEL_FINISH_VALUE,50);
    }

    //adwords level finish
    private static int GetAdWordsLevelFinishValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_ADWORDS_LEVEL_FINISH_VALUE,50);
    }

    private static bool IsHighLevelFinishLogEnable() {
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_FB_HIGH_LEVEL_FINISH_LOG_ENABLE);
    }

    private static int GetFBHighLevelFinishValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_FB_HIGH_LEVEL_FINISH_VALUE,100);
    }

    //adwords level finish
    private static int GetAdWordsHighLevelFinishValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_ADWORDS_HIGH_LEVEL_FINISH_VALUE,100);
    }

    private static bool IsVideoAdLogEnable() {
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_FB_VIDEO_AD_ENABLE);
    }

    private static bool IsVideoAdLogEnable2() {
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_FB_VIDEO_AD_ENABLE2);
    }

    private static bool IsVideoAdLogEnable3() {
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_FB_VIDEO_AD_ENABLE3);
    }

    private static int GetFBVideoAdValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_FB_VIDEO_AD_VALUE,1);
    }

    private static int GetFBVideoAdValue2() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_FB_VIDEO_AD_VALUE2,30);
    }

    private static int GetFBVideoAdValue3() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_FB_VIDEO_AD_VALUE3,50);
    }

    private static int GetAdWordsVideoAdValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_ADWORDS_VIDEO_AD_VALUE,1);
    }

    private static int GetAdWordsVideoAdValue2() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_ADWORDS_VIDEO_AD_VALUE2,30);
    }

    private static int GetAdWordsVideoAdValue3() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_ADWORDS_VIDEO_AD_VALUE3,50);
    }

    private static bool IsLoginFBLogEnable() {
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_LOGIN_FB_LOG_ENABLE);
    }

    private static int GetLoginFBValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_LOGIN_FB_VALUE,3);
    }

    private static int GetLoginAdWordsValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_ADWORDS_LOGIN_VALUE,3);
    }

    private static int GetLoginCountFBValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_LOGIN_COUNT_FB_VALUE,5);
    }

    private static bool IsLoginCountFBLogEnable() {
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_LOGIN_COUNT_FB_LOG_ENABLE);
    }

    private static int GetLoginCountAdWordsValue() {
        return PlatformAPI.GetValueByRemoteKey (FirebaseRemoteKeys.KEY_ADWORDS_LOGIN_COUNT_VALUE,5);
    }

    private static bool IsFBRateusLogEnable() {
        return PlatformAPI.IsFucEnableByRemoteKey (FirebaseRemoteKeys.KEY_FB_RATEUS_ENABLE);
    }

    /// <summary>
    /// Saves right away, so a milestone stays recorded even if the caller never reaches its own
    /// counter save.
    /// </summary>
    private static void SetRecordLog(string key) {
        CPlayerPrefs.SetBool (key, true);
        CPlayerPrefs.Save ();
    }

    /// <summary>
    /// A key that was never set reads as false, which is what lets each milestone fire the first
    /// time.
    /// </summary>
    private static bool IsRecordLog(string key) {
        return CPlayerPrefs.GetBool (key, false);
    }

    /// <summary>
    /// Joins prefix and threshold with an underscore, so ("adw_vas", "1") gives adw_vas_1.
    /// </summary>
    private static string GetRecordLog(string prefix,string threshold){
        return prefix + "_" + threshold;
    }
}
