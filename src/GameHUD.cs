/*
 * Drives the in-game heads-up display: it holds references to the top-bar and side buttons, wires
 * their clicks to dialogs, dispatcher events and analytics, and shows or hides them by story and
 * level. Initialize must run first, because it records the story and page name that SetData, the
 * click handlers and SendAnalytics all read. SetData then fills the mission label and picks which
 * buttons are visible. StartAnimation slides the visible buttons in or out, and the bomb methods
 * animate cloned icons. Dispose undoes the listeners and stops tweens and coroutines.
 */
using DG.Tweening;
using static Reg;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameHUD : MonoBehaviour
{
    public RectTransform navBarTransform;

    public RectTransform bottomTransform;

    [SerializeField]
    private Button pauseButton;

    [SerializeField]
    private Button extraButton;

    [SerializeField]
    private Button feedbackButton;

    [SerializeField]
    private Button howToPlayButton;

    [SerializeField]
    private Button shuffleButton;

    [SerializeField]
    private Button hintButton;

    [SerializeField]
    private Button shopButton;

    [SerializeField]
    public Button bombButton;

    [SerializeField]
    private Text bombFree;

    [SerializeField]
    private Text bombCoin;

    [SerializeField]
    private Image bombIcon;

    [SerializeField]
    private Button luckySpinButton;

    [SerializeField]
    private Button freeCoinsButton;

    [SerializeField]
    private Button levelListButton;

    [SerializeField]
    private Text missionText;

    [SerializeField]
    private Image topPanelCoinIconImage;

    [SerializeField]
    private Image topPanelBg;

    [SerializeField]
    private HintWarnAnimation hintWarnAnimation;

    [SerializeField]
    private ParticleSystem BombAnimPrefab;

    [SerializeField]
    private Image hardImage;

    [SerializeField]
    private Image boxImage;

    /// <summary>
    /// Set only by SetData and cleared by Dispose; the feedback and hint handlers read its
    /// LevelOrder, so they need SetData to have stored a value first.
    /// </summary>
    private LevelProgressInfo levelProgressInfo;

    [SerializeField]
    private GameObject specialOfferEntry;

    /// <summary>
    /// Holds only the most recent bomb icon sequence; each bomb animation overwrites it, so Dispose
    /// can kill only the latest one.
    /// </summary>
    private Sequence tweener;

    private Story currentStory;

    /// <summary>
    /// Page key resolved from the story in Initialize and passed as the first argument of every
    /// analytics report.
    /// </summary>
    private string currentPageName;

    /// <summary>
    /// Dispatcher listeners are registered by method name string, so these strings must stay in
    /// step with the handler methods below and with the identical strings in Dispose.
    /// </summary>
    public void Initialize(Story story)
    {
        currentPageName = PageName.GetPageNameByStory(story);
        currentStory = story;
        Reg.EventDispatcher.AddEventListener(AppEventType.ExtraRewardCollected, "OnExtraRewardCollected", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.SHOW_FLOAT_IAP_GUIDE, "ShowFloatIAPGuide", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.BombCountChange, "OnBombCountChange", this);
        // Pause, shop, shuffle, hint, lucky spin and bomb buttons are used without a null check
        // and must be assigned; extra, feedback, how-to-play, level list and free coins are
        // optional.
        pauseButton.onClick.AddListener(OnPauseClicked);
        if (null != extraButton)
        {
            extraButton.onClick.AddListener(OnExtraClicked);
        }
        if (null != feedbackButton)
        {
            feedbackButton.onClick.AddListener(OnFeedbackClicked);
        }
        if (null != howToPlayButton)
        {
            howToPlayButton.onClick.AddListener(OnHowToPlayClicked);
        }
        if (null != levelListButton)
        {
            levelListButton.onClick.AddListener(OnLevelListClicked);
        }
        shopButton.onClick.AddListener(OnShopClicked);
        shuffleButton.onClick.AddListener(OnShuffleClicked);
        hintButton.onClick.AddListener(OnHintClicked);
        luckySpinButton.onClick.AddListener(OnLuckySpinClicked);
        if (freeCoinsButton != null)
        {
            freeCoinsButton.onClick.AddListener(OnFreeCoinsClicked);
        }
        bombButton.onClick.AddListener(OnBombClicked);
        // In the stickman story after escaping, the top panel background is faded to zero alpha
        // with a zero duration, so it vanishes immediately.
        if (Story.stickman == currentStory && GameData.IsEscaped)
        {
            topPanelBg.DOFade(0f, 0f);
        }
        // The offer entry starts visible only inside the IAP guide time window; ShowFloatIAPGuide
        // can still switch it on later.
        bool isShown = IapStrategy.IsInIAPGuideShowTime();
        specialOfferEntry.SetActive(isShown);
    }

    /// <summary>
    /// Mirrors Initialize. RemoveAllListeners also clears any other onClick listeners that were
    /// attached to these buttons.
    /// </summary>
    public void Dispose()
    {
        if (tweener != null)
        {
            tweener.Kill();
        }
        tweener = null;
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ExtraRewardCollected, "OnExtraRewardCollected", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SHOW_FLOAT_IAP_GUIDE, "ShowFloatIAPGuide", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.BombCountChange, "OnBombCountChange", this);
        pauseButton.onClick.RemoveAllListeners();
        if (null != extraButton)
        {
            extraButton.onClick.RemoveAllListeners();
        }
        if (null != feedbackButton)
        {
            feedbackButton.onClick.RemoveAllListeners();
        }
        if (null != howToPlayButton)
        {
            howToPlayButton.onClick.RemoveAllListeners();
        }
        if (null != levelListButton)
        {
            levelListButton.onClick.RemoveAllListeners();
        }
        shopButton.onClick.RemoveAllListeners();
        shuffleButton.onClick.RemoveAllListeners();
        hintButton.onClick.RemoveAllListeners();
        luckySpinButton.onClick.RemoveAllListeners();
        if (freeCoinsButton != null)
        {
            freeCoinsButton.onClick.RemoveAllListeners();
        }
        bombButton.onClick.RemoveAllListeners();
        levelProgressInfo = null;
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns without storing anything when either missionText or progressInfo is null, so
    /// levelProgressInfo keeps its earlier value in that case.
    /// </summary>
    public void SetData(LevelProgressInfo progressInfo)
    {
        if (missionText == null || progressInfo == null)
        {
            return;
        }
        levelProgressInfo = progressInfo;
        int currentLevelOrder = levelProgressInfo.LevelOrder;
        if (null != missionText)
        {
            if (currentStory == Story.uniform)
            {
                // Uniform level orders carry a 20000 offset, so an order of 20005 is shown as "5".
                missionText.text = string.Format("{0}", currentLevelOrder - 20000);
            }
            else if (currentStory == Story.challenge)
            {
                // Challenge levels are shown out of three, e.g. order 2 gives "2/3".
                missionText.text = string.Format("{0}/3", currentLevelOrder);
            }
            else
            {
                missionText.text = string.Format("{0}", currentLevelOrder);
            }
        }
        // Non-challenge stories use the level-based rules; challenge mode uses its own day and
        // level counters instead.
        if (currentStory != Story.challenge)
        {
            SetNormalButtons(currentLevelOrder);
        }
        else
        {
            if (null != freeCoinsButton)
            {
                // Free coins stay hidden only on level 1 of day 1; any later level or day shows
                // them.
                freeCoinsButton.gameObject.SetActive(ChallengeGameData.CurrentLevel > 1 || ChallengeGameData.CurrentDay > 1);
            }
            if (null != extraButton)
            {
                extraButton.gameObject.SetActive(false);
            }
            if (ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
            {
                shuffleButton.gameObject.SetActive(false);
            }
            else
            {
                shuffleButton.gameObject.SetActive(true);
            }
        }
        // The hint button is hidden for every story, and the bomb label is refreshed in the same
        // pass.
        hintButton.gameObject.SetActive(false);
        OnFreeBombUsed();
    }

    /// <summary>
    /// Returns before changing any button when pauseButton is missing.
    /// </summary>
    private void SetNormalButtons(int currentLevelOrder)
    {
        if (null == pauseButton)
        {
            return;
        }
        // Pause appears once all guides are done, or from level order 3 onward even if they are
        // not.
        pauseButton.gameObject.SetActive(GuideManager.IsAllGuidesCompleted || currentLevelOrder >= 3);
        shuffleButton.gameObject.SetActive(UserStrategy.ShouldShowShuffleBtn(currentLevelOrder));
        if (null != extraButton)
        {
            // The extra button is limited to the stickman story. CheckExtraWords runs right after,
            // because it acts only when the button is active.
            extraButton.gameObject.SetActive(currentStory == Story.stickman && UserStrategy.ShouldExtraBtn(currentLevelOrder));
            CheckExtraWords();
        }
        if (null != feedbackButton)
        {
            // Feedback uses the same rule as the how-to-play button below, so the two show and
            // hide together.
            feedbackButton.gameObject.SetActive(UserStrategy.ShouldHowToPlayBtn(currentLevelOrder));
        }
        if (null != howToPlayButton)
        {
            howToPlayButton.gameObject.SetActive(UserStrategy.ShouldHowToPlayBtn(currentLevelOrder));
        }
        if (freeCoinsButton != null)
        {
            if (currentStory == Story.uniform)
            {
                // The uniform story always shows free coins; other stories follow the level-based
                // rule.
                freeCoinsButton.gameObject.SetActive(true);
            }
            else
            {
                freeCoinsButton.gameObject.SetActive(UserStrategy.ShouldShowFreeHintBtn(currentLevelOrder));
            }
        }
        luckySpinButton.gameObject.SetActive(UserStrategy.ShouldShowLuckySpinBtn(currentLevelOrder));
        bombButton.gameObject.SetActive(UserStrategy.ShouldShowBombBtn(currentLevelOrder));
    }

    /// <summary>
    /// Expects an ExtraButtonAnim on the extra button. Plays the collect-reward animation while
    /// CheckProgress reports true and stops it otherwise.
    /// </summary>
    private void CheckExtraWords()
    {
        if (null != extraButton && extraButton.gameObject.activeSelf)
        {
            ExtraButtonAnim anim = extraButton.GetComponent<ExtraButtonAnim>();
            if (anim.CheckProgress())
            {
                anim.PlayCollectRewardAnim();
            }
            else
            {
                anim.StopCollectRewardAnim();
            }
        }
    }

    private void OnExtraRewardCollected(AppEvent evt)
    {
        CheckExtraWords();
    }

    /// <summary>
    /// Each button passes through DoAnimWith, so hidden buttons are skipped. On enter, free coins
    /// go through ShowFreeCoinsButton, which also needs a loaded ad. The hint shake timer is reset
    /// at the end.
    /// </summary>
    public void StartAnimation(bool isEnter)
    {
        DoAnimWith(pauseButton.gameObject, isEnter);
        if (null != extraButton)
        {
            DoAnimWith(extraButton.gameObject, isEnter);
        }
        if (null != feedbackButton)
        {
            DoAnimWith(feedbackButton.gameObject, isEnter);
        }
        if (null != howToPlayButton)
        {
            DoAnimWith(howToPlayButton.gameObject, isEnter);
        }
        if (null != shuffleButton)
        {
            DoAnimWith(shuffleButton.gameObject, isEnter);
        }
        if (null != hintButton)
        {
            DoAnimWith(hintButton.gameObject, isEnter);
        }
        if (null != bombButton)
        {
            DoAnimWith(bombButton.gameObject, isEnter);
        }
        if (freeCoinsButton != null)
        {
            if (isEnter)
            {
                ShowFreeCoinsButton();
            }
            else
            {
                DoAnimWith(freeCoinsButton.gameObject, isEnter);
            }
        }
        ResetHintShakeAnim();
    }

    /// <summary>
    /// Inactive objects and objects without a MoveAnimation are left untouched. Dismiss receives no
    /// completion callback.
    /// </summary>
    private void DoAnimWith(GameObject go, bool isEnter)
    {
        if (go.activeSelf)
        {
            MoveAnimation move = go.GetComponent<MoveAnimation>();
            if (null != move)
            {
                if (isEnter)
                {
                    move.Show();
                }
                else
                {
                    move.Dismiss(null);
                }
            }
        }
    }

    /// <summary>
    /// The int payload is not read; the entry is shown, its status refreshed, and the show is
    /// logged to two analytics sinks.
    /// </summary>
    private void ShowFloatIAPGuide(AppEvent<int> evt)
    {
        specialOfferEntry.SetActive(true);
        FloatIAPGuideButton guideButton = specialOfferEntry.GetComponent<FloatIAPGuideButton>();
        guideButton.Checkstatus();
        FirebaseAnalyticsUtil.recordUserBehavior("iap_float_btn_show");
        IapEvent.LogFloatShow();
    }

    private void OnBombCountChange(AppEvent evt)
    {
        OnFreeBombUsed();
    }

    private void OnPauseClicked()
    {
        SoundHelper.Button();
        // Dialogs from this HUD are opened with the STACK option and the "main" context source.
        DialogManager.ShowDialog(DialogType.PauseDialog, new DialogContext("main"), DialogShowOption.STACK);
    }

    private void OnExtraClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ExtraWordsDialog, new DialogContext("main"), DialogShowOption.STACK);
        SendAnalytics("clickextra", "");
    }

    private void OnFeedbackClicked()
    {
        SoundHelper.Button();
        // The preference dialog receives the current level order, so it depends on SetData having
        // run.
        DialogManager.ShowDialog(DialogType.PreferDialog, new PreferDialogContext(levelProgressInfo.LevelOrder,"main"), DialogShowOption.STACK);
        SendAnalytics("feedback", "");
        if (currentStory == Story.stickman)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_feedback");
        }
    }

    private void OnHowToPlayClicked()
    {
        SoundHelper.DialogAppear();
        DialogManager.ShowDialog(DialogType.HowToPlayDialog, new DialogContext("main"), DialogShowOption.STACK);
        SendAnalytics("howplay", "");
        if (currentStory == Story.stickman)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_head_howtoplay");
        }
    }

    private void OnLevelListClicked()
    {
        SoundHelper.Button();
        SceneNavigator.ShowTransation(null, TransitionType.Blind);
        // Chapter ids are turned into a zero-based index by subtracting one, e.g. chapter id 3
        // becomes index 2.
        int curChapter = GameData.GetChapterByLevel(GameData.CurrentLevel).id - 1;
        LevelListDialogBContext context = new LevelListDialogBContext(currentStory, curChapter, "main");
        DialogManager.ShowDialog(DialogType.LevelListDialogB, context, DialogShowOption.STACK);
        SendAnalytics("level_list");
    }

    private void OnShopClicked()
    {
        SoundHelper.Button();
        DialogContext context = new DialogContext("main");
        DialogManager.ShowDialog(DialogType.ShopDialog, context, DialogShowOption.STACK);
        SendAnalytics("coin_shop");
        if (currentStory == Story.stickman)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_head_coins");
        }
    }

    private void OnShuffleClicked()
    {
        SoundHelper.Shuffle();
        EventDispatcher.DispatchEvent(AppEventType.ClickShuffle);
        SendAnalytics("shuffle");
    }

    private void OnHintClicked()
    {
        // The hint button's world position travels as the event payload. The stickman event name
        // is suffixed with the hint-use count for the current level.
        EventDispatcher.DispatchEvent(AppEventType.ClickHint, hintButton.transform.position);
        if (currentStory == Story.stickman)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_hint_" + UserBehaviour.Instance.GetUseHintCount(levelProgressInfo.LevelOrder, Story.stickman));
        }
    }

    private void OnFreeCoinsClicked()
    {
        SoundHelper.Button();
        // The side button is dismissed before the event is dispatched and logged.
        HideFreeCoinsButton();
        EventDispatcher.DispatchEvent(AppEventType.ClickFreeHint);
        SendAnalytics("freecoins_side", "click");
    }

    private void OnLuckySpinClicked()
    {
        SoundHelper.Button();
        HideLuckySpinButton();
        DialogManager.ShowDialog(DialogType.LuckySpinDialog, new DialogContext("main"), DialogShowOption.STACK);
        SendAnalytics("luckyspin", "click");
        if (currentStory == Story.stickman)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_click");
        }
    }

    private void OnBombClicked()
    {
        EventDispatcher.DispatchEvent(AppEventType.ClickBomb);
    }

    /// <summary>
    /// Reports to the platform with the page name, then tracks a combined key "eventName_param".
    /// With the default empty param, "shuffle" becomes "shuffle_". The last argument flags the
    /// stickman story.
    /// </summary>
    private void SendAnalytics(string eventName, string param = "")
    {
        PlatformAPI.ReportEvent(currentPageName, eventName, param);
        UserBehaviorUtil.TrackUserBehavior(currentPageName, eventName + "_" + param, currentStory == Story.stickman);
    }

    /// <summary>
    /// Returns Vector3.zero when the hint button is not assigned; the bomb getter below follows the
    /// same pattern.
    /// </summary>
    public Vector3 GetHintButtonPosition()
    {
        if (hintButton != null)
        {
            return hintButton.transform.position;
        }
        return Vector3.zero;
    }

    public Vector3 GetBombButtonPosition()
    {
        if (bombButton != null)
        {
            return bombButton.transform.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// The hide is scheduled on a timer owned by this component, 8 seconds after showing. That
    /// timed hide logs its own "hide" event, as the click path does.
    /// </summary>
    public void ShowLuckySpinButton()
    {
        DoAnimWith(luckySpinButton.gameObject, true);
        Timer.Schedule(8f, delegate
        {
            HideLuckySpinButton();
        }, this);
        SendAnalytics("luckyspin", "show");
    }

    public void HideLuckySpinButton()
    {
        if (luckySpinButton != null)
        {
            DoAnimWith(luckySpinButton.gameObject, false);
            SendAnalytics("luckyspin", "hide");
        }
    }

    public void HideFreeCoinsButton()
    {
        if (freeCoinsButton != null)
        {
            DoAnimWith(freeCoinsButton.gameObject, false);
            SendAnalytics("freecoins_side", "hide");
        }
    }

    /// <summary>
    /// The button is animated in only when the free-hint rewarded ad reports it is loaded;
    /// otherwise its state is left as it was.
    /// </summary>
    public void ShowFreeCoinsButton()
    {
        if (freeCoinsButton == null)
        {
            return;
        }
        if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
        {
            DoAnimWith(freeCoinsButton.gameObject, true);
            SendAnalytics("freecoins_side", "show");
            FirebaseAnalyticsUtil.recordUserBehavior(currentPageName + "_freehint_side_show");
        }
    }

    public void ResetHintShakeAnim()
    {
        hintWarnAnimation.ResetCurrentTime();
    }

    public Vector3 GetCoinImagePosition()
    {
        return topPanelCoinIconImage.transform.position;
    }

    /// <summary>
    /// With a positive free count the free label is shown, e.g. 3 gives "FREE(3)", and the coin
    /// label is hidden. Zero or less shows the coin label instead. Returns without change when
    /// either label is missing.
    /// </summary>
    public void OnFreeBombUsed()
    {
        if (null == bombFree || null == bombCoin)
        {
            return;
        }
        int freeBombCount = CurrencyManager.GetFreeBombCount();
        if (freeBombCount > 0)
        {
            bombFree.gameObject.SetActive(true);
            bombFree.text = string.Format("FREE({0})", freeBombCount);
            bombCoin.gameObject.SetActive(false);
        }
        else
        {
            bombFree.gameObject.SetActive(false);
            bombCoin.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only the bomb button's active state is changed; the hint button is not touched.
    /// </summary>
    public void HideBombAndHint()
    {
        bombButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the bomb button is reactivated.
    /// </summary>
    public void ShowBombAndHint()
    {
        bombButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clones the bomb icon under the bomb button and moves it to the target box's world position
    /// over 0.4 seconds. The clone is destroyed when the sequence completes.
    /// </summary>
    public void ReadyBombPatchAnim(LetterBox endBox)
    {
        Image bomb = Object.Instantiate(bombIcon, bombButton.transform);
        tweener = DOTween.Sequence();
        tweener.Append(bomb.transform.DOMove(endBox.transform.position, 0.4f));
        tweener.OnComplete(delegate
        {
            Object.Destroy(bomb.gameObject);
        });
    }

    /// <summary>
    /// Runs the reverse path of the method above: a clone starts at fromPos and flies to the bomb
    /// button over 0.8 seconds, then is destroyed.
    /// </summary>
    public void AddBombAnim(Vector3 fromPos)
    {
        Image bomb = Object.Instantiate(bombIcon, bombButton.transform);
        bomb.transform.position = fromPos;
        tweener = DOTween.Sequence();
        tweener.Append(bomb.transform.DOMove(bombButton.transform.position, 0.8f));
        tweener.OnComplete(delegate
        {
            Object.Destroy(bomb.gameObject);
        });
    }

    public void ShowCollectExtraAnim(string word)
    {
        if (extraButton != null)
        {
            // Requires an ExtraButtonAnim component on the extra button and passes no completion
            // callback.
            extraButton.GetComponent<ExtraButtonAnim>().PlayCollectWordAnim(word, null);
        }
    }

    /// <summary>
    /// Shows the banner only at level order 10; on any other level it is hidden if active. Returns
    /// without change when hardImage is missing.
    /// </summary>
    public void ShowHardImage(int currentLevelOrder)
    {
        if (null == hardImage)
        {
            return;
        }
        if (currentLevelOrder == 10)
        {
            hardImage.gameObject.SetActive(true);
            float screenWidth = Reg.ScreenSize.x;
            float hardImageWidth = hardImage.rectTransform.sizeDelta.x;
            Vector3 localPos = hardImage.rectTransform.localPosition;
            // Starts the image off screen to the left. With local x 0, a screen width of 1080 and
            // an image width of 200, it starts at -640.
            hardImage.rectTransform.localPosition = new Vector3(localPos.x - screenWidth / 2f - hardImageWidth / 2f, localPos.y, 0f);
            Sequence seq = DOTween.Sequence();
            // After a 0.9 second wait it slides back to its recorded x over 0.4 seconds, then
            // settles 24 units further left. A later call takes that resting point as its base.
            seq.AppendInterval(0.9f);
            seq.Append(hardImage.rectTransform.DOLocalMoveX(localPos.x, 0.4f).SetEase(Ease.OutCubic));
            seq.Append(hardImage.rectTransform.DOLocalMoveX(localPos.x - 24f, 0.2f));
        }
        else if (hardImage.gameObject.activeSelf)
        {
            hardImage.gameObject.SetActive(false);
        }
    }
}
