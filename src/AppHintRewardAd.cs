/*
 * Wraps one native rewarded-video slot per fixed view id and turns the bridge's per-id callbacks
 * into settable Action properties. The static constructor creates all eight instances.
 * RegisterAllAdCallbacks must then run once with the bridge so each instance's handlers are stored
 * there. The registered delegates read the properties only when they fire, so handlers assigned
 * later, as VideoController.Setup does, still take effect.
 */
using UnityEngine;

public class AppHintRewardAd
{

    public static AppHintRewardAd LevelClear { get; private set; }
    public static AppHintRewardAd FreeHint { get; private set; }
    public static AppHintRewardAd ChapterClear { get; private set; }
    public static AppHintRewardAd LuckySpin { get; private set; }
    public static AppHintRewardAd ShopAd { get; private set; }
    public static AppHintRewardAd ObjectUpgrade { get; private set; }
    public static AppHintRewardAd LuckySpinNotifyAd { get; private set; }
    public static AppHintRewardAd WelBack { get; private set; }
    public System.Action OnVideoLoaded { get; set; }
    public System.Action OnVideoRewarded { get; set; }
    public System.Action OnVideoClosed { get; set; }
    public System.Action OnVideoClicked { get; set; }
    public System.Action OnVideoFailure { get; set; }
    int ViewId { get; set; }

    static AppHintRewardAd()
    {
        LevelClear = new AppHintRewardAd(AdViewIDConstants.LevelClear);
        FreeHint = new AppHintRewardAd(AdViewIDConstants.FreeHint);

        ChapterClear = new AppHintRewardAd(AdViewIDConstants.ChapterClear);

        LuckySpin = new AppHintRewardAd(AdViewIDConstants.LuckySpin);

        ShopAd = new AppHintRewardAd(AdViewIDConstants.ShopAd);

        ObjectUpgrade = new AppHintRewardAd(AdViewIDConstants.ObjectUpgrade);

        LuckySpinNotifyAd = new AppHintRewardAd(AdViewIDConstants.LuckySpinNotify);

        WelBack = new AppHintRewardAd(AdViewIDConstants.WelBack);
    }

    public static void RegisterAllAdCallbacks(AndroidAdBridge adBridge)
    {
        AppHintRewardAd[] ads = new AppHintRewardAd[] { LevelClear, FreeHint, ChapterClear, LuckySpin, ShopAd, ObjectUpgrade, LuckySpinNotifyAd, WelBack };
        foreach (AppHintRewardAd ad in ads)
        {
            ad.RegisterCallbacks(adBridge);
        }
    }
    /// <summary>
    /// Private, so only the static constructor makes instances and the eight view ids stay fixed.
    /// </summary>
    AppHintRewardAd(int viewId)
    {
        ViewId = viewId;
    }

    void RegisterCallbacks(AndroidAdBridge adBridge)
    {
        //加载
        adBridge.RegisterAdLoaded(ViewId, delegate ()
        {
            OnVideoLoaded?.Invoke();
        });

        //播放
        adBridge.RegisterAdRewarded(ViewId, delegate ()
        {
            OnVideoRewarded?.Invoke();
        });

        //广告被点击
        adBridge.RegisterAdClicked(ViewId, delegate
        {
            OnVideoClicked?.Invoke();
        });

        //广告失败
        adBridge.RegisterAdFailure(ViewId, delegate ()
        {
            OnVideoFailure?.Invoke();
        });

        //广告关闭
        adBridge.RegisterAdClosed(ViewId, delegate ()
        {
            // After the closed handler runs, the slot is reloaded only if the native side asks for
            // it. The close time is stored as last_video_ad_show_time, which
            // UserStrategy.ShouldShowInterstialAd uses to hold back interstitials for 60 seconds.
            OnVideoClosed?.Invoke();
            // 支持在视屏加载关闭后 自动请求下一个视屏
            if (AndroidAdBridge.Instance.IsLoadAdOnVideoClose(ViewId))
            {
                adBridge.LoadAd(ViewId);
            }
            // 记录上次播放视屏时间
            CPlayerPrefs.SetInt("last_video_ad_show_time", TimeUtil.GetCurrentUnixTimeStamp());
            CPlayerPrefs.Save();
        });
    }

    //---公共API---//

    //加载广告
    public void LoadAd()
    {
        AndroidAdBridge.Instance.LoadAd(ViewId);
    }

    //判断广告是否加载
    public bool IsLoaded()
    {
        return AndroidAdBridge.Instance.IsAdLoaded(ViewId);
    }

    /// <summary>
    /// Asks the native side with its show-time check, unlike IsLoaded; VideoController relies on
    /// this one before showing.
    /// </summary>
    public bool IsLoadedWhenShow()
    {
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(ViewId);
    }

    //显示广告
    public void ShowAd()
    {
        AndroidAdBridge.Instance.ShowAd(ViewId);
        // Logged on every call, whether or not the native side actually shows an ad.
        RemoteAnalytics.LogVideoAdShow2();
    }

}
