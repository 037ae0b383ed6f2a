/*
 * Drives the level-clear dialog. Initialize reads the level order from the context and checks
 * whether it ends a chapter. It then picks a gift type, sets up the rewarded-video button, wires
 * up the buttons and ad listeners, and may schedule an interstitial. DoOpenAction animates the
 * continue button in and, when a video is ready, starts a looping pulse on the video button. Ad
 * results come back through the event dispatcher. A Rewarded event followed by a Closed event
 * grants coins and schedules the next level, or opens the spin reward dialog. WillClose removes
 * the listeners, timers and tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

public class LevelClearDialog : DialogBase<LevelClearDialogContext>
{
    private int diamondCount = 1;
    private int willAddDiamonds;
    /// <summary>
    /// Cleared by InitializeGoods when the current level is exactly the unlock level of the next
    /// collectable.
    /// </summary>
    private bool isDoProgressAnim = true;

    /// <summary>
    /// Copied from the dialog context in Initialize; it drives the day labels, the ad decisions and
    /// every analytics call.
    /// </summary>
    private int currentLevelOrder;
    /// <summary>
    /// Unlock levels of the collectables on either side of the current level; both stay 0 when
    /// there is no next collectable.
    /// </summary>
    private int preGetGoodsLevel;
    private int nextGetGoodsLevel;
    [SerializeField] private Button nextLevelButton;
    [SerializeField] private Button shopButton;

    [SerializeField] private Text nextLevelText;
    [SerializeField] private Text rewardText;

    [SerializeField] private Text todayText;
    [SerializeField] private Text lastdayText;

    [Header("Video ad")]
    [SerializeField] public Button watchVideoBtn;
    [SerializeField] public Image videoImage;
    [SerializeField] public Image watchVideoLoading;
    [SerializeField] public Text coinText;
    [SerializeField] public Image coinImageInVideoBtn;
    [SerializeField] private Text reminderTextInVideoBtn;

    [SerializeField] private GameObject flashShadow;

    [SerializeField] private GameObject luckySpinContainer;
    [SerializeField] private LuckySpinButton luckySpin;
    [SerializeField] private Sprite boxIcon;

    [SerializeField] protected ParticleSystem videoImageParticle;

    [SerializeField] protected Text boostText;

    [Header("Float Video ad")]
    [SerializeField] public GameObject[] floatVideoAdPositions;

    /// <summary>
    /// Guards AddBonus so that its coins are added at most once.
    /// </summary>
    private bool isAdded;
    /// <summary>
    /// Reset on each ad click and set by a rewarded event; AdClosed grants nothing unless it is
    /// true, and AdLoaded stops touching the button once it is.
    /// </summary>
    private bool isAdRewarded = false;
    private bool isAdButtonClicked;
    /// <summary>
    /// Also suppresses the interstitial in TryShowInterstialAd, so the two ad kinds never appear on
    /// the same visit.
    /// </summary>
    private bool isShowAdBtn;
    private bool isChapterEnd;
    /// <summary>
    /// Snapshot of the placement's readiness when the view was built; OnWatchAdClicked refreshes it
    /// at click time.
    /// </summary>
    private bool isLoaded;
    /// <summary>
    /// Starts as Coin_25 and is replaced in SetViewStatus before anything reads it.
    /// </summary>
    private GiftType mCurGiftType = GiftType.Coin_25;
    private bool isLastLevel = false;

    /// <summary>
    /// Filled by ObjectManager.GetRangeObjects for the current level; either may be null.
    /// </summary>
    private ICollectable preCollectableObject;
    private ICollectable nextCollectableObject;

    /// <summary>
    /// Looping pulse on the video button; every writer kills the old sequence before creating a new
    /// one, so only one loop runs at a time.
    /// </summary>
    private Sequence watchVideo = null;

    public override DialogType DialogType
    {
        get { return DialogType.LevelClearDialog; }
    }

    /// <summary>
    /// Timer that advances to the next level after a rewarded ad; WillClose stops it so it cannot
    /// fire on a closed dialog.
    /// </summary>
    private Coroutine nextCoroutine = null;

    public override void Initialize(DialogContext context)
    {
        // Must come first, because the steps below read dialogContext.
        base.Initialize(context);

        currentLevelOrder = dialogContext.LevelOrder;
        // Chapter end selects the ChapterClear ad placement and the larger reward of 35 instead of
        // 30.
        isChapterEnd = UserStrategy.IsChapterEnd(currentLevelOrder);
        this.isLastLevel = dialogContext.IsLastLevel;
        ObjectManager.GetRangeObjects(currentLevelOrder, out preCollectableObject, out nextCollectableObject);
        
        SetViewStatus();
        RegAdsEvents();

        InitializeGoods();

        IapStrategy.AddPlayedLevelDay();

        Reg.EventDispatcher.DispatchEvent(AppEventType.LevelClearDialogStartShow);
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_show");

        // Runs last because it reads isShowAdBtn, which SetViewStatus sets.
        TryShowInterstialAd();
    }

    private void AddBonus()
    {
        if (isAdded)
        {
            return;
        }

        isAdded = true;

        // Uses willAddDiamonds with an empty completion callback.
        PlayAddDiamondsAnim(willAddDiamonds, () =>
        {
        });
    }

    private void SetViewStatus()
    {
        var boostUntilDay = CPlayerPrefs.GetInt("boost_until_day", 0);
        // Shown while the saved boost day is at least the current level, e.g. a stored 12 shows it
        // on level 10; the default 0 hides it on every level from 1 up.
        this.boostText.gameObject.SetActive(boostUntilDay >= currentLevelOrder);

        // At a chapter end the button shows whatever the strategy says.
        isShowAdBtn = UserStrategy.ShouldShowLevelClearAd(currentLevelOrder) || isChapterEnd;
        isLoaded = isChapterEnd ? AppHintRewardAd.ChapterClear.IsLoadedWhenShow() : AppHintRewardAd.LevelClear.IsLoadedWhenShow();

        if (isChapterEnd)
        {
            mCurGiftType = GiftType.DoubleCoins;
        }
        else
        {
            mCurGiftType = GiftManager.Instance.GetWinpageGiftType();
        }

        // Level 5 shows "4" and "5"; level 1 shows an empty previous label and "1"; level 0 leaves
        // both empty.
        lastdayText.text = currentLevelOrder > 1 ? (currentLevelOrder - 1).ToString() : string.Empty;
        todayText.text = currentLevelOrder > 0 ? currentLevelOrder.ToString() : string.Empty;

        if (isShowAdBtn)
        {
            watchVideoBtn.gameObject.SetActive(true);
            // When no ad is ready yet, the button still appears, but disabled with a loading
            // spinner until AdLoaded enables it.
            watchVideoBtn.interactable = isLoaded;

            watchVideoLoading.gameObject.SetActive(!isLoaded);
            videoImage.gameObject.SetActive(isLoaded);

            Reg.PlatformAPI.ReportEvent("level_clear", "show_adbtn", this.mCurGiftType.ToString());
            Reg.PlatformAPI.ReportEvent("level_clear", "adbtn_fill", this.mCurGiftType.ToString());
        }
        else
        {
            watchVideoBtn.gameObject.SetActive(false);
        }

        // Must follow the gift-type choice above, since the layout depends on it.
        SetVideoButtonType();

        this.nextLevelButton.onClick.AddListener(OnNextButtonClicked);
        this.watchVideoBtn.onClick.AddListener(OnWatchAdClicked);
        this.shopButton.onClick.AddListener(OnShopClicked);
        if (this.isLastLevel)
        {
            this.nextLevelText.text = "ALL LEVELS CLEARED";
            // On the last level the continue button reads the all-cleared text instead of
            // continuing to a new level.
            this.nextLevelButton.gameObject.SetActive(true);
        }
        else
        {
            this.nextLevelText.text = "CONTINUE";
        }

        ShowAdsIfNeeded();
    }

    private void InitializeGoods()
    {
        if (nextCollectableObject != null)
        {
            // With no earlier collectable, progress is measured from level 0.
            this.preGetGoodsLevel = preCollectableObject == null ? 0 : preCollectableObject.GetUnlockLevel();
            this.nextGetGoodsLevel = this.nextCollectableObject.GetUnlockLevel();

            if (this.currentLevelOrder == this.nextGetGoodsLevel)
            {
                this.isDoProgressAnim = false;
            }
        }
       
        else
        {
            this.preGetGoodsLevel = nextGetGoodsLevel = 0;
        }
    }

	/// <summary>
	/// The spin, box and coin gifts share one RectTransform, so each layout sets its own size and
	/// height. Any other gift type leaves the button as authored.
	/// </summary>
	private void SetVideoButtonType()
	{
		var coinImageRectTransform = this.coinImageInVideoBtn.GetComponent<RectTransform>();
        switch (this.mCurGiftType)
		{
            case GiftType.SpinReward:
                if (luckySpin) {
                    luckySpin.SetLoop(true);
                }
				reminderTextInVideoBtn.text = "SPIN";
				coinImageInVideoBtn.gameObject.SetActive(false);
				coinText.gameObject.SetActive(false);
				luckySpinContainer.SetActive(true);
				break;
            case GiftType.SpinReward_Box:
				if(luckySpin) {
					luckySpin.SetLoop(true);
				}
				reminderTextInVideoBtn.text = "OPEN";
				luckySpinContainer.SetActive(false);
				coinText.gameObject.SetActive(false);
				this.coinImageInVideoBtn.sprite = boxIcon;
				// The box icon is 172x171 raised to y=40; the coin layout resets it to 130x130 at
				// y=72.
				coinImageRectTransform.sizeDelta = new Vector2(172, 171);
				coinImageRectTransform.anchoredPosition = new Vector2(coinImageRectTransform.anchoredPosition.x, 40);
				break;
            case GiftType.Coin_25:
            case GiftType.DoubleCoins:
				coinImageInVideoBtn.gameObject.SetActive(true);
				coinText.gameObject.SetActive(true);
				luckySpinContainer.SetActive(false);
				var coinTextRectTransform = this.coinText.GetComponent<RectTransform>();
				coinTextRectTransform.anchoredPosition = new Vector2(0, coinTextRectTransform.anchoredPosition.y);
				// Shows +35 at a chapter end and +30 otherwise, matching the amounts AdClosed
				// grants.
				this.coinText.text = string.Format("+{0}", isChapterEnd? 35: 30);
				reminderTextInVideoBtn.text = "CLAIM";
				coinImageRectTransform.sizeDelta = new Vector2(130,130);
				coinImageRectTransform.anchoredPosition = new Vector2(coinImageRectTransform.anchoredPosition.x, 72);
				break;
			default:
                break;
        }
	}

    /// <summary>
    /// Spin gifts open the spin reward dialog on top of this one. Coin gifts start the matching
    /// placement's video only if it is already loaded.
    /// </summary>
    private void OnGiftGot()
    {
		switch (this.mCurGiftType)
		{
			
			case GiftType.SpinReward:
			case GiftType.SpinReward_Box:
				DialogManager.ShowDialog(DialogType.SpinRewardDialog, new DialogContext("levelClearDialog"), DialogShowOption.STACK);
				break;
			case GiftType.Coin_25:
				if (AppHintRewardAd.LevelClear.IsLoadedWhenShow())
				{
					VideoController.Instance.TryLookVideo("level_clear");
				}
				break;
			case GiftType.DoubleCoins:
				if (AppHintRewardAd.ChapterClear.IsLoadedWhenShow())
				{
					VideoController.Instance.TryLookVideo("chapter_clear");
				}
				break;
            default:
                break;
		}
	}

    protected override void WillClose()
    {
        // Handlers and ad listeners go first so that late ad callbacks cannot act on a closing
        // dialog.
        this.RemoveAllButtonHandlers();
        this.RemoveAdsEvents();
        if (this.inHouseCoroutine != null)
        {
            StopCoroutine(this.inHouseCoroutine);
            this.inHouseCoroutine = null;
        }

        if (this.nextCoroutine != null)
        {
            StopCoroutine(this.nextCoroutine);
            this.nextCoroutine = null;
        }

        if(this.dialogContext != null && this.dialogContext.FloatVideoAd != null)
        {
            this.dialogContext.FloatVideoAd.Destroy();
        }

        // Also stops coroutines on this component beyond the two tracked above.
        StopAllCoroutines();
        this.watchVideo.Kill(false);

        // The end-show event is sent only after the base close has run.
        base.WillClose();
        Reg.EventDispatcher.DispatchEvent(AppEventType.LevelClearDialogEndShow);
    }

    public override void OnEscapeClose()
    {
        // Back goes home with a blind transition instead of advancing to the next level.
        base.OnEscapeClose();

        SceneNavigator.GoHome(false, TransitionType.Blind);
    }

    //广告相关
    private void RegAdsEvents()
    {
        // Handlers are bound by method name, so these strings must match the methods below and the
        // removals in RemoveAdsEvents.
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearLoaded, "OnLevelClearLoaded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearRewarded, "OnLevelClearRewarded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.LevelClearClosed, "OnLevelClearClosed", this);

        Reg.EventDispatcher.AddEventListener(AppEventType.ChapterClearLoaded, "OnChapterClearLoaded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ChapterClearRewarded, "OnChapterClearRewarded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ChapterClearClosed, "OnChapterClearClosed", this);
    }

    private void RemoveAdsEvents()
    {
        // Called from WillClose, and from AdClosed once a reward is granted so that a repeated
        // closed event cannot grant again.
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearLoaded, "OnLevelClearLoaded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearRewarded, "OnLevelClearRewarded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LevelClearClosed, "OnLevelClearClosed", this);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChapterClearLoaded, "OnChapterClearLoaded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChapterClearRewarded, "OnChapterClearRewarded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ChapterClearClosed, "OnChapterClearClosed", this);
    }

    private void RemoveAllButtonHandlers()
    {
        // Called only from WillClose.
        this.nextLevelButton.onClick.RemoveAllListeners();
        this.shopButton.onClick.RemoveAllListeners();
        this.watchVideoBtn.onClick.RemoveAllListeners();
    }

    // 弹框动画
    protected override void DoOpenAction()
    {
        // Hides the continue button before the base open runs, so it starts invisible and the
        // sequence below reveals it.
        this.nextLevelButton.transform.localScale = Vector3.zero;
        var cg = nextLevelButton.GetComponent<CanvasGroup>();
        cg.alpha = 0;

        base.DoOpenAction();

        tweener = DOTween.Sequence();
        tweener.AppendInterval(1f);
        var preLevel = currentLevelOrder - 1;
        // Counts a local value from the previous level to the current one over 0.6 s, inside a 1 s
        // opening interval.
        tweener.Join(DOTween.To(() => preLevel, x => preLevel = x, currentLevelOrder, 0.6f));

        var nextButtonSeq = DOTween.Sequence();
        // With a loaded ad, the pulse starts at 0 s and the particles at 0.5 s. The continue
        // button scales in at 1.5 s while fading over 0.5 s. With the ad button shown but not
        // loaded, the button appears at once. Without the ad button, it appears after 0.5 s.
        if (this.isShowAdBtn)
        {
            if (this.isLoaded)
            {
                nextButtonSeq.AppendCallback(() =>
                {
                    this.watchVideo.Kill(false);
                    this.watchVideo = DOTween.Sequence();
                    this.watchVideo.AppendInterval(0.5f);
                    this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
                    this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1f, 0.2f));
                    this.watchVideo.AppendInterval(0.1f);

                    this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
                    this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1f, 0.2f));
                    this.watchVideo.AppendInterval(0.1f);

                    // Each cycle is 0.5 + 0.2 + 0.2 + 0.1 + 0.2 + 0.2 + 0.1 = 1.5 s with two 1.1x
                    // bumps; -1 makes it loop until killed.
                    this.watchVideo.SetLoops(-1);
                });

                nextButtonSeq.AppendInterval(.5f);

                nextButtonSeq.AppendCallback(() =>
                {
                    this.videoImageParticle.gameObject.SetActive(true);
                    this.videoImageParticle.Play();
                });

                nextButtonSeq.AppendInterval(1f);
            }

            nextButtonSeq.Append(this.nextLevelButton.transform.DOScale(1, 0.3f));

            nextButtonSeq.Join(cg.DOFade(1, 0.5f));
        }
        else
        {
            nextButtonSeq.AppendInterval(.5f);
            nextButtonSeq.Append(this.nextLevelButton.transform.DOScale(1, 0.5f));
            nextButtonSeq.Join(cg.DOFade(1, 0.5f));
        }
    }

    protected override void DoCloseAction()
    {
        // Closes without a closing animation by going straight to DidClose.
        this.DidClose();
    }

    /// <summary>
    /// Repeats the pulse and particle steps of DoOpenAction for an ad that becomes ready after the
    /// dialog opened.
    /// </summary>
    private void WatchAdAnim()
    {
        var seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            this.watchVideo.Kill(false);
            this.watchVideo = DOTween.Sequence();
            this.watchVideo.AppendInterval(0.5f);
            this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
            this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1f, 0.2f));
            this.watchVideo.AppendInterval(0.1f);

            this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1.1f, 0.2f));
            this.watchVideo.Append(this.watchVideoBtn.gameObject.transform.DOScale(1f, 0.2f));
            this.watchVideo.AppendInterval(0.1f);

            this.watchVideo.SetLoops(-1);
        });

        seq.AppendInterval(.5f);

        seq.AppendCallback(() =>
        {
            this.videoImageParticle.gameObject.SetActive(true);
            this.videoImageParticle.Play();
        });

        seq.AppendInterval(1f);
    }

    private void OnClaimGoodsClicked()
    {
        // Goes home without a transition.
        SceneNavigator.GoHome(false, TransitionType.None);
    }

    private void OnShopClicked()
    {
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_head_coin");
        SoundHelper.Button();

        DialogContext shopContext = new DialogContext("levelClearDialog");
        // Stacks the shop over this dialog, so the level-clear dialog stays underneath.
        DialogManager.ShowDialog(DialogType.ShopDialog, shopContext, DialogShowOption.STACK);

        Reg.PlatformAPI.ReportEvent("level_clear", "click_shop", GameData.CurrentLevel.ToString());
        UserBehaviorUtil.TrackUserBehavior("level_clear", "click_shop", GameData.GetLevelName(currentLevelOrder));
    }

    //开始下一关
    private void OnNextButtonClicked()
    {
        SoundHelper.Button();
        if (!this.ShowInHouseAd())
        {
            this.Close();
            var isChapterWillUnlock = CPlayerPrefs.GetBool("is_chapter_unlock_" + currentLevelOrder, false);
            // The chapter list appears once per chapter. Example: the chapter ends at 20, max
            // passed is 20 and the flag is unset, so the list opens and the flag is saved.
            // Replaying level 20 later dispatches NextLevelClick instead.
            if (GameData.GetChapterByLevel(currentLevelOrder).endLevel == currentLevelOrder && currentLevelOrder == GameData.MaxPassedLevel && !isChapterWillUnlock)
            {
                ChapterListDialogContext context = new ChapterListDialogContext(Story.stickman, true, null);
                DialogManager.ShowDialog(DialogType.ChapterListDialog, context, DialogShowOption.STACK);
                SceneNavigator.ShowTransation(null, TransitionType.Blind);
                CPlayerPrefs.SetBool("is_chapter_unlock_" + currentLevelOrder, true);
                CPlayerPrefs.Save();
            }
            else
            {
                Reg.EventDispatcher.DispatchEvent(AppEventType.NextLevelClick);
            }

            Reg.PlatformAPI.ReportEvent("level_clear", "click_next", this.isChapterEnd.ToString());
            UserBehaviorUtil.TrackUserBehavior("level_clear", "next_level", GameData.GetLevelName(currentLevelOrder));
        }

        // Recorded on every click, including clicks that only opened the in-house ad.
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_continue");
    }

    private void OnWatchAdClicked()
    {
        this.isAdButtonClicked = true;

        // Rechecked at click time because readiness may have changed since the view was built;
        // without a loaded ad only the reporting below runs.
        isLoaded = isChapterEnd ? AppHintRewardAd.ChapterClear.IsLoadedWhenShow() : AppHintRewardAd.LevelClear.IsLoadedWhenShow();
        if (isLoaded)
        {
            // Cleared so that AdClosed grants only for this viewing.
            this.isAdRewarded = false;
            this.watchVideo.Kill(false);
            this.watchVideo = null;

            // Disabled so a second tap cannot start another video while this one plays.
            this.watchVideoBtn.interactable = false;

            VideoController.Instance.TryLookVideo(isChapterEnd? "chapter_clear" : "level_clear");

            string adName = string.Empty;
            switch (this.mCurGiftType)
            {
                case GiftType.SpinReward:
                    adName = "Finish_luckyspin_click";
                    break;
                case GiftType.SpinReward_Box:
                    adName = "Finish_luckybox_click";
                    break;
                // Covers Coin_25 and DoubleCoins.
                default:
                    adName = "Finish_double_click";
                    break;
            }
            FirebaseAnalyticsUtil.recordUserBehavior(adName);
        }

        Reg.PlatformAPI.ReportEvent("level_clear", "click_adbtn", this.mCurGiftType.ToString());

        UserBehaviorUtil.TrackUserBehavior("level_clear", "watch_video", GameData.GetLevelName(currentLevelOrder));

        RemoteAnalytics.LogLFVideoAdShow();
    }

    //广告回调
    void OnLevelClearLoaded(AppEvent data)
    {
        // Loaded events are filtered by placement, but rewarded and closed events from either
        // placement are handled alike.
        if (!isChapterEnd)
        {
            AdLoaded();
        }
    }

    void OnLevelClearRewarded(AppEvent data)
    {
        AdRewarded();
    }

    void OnLevelClearClosed(AppEvent data)
    {
        AdClosed();
    }

    void OnChapterClearLoaded(AppEvent data)
    {
        if (isChapterEnd)
        {
            AdLoaded();
        }
    }

    void OnChapterClearRewarded(AppEvent data)
    {
        AdRewarded();
    }

    void OnChapterClearClosed(AppEvent data)
    {
        AdClosed();
    }

    private void AdLoaded()
    {
        // Ignored once a reward has arrived, so the button is not brought back after it was
        // hidden.
        if (!isAdRewarded && null != this.watchVideoBtn)
        {
            this.watchVideoBtn.gameObject.SetActive(true);
            this.watchVideoBtn.interactable = true;
            this.watchVideoLoading.gameObject.SetActive(false);
            this.videoImage.gameObject.SetActive(true);
            this.WatchAdAnim();
        }
    }

    private void AdRewarded()
    {
        this.isAdRewarded = true;

        HideAdButton();

        Reg.PlatformAPI.ReportEvent("level_clear", "ad_rewarded", this.mCurGiftType.ToString());

        FirebaseAnalyticsUtil.SendEvent("reward_clk", "");
    }

    /// <summary>
    /// Chapter end grants 35 and advances after 6.3 s. Coin_25 grants 30 and advances after 3 s.
    /// Other gift types open the spin reward dialog without advancing. Closing without a reward
    /// changes nothing.
    /// </summary>
    private void AdClosed()
    {
        if (!isAdRewarded)
        {
            return;
        }

        HideAdButton();

        if (watchVideoBtn == null)
        {
            return;
        }

        // Removing the listeners here stops a repeated closed event from granting the coins twice.
        this.RemoveAdsEvents();

        if (isChapterEnd)
        {
            PlayAddDiamondsAnim(35);
            this.nextCoroutine = Timer.Schedule(6.3f, OnNextButtonClicked, this);
        }
        else
        {
            if (this.mCurGiftType != GiftType.Coin_25)
            {
                DialogManager.ShowDialog(DialogType.SpinRewardDialog, new DialogContext("levelClearDialog"), DialogShowOption.STACK);
            }
            else
            {
                PlayAddDiamondsAnim(30);
                this.nextCoroutine = Timer.Schedule(3, OnNextButtonClicked, this);
            }
        }
    }

    private void HideAdButton()
    {
        if (watchVideoBtn != null)
        {
            watchVideoBtn.gameObject.SetActive(false);
        }
    }

    private void PlayAddDiamondsAnim(int diamonds, TweenCallback callback = null)
    {
        // Delegates to AddDiamondsDialog; the callback is optional.
        AddDiamondsDialog.AddDiamonds(diamonds, callback);
    }

    /// <summary>
    /// When the strategy allows and an interstitial is loaded, it is shown after 0.7 s and its show
    /// time is recorded. Otherwise only a load is requested.
    /// </summary>
    private void TryShowInterstialAd()
    {
        if (this.isShowAdBtn)
        {
            return;
        }   

        if (UserStrategy.ShouldShowInterstialAd(this.currentLevelOrder))
        {
            if (AppInterstialAd.isAdLoadedWhenShow(AdViewIDConstants.Interstitial))
            {
                // Scheduled on this component, so StopAllCoroutines in WillClose also covers this
                // delay.
                Timer.Schedule(0.7f, () =>
                {
                    AppInterstialAd.ShowAd(AdViewIDConstants.Interstitial);
                    CPlayerPrefs.RecordInterstialShowTime();
                    Reg.PlatformAPI.ReportEvent("level_clear", "inters_show", this.isChapterEnd.ToString());
                    UserBehaviorUtil.TrackUserBehavior("level_clear", "intertitial_show", GameData.GetLevelName(currentLevelOrder));

                    FirebaseAnalyticsUtil.recordUserBehavior("Finish_interstitial_ad_show");
                }, this);
            }
            else
            {
                AppInterstialAd.LoadAd(AdViewIDConstants.Interstitial);
            }
        }
    }

    public void DiaryAniCallBack()
    {
        
    }

    /// <summary>
    /// The 3 s in-house ad timer; WillClose stops it.
    /// </summary>
    private Coroutine inHouseCoroutine = null;

    private void ShowAdsIfNeeded()
    {
        // The float ad appears right away, and the in-house ad is tried 3 s later.
        ShowFloatVideoAd();

        inHouseCoroutine = Timer.Schedule(3f, () =>
{
    ShowInHouseAd();
}, this);
    }

    /// <summary>
    /// Limits the in-house ad to one showing per dialog.
    /// </summary>
    private bool isInHouseAdShown = false;
    /// <summary>
    /// Returns true only when it actually displayed the ad. It returns false if the ad was already
    /// shown or no loaded large image exists.
    /// </summary>
    private bool ShowInHouseAd()
    {
        if(this.isInHouseAdShown)
        {
            return false;
        }

        if (this.dialogContext != null && dialogContext.InHouseAdLargeImg != null && dialogContext.InHouseAdLargeImg.IsLoaded())
        {
            InHouseAdDialog.ShowAd(dialogContext.InHouseAdLargeImg);
            isInHouseAdShown = true;
            return true;
        }

        return false;
    }

    private void ShowFloatVideoAd()
    {
        if (this.dialogContext != null && dialogContext.FloatVideoAd != null)
        {
            // Does nothing when the context carries no float ad.
            dialogContext.FloatVideoAd.ShowAtRandomPosition(floatVideoAdPositions);
        }
    }
}
