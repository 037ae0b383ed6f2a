/*
 * Runs one challenge-mode level at a time for a word game: it loads the current level and its
 * saved progress from ChallengeGameData, hands that progress to the HUD, the letter zone and the
 * word previewer, and then reacts to input events delivered through Reg.EventDispatcher. Typed
 * letters collect in an AnswerInfo buffer until the submit button fires. The word is then
 * classified as correct, wrong or illegal, recorded, saved and animated. Initialize must run
 * before any input, since it creates the buffer, registers the handlers and enters the first
 * level, and Dispose unregisters them. Two flags, _freeze and _isHandlingInput, block input while
 * animations run.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class GameViewChallenge : MonoBehaviour
{
    [SerializeField] protected CanvasGroup bgCanvasGroup;
    [SerializeField] protected RectTransform contentTransform;
    [SerializeField] protected WordPreviewer wordPreviewer;
    [SerializeField] protected OperatingZone operatingZone;
    [SerializeField] protected Button SubmitButton;
    [SerializeField]
    protected GameHUD hud;
    [SerializeField] protected Text submitInfo;

    /// <summary>
    /// Set only when the free-hint ad reports a reward, and cleared before each ad or free-coin
    /// dialog is shown and on each level entry, so OnFreeHintClosed offers coins only for a reward
    /// that came after the last showing.
    /// </summary>
    private bool isFreeCoinRewarded = false;
    private LevelVO currentLevelVo;

    private const Story CurrentStory = Story.challenge;
    private int currentDay;
    private int currentOrder;
    private ChallengeLevelProgressInfo progressInfo;
    private AnswerInfo inputAnswer;
    /// <summary>
    /// While true, letter clicks and drags are ignored. DisplayHint sets it for the hint animation;
    /// OnAllReady, AfterHintDisplay and the wrong and illegal animation callbacks clear it.
    /// </summary>
    private bool _freeze;
    /// <summary>
    /// Makes a second submit a no-op while one is being handled. The wrong and illegal animation
    /// callbacks clear it; after a correct answer it stays set until EnterLevel starts the next
    /// level.
    /// </summary>
    private bool _isHandlingInput = false;

    /// <summary>
    /// Counts wrong or illegal submissions since the lucky-spin button was last shown.
    /// CheckShowLucky compares it with luckSpinShowContion, the count at which the button appears.
    /// </summary>
    private int currentLevelWrongNum = 0;
    private int luckSpinShowContion;
    /// <summary>
    /// Letters of the last wrong word that are not in the answer. CheckWrongAnswerLetters fills it,
    /// and the wrong-answer animation callback consumes it and then empties it.
    /// </summary>
    private string currentUselessLetter;
    
    #region Initialization
    public void Initialize()
    {
        // The buffer must exist before EnterLevel clears it and before any letter event arrives.
        inputAnswer = new AnswerInfo(false);
        wordPreviewer.Initialize(true);
        operatingZone.Initialize(true);
        hud.Initialize(CurrentStory);
        RegEvents();
        EnterLevel();
    }

    public void Dispose()
    {
        RemoveEvents();
        wordPreviewer.Dispose();
        operatingZone.Dispose();
        hud.Dispose();
    }

    private void RegEvents()
    {
        // Each handler is named by a string that must match a method below. Every registration
        // here needs an identical RemoveEventListener call in RemoveEvents.
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickLetter, "OnLetterClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DragLetter, "OnLetterDragged", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapLetters, "OnSwapLetters", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickHint, "OnHintClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.NextLevelClick, "OnGotoNextLevel", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.UseHintFree, "OnUseHintFree", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.OnLettersEnough, "OnLettersEnough", this, false);
        SubmitButton.onClick.AddListener(OnSubmitClicked);

    }

    private void RemoveEvents()
    {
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
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.OnLettersEnough, "OnLettersEnough", this, false);
        // This removes every listener on the button, not only OnSubmitClicked.
        SubmitButton.onClick.RemoveAllListeners();
    }

    #endregion

    #region Flow

    /// <summary>
    /// Resets the per-level state and builds the level from ChallengeGameData's current day and
    /// level. It runs both from Initialize and from OnGotoNextLevel.
    /// </summary>
    private void EnterLevel()
    {
        if (SubmitButton != null)
        {
            // Submit stays disabled until an OnLettersEnough event enables it.
            SubmitButton.interactable = false;
        }
        
        currentDay = ChallengeGameData.CurrentDay;
        currentOrder = ChallengeGameData.CurrentLevel;
        isFreeCoinRewarded = false;
        // Unity's integer Range excludes its maximum, so the first lucky-spin threshold is 5, 6 or
        // 7 failed submissions.
        luckSpinShowContion = UnityEngine.Random.Range(5, 8);
        currentLevelWrongNum = 0;
        // 获取当前关数据
        currentLevelVo = ChallengeGameData.GetLevelInfoByOrder(currentDay, currentOrder);
        // 获取进度信息
        progressInfo = ChallengeGameData.LevelProgressInfo;
        // 检查单词是否一致，不一致重置进度
        if (!string.IsNullOrEmpty(progressInfo.LevelProgressInfo.Answer) &&
            !StringUtil.IsEqualToIgnoreCase(progressInfo.LevelProgressInfo.Answer, currentLevelVo.Answer))
        {
            // The saved progress belongs to a different word (compared without regard to case), so
            // a fresh record replaces it. An empty saved answer keeps the saved record as it is.
            ChallengeGameData.LevelProgressInfo = ChallengeLevelProgressInfo.GenerateInfo(currentDay, currentOrder);
            progressInfo = ChallengeGameData.LevelProgressInfo;
        }

        inputAnswer.Clear();
        hud.SetData(progressInfo.LevelProgressInfo);
        // The bomb and hint buttons are hidden only on day 1, level 1.
        if (currentDay == 1 && currentOrder == 1)
        {
            hud.HideBombAndHint();
        }
        else
        {
            hud.ShowBombAndHint();
        }
        operatingZone.SetInfo(progressInfo.LevelProgressInfo, true);
        operatingZone.gameObject.SetActive(true);
        wordPreviewer.SetInfo(progressInfo.LevelProgressInfo);
        submitInfo.text = string.Format("Submit words with {0}+ letters", ChallengeGameData.GetMinSubmitNum());

        // Clearing this flag here is what reopens submission after a correct answer, because the
        // correct-answer path never clears it.
        _isHandlingInput = false;
        Reg.EventDispatcher.DispatchEvent(AppEventType.EnterLevel, currentDay, currentOrder);
        
            
        bgCanvasGroup.gameObject.SetActive(false);

        hud.StartAnimation(true);
        // OnAllReady clears _freeze, so letter input is accepted only after this call.
        OnAllReady();
    }

    #region 输入事件

    private void OnLettersEnough(AppEvent<bool> evt)
    {
        bool canSubmit = evt.Data;
        if (null != SubmitButton)
            SubmitButton.interactable = canSubmit;
    }

    private void OnSubmitClicked()
    {
        HandleUserAnswer();
        // Backspace is re-enabled after every submit, whatever the result.
        wordPreviewer.SetEnableBackSpace(true);
        if (ChallengeGameData.ShouldShowGuide())
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.ClickSubmit);
        }
    }
    #endregion

    /// <summary>
    /// The field is static, so the first-operation report is sent once while the class stays
    /// loaded, not once per level or per instance.
    /// </summary>
    private static bool isFirstOperation = true;

    #region 准备
    private void OnAllReady()
    {
        _freeze = false;
        GuideManager.TriggerGuide();
        Reg.EventDispatcher.DispatchEvent(AppEventType.LevelIsReady, currentOrder);
        // The free-hint ad is requested only if one is not already loaded.
        LoadAd();
        Reg.PlatformAPI.ReportRealTimeEvent("daily_level_enter",currentDay+"_"+currentOrder,"");
        UserBehaviorUtil.TrackUserBehavior("challenge", "level_enter", (currentDay + "_" + currentOrder));
    }
    #endregion

    private void LoadAd()
    {
        if (!AppHintRewardAd.FreeHint.IsLoaded())
        {
            AppHintRewardAd.FreeHint.LoadAd();
        }
    }
    #endregion

    #region 用户答案处理
    private UserAnswerState CheckUserAnswer(AnswerInfo userAnswer, string correctAnswer)
    {
        return CheckUserAnswer(userAnswer.Value, correctAnswer);
    }

    /// <summary>
    /// Legality is checked first: a word unknown to GameData is ILLEGAL_WORD without any comparison
    /// to the answer. The comparison with the answer is case-sensitive.
    /// </summary>
    private UserAnswerState CheckUserAnswer(string userAnswer, string correctAnswer)
    {
        UserAnswerState answerState = new UserAnswerState()
        {
            Word = userAnswer
        };

        if (GameData.ContainsWord(userAnswer)) // Legal
        {
            if (userAnswer.Equals(correctAnswer)) // Correct
            {
                answerState.WordState = WordState.CORRECT_ANSWER;
            }
            else
            {
                answerState.WordState = WordState.WRONG_ANSWER;
                CheckWrongAnswerLetters(userAnswer, correctAnswer, answerState);
            }
        }
        else // Illegal
        {
            answerState.WordState = WordState.ILLEGAL_WORD;
        }

        return answerState;
    }

    /// <summary>
    /// Marks each letter of a wrong guess yellow if it occurs anywhere in the answer and gray
    /// otherwise, without checking its position or how often it occurs. For the answer CAT and the
    /// guess TAR, T and A become yellow and R gray, so presentLetters is TA and absentLetters is R.
    /// </summary>
    private void CheckWrongAnswerLetters(string userAnswer, string correctAnswer, UserAnswerState result)
    {
        string absentLetters = string.Empty;
        string presentLetters = string.Empty;
        
        for (int i = 0; i < userAnswer.Length; i++)
        {
            if (correctAnswer.Contains(userAnswer[i]))
            {
                result.PutCharState(i, ColorState.YELLOW);
                presentLetters += userAnswer[i];
            }
            else
            {
                result.PutCharState(i, ColorState.GRAY);
                absentLetters += userAnswer[i];
            }
        }

        
        if (!string.IsNullOrEmpty(absentLetters))
        {
            // Kept for the wrong-answer animation callback in HandleWrongAnswerWord, which runs
            // after this method has returned.
            currentUselessLetter = absentLetters;
        }

        if (!string.IsNullOrEmpty(presentLetters))
        {
            operatingZone.SetCorrectLetters(presentLetters, false);

            // 当前用户答案中正确字母是否等于正确答案长度，正确字母变绿
            if (operatingZone.GetCorrectLettersCount() == correctAnswer.Length)
            {
                // Once the zone holds as many correct letters as the answer is long, every answer
                // letter is marked with the second flag set. Otherwise only the marking from the
                // call above stays.
                operatingZone.SetCorrectLetters(correctAnswer, true);
                if (ChallengeGameData.ShouldShowGuide())
                {
                    Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerChallengeGreen);
                }
            }
            else
            {
                if (ChallengeGameData.ShouldShowGuide())
                {
                    Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerChallengeYellow);
                }
            }
        }
    }
    #endregion

    #region Operation Events

    private void OnSwapLetters(AppEvent<LetterInfo, LetterInfo> evt)
    {
        operatingZone.Swap(evt.First, evt.Second);
    }

    private void OnSwapPreviewCells(AppEvent<int, int> evt)
    {
        // The buffer and the previewer are swapped with the same indices so that they stay in
        // step.
        inputAnswer.Swap(evt.First, evt.Second);
        wordPreviewer.SwapCells(evt.First, evt.Second);
    }
    private void OnLetterDragged(AppEvent<LetterInfo, int> evt)
    {
        // This runs before the freeze check, so even a drag that is then ignored counts as the
        // first operation.
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if (_freeze) return;
        // The drag is dropped once the buffer holds as many letters as the answer is long.
        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer) return;

        LetterInfo letterInfo = evt.First;
        int toInsertPos = evt.Second;
        inputAnswer.Insert(toInsertPos, letterInfo);
        wordPreviewer.Insert(toInsertPos, letterInfo);

        // The zone is told about the letter after a 0.1 second DOTween delay, not in the same
        // frame as the insert.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.1f);
        sequence.AppendCallback(() => { operatingZone.OnWordPreviewed(letterInfo); });
    }

    private void OnLetterClicked(AppEvent<LetterInfo> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }

        if (_freeze)
        {
            return;
        }

        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer) // 已放下了完整的字母，直接return
        {
            return;
        }

        LetterInfo letterInfo = evt.Data;
        // The index is read before the letter is appended, and the same value goes to both
        // OperatingZone and PreviewCell.
        int toPreviewIndex = wordPreviewer.CurrentLetterIndex;

        // Record Input
        inputAnswer.Append(letterInfo);
        // Preview in WordPreviewer
        wordPreviewer.Append(letterInfo);

        /* Remove from OperatingZone */
        operatingZone.OnWordPreviewed(letterInfo, toPreviewIndex);

        wordPreviewer.PreviewCell(toPreviewIndex, letterInfo);
    }
    #endregion

    #region Answer Handling
    /// <summary>
    /// Classifies the buffered letters and passes each of the three results to its handler. The
    /// guard makes a repeated submit a no-op until that result's animation callback or the next
    /// EnterLevel clears it.
    /// </summary>
    private void HandleUserAnswer()
    {
        if (_isHandlingInput)
        {
            return;
        }
        _isHandlingInput = true;
        UserAnswerState userAnswerState = CheckUserAnswer(inputAnswer, currentLevelVo.Answer);
        switch (userAnswerState.WordState)
        {
            case WordState.CORRECT_ANSWER: // 答对
                HandleCorrectAnswerWord(userAnswerState);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_ok");
                break;
            case WordState.WRONG_ANSWER: // 答错
                HandleWrongAnswerWord(userAnswerState);
                CheckShowLucky();
                // The per-level count is read after HandleWrongAnswerWord has recorded this
                // attempt. Only counts below 10 produce an analytics event, whose name carries the
                // count.
                int wrongCount = UserBehaviour.Instance.GetWrongCount(ChallengeGameData.CurrentLevel, CurrentStory);
                if (wrongCount < 10)
                {
                    FirebaseAnalyticsUtil.recordUserBehavior("Play_error_" + wrongCount);
                }
                break;
            case WordState.ILLEGAL_WORD: // 输入不合法
                HandleIllegalWord();
                SoundHelper.Illegal();
                CheckShowLucky();
                int illegalCount = UserBehaviour.Instance.GetIllegalCount(ChallengeGameData.CurrentLevel, CurrentStory);
                if (illegalCount < 10)
                {
                    FirebaseAnalyticsUtil.recordUserBehavior("Play_illegal_" + illegalCount);
                }
                break;
        }
    }

    /// <summary>
    /// Counts a failed submission. The lucky-spin ad is preloaded when the count is exactly three
    /// below the threshold and the player holds fewer than 300 diamonds. The button appears once
    /// the count reaches the threshold on a level whose order is above 3, again only under 300
    /// diamonds.
    /// </summary>
    private void CheckShowLucky()
    {
        currentLevelWrongNum++;
        bool needSpin = CurrencyManager.DiamondCount < 300;
        if (currentLevelWrongNum == luckSpinShowContion - 3 && needSpin)
        {
            // 预缓存
            AppHintRewardAd.LuckySpin.LoadAd();
        }
        if (currentLevelWrongNum >= luckSpinShowContion && currentOrder > 3)
        {
            // If the button cannot be shown, neither the count nor the threshold is reset, so the
            // count keeps rising past the threshold.
            if (needSpin)
            {
                hud.ShowLuckySpinButton();
                currentLevelWrongNum = 0;
                // The new threshold is drawn from the next block of ten above the old one. A
                // threshold of 6 gives minN = ((6-1)/10+1)*10+1 = 11, and Range(11, 21) returns 11
                // to 20; a threshold of 15 then gives 21 to 30.
                int minN = ((luckSpinShowContion - 1) / 10 + 1) * 10 + 1;
                int maxN = minN + 10;
                luckSpinShowContion = UnityEngine.Random.Range(minN, maxN);
            }
        }
    }

    private void HandleCorrectAnswerWord(UserAnswerState answerState)
    {
        // Add To HistoryList
        progressInfo.LevelProgressInfo.AddUserAnswer(answerState);
        // Progress is saved before the animation starts. The win steps run only in the animation
        // callback.
        ChallengeGameData.SaveProgress();
        SoundHelper.CorrectWord();

        wordPreviewer.PlayCorrectAnswerAnim(delegate
        {
            SoundHelper.Win();
            OnGameOverAnaly();
            ChallengeGameData.OnWin(currentDay,currentOrder);
            hud.StartAnimation(false);
            Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
        });
    }

    private void OnGameOverAnaly()
    {
        Reg.PlatformAPI.ReportRealTimeEvent("daily_level_finish",currentDay+"_"+currentOrder,"");
    }

    private void HandleWrongAnswerWord(UserAnswerState answerState)
    {
        // A word already in the history is not added again, but progress is saved either way.
        if(!progressInfo.LevelProgressInfo.Contains(answerState.Word))
        {
            progressInfo.LevelProgressInfo.AddUserAnswer(answerState);
        }
        
        ChallengeGameData.SaveProgress();
        // The buffer is emptied at once. The board is restored only in the animation callback,
        // which also releases _freeze and _isHandlingInput.
        inputAnswer.Clear();
        wordPreviewer.PlayWrongAnswerAnim(delegate
        {
            _freeze = false;
            _isHandlingInput = false;
            if (!string.IsNullOrEmpty(currentUselessLetter))
            {
                // Guess letters that are absent from the answer are marked with the second flag
                // false. The field is then emptied so that those letters are passed only once.
                operatingZone.SetUserlessLetters(currentUselessLetter, false);
                currentUselessLetter = string.Empty;
            }

            operatingZone.LetterBoxOpenClicked();
            SoundHelper.DialogAppear();
            operatingZone.OnInputAnswerCleared();
        });
        UserBehaviour.Instance.RecordWrongLevel(currentOrder, CurrentStory);
        hud.ResetHintShakeAnim();
    }

    private void HandleIllegalWord()
    {
        inputAnswer.Clear();
        // The player can submit again only after this callback runs, because it clears
        // _isHandlingInput.
        wordPreviewer.PlayIllegalWordAnim(delegate
        {
            _freeze = false;
            operatingZone.LetterBoxOpenClicked();
            _isHandlingInput = false;
            operatingZone.OnInputAnswerCleared();
        });
        if (GameOptions.Instance.IsHapticOn)
        {
            Reg.PlatformAPI.PerformHapticFeedback();
        }

        ClueDialogContext context = new ClueDialogContext("Not a legal word!");
        DialogManager.ShowDialog(DialogType.Clue, context, DialogShowOption.STACK);
        UserBehaviour.Instance.RecordIllegalLevel(currentOrder, CurrentStory);
    }
    #endregion

    #region 洗牌 提示
    private void OnShuffleClicked(AppEvent evt)
    {
        if (operatingZone != null)
        {
            operatingZone.Shuffle();
        }
    }

    /// <summary>
    /// A hint is shown only while fewer letters are hinted than the answer has. This path spends no
    /// currency.
    /// </summary>
    private void OnUseHintFree(AppEvent evt)
    {
        if (progressInfo.LevelProgressInfo.HintLetter.Length < progressInfo.LevelProgressInfo.LengthOfAnswer)
        {
            DisplayHint();
        }
    }

    /// <summary>
    /// Removes letters that are not in the answer; when none are left, it falls back to a bomb-paid
    /// hint. The first bomb of a level leaves two useless letters if more than two remain, so five
    /// useless letters lose three. Later bombs, or a first bomb with two or fewer useless letters,
    /// remove one.
    /// </summary>
    private void OnBombClicked(AppEvent evt)
    {
        string uselessLetter = operatingZone.GetAllUselessletter();
        if (string.IsNullOrEmpty(uselessLetter))
        {
            OnHintClick(true);
            return;
        }
        SoundHelper.Button();
        int removeCount;
        int count = progressInfo.LevelProgressInfo.useBombCount;
        if (count == 0)
        {
            // first show 2
            if (uselessLetter.Length > 2)
            {
                removeCount = uselessLetter.Length - 2;
            }
            else
            {
                removeCount = 1;
            }
        }
        else
        {
            removeCount = 1;
        }
        string lettersToRemove = uselessLetter.Substring(0, removeCount);
        // A free bomb is spent first, then 60 diamonds. With neither, the shop opens and nothing
        // is removed.
        if (CurrencyManager.GetFreeBombCount() > 0)
        {
            operatingZone.SetUserlessLetters(lettersToRemove, true);
            CurrencyManager.SubFreeBomb();
            progressInfo.LevelProgressInfo.useBombCount++;
            ChallengeGameData.SaveProgress();
            hud.OnFreeBombUsed();
            UserBehaviour.Instance.RecordUseBomb(currentOrder, CurrentStory);
            Reg.PlatformAPI.ReportEvent("challenge", "bomb", "free");
        }
        else if(CurrencyManager.DiamondCount >= 60)
        {
            operatingZone.SetUserlessLetters(lettersToRemove, true);
            CurrencyManager.SubDiamond(60);
            progressInfo.LevelProgressInfo.useBombCount++;
            ChallengeGameData.SaveProgress();
            UserBehaviour.Instance.RecordUseBomb(currentOrder, CurrentStory);
            Reg.PlatformAPI.ReportEvent("challenge", "bomb", ChallengeGameData.CurrentLevel.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "use_bomb", true);
        }
        else
        {
            Reg.PlatformAPI.ReportEvent("challenge", "bomb", "lack");

            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }

    private void OnHintClicked(AppEvent<Vector3> evt)
    {
        OnHintClick();
    }

    /// <summary> 提示 </summary>
    /// <param name="isBomb">是否显示的时候从画框的位置出发</param>
    private void OnHintClick(bool isBomb = false)
    {
        // answer all setting, no need show hint
        if (progressInfo.LevelProgressInfo.HintLetter.Length >= progressInfo.LevelProgressInfo.LengthOfAnswer) return;
        // Only the bomb path can spend a free bomb, and that use also raises useBombCount. A plain
        // hint always costs 60 diamonds or opens the shop.
        SoundHelper.Button();
        bool free = false;
        if (isBomb)
        {
            free = CurrencyManager.GetFreeBombCount() > 0;
        }
        if (free)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubFreeBomb();
            progressInfo.LevelProgressInfo.useBombCount++;
            ChallengeGameData.SaveProgress();
            hud.OnFreeBombUsed();
            UserBehaviour.Instance.RecordUseBomb(currentOrder, CurrentStory);
            Reg.PlatformAPI.ReportEvent("challenge", "hint", ChallengeGameData.CurrentLevel.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "use_hint", true);
        }
        else if(CurrencyManager.DiamondCount >= 60)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubDiamond(60);
            Reg.PlatformAPI.ReportEvent("challenge", "hint", ChallengeGameData.CurrentLevel.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "use_hint", true);
            CPlayerPrefs.RecordUseHintOrBomb();
        }
        else
        {
            Reg.PlatformAPI.ReportEvent("game_page", "hint", "lack");

            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }

    /// <summary>
    /// Reveals one hint letter: the first answer position whose letter has been hinted fewer times
    /// than it occurs up to that position. For the answer BOOK with the hints BO, position 2 is
    /// picked, because O appears twice in BOO but only once in the hints.
    /// </summary>
    private void DisplayHint(bool isBomb = false)
    {
        int cntHintLetter = progressInfo.LevelProgressInfo.LengthOfAnswer;
        for (int x = 0; x < cntHintLetter; x++)
        {
            char letter = progressInfo.LevelProgressInfo.Answer[x];
            int cntThisLetterInPrefix = progressInfo.LevelProgressInfo.Answer
                .Substring(0, x + 1)
                .Count((char c) => { return c == letter; });

            if (progressInfo.LevelProgressInfo.HintLetter
                    .Count((char c) => { return c == letter; }) < cntThisLetterInPrefix)
            {
                // Input stays frozen until AfterHintDisplay runs at the end of the reveal
                // animation.
                _freeze = true;

                wordPreviewer.AppendHintLetter(letter, (int index) =>
                {
                    // The reveal starts at the bomb button when the hint came from a bomb, and at
                    // the hint button otherwise.
                    wordPreviewer.RevealHint(index, isBomb ? hud.GetBombButtonPosition():hud.GetHintButtonPosition(), AfterHintDisplay);
                });
                UserBehaviour.Instance.RecordUseHint(currentOrder, CurrentStory);
                return;
            }
        }
    }

    /// <summary>
    /// Discards any partly typed word after a hint: the buffer and the previewer are reset and the
    /// zone is told the input was cleared before input is unfrozen.
    /// </summary>
    private void AfterHintDisplay()
    {
        inputAnswer.Clear();
        wordPreviewer.Reset();
        wordPreviewer.UpdateCursor();
        _freeze = false;
        operatingZone.OnInputAnswerCleared();
    }
    #endregion

    private void OnLetterBackSpace(AppEvent<int> eve)
    {
        int toRemove = eve.Data;

        // The zone is updated and the undo reported only when BackSpace reports that it removed
        // something.
        if (inputAnswer.BackSpace(toRemove))
        {
            operatingZone.OnCellBackClicked(inputAnswer.Letters);
            Reg.PlatformAPI.ReportEvent("daily_game_page", "undo", currentOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("challenge", "back_space", true);
        }
    }

    private void OnGotoNextLevel(AppEvent evt)
    {
        // When the saved level order is 3, the reward dialog is shown and no further level is
        // entered.
        if (progressInfo.LevelOrder == 3)
        {
            DialogManager.ShowDialog(DialogType.ChallengeRewardDialog,new DialogContext("Home"),DialogShowOption.STACK);
            return;
        }

        EnterLevel();
    }

    #region FreeHint

    private void OnFreeHintClicked(AppEvent evt)
    {
        // While this preference is true, which is its default, the free-coin dialog is shown
        // instead of an ad.
        if (CPlayerPrefs.GetBool("is_clue_free_coin_show", true))
        {
            DialogContext context = new DialogContext("game");
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, context, DialogShowOption.STACK);
            isFreeCoinRewarded = false;
            return;
        }

        if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
        {
            FreeCoinRewardUtil.Instance.AdjustCounterOnWatching();
            isFreeCoinRewarded = false;

            VideoController.Instance.TryLookVideo("free_coins");
            return;
        }

        Reg.PlatformAPI.ShowToast("Ads Not Ready!");
    }

    private void OnFreeHintLoaded(AppEvent evt)
    {
        FreeCoinRewardUtil.Instance.OnFreeHintLoaded();

        // The free-coin button is shown on each load event.
        hud.ShowFreeCoinsButton();
    }
    
    private void OnFreeHintRewarded(AppEvent evt)
    {
        isFreeCoinRewarded = true;
        Reg.PlatformAPI.ReportEvent("challenge", "freehint", "rewarded");
    }
    
    private void OnFreeHintClosed(AppEvent evt)
    {
        // Coins are offered only if a reward event arrived after the flag was last cleared. The
        // flag is cleared here, so one reward yields one dialog.
        if (isFreeCoinRewarded)
        {
            isFreeCoinRewarded = false;
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog,
                new FreeCoinsClamDialogContext()
                {
                    coins = FreeCoinRewardUtil.Instance.GetRewardNum(),
                    type = FreeCoinsType.VideoReward
                },
                DialogShowOption.STACK);
            FirebaseAnalyticsUtil.SendEvent("freehint_1", "");
        }
    }

    #endregion
}
