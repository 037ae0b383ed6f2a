/*
 * Runs a settings dialog that shows stored options as paired on/off images, flips those options
 * when their buttons are clicked, and passes other buttons on to the rating, sharing, help, gift
 * code and data sync flows. Initialize sets the layout and icon states, attaches every button
 * listener and subscribes to the login-success event. WillClose undoes both the listeners and the
 * subscription, so the two must stay paired. Option state lives in GameOptions.Instance, which
 * every toggle reads and writes before it refreshes its icons, and most clicks also report through
 * several analytics calls.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingsDialog : DialogBase<DialogContext>
{
    /// <summary>
    /// Each on/off pair below is kept complementary: the opened image is active exactly when its
    /// GameOptions flag is true, and the closed one is active when the flag is false.
    /// </summary>
    [SerializeField] private GameObject openedBgMusicImage;
    [SerializeField] private GameObject closedBgMusicImage;
    [SerializeField] private GameObject openedButtonSoundImage;
    [SerializeField] private GameObject closedButtonSoundImage;
    [SerializeField] private GameObject openNotificationOnImage;
    [SerializeField] private GameObject closeNotificationOnImage;
    [SerializeField] private GameObject openIsHapticOnImage;
    [SerializeField] private GameObject closeIsHapticOnImage;
    [SerializeField] private Text VersionNameText;
    [SerializeField] private Image giftCodePanel;
    [SerializeField] private Button giftCodeButton;
    [SerializeField] private Button rateUSButton;
    [SerializeField] private Button feedbackButton;
    [SerializeField] private Button shareButton;
    [SerializeField] private Button musicButton;
    [SerializeField] private Button soundButton;
    [SerializeField] private Button notificationButton;
    [SerializeField] private Button hapticButton;
    [SerializeField] private LoginButton loginButton;
    [SerializeField] private Button dataSyncButton;
    [SerializeField] private Button closeButton;
    //首次登录赠送金币的标签
    [SerializeField] private Image firstLoginCoins;

    public override DialogType DialogType => DialogType.SettingsDialog;

    /// <summary>
    /// Enables the gift code panel and sets the view height to 1510 before base.Initialize, then
    /// syncs the icons and attaches listeners. AddListener does not deduplicate, so running this
    /// again without WillClose would attach each click handler twice.
    /// </summary>
    public override void Initialize(DialogContext context)
    {
        giftCodePanel.gameObject.SetActive(true);
        viewRectTransform.sizeDelta = new  Vector2(viewRectTransform.sizeDelta.x, 1510);
        base.Initialize(context);
        // Notification icons are set here directly because UpdateSwitcherState only covers music,
        // sound and haptic.
        openNotificationOnImage.SetActive(GameOptions.Instance.IsNotificationOn);
        closeNotificationOnImage.SetActive(!GameOptions.Instance.IsNotificationOn);
        ShowVersionName();
        UpdateSwitcherState();
        ButtonAddOnClicked();
        // The label is an optional reference; when it is assigned, it shows only while
        // FB.IsLoggedIn is false.
        if (firstLoginCoins != null) {
            firstLoginCoins.gameObject.SetActive(!FB.IsLoggedIn);
        }
        // WillClose removes this subscription with the same event type, name and target, so a
        // closed dialog stops reacting to logins.
        Reg.EventDispatcher.AddEventListener(AppEventType.LOGIN_SUCCESS, "OnLoginSuccess", this, false);
    }

    protected override void WillClose()
    {
        // Listeners come off before base.WillClose, so no click handler stays attached once
        // closing begins.
        ButtonRemoveOnClicked();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LOGIN_SUCCESS, "OnLoginSuccess", this, false);
        base.WillClose();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        //打开设置界面打点
        Reg.PlatformAPI.ReportEvent("settingDialog", "show", "");
    }

    /// <summary>
    /// Replays the entrance animation: the view starts transparent at scale (0.25, 0.3) and fades
    /// to full alpha in 0.15 s. Because Append runs steps one after another, it then scales to
    /// originViewScaleValue over 0.5 s with an overshooting OutBack ease, about 0.65 s in total.
    /// </summary>
    public override void OnRestore()
    {
        gameObject.SetActive(true);
        //这里还原对话框界面属性
        canvasGroup.alpha = 0.0F;
        viewRectTransform.localScale = new Vector3(0.25F, 0.3F, 1F);

        Sequence seq = DOTween.Sequence();
        seq.Append(canvasGroup.DOFade(1f, 0.15f));
        seq.Append(viewRectTransform.DOScale(originViewScaleValue, 0.5f).SetEase(Ease.OutBack));

        base.OnRestore();
    }

    /// <summary>
    /// OnRestore reactivates the GameObject that this deactivates.
    /// </summary>
    public override void OnHide()
    {
        gameObject.SetActive(false);
        base.OnHide();
    }

    private void ButtonAddOnClicked()
    {
        rateUSButton.onClick.AddListener(OnRatingUsClicked);
        feedbackButton.onClick.AddListener(OnFeedbackButtonClicked);
        shareButton.onClick.AddListener(OnShareButtonClicked);
        musicButton.onClick.AddListener(OnBgMusicSwitcherClicked);
        soundButton.onClick.AddListener(OnBtnSoundSwitcherClicked);
        notificationButton.onClick.AddListener(OnNotificationOnButtonClicked);
        hapticButton.onClick.AddListener(OnHapticOnClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
        giftCodeButton.onClick.AddListener(OnGiftCodeClicked);
        dataSyncButton.onClick.AddListener(OnDataSyncClick);
    }

    private void ButtonRemoveOnClicked()
    {
        // RemoveAllListeners clears every runtime listener on each button, including any added
        // elsewhere and not just the ones ButtonAddOnClicked attached; listeners set in the
        // Inspector stay.
        rateUSButton.onClick.RemoveAllListeners();
        feedbackButton.onClick.RemoveAllListeners();
        shareButton.onClick.RemoveAllListeners();
        musicButton.onClick.RemoveAllListeners();
        soundButton.onClick.RemoveAllListeners();
        notificationButton.onClick.RemoveAllListeners();
        hapticButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        giftCodeButton.onClick.RemoveAllListeners();
        dataSyncButton.onClick.RemoveAllListeners();
    }

    public void OnCloseClicked()
    {
        Close();
        SoundHelper.Button();
        //关闭设置界面打点
        Reg.PlatformAPI.ReportEvent("settingDialog", "close", "");
        UserBehaviorUtil.TrackUserBehavior("setting", "close", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_close");
    }

    public void OnRatingUsClicked()
    {
        //Rate US 点击打点
        Reg.PlatformAPI.ReportEvent("settingDialog", "rateus", "");
        SoundHelper.DialogAppear();
        // Opens the rate-us dialog with DialogShowOption.STACK and the tracking name "settings".
        DialogManager.ShowDialog(DialogType.RateUsDialog, new RateUsDialogContext(null, new MessageTracking() { Name = "settings" }), DialogShowOption.STACK);
        UserBehaviorUtil.TrackUserBehavior("setting", "rate_us", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_rateus");
    }

    /// <summary>
    /// Flips the music flag, starts or stops background playback to match, and then refreshes the
    /// icons. For example, with music on, a click sets IsBgMusicOn to false, stops playback and
    /// shows closedBgMusicImage.
    /// </summary>
    public void OnBgMusicSwitcherClicked()
    {
        if (GameOptions.Instance.IsBgMusicOn)
        {
            GameOptions.Instance.IsBgMusicOn = false;
            SoundHelper.StopBackgound();
            UserBehaviorUtil.TrackUserBehavior("setting", "music_off", true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_music_off");
        }
        else
        {
            GameOptions.Instance.IsBgMusicOn = true;
            SoundHelper.StartMergeBackground();
            UserBehaviorUtil.TrackUserBehavior("setting", "music_on", true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_music_on");
        }
        SoundHelper.Button();
        UpdateSwitcherState();
    }

    /// <summary>
    /// Only flips the stored flag; unlike music, nothing is started or stopped here, and the click
    /// sound plays after the flag changes.
    /// </summary>
    public void OnBtnSoundSwitcherClicked()
    {
        if (GameOptions.Instance.IsBtnSoundOn)
        {
            GameOptions.Instance.IsBtnSoundOn = false;
            UserBehaviorUtil.TrackUserBehavior("setting", "sound_off", true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_sound_off");
        }
        else
        {
            GameOptions.Instance.IsBtnSoundOn = true;
            UserBehaviorUtil.TrackUserBehavior("setting", "sound_on", true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_sound_on");
        }
        UpdateSwitcherState();
        SoundHelper.Button();
    }

    /// <summary>
    /// 修改震动选项
    /// </summary>
    public void OnHapticOnClicked()
    {
        // The two tracking calls use different labels ("is_haptic_*" versus
        // "Setting_vibrations_*"), so reports have to be matched by each channel's own label.
        if (GameOptions.Instance.IsHapticOn)
        {
            GameOptions.Instance.IsHapticOn = false;
            UserBehaviorUtil.TrackUserBehavior("setting", "is_haptic_off", true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_vibrations_off");
        }
        else
        {
            GameOptions.Instance.IsHapticOn = true;
            UserBehaviorUtil.TrackUserBehavior("setting", "is_haptic_on", true);
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_vibrations_on");
        }
        UpdateSwitcherState();
        SoundHelper.Button();
    }

    /// <summary>
    /// Recomputes all three pairs from GameOptions rather than from the clicked button, so the
    /// icons follow the stored flags however they changed.
    /// </summary>
    private void UpdateSwitcherState()
    {
        openedBgMusicImage.SetActive(GameOptions.Instance.IsBgMusicOn);
        closedBgMusicImage.SetActive(!GameOptions.Instance.IsBgMusicOn);

        openedButtonSoundImage.SetActive(GameOptions.Instance.IsBtnSoundOn);
        closedButtonSoundImage.SetActive(!GameOptions.Instance.IsBtnSoundOn);

        openIsHapticOnImage.SetActive(GameOptions.Instance.IsHapticOn);
        closeIsHapticOnImage.SetActive(!GameOptions.Instance.IsHapticOn);
    }

    public void OnShareButtonClicked()
    {
        Reg.PlatformAPI.ShareApp();
        UserBehaviorUtil.TrackUserBehavior("setting", "share", true);
        SoundHelper.DialogAppear();
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_share");
    }

    public void OnFeedbackButtonClicked()
    {
        // Reports through ReportRealTimeEvent, unlike the ReportEvent calls elsewhere in this
        // dialog.
        Reg.PlatformAPI.ShowFaq(1);
        Reg.PlatformAPI.ReportRealTimeEvent("settingDialog", "FAQ", "");
        UserBehaviorUtil.TrackUserBehavior("setting", "FAQ", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_faq");
    }

    public void OnNotificationOnButtonClicked()
    {
        // Unlike the other toggles, this one updates its own icons inline and plays no button
        // sound.
        GameOptions.Instance.IsNotificationOn = !GameOptions.Instance.IsNotificationOn;
        openNotificationOnImage.SetActive(GameOptions.Instance.IsNotificationOn);
        closeNotificationOnImage.SetActive(!GameOptions.Instance.IsNotificationOn);
        if(GameOptions.Instance.IsNotificationOn)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_notification_on");
        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Setting_notification_off");
        }
    }
    
    /// <summary>
    /// 点击数据同步
    /// </summary>
    private void OnDataSyncClick()
    {
        // A formally logged-in user gets an immediate server data fetch and the dialog closes.
        // Anyone else is sent into the login flow through the login button, and the result comes
        // back in OnLoginSuccess, which this dialog only hears while it is open.
        if (LoginHelper.IsFormalLoggedIn())
        {
            MonoSingleton<SynchronizeScr>.Instance.GetServerData();
            Close();
        }
        else
        {
            loginButton.DataSyncLogin();
        }
    }

    private void ShowVersionName()
    {
        // For example, if GetVersionName returns "1.4.2", the text shows "Version 1.4.2".
        VersionNameText.text= string.Format("Version {0}",Reg.PlatformAPI.GetVersionName());
    }

    /// <summary>
    /// 点击兑换码按钮
    /// </summary>
    private void OnGiftCodeClicked()
    {
        Reg.PlatformAPI.ReportEvent("settingDialog", "giftcode", "");
        SoundHelper.DialogAppear();
        // The gift code dialog opens stacked like rate-us, with a plain DialogContext that carries
        // the "settings" tracking name.
        DialogManager.ShowDialog(DialogType.GiftCodeDialog, new DialogContext(new MessageTracking() { Name = "settings" }), DialogShowOption.STACK);

        UserBehaviorUtil.TrackUserBehavior("setting", "gift_code", true); 
        FirebaseAnalyticsUtil.recordUserBehavior("Setting_giftcode");
    }
    
    /// <summary>
    /// 登录接口
    /// </summary>
    /// <param name="info"></param>
    private void OnLoginSuccess(AppEvent<LoginUserInfo> info)
    {
        // The event payload is not read; the user info comes from LoginHelper, and a null result
        // returns before any reward or report.
        LoginUserInfo loginUserInfo = LoginHelper.GetLoginUserInfo();
        if (loginUserInfo == null)
        {
            return;
        }
        // On a first login, 200 diamonds are added and neither sync branch runs. On a returning
        // login without Reg.IsLoginFromSync, ChooseSyncDataDialog is shown; with it, server data
        // is fetched directly. The report's third field is IsFirstLogin.ToString(), so it is
        // "True" or "False".
        if (loginUserInfo.IsFirstLogin)
        {
            CurrencyManager.AddDiamond(200);
        }

        if (!loginUserInfo.IsFirstLogin && !Reg.IsLoginFromSync)
        {
            //粘性登录
            MonoSingleton<SynchronizeScr>.Instance.ChooseSyncDataDialog();
        }
        else if (!loginUserInfo.IsFirstLogin && Reg.IsLoginFromSync)
        {
            //手动登录
            MonoSingleton<SynchronizeScr>.Instance.GetServerData();
        }
        //用户登录成功打点
        Reg.PlatformAPI.ReportEvent("settingDialog", "login_success",loginUserInfo.IsFirstLogin.ToString());
    }
    
}
