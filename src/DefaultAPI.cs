using UnityEngine;

public class DefaultAPI : IPlatformAPI
{
    public void Initialize()
    {
    }
    public void HidePlatformSplash()
    { }

    /// <summary>
    /// Returns a fixed encoded header string instead of one built at run time; AndroidAPI returns
    /// null when its handle is missing.
    /// </summary>
    public string GetHttpHeader()
    {
        return "eyJzdmMiOjI1LCJjdmMiOjIzLCJkZXZpY2UiOiJTTS1OOTUwMCIsInVpZCI6ImZmZmZmZmZmLWViYjUtOTE1Zi0wMDAwLTAwMDAwMDAwMDAwMCIsImNoYW4iOiIxMDAwMSIsImFkaWQiOiIiLCJnYWlkIjoiYzFjODdhYjUtNDZkMy00YjY4LTkyNDEtZDJkODczNzk3NDgzIiwibmV0d29yayI6IndpZmkiLCJsYW5nIjoiZW5fVVMifQ==";
    }

    public void ReportEvent(string category, string action, string label)
    {
        Debug.Log(string.Format("ReportEvent:{0}, {1}, {2}", category, action, label));
    }

    public void ReportRealTimeEvent(string category, string action, string label)
    {
        Debug.Log(string.Format("ReportRealTimeEvent:{0}, {1}, {2}", category, action, label));
    }

    public bool IsAdFreeUser()
    {
        return false;
    }

    public bool IsNoAdsPriceSku(string sku)
    {
        return false;
    }

    public bool IsShowWelcomReward()
    {
        return false;
    }

    public string GetSkuPrice(string sku)
    {
        return null;
    }

    public void BuyCoin(string sku)
    {
    }

    public void ContactUs()
    {
        Debug.Log(string.Format("ContactUs"));
    }

    public void ShareApp()
    {
        Debug.Log(string.Format("ShareApp"));
    }

    public void RateUs()
    {
    }

    public string GetAppName()
    {
        return "Word Spaceship";
    }

    public string GetVersionName()
    {
        return Application.version;
    }
    
    /// <summary>
    /// The code argument is ignored and the result comes from RandomUtil.GetBool(0.5f), so repeated
    /// calls with the same code can differ.
    /// </summary>
    public bool TryVerifyGiftCode(string giftCode)
    {
        return RandomUtil.GetBool(0.5f);
    }

    public string GetConfigString(bool isForce)
    {
        return null;
    }

    public string GetLaunchURLString()
    {
        return null;
    }

    public void ShowToast(string msg)
    {
        DialogManager.ShowToast(msg, null);
    }

    /// <summary>
    /// Writes to the Unity console, so PrintLog calls made by other code are visible here.
    /// </summary>
    public void PrintLog(string msg)
    {
        Debug.Log(msg);
    }
    
    public void PerformHapticFeedback()
    {
        
    }

    public void ReportEventByFireBase(string eventName, string paramsJson)
    {
    }

    public void RequestNotification()
    {
    }

    public void RequestNotificationOnLevelStart(int displayLevel)
    {
    }

    public bool IsUserBehaviorLogEnable()
    {
        return false;
    }

    /// <summary>
    /// Always true, so every feature gated by a remote key is on here.
    /// </summary>
    public bool IsFucEnableByRemoteKey(string key)
    {
        return true;
    }

    public int GetValueByRemoteKey(string key, int defaultValue)
    {
        return defaultValue;
    }

    public void RecordFbAppEvent(string name)
    {
        Debug.Log(string.Format("logAppEvent," + name, new object[0]));
    }

    public string GetUserKeyword()
    {
        return string.Empty;
    }

    public void ShowFaq(int type)
    {
    }


    /// <summary>
    /// Reports notifications as off, the opposite of AndroidAPI's fallback.
    /// </summary>
    public bool IsNotificationOn()
    {
        return false;
    }

    public void SetIsNotificationOn(bool isOn)
    {
    }

    public bool ShouldOpenWordPage()
    {
        return false;
    }

    public bool IsFromHintVideoNotify()
    {
        return false;
    }
    
    public bool IsFromThreestarNotify()
    {
        return false;
    }

    public bool IsFromLoginRewardNotify()
    {
        return false;
    }

    public bool IsFromChallengeNotify()
    {
        return false;
    }

    public bool IsFromPlayAgainNotify()
    {
        return false;
    }

    public bool IsFromUnlockNextChapterNotify()
    {
        return false;
    }

    /// <summary>
    /// Returns 1, while AndroidAPI returns 0 without a handle.
    /// </summary>
    public int GetRecommendLevel()
    {
        return 1;
    }

    public void RecordMaxLevelCount(int count)
    {
    }

    public void RecordPassedLevelInfos(string info)
    {
    }

    public void RecordNone3StarPassedLevel(int level)
    {
    }

    public void RecordMaxPassedLevel(int level)
    {
    }

    public void ResetCurLevelRetryTimes()
    {
    }

    public void RecordCurLevelFailureTimes()
    {
    }

    public void ReportFirstOperationFromNtf()
    {
    }

    public void RecordCurrentStatus(int wrong, int illegal, int hint, int balance, int level, string answer,
        string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs)
    {
        // Only logs the next-unlock tool level and name, e.g. level 15 gives "15," followed by the
        // name; the other values are ignored.
        PrintLog(nextUnLockToolLevel + "," + nextUnLockToolName);
    }

    public bool IsAppInstalled(string pkg_appStoreId)
    {
        return false;
    }

    public bool OpenInMarket(string url)
    {
        return false;
    }

    public void TrackTrVideoAdClickLog(string appId, string pkg, string analyticsCate, string adId)
    {
    }

    /// <summary>
    /// Returns group 1, so TestStrategy.Check adds GamePlay to the active tests but maps it to
    /// TestingMode.None.
    /// </summary>
    public int GetColorHintMarkTestGroup()
    {
        return 1;
    }

    public void SyncTime()
    {
    }

    /// <summary>
    /// Both eud and eudd return their input unchanged.
    /// </summary>
    public string eud(string str)
    {
        return str;
    }

    public string eudd(string str)
    {
        return str;
    }

    public bool IsSubscriptionAvailable()
    {
        return false;
    }

    public void BuySubscription(string sku)
    {
    }

    public string GetTestConfig()
    {
        return "";
    }

    public string GetTestGroup()
    {
        return "A";
    }

    public void QureyUserGroup(int level, int error, int hint)
    {
    }

    public bool IsHill()
    {
        return false;
    }
}
