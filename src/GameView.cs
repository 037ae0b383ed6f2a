/*
 * Runs one level of a word-guessing game: Initialize subscribes handlers to the global event
 * dispatcher, and EnterLevel loads the level, restores or regenerates progress and sets up the
 * previewer, operating zone and HUD. Clicked or dragged letters go into inputAnswer and the
 * previewer. Once their count reaches the answer length, input freezes and HandleUserAnswer sorts
 * the word into correct, wrong or illegal. A correct word ends in a Win event. Wrong and illegal
 * words play an animation whose callback clears the shared _freeze and _isHandlingInput gates.
 * Hint and bomb actions spend a free bomb or 60 diamonds, and Dispose must run to remove the
 * listeners.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 游戏界面入口
/// </summary>
public class GameView : MonoBehaviour {
    /// <summary>
    /// Used only in synopsis mode: it fades in during the level intro and out on a win; in normal
    /// mode it is deactivated.
    /// </summary>
    [SerializeField]protected CanvasGroup bgCanvasGroup;
    /// <summary>
    /// In synopsis mode the content is placed one screen height away and slides to y 0 on entry,
    /// then slides back out on a win.
    /// </summary>
    [SerializeField]protected RectTransform contentTransform;
    [SerializeField]protected WordPreviewer wordPreviewer;
    [SerializeField]protected OperatingZone operatingZone;
    [SerializeField]protected Text tips;
    [SerializeField]protected GameHUD hud;
    [SerializeField]protected WordOperationGuide operationGuide;
    [SerializeField]protected WordOperationAnswerGuide operationAnswerGuide;
    /// <summary>
    /// Flashed by HandleExtraAlready when a wrong but valid word was already collected as an extra
    /// word.
    /// </summary>
    [SerializeField]protected Image extraAlreadyFound;
    /// <summary>
    /// EnterLevel activates exactly one of normalContainer and synopsisContainer on each entry.
    /// </summary>
    [SerializeField]public GameObject normalContainer;
    [SerializeField]public GameObject synopsisContainer;

    // 动画序列
    Sequence seq;
    Sequence tweener;

    /// <summary>
    /// Static, so it is shared by every GameView for the life of the static field: only the very
    /// first click or drag reports ReportFirstOperationFromNtf, even if that input is then ignored
    /// because of _freeze.
    /// </summary>
    private static bool isFirstOperation = true;

    /// <summary>
    /// Set by the rewarded-ad event and read by the closed-ad event, so the claim dialog appears
    /// only when the reward arrived before the ad closed; cleared on level entry and whenever a new
    /// free-coin attempt starts.
    /// </summary>
    private bool isFreeCoinRewarded = false;
    protected LevelVO currentLevelVo;
    protected int currentLevelOrder;
    protected LevelProgressInfo progressInfo;
    /// <summary>
    /// Letters placed so far; once NumLetters equals the level's LengthOfAnswer, the answer is
    /// checked and further letters are refused.
    /// </summary>
    protected AnswerInfo inputAnswer;
    /// <summary>
    /// While true, letter clicks and drags are ignored; set during the synopsis intro, while a
    /// complete answer is checked, and during the hint animation.
    /// </summary>
    bool _freeze = false;
    /// <summary>
    /// Re-entry guard for HandleUserAnswer; cleared only in the wrong and illegal animation
    /// callbacks and in EnterLevel.
    /// </summary>
    bool _isHandlingInput = false;
    /// <summary>
    /// Wrong plus illegal submissions since level entry or since the lucky spin button last
    /// appeared.
    /// </summary>
    int currentLevelWrongNum = 0;
    /// <summary>
    /// Starts at 5, 6 or 7 on level entry, because the integer Random.Range excludes its upper
    /// bound; CheckShowLucky raises it each time the spin button is shown.
    /// </summary>
    int luckSpinShowContion;//what rate when the spin of lucky wheel will show
    bool isSynopsis;
    MessageTracking messageTracking;

    /// <summary>
    /// Order matters: inputAnswer must exist before EnterLevel clears it, and the land-reward check
    /// below reads currentLevelOrder, which EnterLevel sets.
    /// </summary>
    public void Initialize(bool synopsis, MessageTracking tracking) {
        isSynopsis = synopsis;
        messageTracking = tracking;

        inputAnswer = new AnswerInfo(false, new LetterInfo[] { });
        wordPreviewer.Initialize(false);
        operatingZone.Initialize(false);
        hud.Initialize(Story.stickman);
        RegEvents();
        EnterLevel();

        // 土地等级 （首关卡）：关卡奖励定格框
        if (currentLevelOrder == 5 && UserStrategy.IsFirstLaunch() && DialogManager.ShowLandRewardDialog()) {
            Reg.ShouldNotShowIAPGuide = true;//不再弹出IAP
        }
    }
    /// <summary>
    /// Unsubscribes first so that no dispatched event reaches a view being torn down; each child
    /// reference is null-checked before its Dispose is called.
    /// </summary>
    public void Dispose() {
        RemoveEvents();
        StopAllCoroutines();

        // 动画对象
        if(seq != null) {
            seq.Kill();
            seq = null;
        }

        if(operationGuide != null) {
            operationGuide.Dispose();
        }
        if(operationAnswerGuide != null) {
            operationAnswerGuide.Dispose();
        }
        if (wordPreviewer != null) {
            wordPreviewer.Dispose();
        }
        if(operatingZone != null) {
            operatingZone.Dispose();
        }
        if(hud != null) {
            hud.Dispose();
        }
    }

    /// <summary>
    /// Handlers are bound by method-name strings that must match methods in this class, and
    /// RemoveEvents must mirror every entry with the same arguments.
    /// </summary>
    void RegEvents() {
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickLetter, "OnLetterClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DragLetter, "OnLetterDragged", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapLetters, "OnSwapLetters", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickHint, "OnHintClicked", this, false);
        //退格重新选择字母
        Reg.EventDispatcher.AddEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);

        Reg.EventDispatcher.AddEventListener(AppEventType.NextLevelClick, "OnGotoNextLevel", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.UseHintFree, "OnUseHintFree", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DialogOpened, "OnDialogOpened", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DialogCleared, "OnDialogCleared", this, false);
        // 免费金币.
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
    }

    /// <summary>
    /// One call for each AddEventListener in RegEvents, with identical event types, names and
    /// flags.
    /// </summary>
    void RemoveEvents() {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickLetter, "OnLetterClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DragLetter, "OnLetterDragged", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapLetters, "OnSwapLetters", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickHint, "OnHintClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);

        Reg.EventDispatcher.RemoveEventListener(AppEventType.NextLevelClick, "OnGotoNextLevel", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.UseHintFree, "OnUseHintFree", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogOpened, "OnDialogOpened", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogCleared, "OnDialogCleared", this, false);
        // 免费金币.
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
    }

    /// <summary>
    /// True only for the first EnterLevel after the component exists; it suppresses the blind
    /// transition and the delayed HUD animation for that first entry.
    /// </summary>
    bool isFirstEnter = true;

    /// <summary>
    /// Called from Initialize and on every NextLevelClick, so it resets all per-level state on the
    /// same view instance. It ends either by playing the synopsis intro, which calls OnAllReady
    /// when done, or by calling OnAllReady at once.
    /// </summary>
    void EnterLevel() {
        if(!isFirstEnter) {
            //非首关的时候播放切换过场动画
            SceneNavigator.ShowTransation(null, TransitionType.Blind);
        }

        currentLevelOrder = GameData.CurrentLevel;

        //——————————增加gameview切换逻辑——————————————
        currentLevelVo = GameData.GetLevelInfoByOrder(currentLevelOrder);

        // An escaped state always gets the normal container. Otherwise, an object unlocking at
        // this level, a pending escape animation or a non-empty drama tag selects the synopsis
        // container; every other case is normal.
        if(GameData.IsEscaped) {
            normalContainer.SetActive(true);
            synopsisContainer.SetActive(false);
        } else if(ObjectManager.IsUnlockingObjectAtLevel(GameData.CurrentLevel) || UserStrategy.ShouldShowEscapeAnim() ||
            !string.IsNullOrEmpty(currentLevelVo.SceneDramaTag)) {
            normalContainer.SetActive(false);
            synopsisContainer.SetActive(true);
        } else {
            normalContainer.SetActive(true);
            synopsisContainer.SetActive(false);
        }
        //——————————增加gameview切换逻辑——————————————
        TestStrategy.Check(false);
        isFreeCoinRewarded = false;
        // Yields 5, 6 or 7.
        luckSpinShowContion = Random.Range(5, 8);
        currentLevelWrongNum = 0;
        progressInfo = GameData.LevelProgressInfo;
        // A cached progress answer that differs, ignoring case, from this level's answer belongs
        // to another level, so progress is rebuilt; an empty cached answer is kept as is.
        if(!string.IsNullOrEmpty(progressInfo.Answer) &&
            (!string.IsNullOrEmpty(progressInfo.Answer) && !progressInfo.Answer.IsEqualToIgnoreCase(currentLevelVo.Answer))) {
            // in case of that current level is different from cached one.
            progressInfo = LevelProgressInfo.GenerateInfo(currentLevelOrder);
        }
        inputAnswer.Clear();
        // The HUD receives progress data only when both it and its bomb button are present.
        if (null != hud && null != hud.bombButton) {
            hud.SetData(progressInfo);
        }
        
        // The second argument is the inverse of the synopsis flag passed to Initialize.
        operatingZone.SetInfo(progressInfo, !isSynopsis);
        operatingZone.gameObject.SetActive(true);
        wordPreviewer.SetInfo(progressInfo);

        // 设置aditional info
        if (TestStrategy.TryEnter(MultiTesting.GamePlay) && TestingMode.C == TestStrategy.GetTestingMode(MultiTesting.GamePlay)) {
            SetTips(currentLevelVo);
        }

        // The correct-answer path never clears this flag, so after a win it is reset here for the
        // new level.
        _isHandlingInput = false;
        
        //设置提示按钮是否可用
        operationGuide.IsActive = UserStrategy.ShouldShowHintBtn(currentLevelOrder);
        operationAnswerGuide.Reset();
        operationAnswerGuide.SetData(currentLevelVo);

        Reg.EventDispatcher.DispatchEvent(AppEventType.EnterLevel, currentLevelOrder);

        // The fade (0.3 s) and both slides (0.8 s) start together because of Join, so the intro
        // lasts 0.8 s. Input stays frozen until OnAllReady runs in OnComplete.
        if (isSynopsis) {
            //播放动画: 背景框; NAVIGATION BAR和CONTENT白板的位置; 
            _freeze = true;
            bgCanvasGroup.alpha = 0f;
            bgCanvasGroup.gameObject.SetActive(true);

            contentTransform.anchoredPosition = new Vector2(contentTransform.anchoredPosition.x, Reg.ScreenSize.y);
            hud.navBarTransform.anchoredPosition = new Vector2(hud.navBarTransform.anchoredPosition.x, hud.navBarTransform.sizeDelta.y);

            Sequence initialize = DOTween.Sequence();
            initialize.Append(bgCanvasGroup.DOFade(1, 0.3f));
            initialize.Join(contentTransform.DOAnchorPosY(0, 0.8f).SetEase(Ease.InOutCirc));
            initialize.Join(hud.navBarTransform.DOAnchorPosY(0, 0.8f).SetEase(Ease.InOutCirc));

            initialize.OnComplete(() => {
                hud.StartAnimation(true);
                OnAllReady();
            });
        } else {
            bgCanvasGroup.gameObject.SetActive(false);
            // On later levels the HUD animation waits 0.87 s for the level-complete transition,
            // and the null check covers a HUD destroyed in the meantime; OnAllReady still runs at
            // once.
            if(!isFirstEnter) {
				//非首关的关卡完成过场动画只有0.87秒
                Timer.Schedule(0.87f, ()=> {
                    if(hud != null) {
						hud.StartAnimation(true);
                    }
                }, this);
			} else {
                hud.StartAnimation(true);
            }

            OnAllReady();
        }
        if(isFirstEnter) {
            isFirstEnter = false;
        }

        //显示通知栏引导
        UserStrategy.ShowNotificationGuide();

        //预加载下一关的FloatVideoAd
        PreLoadFloatVideoAds();
        //预加载下一关过关后广告的落地页
        PreLoadInHouseAdsInFinal();

        // Shown at most once per install, since the prefs flag is set and saved right after the
        // dialog.
        if(UserStrategy.GetLauncherKeyword() == Story.uniform && currentLevelOrder == 11 &&
            !CPlayerPrefs.GetBool("PromptUnlockDialog", false)) {
            //第二本书第3章第1关，解锁提示框
            DialogManager.ShowDialog(DialogType.PromptUnlockDialog, (DialogContext)null, DialogShowOption.STACK);
            CPlayerPrefs.SetBool("PromptUnlockDialog", true);
            CPlayerPrefs.Save();
        }
        //检测显示StageHard组件
        hud.ShowHardImage(currentLevelOrder);

        Reg.chapterIndex = -1;//进入关卡场景，章节证书值置为-1
    }

    /// <summary>
    /// Gets called after all the ready
    /// </summary>
    void OnAllReady() {
        _freeze = false;

        GuideManager.TriggerGuide();
        Reg.EventDispatcher.DispatchEvent(AppEventType.LevelIsReady, currentLevelOrder);
        TryShowRateUs();
        //广告
        LoadAd();
        //上传事件 关卡进入
        string level_name = GameData.GetLevelName(currentLevelOrder);
        Reg.PlatformAPI.ReportRealTimeEvent("level_enter", level_name, string.Empty);
        UserBehaviorUtil.TrackUserBehavior("game", "level_enter", level_name);

        JSONObject props = new JSONObject();
        props.Add("game_play_test", Reg.PlatformAPI.GetColorHintMarkTestGroup());
        FirebaseAnalyticsUtil.SendEvent("level_enter", props.ToString());
    }

    /// <summary>
    /// The prefs flag defaults to true, so the dialog is scheduled 1 s later whenever the strategy
    /// allows it for this level and the flag has not been set false.
    /// </summary>
    private void TryShowRateUs() {
        if(UserStrategy.IsShowRateUs(currentLevelOrder) && CPlayerPrefs.GetBool("is_guide_rateus", true)) {
            Timer.Schedule(1, ()=> {
                RateUsDialogContext context = new RateUsDialogContext("is_guide_rateus", null);
                DialogManager.ShowDialog(DialogType.RateUsDialog, context, DialogShowOption.STACK);
                Reg.ShouldNotShowIAPGuide = true;//不再弹出IAP
            }, this);
        }
    }

    /// <summary>
    /// Each ad slot is checked on its own; the free-hint ad is requested only when it is not
    /// already loaded.
    /// </summary>
    void LoadAd() {
        if(!AppHintRewardAd.FreeHint.IsLoaded() && UserStrategy.ShouldShowFreeHintBtn(currentLevelOrder)) {
            AppHintRewardAd.FreeHint.LoadAd();
        }
        if(UserStrategy.ShouldShowLevelClearAd(currentLevelOrder)) {
            AppHintRewardAd.LevelClear.LoadAd();
        }
        if (UserStrategy.IsChapterEnd(currentLevelOrder)) {
            AppHintRewardAd.ChapterClear.LoadAd();
        }

        if (UserStrategy.ShouldLoadInterstialAd(currentLevelOrder)) {
            AppInterstialAd.LoadAd(AdViewIDConstants.Interstitial);
        }
    }

    /// <summary>
    /// Compares the concatenated letter value of the input.
    /// </summary>
    UserAnswerState CheckUserAnswer(AnswerInfo userAnswer, string correctAnswer) {
        return CheckUserAnswer(userAnswer.Value, correctAnswer);
    }

    /// <summary>
    /// The dictionary check comes first, so illegal words get no per-letter colors and only
    /// dispatch ILLEGAL_WORD. For dynamic-answer levels the expected answer is replaced by the
    /// strategy's answer for this input and marked done. The comparison uses == and is
    /// case-sensitive.
    /// </summary>
    UserAnswerState CheckUserAnswer(string userAnswer, string correctAnswer) {
        UserAnswerState result = new UserAnswerState { Word = userAnswer };
        if (GameData.ContainsWord(userAnswer)) {
            //非正式版独有
            if (UserStrategy.IsDnyamicAnswer(currentLevelOrder)) {
                correctAnswer = UserStrategy.GetDnaymicAnswer(currentLevelOrder, userAnswer);
                UserStrategy.DoneDnaymicAnswer(currentLevelOrder);
            }

            if(userAnswer == correctAnswer) {
                result.WordState = WordState.CORRECT_ANSWER;
            } else {
                result.WordState = WordState.WRONG_ANSWER;
                CheckUserAnswerChar(userAnswer, correctAnswer, result);
            }
            
        } else {
            result.WordState = WordState.ILLEGAL_WORD;
            Reg.EventDispatcher.DispatchEvent(AppEventType.ILLEGAL_WORD);
        }
        return result;
    }

    /// <summary>
    /// Colors each letter of a wrong guess: BLUE for the right position, YELLOW for a letter
    /// present elsewhere, GRAY for other letters. Letters repeated in the guess at least as often
    /// as in the answer are colored in the first loop and skipped by the second. The answer is
    /// indexed by guess positions, so both strings must have the same length.
    /// </summary>
    void CheckUserAnswerChar(string userAnswer, string correctAnswer, UserAnswerState result) {
        var charRepeatCountList = userAnswer.GroupBy(x => x).Where(c => c.Count() > 1).Select(y => y.Key).ToList();
        List<char> extra = new List<char>();
        foreach (var letter in charRepeatCountList)
        {
            //用户填入答案char个数
            var countOfUserAnswerLitter = userAnswer.Count(c => c == letter);
            //匹配答案char个数
            var countOfAnswerLitter = correctAnswer.Count(c => c == letter);
            if (countOfUserAnswerLitter >= countOfAnswerLitter)
            {
                //用户填入index
                var indexsOfUserAnswerList = Enumerable.Range(0, userAnswer.Count()).Where(k => userAnswer[k] == letter).ToList();
                //匹配答案index
                var indexsOfCorrectAnswerList = Enumerable.Range(0, userAnswer.Count()).Where(k => correctAnswer[k] == letter).ToList();

                //中间位置相同匹配为蓝色
                var indexsEquals = indexsOfCorrectAnswerList.Except(indexsOfCorrectAnswerList.Except(indexsOfUserAnswerList)).ToList();
                foreach (var id in indexsEquals)
                {
                    result.PutCharState(id, ColorState.BLUE);
                }

                //剩余位置相同匹配内容 先算匹配+未匹配确定位置匹配个数
                var charCountOfMatchAnswerNotBySeat =
                    indexsOfCorrectAnswerList.Count() - indexsEquals.Count();
                foreach (var id2 in indexsOfUserAnswerList.Except(indexsOfCorrectAnswerList))
                {
                    if (charCountOfMatchAnswerNotBySeat > 0)
                    {
                        result.PutCharState(id2, ColorState.YELLOW);
                        charCountOfMatchAnswerNotBySeat--;
                    }
                    else
                    {
                        result.PutCharState(id2, ColorState.GRAY);
                    }
                }
                extra.Add(letter);
            }
        }

        // Continuing the example, the second loop handles only V at position 2, which is absent
        // from "HELLO", so it turns GRAY and extraRed becomes "V". Repeated letters that are
        // absent from the answer are added to extraRed here as well.
        string extraRed = string.Empty;
        string extraYellow = string.Empty;
        for (int i = 0; i < userAnswer.Length; i++)
        {
            if (extra.Contains(userAnswer[i]))
            {
                if (!correctAnswer.Contains(userAnswer[i]))
                {
                    extraRed += userAnswer[i];
                }
            }
            else
            {
                if (userAnswer[i] == correctAnswer[i])
                {
                    result.PutCharState(i, ColorState.BLUE);
                    extraYellow += userAnswer[i];
                }
                else if (correctAnswer.Contains(userAnswer[i].ToString()))
                {
                    result.PutCharState(i, ColorState.YELLOW);
                    extraYellow += userAnswer[i];
                }
                else
                {
                    result.PutCharState(i, ColorState.GRAY);
                    extraRed += userAnswer[i];
                }
            }
        }
        if (!string.IsNullOrEmpty(extraRed))
        {
            // Held until the wrong-answer animation finishes, and only then passed to the
            // operating zone.
            currentUselessLetter = extraRed;
        }
        if (!string.IsNullOrEmpty(extraYellow))
        {
            // Letters known to be in the answer are sent to the operating zone immediately, not
            // after the animation.
            operatingZone.SetCorrectLetters(extraYellow, false);
        }
    }

    /// <summary>
    /// Tips of up to 15 characters are shown unchanged. For longer tips, the first space at index
    /// 15 or later becomes a line break; e.g. "Find the word for fruit" breaks at index 17 into
    /// "Find the word for" and "fruit". With no such space the text is shown unchanged.
    /// </summary>
    void SetTips(LevelVO currentLevelVO) {
        int tipNum = currentLevelVO.Tips.Length;
        string tip = currentLevelVO.Tips;
        if (tipNum != 0)
        {
            tips.gameObject.SetActive(true);
            if (tipNum <= 15)
            {
                tips.text = tip;
                return;
            }
            int space = 0;
            char[] chartip = tip.ToCharArray();
            for (int i = 15; i < chartip.Length; i++)
            {
                if (chartip[i] == ' ')
                {
                    space = i;
                    chartip[space] = '\n';
                    tips.text = new string(chartip);
                    break;
                }
                else
                {
                    if (i == tip.Length - 1)
                    {
                        tips.text = tip;
                    }
                    continue;
                }
            }
        }
        else
        {
            tips.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Letters found absent from the answer by the last wrong guess; reset to empty once applied.
    /// </summary>
    string currentUselessLetter = null;
    /// <summary>
    /// Gets called after letters swapped
    /// </summary>
    void OnSwapLetters(AppEvent<LetterInfo, LetterInfo> evt) {
        // Forwards the swap to the operating zone only; inputAnswer is not changed here.
        operatingZone.Swap(evt.First, evt.Second);
    }

    /// <summary>
    /// 交换游戏玩家的已填答案中存入的字母位置顺序，
    /// 并交换预览栏上相应的两个格子
    /// 由于交换指令都是在GameView里面产生，
    /// 所以注册到GameView里面响应
    /// </summary>
    void OnSwapPreviewCells(AppEvent<int, int> evt) {
        // Swapping the model and the previewer together keeps each preview cell matched with its
        // stored letter.
        inputAnswer.Swap(evt.First, evt.Second);
        wordPreviewer.SwapCells(evt.First, evt.Second);
        
    }

    /// <summary>
    /// 从OperatingZone响应字母Drag事件
    /// 包括：
    /// (1) 拖动备选字母的过程中，在Previewer上面的DropPosition响应，提前显示预览
    /// (2) 备选字母被dropped到Previewer上面正式添加，并且真正的更新输入过程
    /// </summary>
    void OnLetterDragged(AppEvent<LetterInfo, int> evt) {
        if(isFirstOperation) {
            //B->D push统计
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }
        
        if(_freeze) return;

        // A full answer refuses further letters until it is cleared.
        if(inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer) return;

        LetterInfo letterInfo = evt.First;
        int lastLetterIndex = evt.Second;

        //此次被加载的参照word，因为这样便可以知道知道dropPosition的计算方式
        inputAnswer.Insert(lastLetterIndex, letterInfo);
        wordPreviewer.Insert(lastLetterIndex, letterInfo);

        Sequence dragSeq = DOTween.Sequence();
        dragSeq.AppendInterval(0.1f);
        dragSeq.AppendCallback(()=>{
            operatingZone.OnWordPreviewed(letterInfo, -1);

            //所有的核对逻辑
            if (inputAnswer.NumLetters == currentLevelVo.LengthOfAnswer) {
                _freeze = true;
                operatingZone.LetterBoxCloseClicked();
                //Delay to Play the AmswerFill Effect in the WordPreviewer.
                Timer.Schedule(0.1f, HandleUserAnswer, this);
            }
        });
    }

    /// <summary>
    /// 游戏玩家点击备选字母进入输入过程
    /// 响应从字母被Click进入Previewer的事件
    /// </summary>
    void OnLetterClicked(AppEvent<LetterInfo> evt) {
        if(isFirstOperation) {
            //B->D push统计
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }
        
        if(_freeze) return;

        if(inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer) return;

        //此次被点击字母在OperatingZone里面显示位置的索引
        int lastLetterIndex = wordPreviewer.CurrentLetterIndex;

        LetterInfo letterInfo = evt.Data;
        inputAnswer.Append(letterInfo);
        wordPreviewer.Append(letterInfo, true);
        operatingZone.OnWordPreviewed(letterInfo, lastLetterIndex);

        // Clears any earlier color state on this letter before it is previewed.
        letterInfo.state = ColorState.None;
        wordPreviewer.PreviewCell(lastLetterIndex, letterInfo);

        //所有的核对逻辑
        if (inputAnswer.NumLetters == currentLevelVo.LengthOfAnswer) {
            _freeze = true;
            operatingZone.LetterBoxCloseClicked();
            // Kills any pending check sequence, so only the newest one can call HandleUserAnswer.
            if (seq != null)
            {
                seq.Kill();
                seq = null;
            }
            seq = DOTween.Sequence();
            seq.AppendInterval(0.1f);
            seq.AppendCallback(()=>{
                HandleUserAnswer();//Delay to Play the AmswerFill Effect in the WordPreviewer.
            });
        }
    }

    /// <summary>
    /// 在输入结束后进入逻辑结算过程：
    /// (1) 先检查是否是合法的单词
    /// (2) 正常的单词的话，检查是否是终极的答案
    /// (3) 对于错误答案与非法词汇，给予差异化处理（挑战动画摇晃，清掉Previewer的答案）
    /// </summary>
    void HandleUserAnswer() {
        //防止被多次调用，影响到输入的统计
        if (_isHandlingInput) return;
        // On the correct path this flag stays set until EnterLevel resets it.
        _isHandlingInput = true;

        UserAnswerState answerState = CheckUserAnswer(inputAnswer, currentLevelVo.Answer);

        // Only wrong and illegal results count toward the lucky spin. Per-attempt analytics are
        // sent only while the stored count is below 10.
        switch (answerState.WordState) {
            case WordState.CORRECT_ANSWER:
            HandleCorrectAnswerWord(answerState);
            FirebaseAnalyticsUtil.recordUserBehavior("Play_ok");
            break;
            case WordState.WRONG_ANSWER:
            HandleWrongAnswerWord(answerState);
            CheckShowLucky();
            // Read after HandleWrongAnswerWord has recorded this attempt, so it already includes
            // it.
            var wrongCount = UserBehaviour.Instance.GetWrongCount(GameData.CurrentLevel, Story.stickman);
            if(wrongCount < 10) {
                FirebaseAnalyticsUtil.recordUserBehavior("Play_error_" + wrongCount);
            }
            break;
            case WordState.ILLEGAL_WORD:
            HandleIllegalWord();
            SoundHelper.Illegal();
            CheckShowLucky();
            var illegalCount = UserBehaviour.Instance.GetIllegalCount(GameData.CurrentLevel, Story.stickman);
            if(illegalCount < 10) {
                FirebaseAnalyticsUtil.recordUserBehavior("Play_illegal_" + illegalCount);
            }
            break;
        }
    }

    /// <summary>
    /// Example with a threshold of 6 and fewer than 300 diamonds: the third miss preloads the spin
    /// ad. On the sixth miss past level 3, the button shows, the counter resets, and g = 1 and n =
    /// 11 give a new threshold of 11 to 20. A threshold of 15 next gives g = 2, n = 21 and a range
    /// of 21 to 30. With 300 or more diamonds, or at level 3 or below, the counter keeps growing.
    /// </summary>
    void CheckShowLucky() {
        //幸运大转盘的显示
        currentLevelWrongNum++;
        bool canDisplay = CurrencyManager.DiamondCount < 300;
        if(currentLevelWrongNum == (luckSpinShowContion - 3) && canDisplay) {
            AppHintRewardAd.LuckySpin.LoadAd();
        }
        if(currentLevelWrongNum >= luckSpinShowContion && currentLevelOrder > 3) {
            if(canDisplay) {
                hud.ShowLuckySpinButton();
                currentLevelWrongNum = 0;
                int g = (luckSpinShowContion - 1) / 10 + 1;
                int n = 10 * g + 1;
                int new_n = n + 10;
                luckSpinShowContion = Random.Range(n,new_n);
            }
        }
    }

    /// <summary>
    /// 正确的答案：存储，更新显示，播放进度动画与特效，停掉Guide，停掉时间，播放完毕跳转下一页
    /// </summary>
    void HandleCorrectAnswerWord(UserAnswerState answerState) {
        
        progressInfo.AddUserAnswer(answerState);
        GameData.SaveProgress();

        operationGuide.IsActive = false;
        SoundHelper.CorrectWord();

        wordPreviewer.PlayCorrectAnswerAnim(() => {
            OnGameWin();
        });
    }
    /// <summary>
    /// 关卡通关进度
    /// </summary>
    void OnGameWin() {
        SoundHelper.Win();

        OnGameOverAnaly();

            GameData.Win(currentLevelOrder);

            operationAnswerGuide.Dispose();
            hud.StartAnimation(false);

            if (isSynopsis) {
                //toggle connected bg
                Sequence s = DOTween.Sequence();
                s.AppendCallback(() => hud.StartAnimation(false));
                s.Join(contentTransform.DOAnchorPosY(Reg.ScreenSize.y, 0.5f).SetEase(Ease.InCirc));
                s.Join(hud.navBarTransform.DOAnchorPosY(hud.navBarTransform.sizeDelta.y, .25f).SetEase(Ease.InCirc));
                s.Join(bgCanvasGroup.DOFade(0, .3f));
                s.OnComplete(() => {
                    Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
                });
                s.SetUpdate(true);
            } else {
                Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
            }
    }

    /// <summary>
    /// 通关统计：累计输入次数，某一关卡的累计输入次数，最高关卡
    /// 通关的统计放置在这里
    /// </summary>
    void OnGameOverAnaly() {
        string eventParam = string.Format("{0}@{1}@{2}", UserBehaviour.Instance.GetIllegalCount(currentLevelOrder, Story.stickman),
                UserBehaviour.Instance.GetWrongCount(currentLevelOrder, Story.stickman), UserBehaviour.Instance.GetUseHintCount(currentLevelOrder, Story.stickman) + UserBehaviour.Instance.GetUseBombCount(currentLevelOrder, Story.stickman));
        //发送到sdk
        Reg.PlatformAPI.ReportRealTimeEvent("level_finish", GameData.GetLevelName(currentLevelOrder), eventParam);
        //发送到firebase
        JSONObject props = new JSONObject();
        props.Add("level_name", GameData.GetLevelName(currentLevelOrder));
        props.Add("illegal", UserBehaviour.Instance.GetIllegalCount(currentLevelOrder, Story.stickman));
        props.Add("wrong", UserBehaviour.Instance.GetWrongCount(currentLevelOrder, Story.stickman));
        props.Add("use_hint_count", UserBehaviour.Instance.GetUseHintCount(currentLevelOrder, Story.stickman));
        props.Add("use_bomb_count", UserBehaviour.Instance.GetUseBombCount(currentLevelOrder, Story.stickman));
        props.Add("game_play_test", Reg.PlatformAPI.GetColorHintMarkTestGroup());
        FirebaseAnalyticsUtil.SendEvent("level_finish", props.ToString());
        RemoteAnalytics.OnLevelFinish(currentLevelOrder);
        UserBehaviour.Instance.Reset(Story.stickman);
    }

    /// <summary>
    /// 错误的答案：存储，更新显示，播放进度动画，清空Previewer答案，发起挑战的动作
    /// </summary>
    void HandleWrongAnswerWord(UserAnswerState answerState) {
        if (!progressInfo.Contains(answerState.Word)) progressInfo.AddUserAnswer(answerState);
        GameData.SaveProgress();

        inputAnswer.Clear();

        // Checked before AddExtraWord below records this word.
        if (ExtraWordsManager.IsAlreadyFound(answerState.Word)) {
            HandleExtraAlready();
        } else {
            hud.ShowCollectExtraAnim(answerState.Word);
        }

        wordPreviewer.PlayWrongAnswerAnim(() => {
            _freeze = false;
            _isHandlingInput = false;

            //返回25个字母的颜色状态
            if(!string.IsNullOrEmpty(currentUselessLetter)) {
                operatingZone.SetUserlessLetters(currentUselessLetter, false);
                currentUselessLetter = string.Empty;
            }

            operatingZone.LetterBoxOpenClicked();
            SoundHelper.DialogAppear();
            operatingZone.OnInputAnswerCleared();

            // 提示点击Clues
            if(UserStrategy.ShouldShowCluesAreaGuide(currentLevelOrder, answerState) &&
                !CPlayerPrefs.GetBool("clues_area_guide", false)) {
                Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerBlowUp);
            }
        });

        // 统计分析
        UserBehaviour.Instance.RecordWrongLevel(currentLevelOrder, Story.stickman);
        // 额外词汇
        ExtraWordsManager.AddExtraWord(answerState.Word, currentLevelOrder);
        hud.ResetHintShakeAnim();
    }

    /// <summary>
    /// Resets instantly to opaque at scale 0, waits 0.2 s, grows over 0.4 s, holds 0.5 s and fades
    /// over 0.6 s, 1.7 s in all, on unscaled time.
    /// </summary>
    void HandleExtraAlready() {
        extraAlreadyFound.DOFade(1, 0);
        extraAlreadyFound.transform.DOScale(0, 0);
        Sequence alreadyFoundSeq = DOTween.Sequence();
        alreadyFoundSeq.AppendInterval(0.2f);
        alreadyFoundSeq.Append(extraAlreadyFound.transform.DOScale(1, 0.4f));
        alreadyFoundSeq.AppendInterval(0.5f);
        alreadyFoundSeq.Append(extraAlreadyFound.DOFade(0, 0.6f));
        alreadyFoundSeq.SetUpdate(true);
    }

    /// <summary>
    /// 非法的词汇：清空Previewer答案，发起挑战的动作, 与错误的答案的区别在于，不需要记录
    /// </summary>
    void HandleIllegalWord() {
        inputAnswer.Clear();
        wordPreviewer.PlayIllegalWordAnim(() => {
            _freeze = false;
            operatingZone.LetterBoxOpenClicked();
            _isHandlingInput = false;
            operatingZone.OnInputAnswerCleared();
        });
        if (GameOptions.Instance.IsHapticOn) {
            Reg.PlatformAPI.PerformHapticFeedback();
        }
        UserBehaviour.Instance.RecordIllegalLevel(currentLevelOrder, Story.stickman);
    }

    //------------------------以下为附加行为--------------------------------
    /// <summary>
    /// Gets called when dialog is opened
    /// </summary>
    void OnDialogOpened(AppEvent<DialogType> evt) {
        // The operation guide is paused while a dialog is open and resumes on DialogCleared.
        operationGuide.IsPaused = true;
    }

    void OnDialogCleared(AppEvent evt) {
        operationGuide.IsPaused = false;
    }

    void OnShuffleClicked(AppEvent evt) {
        if (operatingZone != null) {
            operatingZone.Shuffle();
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Play_shuffle");
    }

    /// <summary>
    /// Does nothing once the hinted letters already cover the whole answer.
    /// </summary>
    void OnUseHintFree(AppEvent evt) {
        if (progressInfo.HintLetter.Length < progressInfo.LengthOfAnswer) {
            DisplayHint();
        }
    }

    /// <summary>
    /// With no useless letters left, the bomb acts as a hint in bomb mode. When the zone returns a
    /// destination list, each target gets a patch animation and removal waits 0.4 s; an empty but
    /// non-null list still causes the delay.
    /// </summary>
    void OnBombClicked(AppEvent evt) {
        SoundHelper.Button();
        Reg.EventDispatcher.DispatchEvent(AppEventType.UseBomb);
        //每次使用炸弹都会记录获取无效字母对象
        string allUselessLetter = operatingZone.GetAllUselessletter();
        //如果没有传入无效字母参数，点击炸弹按钮应该使用Hint组件
        bool canPatch = false;
        if(string.IsNullOrEmpty(allUselessLetter)) {
            OnHintClick(true);
            return;
        }
        if (null != operatingZone && operatingZone.GetBombDestinationLetterBoxs() != null)
        {
            canPatch = true;
            foreach (var destinationTarget in operatingZone.GetBombDestinationLetterBoxs())
            {
                hud.ReadyBombPatchAnim(destinationTarget);
            }
        }
        if(canPatch)
        {
            Timer.Schedule(0.4f, () => {
                OnBombClick(allUselessLetter);
            }, this);
        }
        else
        {
            OnBombClick(allUselessLetter);
        }
    }

    /// <summary>
    /// Example: on the level's first bomb with 5 useless letters, the first 3 are removed, leaving
    /// 2. With 2 or fewer, or on any later bomb, one letter is removed. The caller ensures the
    /// string is not empty.
    /// </summary>
    void OnBombClick(string allUselessLetter)
    {
        //如果无效字母大于等于3个，需要删除至少两个，提示未在正确位置的字母
        int uselessCharNum;
        int useBombCount = progressInfo.useBombCount;
        if (useBombCount == 0) {
            if(allUselessLetter.Length > 2) {
                uselessCharNum = allUselessLetter.Length - 2;
            } else {
                uselessCharNum = 1;
            }
        } else {
            uselessCharNum = 1;
        }
        string uselessLetter = allUselessLetter.Substring(0, uselessCharNum);
        AfterBombClick(uselessLetter);
    }

    /// <summary>
    /// Payment order: a free bomb first, then 60 diamonds, otherwise the shop dialog. Only the
    /// diamond path updates the hint-or-bomb prefs counter and the milestone event.
    /// </summary>
    void AfterBombClick(string uselessLetter) {
        if (CurrencyManager.GetFreeBombCount() > 0) {
            //使用免费炸弹
			operatingZone.SetUserlessLetters(uselessLetter, true);
            CurrencyManager.SubFreeBomb();
            progressInfo.useBombCount++;
            GameData.SaveProgress();
            hud.OnFreeBombUsed();
            UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
            Reg.PlatformAPI.ReportEvent("game", "bomb", "free");
        }
        else if (CurrencyManager.DiamondCount >= 60) {
            //消耗钻石提示
            operatingZone.SetUserlessLetters(uselessLetter, true);
            CurrencyManager.SubDiamond(60);
            progressInfo.useBombCount++;
            GameData.SaveProgress();

            UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
            Reg.PlatformAPI.ReportEvent("game", "bomb", GameData.CurrentLevel.ToString());
        
            //行为数据统计 F(x)的总和
            UserBehaviorUtil.TrackUserBehavior("game", "use_bomb", true);
            CPlayerPrefs.RecordUseHintOrBomb();
            CheckRecordFbEvent();
        }
        else {
            //呼出钻石不足对话框
            Reg.PlatformAPI.ReportEvent("game", "bomb", "lack");
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }

    void OnHintClicked(AppEvent<Vector3> evt) {
        OnHintClick();
    }

    /// <summary>
    /// Non-bomb hints never use free bombs. A bomb-mode hint paid with diamonds does not increase
    /// useBombCount, unlike the free-bomb path.
    /// </summary>
    void OnHintClick(bool isBomb = false) {
        if (progressInfo.HintLetter.Length >= progressInfo.LengthOfAnswer) 
            return;
        SoundHelper.Button();

        bool canFreeUshBomb = false;
        if (isBomb) 
            canFreeUshBomb = ( CurrencyManager.GetFreeBombCount() > 0);
        
        //呼出免费炸弹暗示

        if (canFreeUshBomb)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubFreeBomb();
            progressInfo.useBombCount++;
            GameData.SaveProgress();
            hud.OnFreeBombUsed();

            UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
            Reg.PlatformAPI.ReportEvent("game", "hint", GameData.CurrentLevel.ToString());

            //行为数据统计 F(x)的总和
            UserBehaviorUtil.TrackUserBehavior("game", "use_hint", true);
        }
        else if (CurrencyManager.DiamondCount >= 60) {
            //消耗钻石提示
            DisplayHint(isBomb);

            CurrencyManager.SubDiamond(60);
            GameData.SaveProgress();
            
            Reg.PlatformAPI.ReportEvent("game", "hint", GameData.CurrentLevel.ToString());

            //行为数据统计
            UserBehaviorUtil.TrackUserBehavior("game", "use_hint", true);
            CPlayerPrefs.RecordUseHintOrBomb();
            CheckRecordFbEvent();
        }
        else {
            //呼出钻石不足对话框
            Reg.PlatformAPI.ReportEvent("game", "hint", "lack");
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }

    void CheckRecordFbEvent(){
        // Fires only when the stored count equals exactly 4.
        if(CPlayerPrefs.GetInt("use_hint_and_bomd_count", 0) == 4) {
            FirebaseAnalyticsUtil.SendEvent("hintbomb_4", "");
        }
    }
    /// <summary>
    /// 玩家的备选字母池中，选择一个正确的字母提示，
    /// 步骤：
    /// (1) 在Previewer上找到第一个未被填充的答案格子处播放提示动画显示正确的字母
    /// (2) 动画播放完毕之后加入提示字母，清空预览输入，更新输入的光标
    /// 提示： 点击提示按钮或者使用免费炸弹
    /// </summary>
    void DisplayHint(bool isBomb = false) {
        for (int i = 0; i < progressInfo.Answer.Length; i++) {
            char letter = progressInfo.Answer[i];
            int count = progressInfo.Answer.Substring(0, i + 1).Count(c => c == letter);
            if (progressInfo.HintLetter.Count(c => c == letter) < count) {
                _freeze = true;
                wordPreviewer.AppendHintLetter(letter, (index) => {
                    wordPreviewer.RevealHint(index, isBomb ? hud.GetBombButtonPosition() : hud.GetHintButtonPosition(), () => {
                        AfterHintDisplay();
                    });
                });
                UserBehaviour.Instance.RecordUseHint(currentLevelOrder, Story.stickman);
                break;
            }
        }
    }

    //显示Hint动画之后的动作
    void AfterHintDisplay() {
        inputAnswer.Clear();
        wordPreviewer.Reset();
        wordPreviewer.UpdateCursor();
        _freeze = false;
        operatingZone.OnInputAnswerCleared();
    }

    //退格 清理
    void OnLetterBackSpace(AppEvent<int> eve) {
        //退格删除当前字母，右侧字母左移操作
        int index = eve.Data;
        // The zone is updated and the undo reported only when BackSpace reports success.
        if (inputAnswer.BackSpace(index)) {
            operatingZone.OnCellBackClicked(inputAnswer.Letters);
            //行为统计--退格操作
            Reg.PlatformAPI.ReportEvent("game", "undo", currentLevelOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("game", "back_space", true);
        }
    }

    /// <summary>
    /// 每次进入下一关之前会调用
    /// </summary>
    void OnGotoNextLevel(AppEvent evt) {
        EnterLevel();
    }

    //-------------------------FreeCoin------------------------------
    /// <summary>
    /// 点击FreeCoin按钮，显示FreeCoinsDialog/FreeCoinsDialogControll
    /// </summary>
    void OnFreeHintClicked(AppEvent evt) {
        if(CPlayerPrefs.GetBool("is_clue_free_coin_show", true)) {
            //专业版
            DialogContext context = new DialogContext("game");
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, context, DialogShowOption.STACK);
            isFreeCoinRewarded = false;
        } else {
            if(AppHintRewardAd.FreeHint.IsLoadedWhenShow()) {
                FreeCoinRewardUtil.Instance.AdjustCounterOnWatching();
                isFreeCoinRewarded = false;
                VideoController.Instance.TryLookVideo("free_coins");
            } else {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Play_freehint");
    }

    /// <summary>
    /// 当前免费提示金币已经加载，请求显示免费提示金币按钮
    /// </summary>
    void OnFreeHintLoaded(AppEvent evt) {
        FreeCoinRewardUtil.Instance.OnFreeHintLoaded();
        hud.ShowFreeCoinsButton();
    }

    /// <summary>
    /// FreeCoin_Rewarded
    /// </summary>
    void OnFreeHintRewarded(AppEvent evt) {
        isFreeCoinRewarded = true;
        Reg.PlatformAPI.ReportEvent("game", "freehint", "rewarded");
    }

    /// <summary>
    /// FreeCoin_ClosedAfterRewarded
    /// </summary>
    void OnFreeHintClosed(AppEvent evt) {
        // Cleared before the dialog opens, so one reward produces at most one claim dialog.
        if (isFreeCoinRewarded) {
            isFreeCoinRewarded = false;
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, new FreeCoinsClamDialogContext { coins = FreeCoinRewardUtil.Instance.GetRewardNum(), type = FreeCoinsType.VideoReward }, DialogShowOption.STACK);
            FirebaseAnalyticsUtil.SendEvent("freehint_1", "");
        }
    }

    /// <summary>
    /// 预加载过关的广告：显示FloatView所用的FloatVideoAd资源
    /// </summary>
    void PreLoadFloatVideoAds() {
        //检查是否需要显示Interstitial视频广告
        if (!UserStrategy.ShouldShowInterstialAd(GameData.CurrentLevel) || !AppInterstialAd.isAdLoadedWhenShow(AdViewIDConstants.Interstitial)) {
            GameObject go = FloatVideoAd.createObject(gameObject);
            if (go) {
                floatVideoAd = go.GetComponent<FloatVideoAd>();
            }
        }
    }

    /// <summary>
    /// 预加载关卡落地页，展示自己产品游戏广告
    /// </summary>
    void PreLoadInHouseAdsInFinal() {
        // A new instance is created and preloaded on each allowed level entry; otherwise the field
        // keeps its previous value.
        if (UserStrategy.IsShowInHouseAdInFinal()) {
            inHouseAdLargeImg = new InHouseAdLargeImg();
            inHouseAdLargeImg.preload();
        }
    }

    //AdsFirst
    FloatVideoAd floatVideoAd;

    //过关后显示的InHouse广告
    InHouseAdLargeImg inHouseAdLargeImg;

    //------------------------ Public Methods --------------------------
    public FloatVideoAd GetFloatVideoAd() {
        // Null until PreLoadFloatVideoAds has created a component.
        return floatVideoAd;
    }

    public InHouseAdLargeImg GetInHouseAdLargeImg() {
        // Null until PreLoadInHouseAdsInFinal has created an instance.
        return inHouseAdLargeImg;
    }
}
