/*
 * Syncs game progress between the local save and the server. GetServerData requests the server
 * save for the logged-in user; on success the reply is passed through PlatformAPI.eud and its
 * "data" object is parsed. If that object holds a level, the player chooses which side wins:
 * keeping the server copy overwrites local values and reloads the home scene, while keeping the
 * local copy uploads it. Otherwise the local snapshot is uploaded. localInfo holds whichever
 * snapshot is being uploaded or applied.
 */
using System;
using System.Globalization;
using static Reg;
using SimpleJSON;
public class SynchronizeScr:MonoSingleton<SynchronizeScr>{
    public SynchronizeInfo localInfo;
    /// <summary>
    /// 打开同步数据的dialog
    /// </summary>
    public void ChooseSyncDataDialog()
    {
        // The guard keeps a second copy of the dialog from opening.
        if (!DialogManager.IsDialogShowing(DialogType.ChooseSyncDialog))
        {
            DialogManager.ShowDialog(DialogType.ChooseSyncDialog, null);
        }
    }
    /// <summary>
    /// 获取服务器数据
    /// </summary>
    public void GetServerData()
    {
        LoginUserInfo loginInfo = LoginHelper.GetLoginUserInfo();
        // A cache restore is handled exactly like a fresh reply.
        var getDataApi = new ApiGetServerData(gameObject)
        {
            OnError = OnGetDataApiError,
            OnSuccess = OnGetDataApiSuccess,
            OnCacheRestore = OnGetDataApiSuccess
        };
        getDataApi.Request(loginInfo.Id);
        // The loading panel stays up until one of the callbacks hides it.
        SceneNavigator.Instance.ShowLoadingPanel();
    }
    /// <summary>
    /// 获取数据成功
    /// </summary>
    private void OnGetDataApiSuccess(string data)
    {
        SceneNavigator.Instance.HideLoadingPanel();


        // Any exception here, including a reply that is not JSON or a malformed challengeWinTime,
        // ends in the catch below with a failure tip and a failure event.
        try
        {
            PlatformAPI.PrintLog("GetServerDataSuccess  :" + data);
            var jsonresult = PlatformAPI.eud(data);
            PlatformAPI.PrintLog("GetServerDataSuccess  :" + jsonresult);


            JSONNode jsonData = JSON.Parse(jsonresult).AsObject["data"];
            
            //判断服务器存档数据是否有关卡信息，如果有则弹出cover dialog
            if (jsonData != null && (jsonData["currentLevel"] != null || jsonData["level"] != null))
            {
                var serverInfo =new SynchronizeInfo
                    ().Parse(jsonData);
                   
                // If the progress dialog is already open, the local save is uploaded instead of
                // asking again.
                if (serverInfo != null &&
                    !DialogManager.IsDialogShowing(DialogType.SelectProgressDialog))
                {
                    // The dialog shows the server's level, diamonds and bombs. Its first callback
                    // adopts the server save, and the second uploads the local one.
                    DialogManager.ShowDialog(DialogType.SelectProgressDialog,
                        new SelectProgressDialogContext(serverInfo.currentLevel,serverInfo.diamondCount,serverInfo.bombCount, () =>
                             {
                                 CoverLocalData(serverInfo);
                             },
                            () =>
                            {
                                CoverCloudData();
                            } ));
                }
                else
                {
                    PostLocalData();
                }
            }
            else
            {
                PostLocalData();
            }
        }
        catch (Exception e)
        {
            TipController.instance.ShowTip("Sync cloud data failed.");
            PlatformAPI.ReportRealTimeEvent("syncProgress","get_server","failed");
        }
        SceneNavigator.Instance.HideLoadingPanel();
    }

    /// <summary>
    /// 获取数据失败
    /// </summary>
    private void OnGetDataApiError(string msg, int code)
    {
        // A failed fetch only informs the player and reports the failure; no upload follows.
        SceneNavigator.Instance.HideLoadingPanel();
        TipController.instance.ShowTip("Sync cloud data failed.");
        PlatformAPI.ReportRealTimeEvent("syncProgress", "get_server", "failed");
    }

    /// <summary>
    /// 上传本地存档数据到服务器
    /// </summary>
    public void PostLocalData()
    {
        // Refreshes localInfo from live game state so the upload reflects current progress.
        GetLastedLocalData();
        ApiPostUserData postDataApi = new ApiPostUserData(gameObject);
        postDataApi.OnError = OnPostDataApiError;
        postDataApi.OnSuccess = OnPostDataApiSuccess;
        postDataApi.OnCacheRestore = OnPostDataApiSuccess;

        JSONObject jsonObject = new JSONObject();
        // The body sent is {"data": {...}}, the same wrapper the fetch reply is read from.
        jsonObject["data"] = localInfo.ConvertToJson();
        postDataApi.Request(jsonObject.ToString());
    }

    private void OnPostDataApiSuccess(string data)
    {
        PlatformAPI.PrintLog("OnPostDataApiSuccess");
        PlatformAPI.ReportRealTimeEvent("syncProgress", "post", "success");
    }

    /// <summary>
    /// 存档数据上传失败
    /// </summary>
    private void OnPostDataApiError(string msg, int code)
    {
        PlatformAPI.PrintLog("OnPostDataApiError："+msg);
        // The failure event carries the code, for example "fail_500" for code 500.
        PlatformAPI.ReportRealTimeEvent("syncProgress", "post","fail_"+code);

    }
    /// <summary>
    /// 覆盖云数据
    /// </summary>
    private void CoverCloudData()
    {
        //切换时上传当前存档
        PostLocalData();
    }
    /// <summary>
    /// 覆盖本地数据
    /// </summary>
    /// <param name="serverinfo"></param>
    private void CoverLocalData(SynchronizeInfo serverinfo)
    {
        // The server snapshot replaces localInfo before it is written into the game.
        localInfo = serverinfo;
        UpdateData();
    }

    /// <summary>
    /// 获取最后时间的本地存档信息
    /// </summary>
    public void GetLastedLocalData()
    {
        localInfo=new SynchronizeInfo();
        localInfo.currentLevel=GameData.CurrentLevel;
        localInfo.bombCount = CurrencyManager.GetFreeBombCount();
        localInfo.diamondCount = CurrencyManager.DiamondCount;
        localInfo.dailyChallengeLevel = CrossChallenge.LevelProgressManager.GetCurrentLevel();
        localInfo.sideStoryLevel = GameData.SideStoryCurrentLevel;
        localInfo.challengeLevel = ChallengeGameData.CurrentLevel;
        localInfo.challengeDay = ChallengeGameData.CurrentDay;
        // DateTime.MinValue is used when no challenge win time has been stored.
        localInfo.challengeWinTime = CPlayerPrefs.GetDateTime("last_challenge_time", DateTime.MinValue);
    }

    /// <summary>
    /// 数据更新后
    /// </summary>
    private void UpdateData()
    {
        // Data is written before the home scene reloads, so the new scene reads the adopted
        // values.
        UpdateUserData();

        //根据需求切换数据为立即刷新 的场景
        SceneNavigator.RetryHomeScene();
    }

    private void UpdateUserData()
    {
        //设置本地数据
        GameData.SetCurrentLevel(localInfo.currentLevel);
        // Currency moves only by the difference: with 50 local diamonds, a server value of 120
        // gives AddDiamond(70) and a server value of 30 gives AddDiamond(-20), leaving the count
        // equal to the server's.
        CurrencyManager.AddDiamond(localInfo.diamondCount - CurrencyManager.DiamondCount);
        CurrencyManager.AddFreeBomb(localInfo.bombCount - CurrencyManager.GetFreeBombCount());
        CrossChallenge.LevelProgressManager.SetCurrentLevel(localInfo.dailyChallengeLevel);
        GameData.SetSideStoryLevel(localInfo.sideStoryLevel);
        // Challenge progress is written to its pref keys directly rather than through
        // ChallengeGameData.
        CPlayerPrefs.SetInt("challenge_current_level", localInfo.challengeLevel);
        CPlayerPrefs.SetInt("challenge_current_day", localInfo.challengeDay);
        CPlayerPrefs.SetDateTime("last_challenge_time", localInfo.challengeWinTime);
    }

    private static string GetCurrentLevelPrefKey()
    {
        // Both helpers build keys with the "crossch_" prefix, for example "crossch_current_level".
        return string.Format("crossch_{0}", "current_level");
    }

    private static string GetMaxPassedLevelPrefKey()
    {
        return string.Format("crossch_{0}", "max_passed_level");
    }
}
/// <summary>
/// Holds a plain snapshot of synced progress; Parse reads it from JSON and ConvertToJson writes it
/// back under the same key names.
/// </summary>
public class SynchronizeInfo
        {
            public int currentLevel;
            public int bombCount;
            public int diamondCount;
            public int dailyChallengeLevel;
            public int sideStoryLevel;
            public int challengeLevel;
            public int challengeDay;
            public DateTime challengeWinTime;

            public SynchronizeInfo Parse(JSONNode jsonNode)
            {
                if (jsonNode==null)
                {
                    return null;
                }
                
                // The level prefers "currentLevel", falls back to "level", and defaults to 1 when
                // both are absent.
                int currentlevel = 1;
                if (jsonNode["currentLevel"] != null)
                {
                    currentlevel = jsonNode["currentLevel"].AsInt;
                    
                }else if(jsonNode["level"]!=null)
                {
                    currentlevel = jsonNode["level"].AsInt;
                }
            
                // Other absent keys keep whatever the instance Parse was called on holds: 0, or
                // DateTime.MinValue, for a fresh instance as in OnGetDataApiSuccess. The values
                // are then copied into a new returned instance.
                if (jsonNode["bombCount"] != null)
                {
                    bombCount = jsonNode["bombCount"].AsInt;

                }
                if (jsonNode["diamondCount"] != null)
                {
                    diamondCount = jsonNode["diamondCount"].AsInt;
                }
                if (jsonNode["dailyChallengeLevel"] != null)
                {
                    dailyChallengeLevel = jsonNode["dailyChallengeLevel"].AsInt;
                }
                if (jsonNode["sideStoryLevel"] != null)
                {
                    sideStoryLevel = jsonNode["sideStoryLevel"].AsInt;
                }
                if (jsonNode["challengeLevel"] != null)
                {
                    challengeLevel = jsonNode["challengeLevel"].AsInt;
                }
                if (jsonNode["challengeDay"] != null)
                {
                    challengeDay = jsonNode["challengeDay"].AsInt;
                }  
                if (jsonNode["challengeWinTime"] != null)
                {
                    // The invariant culture matches the format ConvertToJson writes, so dates
                    // round-trip; an unparsable string throws.
                    challengeWinTime =DateTime.Parse( jsonNode["challengeWinTime"].Value, CultureInfo.InvariantCulture);
                }  

                return new SynchronizeInfo
                {
                    currentLevel = currentlevel,
                    bombCount=bombCount,
                    diamondCount = diamondCount,
                    dailyChallengeLevel = dailyChallengeLevel,
                    sideStoryLevel = sideStoryLevel,
                    challengeLevel = challengeLevel,
                    challengeDay = challengeDay,
                    challengeWinTime = challengeWinTime,
                };
            }

            public JSONNode ConvertToJson()
            {
                JSONObject jsonData=new JSONObject();

                // The level is always written as "currentLevel", so Parse reads it back through
                // its first branch.
                jsonData.Add("currentLevel",currentLevel);
                jsonData.Add("bombCount", bombCount);
                jsonData.Add("diamondCount", diamondCount);
                jsonData.Add("dailyChallengeLevel", dailyChallengeLevel);
                jsonData.Add("sideStoryLevel", sideStoryLevel);
                jsonData.Add("challengeLevel", challengeLevel);
                jsonData.Add("challengeDay", challengeDay);
                jsonData.Add("challengeWinTime", challengeWinTime.ToString(CultureInfo.InvariantCulture));

                return jsonData;
            }
        }
