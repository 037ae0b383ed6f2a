/*
 * Maps the string source names used by game code to the AppHintRewardAd instances and turns each
 * ad's callbacks into game events. Setup is called from AndroidAdBridge.Awake. It assigns
 * delegates that dispatch one AppEventType each for the loaded, rewarded, closed and clicked
 * callbacks through Reg.EventDispatcher; failures map to no event. Callers use TryLookVideo or
 * IsLoaded with one of the name constants, and OnDestroy clears the delegates on all eight ads.
 */
using UnityEngine;

public class VideoController
{
    /// <summary>
    /// Created by the static constructor, so it exists before Setup is first called.
    /// </summary>
    public static VideoController Instance { get; private set; }
    static VideoController()
    {
        Instance = new VideoController();
    }

    /// <summary>
    /// Source names accepted by GetVideoInstance; any other string maps to no ad.
    /// </summary>
    public const string freehint = "free_coins";
    public const string levelClear = "level_clear";
    public const string chapterClear = "chapter_clear";
    public const string luckyspin = "lucky_spin";
    public const string shopad = "shopad";
    public const string objectUpgrade = "objectupgrade";
    public const string luckySpinNotify = "lucky_spin_notify";
    public const string welback = "welback";


    public void Setup()
    {
        // Only these six ads get event delegates. LuckySpinNotifyAd and WelBack can be resolved by
        // name but are not wired here.
        var FreeHint = AppHintRewardAd.FreeHint;
        Init(FreeHint, AppEventType.FreeHintLoaded, AppEventType.FreeHintRewarded, AppEventType.FreeHintClosed, AppEventType.FreeHintClicked);


        var LevelClear = AppHintRewardAd.LevelClear;
        Init(LevelClear, AppEventType.LevelClearLoaded, AppEventType.LevelClearRewarded, AppEventType.LevelClearClosed, AppEventType.LevelClearClicked);

        var ChapterClear = AppHintRewardAd.ChapterClear;
        Init(ChapterClear, AppEventType.ChapterClearLoaded, AppEventType.ChapterClearRewarded, AppEventType.ChapterClearClosed, AppEventType.ChapterClearClicked);

        var LuckySpin = AppHintRewardAd.LuckySpin;
        Init(LuckySpin, AppEventType.LuckySpinLoaded, AppEventType.LuckySpinRewarded, AppEventType.LuckySpinClosed, AppEventType.LuckySpinClicked);

        var ShopAd = AppHintRewardAd.ShopAd;
        Init(ShopAd, AppEventType.ShopAdLoaded, AppEventType.ShopAdRewarded, AppEventType.ShopAdClosed, AppEventType.ShopAdClicked);

        var ObjectUpgrade = AppHintRewardAd.ObjectUpgrade;
        Init(ObjectUpgrade, AppEventType.ObjectUpgradeLoaded, AppEventType.ObjectUpgradeRewarded, AppEventType.ObjectUpgradeClosed, AppEventType.ObjectUpgradeClicked);
    }

    /// <summary>
    /// 尝试观看广告
    /// </summary>
    /// <param name="sou">sou</param>
    /// <returns>若有视频存在 则为true，否则为false</returns>
    public bool TryLookVideo(string sou)
    {
        // Shows the ad only when its show-time load check passes, and returns true in that case.
        // False means nothing was shown, which includes an unrecognised source name.
        bool isSuccess = false;

        if (this.IsLoaded(sou))
        {
            isSuccess = true;

            AppHintRewardAd instance = this.GetVideoInstance(sou);
            instance.ShowAd();
        }

        return isSuccess;
    }

    public bool IsLoaded(string sou)
    {
        bool result = false;

        // A null instance, from an unrecognised name, counts as not loaded.
        AppHintRewardAd instance = this.GetVideoInstance(sou);
        if (instance != null)
        {
            result = instance.IsLoadedWhenShow();
        }

        return result;
    }


    AppHintRewardAd GetVideoInstance(string sou)
    {
        // Exact, case-sensitive match against the constants above.
        switch (sou)
        {
            case freehint: 
                return AppHintRewardAd.FreeHint;
            case levelClear: 
                return AppHintRewardAd.LevelClear;
            case chapterClear: 
                return AppHintRewardAd.ChapterClear;
            case luckyspin: 
                return AppHintRewardAd.LuckySpin;
            case shopad: 
                return AppHintRewardAd.ShopAd;
            case objectUpgrade: 
                return AppHintRewardAd.ObjectUpgrade;
            case luckySpinNotify:
                return AppHintRewardAd.LuckySpinNotifyAd;
            case welback:
                return AppHintRewardAd.WelBack;
        }

        return null;
    }

    void OnDestroy()
    {
        this.Destroy(AppHintRewardAd.FreeHint);
        this.Destroy(AppHintRewardAd.LevelClear);
        this.Destroy(AppHintRewardAd.ChapterClear);
        this.Destroy(AppHintRewardAd.LuckySpin);
        this.Destroy(AppHintRewardAd.ShopAd);
        this.Destroy(AppHintRewardAd.ObjectUpgrade);
        Destroy(AppHintRewardAd.LuckySpinNotifyAd);
        Destroy(AppHintRewardAd.WelBack);
    }

    /// <summary>
    /// Each delegate captures its own event type, so the four events stay tied to this ad.
    /// Assigning replaces any earlier handler on these properties.
    /// </summary>
    void Init(AppHintRewardAd obj,
              AppEventType video_loaded,
              AppEventType video_rewarded,
              AppEventType video_closed,
              AppEventType video_clicked)
    {
        obj.OnVideoLoaded = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_loaded);
        };

        obj.OnVideoRewarded = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_rewarded);
        };

        obj.OnVideoClosed = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_closed);
        };

        obj.OnVideoClicked = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_clicked);
        };

    }


    /// <summary>
    /// OnVideoFailure is left as it is, since Init never sets it.
    /// </summary>
    void Destroy(AppHintRewardAd obj)
    {
        obj.OnVideoLoaded = null;
        obj.OnVideoRewarded = null;
        obj.OnVideoClosed = null;
        obj.OnVideoClicked = null;
    }
}
