/*
 * Holds the game's player rules: which levels get reward, chapter and interstitial ads, which
 * buttons and guides appear, and how large rewards are. State lives in CPlayerPrefs under the
 * PREF_KEY and KEY constants, and every write is followed by Save. The first time the class is
 * touched, its static constructor counts a launch and loads the spin count. Ad rules prefer server
 * triggers from ConfigController and fall back to fixed local schedules. The interstitial gate
 * also reads last_video_ad_show_time, which AppHintRewardAd writes when a rewarded video closes.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class UserStrategy
{
    //第几次启动，自动加1
    static int launchCount;
    public const string PREF_KEY_LAUNCH_COUNT = "us_launch_count";
    public const string PREF_KEY_FIRST_LAUNCH_TIME = "us_first_launch_time";
    static int spinnedCount;
    public const string PREF_KEY_LUCKY_SPINNED = "us_lucky_spinned";

    public const string PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ = "is_dynamic_answer_level_";

    public const string PREF_KEY_DYNAMIC_ANSWER_LEVEL_ = "dynamic_kept_answer_level_";

    public const string PREF_KEY_DONE_CLUES_AREA_GUIDE = "clues_area_guide";

    public const string PREF_KEY_DONE_GUIDE_COLOR_CLICK = "color_click_guide_done";
    //即时弹出IAP最后一次弹出的关卡
    private const string KEY_LAST_IAP_GUIDE_SHOW_LEVEL = "last_iap_guide_show_level";
    //即时弹出IAP的次数
    private const string KEY_IAP_GUIDE_SHOW_TIMES = "iapgscnt";

    static UserStrategy()
    {
        // Runs once per process, on first use of the class, so each app start adds one to the
        // stored launch count.
        Launch();
        spinnedCount = CPlayerPrefs.GetInt(PREF_KEY_LUCKY_SPINNED, 0);
    }

    public static bool IsFirstLaunch()
    {
        // True on the first counted launch; launchCount is at least 1 once the static constructor
        // has run.
        return launchCount <= 1;
    }

    public static bool IsFirstLuckySpin()
    {
        return spinnedCount == 0;
    }

    /// <summary>
    /// Prefers the keyword saved by AndroidAdBridge.OnKeywordCallback and falls back to the
    /// platform's keyword only when none is stored; both lookups are reported as events. Matching
    /// ignores case, and only "change" selects Story.uniform. Any other value, including empty,
    /// gives Story.stickman.
    /// </summary>
    public static Story GetLauncherKeyword()
    {
        string keyword = CPlayerPrefs.GetString("launcher_keyword", string.Empty);
        Reg.PlatformAPI.ReportEvent("UserKeyword", "unity_" + keyword, "");
        
        if (string.IsNullOrEmpty(keyword))
        {
            var destKeyword = Reg.PlatformAPI.GetUserKeyword();
            Reg.PlatformAPI.ReportEvent("UserKeyword", "u_a_" + destKeyword, "");
            if (!string.IsNullOrEmpty(destKeyword))
            {
                keyword = destKeyword;
            }
        }

        switch (keyword.ToLower())
        {
            case "change": return Story.uniform;
            case "local":  return Story.stickman;
            default: return Story.stickman;
        }
    }
    // 金币 [5,20]
    //图片完成界面
    public static int CalculateAnimCoinsFinishPage(int coins)
    {
        // Clamps to [5, 20]: 3 gives 5, 12 stays 12 and 40 gives 20. Dividing by 1 leaves the
        // value unchanged.
        return Mathf.Max(Mathf.Min(coins / 1, 20), 5);
    }
    // 钻石 [3,8] 1金币1次数
    //完成动画的红钻数量
    public static int CalculateAnimDiamond(int diamond)
    {
        // Clamps to [3, 8]: 1 gives 3 and 12 gives 8.
        return Mathf.Min(Mathf.Max(diamond, 3), 8);
    }




    public static void MarkSpinned()
    {
        spinnedCount++;
        CPlayerPrefs.SetInt(PREF_KEY_LUCKY_SPINNED, spinnedCount);
        CPlayerPrefs.Save();
    }

    public static void Launch()
    {
        // Calling Launch again in the same process counts another launch. The first-launch time is
        // written only when the count reaches 1.
        launchCount = CPlayerPrefs.GetInt(PREF_KEY_LAUNCH_COUNT, 0) + 1;
        if (launchCount == 1)
        {
            CPlayerPrefs.SetString(PREF_KEY_FIRST_LAUNCH_TIME, System.DateTime.Now.Ticks.ToString());
        }
        CPlayerPrefs.SetInt(PREF_KEY_LAUNCH_COUNT, launchCount);
        CPlayerPrefs.Save();
    }

    public static System.DateTime GetFirstLaunchTime()
    {
        // Stored as DateTime ticks. With nothing stored the current time is returned, so the first
        // launch looks as if it just happened.
        string ticks = CPlayerPrefs.GetString(PREF_KEY_FIRST_LAUNCH_TIME, null);
        if (string.IsNullOrEmpty(ticks))
        {
            return System.DateTime.Now;
        }
        else
        {
            return new System.DateTime(System.Convert.ToInt64(ticks));
        }
    }


    /// <summary>
    /// With a levelReward trigger, the server list of last digits decides, for levels above 10
    /// only. Otherwise levels from 10 on whose last digit is 2, 4, 7 or 9 qualify: 12 and 19 show,
    /// while 15 and 9 do not.
    /// </summary>
    public static bool ShouldShowLevelClearAd(int level)
    {
        if (IsControlByServer())
        {
            return level > 10 && ShouldShowLevelRewardAdByServer(level);
        }

        if (level < 10)
        {
            return false;
        }
        int mod10 = level % 10;
        switch (mod10)
        {
            case 2:
            case 4:
            case 7:
            case 9: return true;
        }

        return false;
    }

    public static int GetLevelClearRewardCount()
    {
        // Falls back to 25 when no levelReward trigger exists.
        if (ConfigController.GetTrigger("levelReward") != null)
        {
            JSONNode levelReward = ConfigController.GetTrigger("levelReward");
            if (levelReward!= null)
            {
                return levelReward["watch_ad_bonus"].AsInt;
            }
            return 25;
        }
        return 25;
    }

    

    /// <summary>
    /// True for 10, 20, 30 and so on.
    /// </summary>
    public static bool IsChapterEnd(int level)
    {
        return level >= 10 && level % 10 == 0;
    }

    public static int GetChapterClearRewardCount()
    {
        if (ConfigController.GetTrigger("chapter") != null)
        {
            JSONNode trigger_chapter = ConfigController.GetTrigger("chapter");
            if (trigger_chapter != null)
            {
                return trigger_chapter["clear_reward"].AsInt;
            }
            return 16;
        }
        return 16;
    }

    /// <summary>
    /// 获取通关章节倍数
    /// </summary>
    /// <returns></returns>
    public static int GetChapterRewardMultiple()
    {
        // Returns the server value when the trigger exists and 2 when it does not. The inner
        // fallback of 3 is reached only if the second lookup returns null.
        if (ConfigController.GetTrigger("levelReward") != null)
        {
            JSONNode levelReward = ConfigController.GetTrigger("levelReward");
            if (levelReward != null)
            {
                return levelReward["chapter_multiple"].AsInt;
            }
            return 3;
        }
        return 2;
    }

    public static bool ShouldLoadChapterClearAd(int level)
    {
        // Preloads one level ahead of each chapter end and on it: levels 9 and 10 first, then any
        // level ending in 9 or 0, such as 19 and 20.
        if (level <= 10)
        {
            return level > 8;
        }
        else
        {
            return level % 10 > 8 || level % 10 == 0;
        }
    }

    static bool IsControlByServer()
    {
        return ConfigController.GetTrigger("levelReward") != null;
    }

    static bool ShouldShowLevelRewardAdByServer(int level)
    {
        bool result = false;
        try
        {
            // Only an array-shaped trigger is read here; any other shape, or a thrown exception,
            // gives false. For example, level 23 matches an entry of 3.
            JSONArray arr = ConfigController.GetTrigger("levelReward") as JSONArray;
            if (arr != null)
            {
                foreach (JSONNode item in arr)
                {
                    if (level % 10 == item.AsInt)
                    {
                        result = true;
                        break;
                    }
                }
            }
        }
        catch (System.Exception)
        {
            
        }
     
        return result;
    }

    public static bool ShouldShowInterstialAd(int level)
    {
        //频控
        if (ConfigController.IsVideoAdInterval() && TimeUtil.GetCurrentUnixTimeStamp() - CPlayerPrefs.GetInt("last_video_ad_show_time", 0) < 60)
        {
            return false;
        }
        //服务器控制是否需要限定间隔时间
        //1表示开启， 0表示关闭
        if (ConfigController.GetInterstialIntervalEnable() >= 1 && !CPlayerPrefs.IsOverInterstialInterval())
        {
            return false;
        }
        return ShouldLoadInterstialAd(level);
    }

    public static bool ShouldLoadInterstialAd(int level)
    {
        //这里要取倍数
        //服务器控制有限，服务器没有就再去本地 都没有就都不出
        List<AdMultipleInfo> result = GetInterstialTimesMultiple();
        return ShouldShowInterstialAdByLevel(level, result);
    }

    private static List<AdMultipleInfo> GetInterstialTimesMultiple()
    {
        JSONNode trigger_interstial = ConfigController.GetTrigger("interstial");
        if (trigger_interstial!= null)
        {
            List<AdMultipleInfo> result = new List<AdMultipleInfo>();
            // Each array entry is a level cap and a period. Entries keep their server order and
            // are sorted by the caller.
            JSONArray interstialMultipleArr = trigger_interstial["multiple"].AsArray;
            for (int i = 0; i < interstialMultipleArr.Count; i++)
            {
                JSONNode node = interstialMultipleArr[i];
                if (node!=null)
                {
                    AdMultipleInfo item = new AdMultipleInfo();
                    item.level = node["level"].AsInt;
                    item.times = node["times"].AsInt;
                    result.Add(item);
                }
            }
            return result;
        }

        // Local schedule: up to level 20 every 50th level, up to 80 every 3rd, and up to 1000
        // every level.
        List<AdMultipleInfo> data = new List<AdMultipleInfo>();
        data.Add(new AdMultipleInfo { level = 20, times = 50 });
        data.Add(new AdMultipleInfo { level = 80, times = 3 });
        data.Add(new AdMultipleInfo { level = 1000, times = 1 });
        return data;
    }

    private static bool ShouldShowInterstialAdByLevel(int level, List<AdMultipleInfo> result)
    {
        Reg.PlatformAPI.PrintLog(result.ToString());
        if (result == null || result.Count == 0)
        {
            return false;
        }

        // With caps in ascending order, the first bracket whose cap is at least the level wins.
        // Under the local schedule, 30 falls under cap 80 and shows because 30 % 3 is 0, while 31
        // does not. Level 20 stays under cap 20 and 20 % 50 is 20, so it does not show. Level 1001
        // passes every cap and gives false.
        result.Sort((AdMultipleInfo x, AdMultipleInfo y) => x.level.CompareTo(y.level));

        foreach (var item in result)
        {
            if (level <= item.level)
            {
                Reg.PlatformAPI.PrintLog(level + "," + item.times + "," + (level % item.times));
                return (level % item.times) == 0;
            }
        }

        return false;

    }

    public static bool ShouldShowShuffleBtn(int level)
    {
        return level > 4;
    }

    public static bool ShouldShowHintBtn(int level)
    {
        return level > 4;
    }

    public static bool ShouldShowFreeHintBtn(int level)
    {
        return level > 4;
    }

    public static bool ShouldShowBombBtn(int level)
    {
        return level > 3;
    }

    public static bool ShouldShuffle(int level)
    {
        return level != 11;
    }

    public static bool ShouldShowLuckySpinBtn(int level)
    {
        return level != 3;
    }

    public static bool ShouldExtraBtn(int level)
    {
        return level >= 1;
    }

    //show how to play
    public static bool ShouldHowToPlayBtn(int level)
    {
        return level > 3;
    }
    //第一关显示操作指南
    public static bool IsGuideInOperationZone(int level)
    {
        return level == 1;
    }
    //第四关显示Hint/Bomb操作指引
    public static bool IsGuideInHowPlay(int level)
    {
        return level >= 4;
    }

    public static bool IsShowRateUs(int order)
    {
        // Rate-us prompts come only at orders 22, 51 and 101.
        return order == 51 || order == 22 || order == 101;
    }

    /// <summary>
    /// 判断是不是动态修改答案的关卡
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool IsDnyamicAnswer(int level)
    {
        return level == 3;
    }

    /// <summary>
    /// 已经进行了修改
    /// </summary>
    /// <param name="level"></param>
    public static void DoneDnaymicAnswer(int level)
    {
        CPlayerPrefs.SetBool(PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ + level, true);
        CPlayerPrefs.Save();
    }

    /// <summary>
    /// Until DoneDnaymicAnswer marks level 3, the answer is switched from current and stored: one
    /// containing C becomes EAT and any other becomes CAT. After marking, the stored answer is
    /// returned, which is null if it was never stored, so this must be called before
    /// DoneDnaymicAnswer. Other levels return current.
    /// </summary>
    public static string GetDnaymicAnswer(int level, string current)
    {
        string dynamicAnswer = current;
        if (!CPlayerPrefs.GetBool(PREF_KEY_IS_DONE_DYNAMIC_ANSWER_LEVEL_ + level, false))
        {
            if (level == 3)
            {
                dynamicAnswer = current.Contains("C") ? "EAT" : "CAT";
                CPlayerPrefs.SetString(PREF_KEY_DYNAMIC_ANSWER_LEVEL_ + level, dynamicAnswer);
                CPlayerPrefs.Save();
            }
        }
        else
        {
            if (level == 3)
            {
                dynamicAnswer = CPlayerPrefs.GetString(PREF_KEY_DYNAMIC_ANSWER_LEVEL_ + level, null);
            }
        }

        return dynamicAnswer;
    }

    public static bool ShouldShowCluesAreaGuide(int level, UserAnswerState answerState)
    {
        // answerState does not affect the result.
        return level == 3;
    }

    public static void DoneCluesAreaGuide()
    {
        CPlayerPrefs.SetBool(PREF_KEY_DONE_CLUES_AREA_GUIDE, true);
        CPlayerPrefs.Save();
    }

    public static void DoneColorClickGuide()
    {
        CPlayerPrefs.SetBool(PREF_KEY_DONE_GUIDE_COLOR_CLICK, true);
        CPlayerPrefs.Save();
    }

    public static int GetRewardDiamondsByLevel(int levelOrder)
    {
        if (IsChapterEnd(levelOrder))
        {
            return GetChapterClearRewardCount();
        }

        // Ordinary levels reward one diamond per answer letter; chapter ends use the chapter
        // reward instead.
        LevelVO info = GameData.GetLevelInfoByOrder(levelOrder);
        return info.LengthOfAnswer;
    }

    public static int GetCurrentLevelRewardDiamonds()
    {
        if (GameData.CurrentLevel == 1)
        {
            // Level 1 always gives 60, ahead of the chapter and answer-length rules.
            return 60;
        }
        return GetRewardDiamondsByLevel(GameData.CurrentLevel);
    }

    public static bool ShouldShowEscapeAnim()
    {
        // True once the current level reaches ESAPE_LEVEL and the escape has not yet been marked.
        return !GameData.IsEscaped && !(GameData.CurrentLevel < GameData.ESAPE_LEVEL);
    }

    public static void ShowNotificationGuide()
    {
    }
    ///关卡中通关弹窗浮窗
    public static bool IsShowFloatAd()
    {
        // From level 20 on, levels ending in 3 or 8, such as 23, 28 and 33.
        return GameData.CurrentLevel >= 20 && (GameData.CurrentLevel % 10 == 3 || GameData.CurrentLevel % 10 == 8);
    }

    public static bool IsShowInHouseAdInFinal()
    {
        //最后一关则全部启用
        if (GameData.IsLastLevel(GameData.CurrentLevel))
        {
            return true;
        }
        return false;
    }

    

    public static void RecordLastIAPGuideShowLevel(int level)
    {
        CPlayerPrefs.SetInt(KEY_LAST_IAP_GUIDE_SHOW_LEVEL, level);
        CPlayerPrefs.Save();
    }

    public static int GetLastIAPGuideShowLevel()
    {
        return CPlayerPrefs.GetInt(KEY_LAST_IAP_GUIDE_SHOW_LEVEL, 0);
    }

    public static void RecordIAPGuideShowTimes()
    {
        int currentLevel = GameData.CurrentLevel;
        // Only shows on levels 50 to 99 are counted, and the stored total is never reset here.
        if (currentLevel < 100 && currentLevel >= 50)
        {
            int iapTimes = CPlayerPrefs.GetInt(KEY_IAP_GUIDE_SHOW_TIMES, 0);
            iapTimes += 1;
            CPlayerPrefs.SetInt(KEY_IAP_GUIDE_SHOW_TIMES, iapTimes);
            CPlayerPrefs.Save();
        }
    }

    public static int GetIAPGuideShowTimes()
    {
        return CPlayerPrefs.GetInt(KEY_IAP_GUIDE_SHOW_TIMES, 0);
    }

}
