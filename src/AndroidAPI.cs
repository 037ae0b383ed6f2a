/*
 * Implements IPlatformAPI on Android by forwarding each call to static methods of Java classes
 * through AndroidJavaClass. Initialize must run first: it sets the frame-rate target and builds
 * every Java class handle, and until then, or if building one throws, those handles stay null.
 * Every other method checks the handle it needs and, when it is null, does nothing or returns a
 * fixed fallback such as null, false, 0, an empty string or a built-in app name. A few
 * remote-config and test-group queries also check Application.platform, and GetConfigString and
 * RecordCurLevelFailureTimes read the current level and balance from GameData and CurrencyManager.
 */
using System;
using UnityEngine;

public class AndroidAPI : IPlatformAPI
{
    /// <summary>
    /// Handle to the main activity class; most methods go through it, so when it is null nearly
    /// every call falls back.
    /// </summary>
    AndroidJavaClass activityClass;

    /// <summary>
    /// Used by ReportEvent and ReportRealTimeEvent; events are dropped when it is null.
    /// </summary>
    AndroidJavaClass analyticsHelperClass;
    /// <summary>
    /// Used only by ReportEventByFireBase.
    /// </summary>
    AndroidJavaClass firebaseAnalyticsHelperClass;

    /// <summary>
    /// Used only by PrintLog, so logging depends on this handle rather than on the activity.
    /// </summary>
    AndroidJavaClass adBridgeClass;

    /// <summary>
    /// Backs the notification setting, ShouldOpenWordPage, ReportFirstOperationFromNtf and
    /// RecordCurrentStatus.
    /// </summary>
    AndroidJavaClass userNotificationManagerClass;

    /// <summary>
    /// Static, unlike the activity and analytics handles, but assigned only in Initialize; every
    /// AndroidAPI instance shares it.
    /// </summary>
    static AndroidJavaClass androidUtility;

    /// <summary>
    /// Static handle read by IsFucEnableByRemoteKey and GetValueByRemoteKey, both of which also
    /// require an Android runtime.
    /// </summary>
    static AndroidJavaClass remoteConfigHelper;
    /// <summary>
    /// Sets a 60 fps target, then creates all Java handles inside one try block in a fixed order;
    /// if a constructor throws, that handle and every one after it stay null and the failure is
    /// only logged, so the matching methods fall back silently.
    /// </summary>
    public void Initialize()
    {
        Application.targetFrameRate = 60;

        try
        {
            string mainActivityName = "com.word.game.fun.puzzle.prison.escape.captain.UnityPlayerActivity";
            activityClass = new AndroidJavaClass(mainActivityName);
            analyticsHelperClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.analytics.AnalyticsHelper");
            firebaseAnalyticsHelperClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.analytics.FirebaseAnalyticsHelper");
            adBridgeClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.adbridge.UnityAdBridge");
            userNotificationManagerClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.notification.UserNotificationManager");
            androidUtility = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.util.Utility");
            remoteConfigHelper = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.config.RemoteConfigHelper");
        }
        catch (Exception e)
        {
            Debug.Log("API initialize failed!");
        }
    }

    /// <summary>
    /// Asks the activity to hide its native splash screen; does nothing before Initialize.
    /// </summary>
    public void HidePlatformSplash()
    {
        if (activityClass != null)
        {
            this.activityClass.CallStatic("hideAndroidSplash");
        }
    }

    /// <summary>
    /// Returns the header string built by the Java utility, or null when that handle is missing, so
    /// callers must handle null.
    /// </summary>
    public string GetHttpHeader()
    {
        if (androidUtility == null)
        {
            return null;
        }
        return androidUtility.CallStatic<string>("getHttpHeader");
    }

    /// <summary>
    /// Events are sent without a return value and are lost without notice if the analytics handle
    /// is null.
    /// </summary>
    public void ReportEvent(string category, string action, string label)
    {
        if (analyticsHelperClass != null)
        {
            analyticsHelperClass.CallStatic("sendEvents", category, action, label);
        }
    }

    /// <summary>
    /// Same three arguments as ReportEvent, sent through the Java real-time method instead.
    /// </summary>
    public void ReportRealTimeEvent(string category, string action, string label)
    {
        if (analyticsHelperClass != null)
        {
            analyticsHelperClass.CallStatic("sendRealTimeEvents", category, action, label);
        }
    }

    /// <summary>
    /// Short-circuits to false without a handle, so SkuManager keeps the remove-ads offer enabled
    /// in that case.
    /// </summary>
    public bool IsAdFreeUser()
    {
        return activityClass != null && activityClass.CallStatic<bool>("getRemoveAdsUnlocked");
    }

    /// <summary>
    /// SkuManager calls this for each coin pack to set its NoAds flag.
    /// </summary>
    public bool IsNoAdsPriceSku(string sku)
    {
        return activityClass != null && activityClass.CallStatic<bool>("isNoAdsPriceSku", new object[] { sku });
    }

    /// <summary>
    /// Returns the price text from the Java side, or null without a handle; callers need their own
    /// fallback.
    /// </summary>
    public string GetSkuPrice(string sku)
    {
        if (activityClass == null)
        {
            return null;
        }
        return activityClass.CallStatic<string>("getSkuPrice", new object[] { sku });
    }

    /// <summary>
    /// Only starts the purchase and returns nothing, so the outcome is not known from this call.
    /// </summary>
    public void BuyCoin(string sku)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("buyCoins", new object[] { sku });
        }
    }

    public void ContactUs()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("sendFeedback");
        }
    }

    public void ShareApp()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("shareApp");
        }
    }

    public void RateUs()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("rateUs");
        }
    }

    /// <summary>
    /// Returns a built-in name when the activity handle is null, else the name reported by Java.
    /// </summary>
    public string GetAppName()
    {
        if (activityClass == null)
        {
            return "Word Story";
        }
        return activityClass.CallStatic<string>("getAppName");
    }

    /// <summary>
    /// Falls back to Unity's Application.version, which may differ from the native version name.
    /// </summary>
    public string GetVersionName()
    {
        if (activityClass == null)
        {
            return Application.version;
        }
        return activityClass.CallStatic<string>("getVersionName");
    }

    /// <summary>
    /// Returns true once the code has been handed to Java, not when the code is valid; false only
    /// for a missing handle or a null or empty code.
    /// </summary>
    public bool TryVerifyGiftCode(string giftCode)
    {
        if (this.activityClass == null)
        {
            return false;
        }
        if (string.IsNullOrEmpty(giftCode))
        {
            return false;
        }
        this.activityClass.CallStatic("verifyGiftCode", new object[]
        {
            giftCode
        });
        return true;
    }

    /// <summary>
    /// Sends eleven strings positionally: an empty first slot, the current level, the diamond
    /// count, seven empty slots, then force as text. Example: level 12, 300 diamonds and force true
    /// send "", "12", "300", seven empty strings, then "True". The order must match the Java
    /// signature exactly.
    /// </summary>
    public string GetConfigString(bool force)
    {
        if (activityClass == null)
        {
            return null;
        }
        return activityClass.CallStatic<string>("getConfigString", 
            "", 
            GameData.CurrentLevel.ToString(), 
            CurrencyManager.DiamondCount.ToString(), 
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            force.ToString());
    }

    /// <summary>
    /// Returns the URL text from the activity, or null without a handle.
    /// </summary>
    public string GetLaunchURLString()
    {
        if (activityClass == null)
        {
            return null;
        }
        return activityClass.CallStatic<string>("getLaunchURLString");
    }

    /// <summary>
    /// Does not cross to Java; the toast is drawn by DialogManager, the same as in DefaultAPI.
    /// </summary>
    public void ShowToast(string msg)
    {
        DialogManager.ShowToast(msg, null);
    }

    /// <summary>
    /// Routes log text through the ad bridge's logMsg; before Initialize messages are dropped,
    /// while DefaultAPI uses Debug.Log.
    /// </summary>
    public void PrintLog(string msg)
    {
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("logMsg", msg);
        }
    }
    
    public void PerformHapticFeedback()
    {
        if (activityClass != null)
            activityClass.CallStatic("performHapticFeedback");
    }

    /// <summary>
    /// paramsJson is passed on as a raw string; this method neither builds nor checks the JSON.
    /// </summary>
    public void ReportEventByFireBase(string eventName, string paramsJson)
    {
        if (firebaseAnalyticsHelperClass != null)
        {
            firebaseAnalyticsHelperClass.CallStatic("sendEvent", eventName, paramsJson);
        }
    }

    public void RecordFbAppEvent(string name)
    {
        if (activityClass == null)
        {
            return;
        }
        activityClass.CallStatic("logEvent", new object[]
        {
            name
        });
    }

    /// <summary>
    /// Returns string.Empty rather than null when the handle is missing.
    /// </summary>
    public string GetUserKeyword()
    {
        if (activityClass != null)
        {
            return activityClass.CallStatic<string>("getUserKeyword");
        }
        return string.Empty;
    }

    public void ShowFaq(int type)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("showFAQ", type);
        }
    }


    /// <summary>
    /// The fallback is inverted here: with no notification handle it returns true, while most other
    /// queries return false.
    /// </summary>
    public bool IsNotificationOn()
    {
        return userNotificationManagerClass == null || userNotificationManagerClass.CallStatic<bool>("isNotificationOn");
    }

    /// <summary>
    /// The flag crosses to Java as the int 1 or 0, not as a bool.
    /// </summary>
    public void SetIsNotificationOn(bool isOn)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("setIsNotificationOn", isOn ? 1 : 0);
        }
    }

    public bool ShouldOpenWordPage()
    {
        return userNotificationManagerClass != null && userNotificationManagerClass.CallStatic<bool>("shouldOpenWordPage");
    }

    /// <summary>
    /// Each IsFrom...Notify check asks the activity whether the app was opened from one kind of
    /// notification and returns false without a handle.
    /// </summary>
    public bool IsFromHintVideoNotify()
    {
        return activityClass != null && activityClass.CallStatic<bool>("isHintVideoNotify");
    }

    /// <summary>
    /// Queries isGamePlayNotify, the same notification GetRecommendLevel reads its level from.
    /// </summary>
    public bool IsFromThreestarNotify()
    {
        return activityClass != null && activityClass.CallStatic<bool>("isGamePlayNotify");
    }

    public bool IsFromLoginRewardNotify()
    {
        return activityClass != null && activityClass.CallStatic<bool>("isLoginRewardNotify");
    }

    public bool IsFromChallengeNotify()
    {
        return activityClass != null && activityClass.CallStatic<bool>("isChallengeNotify");
    }

    public bool IsFromPlayAgainNotify()
    {
        return activityClass != null && activityClass.CallStatic<bool>("isPlayAgainNotify");
    }

    public bool IsFromUnlockNextChapterNotify()
    {
        return activityClass != null && activityClass.CallStatic<bool>("isUnlockNextChapterNotify");
    }

    /// <summary>
    /// Returns 0 without a handle, while DefaultAPI returns 1.
    /// </summary>
    public int GetRecommendLevel()
    {
        if (activityClass == null)
        {
            return 0;
        }
        return activityClass.CallStatic<int>("getLevelFromGamePlayNotify");
    }

    /// <summary>
    /// This and the following Record and Reset calls push progress counters to Java and do nothing
    /// when the activity handle is null.
    /// </summary>
    public void RecordMaxLevelCount(int count)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("recordMaxLevelCount", count);
        }
    }

    public void RecordPassedLevelInfos(string info)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("recordPassedLevelInfos", info);
        }
    }

    public void RecordNone3StarPassedLevel(int level)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("recordNone3StarPassedLevel", level);
        }
    }

    public void RecordMaxPassedLevel(int level)
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("recordMaxPassedLevel", level);
        }
    }

    public void ResetCurLevelRetryTimes()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("resetCurLevelRetryTimes");
        }
    }

    /// <summary>
    /// Passes str to the Java EUD method and returns its result, or null without a handle;
    /// DefaultAPI returns str unchanged.
    /// </summary>
    public string eud(string str)
    {
        if (activityClass == null)
        {
            return null;
        }
        return activityClass.CallStatic<string>("EUD", new object[]
        {
            str
        });
    }

    /// <summary>
    /// Logs both the input and the result through Reg.PlatformAPI.PrintLog, so Reg.PlatformAPI must
    /// be set before this is called.
    /// </summary>
    public string eudd(string str)
    {
        if (activityClass == null)
        {
            return null;
        }
        Reg.PlatformAPI.PrintLog("eudd："+str);
        string s = activityClass.CallStatic<string>("EUDD", new object[]
        {
            str
        });
        Reg.PlatformAPI.PrintLog("eudd after："+s);
        return s;
    }
    
    public void SyncTime()
    {
        if (activityClass == null)
        {
            return;
        }
        activityClass.CallStatic("syncTimestamp");
    }

    /// <summary>
    /// Reads GameData.CurrentLevel at call time, so the failure is recorded against whatever level
    /// is current at that moment.
    /// </summary>
    public void RecordCurLevelFailureTimes()
    {
        if (activityClass != null)
        {
            activityClass.CallStatic("recordCurLevelFailureTimes", new object[]
            {
                GameData.CurrentLevel
            });
        }
    }

    public bool IsUserBehaviorLogEnable()
    {
        return activityClass != null && activityClass.CallStatic<bool>("isUserBehaviorLogEnable");
    }

    /// <summary>
    /// Requires both an Android runtime and the remote-config handle, otherwise false; DefaultAPI
    /// returns true instead.
    /// </summary>
    public bool IsFucEnableByRemoteKey(string key)
    {
        return Application.platform == RuntimePlatform.Android && remoteConfigHelper != null && remoteConfigHelper.CallStatic<bool>("isKeyEnable", new object[]
        {
            key
        });
    }

    /// <summary>
    /// defaultValue is used only when not on Android or when the handle is null; it is not sent to
    /// Java, so a missing key yields whatever the Java method returns.
    /// </summary>
    public int GetValueByRemoteKey(string key, int defaultValue)
    {
        if (Application.platform == RuntimePlatform.Android && remoteConfigHelper != null)
        {
            return remoteConfigHelper.CallStatic<int>("getValueByKey", new object[]
            {
                key
            });
        }
        return defaultValue;
    }

    public void ReportFirstOperationFromNtf()
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("recordFirstOperationFromNtf");
        }
    }

    /// <summary>
    /// Forwards all ten values in this exact order to recordCurrentStatus; Java matches them by
    /// position, not by name.
    /// </summary>
    public void RecordCurrentStatus(int wrong, int illegal, int hint, int balance, int level, string answer,
        string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs)
    {
        if (userNotificationManagerClass != null)
        {
            userNotificationManagerClass.CallStatic("recordCurrentStatus", wrong, illegal, hint,
                balance, level, answer, letters, nextUnLockToolLevel, nextUnLockToolName, bombs);
        }
    }

    public void RequestNotification()
    {
    }

    public void RequestNotificationOnLevelStart(int displayLevel)
    {
    }

    public bool IsShowWelcomReward()
    {
        return activityClass != null && (activityClass != null && activityClass.CallStatic<bool>("isShowWelcomReward"));
    }

    /// <summary>
    /// Both this and OpenInMarket go through the utility handle and return false when it is
    /// missing.
    /// </summary>
    public bool IsAppInstalled(string pkg_appStoreId)
    {
        return androidUtility != null && androidUtility.CallStatic<bool>("isAppInstalled", pkg_appStoreId);
    }

    public bool OpenInMarket(string url)
    {
        return androidUtility != null && androidUtility.CallStatic<bool>("openInMarketWithUrl", url);
    }

    public void TrackTrVideoAdClickLog(string appId, string pkg, string analyticsCate, string adId)
    {
        if (androidUtility != null)
        {
            androidUtility.CallStatic("trackTrVideoAdClickLog", appId, pkg, analyticsCate, adId);
        }
    }

    /// <summary>
    /// The test-group getters below return 0 without a handle.
    /// </summary>
    public int GetPlayTestMode()
    {
        if (activityClass == null)
        {
            return 0;
        }
        return activityClass.CallStatic<int>("getPlayTestMode");
    }

    /// <summary>
    /// Java method names are case-sensitive and their capitalization varies here (GetLevelTestGroup
    /// versus getColorHintMarkTestGroup); each must match the Java side exactly.
    /// </summary>
    public int GetLevelTestGroup()
    {
        if (activityClass == null)
        {
            return 0;
        }
        return activityClass.CallStatic<int>("GetLevelTestGroup");
    }
    
    public int GetFrozenTestGroup()
    {
        if (activityClass == null)
        {
            return 0;
        }
        return activityClass.CallStatic<int>("GetFrozenTestGroup");
    }

    /// <summary>
    /// TestStrategy.Check treats 0 from this method as not being in the GamePlay test.
    /// </summary>
    public int GetColorHintMarkTestGroup()
    {
        if (activityClass == null)
        {
            return 0;
        }
        return activityClass.CallStatic<int>("getColorHintMarkTestGroup");
    }

    public bool IsSubscriptionAvailable()
    {
        if (activityClass == null)
        {
            return false;
        }
        return activityClass.CallStatic<bool>("isSubscriptionAvailable");
    }

    public void BuySubscription(string sku)
    {
    }

    /// <summary>
    /// Returns an empty string, not null, when off Android or without a handle.
    /// </summary>
    public string GetTestConfig()
    {
        if(Application.platform == RuntimePlatform.Android && activityClass != null){
            return activityClass.CallStatic<string>("getConfig");
        }
        return "";
    }

    /// <summary>
    /// Empty off Android or without a handle, while DefaultAPI returns "A".
    /// </summary>
    public string GetTestGroup()
    {
        if(Application.platform == RuntimePlatform.Android && activityClass != null){
            return activityClass.CallStatic<string>("getTestGroup");
        }
        return "";
    }

    /// <summary>
    /// Sends the level, error and hint counts in that order; no result comes back from this call.
    /// </summary>
    public void QureyUserGroup(int level, int error, int hint)
    {
        if(Application.platform == RuntimePlatform.Android && activityClass != null){
            activityClass.CallStatic("qureyUserGroup",level, error, hint);
        }
    }

    public bool IsHill()
    {
        return Application.platform == RuntimePlatform.Android && activityClass != null && activityClass.CallStatic<bool>("isHill");
    }
}
