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
        Init(AppHintRewardAd.FreeHint, AppEventType.FreeHintLoaded, AppEventType.FreeHintRewarded, AppEventType.FreeHintClosed, AppEventType.FreeHintClicked);


        Init(AppHintRewardAd.LevelClear, AppEventType.LevelClearLoaded, AppEventType.LevelClearRewarded, AppEventType.LevelClearClosed, AppEventType.LevelClearClicked);

        Init(AppHintRewardAd.ChapterClear, AppEventType.ChapterClearLoaded, AppEventType.ChapterClearRewarded, AppEventType.ChapterClearClosed, AppEventType.ChapterClearClicked);

        Init(AppHintRewardAd.LuckySpin, AppEventType.LuckySpinLoaded, AppEventType.LuckySpinRewarded, AppEventType.LuckySpinClosed, AppEventType.LuckySpinClicked);

        Init(AppHintRewardAd.ShopAd, AppEventType.ShopAdLoaded, AppEventType.ShopAdRewarded, AppEventType.ShopAdClosed, AppEventType.ShopAdClicked);

        Init(AppHintRewardAd.ObjectUpgrade, AppEventType.ObjectUpgradeLoaded, AppEventType.ObjectUpgradeRewarded, AppEventType.ObjectUpgradeClosed, AppEventType.ObjectUpgradeClicked);
    }

    /// <summary>
    /// 尝试观看广告
    /// </summary>
    /// <param name="source">One of the name constants above.</param>
    /// <returns>若有视频存在 则为true，否则为false</returns>
    public bool TryLookVideo(string source)
    {
        // Shows the ad only when its show-time load check passes, and returns true in that case.
        // False means nothing was shown, which includes an unrecognised source name.
        bool isSuccess = false;

        if (this.IsLoaded(source))
        {
            isSuccess = true;

            AppHintRewardAd instance = this.GetVideoInstance(source);
            instance.ShowAd();
        }

        return isSuccess;
    }

    public bool IsLoaded(string source)
    {
        bool result = false;

        // A null instance, from an unrecognised name, counts as not loaded.
        AppHintRewardAd instance = this.GetVideoInstance(source);
        if (instance != null)
        {
            result = instance.IsLoadedWhenShow();
        }

        return result;
    }


    AppHintRewardAd GetVideoInstance(string source)
    {
        // Exact, case-sensitive match against the constants above.
        switch (source)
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
    void Init(AppHintRewardAd ad,
              AppEventType video_loaded,
              AppEventType video_rewarded,
              AppEventType video_closed,
              AppEventType video_clicked)
    {
        ad.OnVideoLoaded = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_loaded);
        };

        ad.OnVideoRewarded = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_rewarded);
        };

        ad.OnVideoClosed = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_closed);
        };

        ad.OnVideoClicked = delegate ()
        {
            Reg.EventDispatcher.DispatchEvent(video_clicked);
        };

    }


    /// <summary>
    /// OnVideoFailure is left as it is, since Init never sets it.
    /// </summary>
    void Destroy(AppHintRewardAd ad)
    {
        ad.OnVideoLoaded = null;
        ad.OnVideoRewarded = null;
        ad.OnVideoClosed = null;
        ad.OnVideoClicked = null;
    }
}
