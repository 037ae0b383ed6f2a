/*
 * Drives the home screen. Initialize fills the level and diamond counters, picks the finished or
 * normal background, wires the buttons and starts the looping play-button animation. It then runs
 * a chain of one-off popups: welcome reward, landing reward and IAP offer. Their order matters
 * because showing either reward sets Reg.ShouldNotShowIAPGuide, which makes the later ShowIAPGuide
 * return early. The IAP offer dispatches SHOW_FLOAT_IAP_GUIDE, and this same controller listens
 * for it to reveal the floating special-offer entry. Dispose removes the listeners and the looping
 * tween that Initialize created.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class HomeController : SceneBaseController<SceneContext>
{
    #region UI MEMBERS
    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Button settingsButton;

    [SerializeField]
    private Button shopButton;

    [SerializeField]
    private Button challengeButton;

    [SerializeField]
    private Button crossChallengeButton;
    [SerializeField]
    private Text dayText;

    [SerializeField]
    private Text coinText;

    [SerializeField]
    private Tool[] escapeTools;

    [SerializeField]
    private Item[] escapeItems;

    [SerializeField]
    private Image playStar;

    [SerializeField]
    private Image normalBg;

    [SerializeField]
    private Image finishBg;

    [SerializeField]
    private Image topPanelBg;

    [SerializeField]
    private Button levelListButton;

    [SerializeField]
    private Button testBtn;

    [SerializeField]
    private GameObject specialOffEntry;

    #endregion


    private float topPanelHeight;
    private float bottomPanelHeight;
    /// <summary>
    /// Highest passed level needed before the cross challenge opens; it also appears in the locked
    /// toast, e.g. "Complete level 20 to unlock".
    /// </summary>
    private int crossChallengeUnlockLevel = 20;
    /// <summary>
    /// Loading-panel sequence built by ShowLoadingBeforeDialog; each run of that method kills the
    /// old one and replaces it.
    /// </summary>
    private Sequence showFinishGuideSeq;
    /// <summary>
    /// The endless play-button loop from ShowPlayButtonAnim. It is kept so Dispose can kill it,
    /// since SetLoops(-1) never lets it finish on its own.
    /// </summary>
    private Sequence playButtonSeq;


    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);
        Reg.PlatformAPI.HidePlatformSplash();
        
        dayText.text = GameData.CurrentLevel.ToString();
        coinText.text = CurrencyManager.DiamondCount.ToString();

        if (GameData.IsEscaped)
        {
            // ----finish
            normalBg.gameObject.SetActive(false);
            finishBg.gameObject.SetActive(true);

            // A zero-duration fade makes the top panel background transparent at once.
            topPanelBg.DOFade(0.0f, 0.0f);
        }
        else
        {
            // ----normal
            normalBg.gameObject.SetActive(true);
            finishBg.gameObject.SetActive(false);
            // Escape tools and items are only laid out on the normal background; the finished
            // state leaves them untouched.
            DisPlayEscapeObjects();
        }
        // Visibility follows the config switch; the level lock is only checked later, on click.
        crossChallengeButton.gameObject.SetActive(ConfigController.IsCrossModeEnabled());
        RegisterUIEvents();

        ShowPlayButtonAnim();

        GuideManager.TriggerGuide();

        if (GameOptions.Instance.IsBgMusicOn)
        {
            SoundHelper.StartWordBackground();
        }
        else
        {
            SoundHelper.StopBackgound();
        }

        // The welcome reward is a fixed 25-coin dialog, guarded by Reg.isWelcomRewardClaimed so it
        // shows once. Claiming it also sets Reg.ShouldNotShowIAPGuide, which suppresses the IAP
        // guide.
        if (!Reg.isWelcomRewardClaimed)
        {
            if (Reg.PlatformAPI.IsShowWelcomReward())
            {
                var rewardContext = new FreeCoinsClamDialogContext();
                rewardContext.coins = 25;
                rewardContext.type = FreeCoinsType.Welcomback;

                DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, rewardContext, DialogShowOption.STACK);

                Reg.isWelcomRewardClaimed = true;
                Reg.ShouldNotShowIAPGuide = true;
            }
        }
        //request push
        Reg.PlatformAPI.RequestNotificationOnLevelStart(GameData.MaxPassedLevel);
        // The landing reward is skipped on first launch; if it shows, the IAP guide is suppressed
        // as well.
        if(!UserStrategy.IsFirstLaunch())
        {
            if (DialogManager.ShowLandRewardDialog())
            {
                Reg.ShouldNotShowIAPGuide = true;
            }
        }
        // Login is logged only while Reg.IsFirstEnterHomePage is set; clearing it stops later home
        // entries from logging again.
        if (Reg.IsFirstEnterHomePage)
        {
            RemoteAnalytics.LogLogin();
            Reg.IsFirstEnterHomePage = false;
        }

        // Reg.chapterIndex is reset to -1 on every home entry.
        Reg.chapterIndex = -1;

        // Must run after the reward checks above, because those are what set
        // Reg.ShouldNotShowIAPGuide.
        ShowIAPGuide();
        bool isInIAPSaleTime = IapStrategy.IsInIAPGuideShowTime();
        // The special-offer entry starts visible only inside the IAP sale window;
        // ShowFloatIAPGuide can turn it on later.
        specialOffEntry.SetActive(isInIAPSaleTime);

        // Registered by method name. The matching removal is in UnRegisterUIEvents, which Dispose
        // calls.
        Reg.EventDispatcher.AddEventListener(AppEventType.SHOW_FLOAT_IAP_GUIDE, "ShowFloatIAPGuide", this);
    }

    public override void Dispose()
    {
        UnRegisterUIEvents();
        if (playButtonSeq != null) playButtonSeq.Kill();
        base.Dispose();
    }

    private void Start()
    {
        ApplicationStart.Instance.TryCheck();
    }

    #region PRIVATE METHODS

    /// <summary>
    /// Hooks each button to its handler; levelListButton may be absent from the scene, hence the
    /// null check.
    /// </summary>
    private void RegisterUIEvents()
    {
        playButton.onClick.AddListener(OnPlayClicked);
        challengeButton.onClick.AddListener(OnChallengeClicked);
        crossChallengeButton.onClick.AddListener(OnCrossChallengeClicked);
        settingsButton.onClick.AddListener(OnSettingClicked);
        shopButton.onClick.AddListener(OnShopClicked);
        if (null != levelListButton)
        {
            levelListButton.onClick.AddListener(OnLevelListClicked);
        }
    }

    /// <summary>
    /// Clears every listener on these buttons, not only the ones added here, and drops the
    /// SHOW_FLOAT_IAP_GUIDE subscription added in Initialize.
    /// </summary>
    private void UnRegisterUIEvents()
    {
        playButton.onClick.RemoveAllListeners();
        challengeButton.onClick.RemoveAllListeners();
        crossChallengeButton.onClick.RemoveAllListeners();
        settingsButton.onClick.RemoveAllListeners();
        shopButton.onClick.RemoveAllListeners();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SHOW_FLOAT_IAP_GUIDE, "ShowFloatIAPGuide", this);
        if (null != levelListButton)
        {
            levelListButton.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Shows the escape props for the level about to be played. Only the tool whose Id matches the
    /// tool for MaxPassedLevel + 1 is shown; with 7 levels passed, that is the tool of level 8.
    /// Every item found in ObjectManager.CurrentItems is shown too, and null or empty arrays are
    /// skipped.
    /// </summary>
    private void DisPlayEscapeObjects()
    {

        int toolId = ObjectManager.GetToolId(GameData.MaxPassedLevel + 1);
        if (!CollectionHelper.IsNullOrEmpty(escapeTools))
        {
            foreach (var escapeTool in escapeTools)
            {
                escapeTool.gameObject.SetActive(toolId == escapeTool.Id);
            }
        }

        if (!CollectionHelper.IsNullOrEmpty(escapeItems))
        {
            foreach (var escapeItem in escapeItems)
            {
                escapeItem.gameObject.SetActive(ObjectManager.CurrentItems.Exists(x => x.Id == escapeItem.Id));
            }
        }

    }

    #endregion

    #region EVENT LISTENERS

    private void OnPlayClicked()
    {
        SoundHelper.Button();

        // Disabling the mode buttons keeps further taps from starting another navigation while the
        // game scene loads.
        playButton.interactable = false;
        challengeButton.interactable = false;
        crossChallengeButton.interactable = false;
        SceneNavigator.GoGame(TransitionType.Blind);

        Reg.PlatformAPI.ReportEvent("home_page", "click_play", "");
        UserBehaviorUtil.TrackUserBehavior("home", "click_play", "");
        FirebaseAnalyticsUtil.recordUserBehavior("Home_start");
    }

    private void OnChallengeClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ChallengeEntranceDialog, new DialogContext("home"), DialogShowOption.STACK);
    }

    private void OnCrossChallengeClicked()
    {
        SoundHelper.Button();
        
        // Unlocked once MaxPassedLevel reaches 20. A cross run in progress resumes in its scene,
        // otherwise the reward dialog opens; below level 20 only a toast is shown.
        if (GameData.MaxPassedLevel >= crossChallengeUnlockLevel)
        {
            if (CrossChallenge.CrossGameData.CountinueToPlay())
            {
                SceneNavigator.GoCrossChallenge(TransitionType.Blind);
            }
            else
            {
                DialogManager.ShowDialog(DialogType.CrossChallengeRewardDialog, new CrossChallengeRewardContext(false, "Home"));
            }
        }
        else
        {
            DialogManager.ShowToast("Complete level " + crossChallengeUnlockLevel + " to unlock");
        }
        // Sent on every click, locked or not: current level, diamonds and cross level joined by @,
        // e.g. "12@300@5".
        string record = string.Format("{0}@{1}@{2}", GameData.CurrentLevel, CurrencyManager.DiamondCount, CrossChallenge.LevelProgressManager.GetCurrentLevel());
        Reg.PlatformAPI.ReportEvent("cross", "click", record);
    }

    private void OnSettingClicked()
    {
        SoundHelper.DialogAppear();
        DialogManager.ShowDialog(DialogType.SettingsDialog, new DialogContext("home"), DialogShowOption.STACK);

        Reg.PlatformAPI.ReportEvent("home_page", "click_setting", "");
        UserBehaviorUtil.TrackUserBehavior("home", "click_setting", "");
        FirebaseAnalyticsUtil.recordUserBehavior("Home_head_setting");
    }

    private void OnShopClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Home_head_coins");
        SoundHelper.DialogAppear();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("home"), DialogShowOption.STACK);
        Reg.PlatformAPI.ReportEvent("home_page", "click_shop", "");
        UserBehaviorUtil.TrackUserBehavior("home", "click_shop", "");
    }

    private void OnLevelListClicked()
    {
        SoundHelper.Button();
        SceneNavigator.ShowTransation(null, TransitionType.Blind);
        // The chapter id is lowered by one before being passed to the dialog, e.g. chapter id 3
        // becomes 2.
        int currentChapterId = GameData.GetChapterByLevel(GameData.CurrentLevel).id - 1;
        LevelListDialogBContext context = new LevelListDialogBContext(Story.stickman, currentChapterId, "main");
        DialogManager.ShowDialog(DialogType.LevelListDialogB, context, DialogShowOption.STACK);
    }

    /// <summary>
    /// The back key on home asks to quit through QuitGameDialog instead of leaving directly.
    /// </summary>
    protected override void GoBack()
    {
        SoundHelper.DialogAppear();
        DialogManager.ShowDialog(DialogType.QuitGameDialog, new DialogContext("home"), DialogShowOption.STACK);
        UserBehaviorUtil.TrackUserBehavior("home", "back_key", "");
    }

    #endregion

    #region AUTO PLAY

    /// <summary>
    /// Builds one endless loop. It waits 4 s, then the button grows to 1.1 over 0.3 s and bounces
    /// back over 0.8 s. Alongside that, the star grows to full size after a 0.1 s delay while
    /// turning to 55 degrees, then shrinks to zero while turning to 80. One cycle lasts about 4 +
    /// 1.1 = 5.1 s.
    /// </summary>
    private void ShowPlayButtonAnim()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(playButton.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.InBack));
        seq.Append(playButton.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutBounce));

        Sequence starSeq = DOTween.Sequence();
        starSeq.Append(playStar.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutSine).SetDelay(0.1f));
        starSeq.Join(playStar.transform.DORotate(new Vector3(0, 0, 55), 0.3f));

        Sequence star2Seq = DOTween.Sequence();
        star2Seq.Append(playStar.transform.DOScale(new Vector3(0, 0, 1), 0.3f).SetEase(Ease.InSine));
        star2Seq.Join(playStar.transform.DORotate(new Vector3(0, 0, 80), 0.3f));

        Sequence starAllSeq = DOTween.Sequence();
        starAllSeq.Append(starSeq);
        starAllSeq.Append(star2Seq);

        Sequence seq1 = DOTween.Sequence();
        seq1.AppendInterval(4.0f); // interval
        seq1.Append(seq);
        // Join makes the star run alongside the button scaling rather than after it.
        seq1.Join(starAllSeq);
        seq1.SetLoops(-1);
        playButtonSeq = seq1;
    }

    #endregion

    void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
    }
    void OnApplicationPause(bool pause)
    {
        // Status is saved only when the app goes to the background, not when it returns.
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
        }
    }
    /// <summary>
    /// Bails out when a reward dialog already set Reg.ShouldNotShowIAPGuide. Otherwise, after 0.5 s
    /// a loading panel shows for 1 s, the offer dialog opens, and the panel hides 0.6 s later.
    /// Opening the offer records its end time and show counts, then dispatches SHOW_FLOAT_IAP_GUIDE
    /// with the unit's Off value, which ShowFloatIAPGuide handles.
    /// </summary>
    private void ShowIAPGuide()
    {
        if (TestHelper.ShouldShowIAPGuide(true))
        {
            if (Reg.ShouldNotShowIAPGuide)
            {
                return;
            }

            Timer.Schedule(0.5f, delegate
            {
            ShowLoadingBeforeDialog(delegate
            {
            var unit = TestHelper.GetIAPGuidePayableUnit();
            IapStrategy.RecordIAPGuideEndTime(unit.LimitTime, unit);

            var context = new IAPGuideDialogNewContext(Scences.HomeNew, unit, true);
            DialogManager.ShowDialog(DialogType.IAPGuideDialogNew, context, DialogShowOption.STACK);
            Reg.EventDispatcher.DispatchEvent(AppEventType.SHOW_FLOAT_IAP_GUIDE, unit.Off);

            IapStrategy.AddHillShowTimes();
            IapStrategy.RecordHomeHillGuideTime();

            }, 1f, .6f);
            }, this);
        }
    }

    /// <summary>
    /// Runs action between showing and hiding the loading panel: panel on, wait beforeLoadingTime,
    /// run action, wait afterLoadingTime, panel off. With the defaults that is 1.8 s, then 1.2 s.
    /// Any previous run is killed first, so its pending callbacks, including its action and hide,
    /// are dropped.
    /// </summary>
    private void ShowLoadingBeforeDialog(Action action, float beforeLoadingTime = 1.8f, float afterLoadingTime = 1.2f)
    {
        if (showFinishGuideSeq != null) showFinishGuideSeq.Kill();
        showFinishGuideSeq = DOTween.Sequence();
        showFinishGuideSeq.AppendCallback(delegate () {
        SceneNavigator.Instance.ShowLoadingPanel();
        });
        showFinishGuideSeq.AppendInterval(beforeLoadingTime);

        showFinishGuideSeq.AppendCallback(delegate () {
        action?.Invoke();
        });
        showFinishGuideSeq.AppendInterval(afterLoadingTime);
        showFinishGuideSeq.AppendCallback(delegate () {
        SceneNavigator.Instance.HideLoadingPanel();
        });
    }

    /// <summary>
    /// Receives the event dispatched from ShowIAPGuide, without reading its int payload. It reveals
    /// the special-offer entry and has its FloatIAPGuideButton refresh its status.
    /// </summary>
    private void ShowFloatIAPGuide(AppEvent<int> evt)
    {
        specialOffEntry.SetActive(true);
        specialOffEntry.GetComponent<FloatIAPGuideButton>().Checkstatus();
        FirebaseAnalyticsUtil.recordUserBehavior("iap_float_btn_show");
        IapEvent.LogFloatShow();
    }
}
