/*
 * Runs one side-story word level. EnterLevel loads the level and its saved progress and slides the
 * board in. Letter clicks and drags fill the answer buffer and the preview row. A full answer is
 * graded and sent to the win, wrong-answer or illegal-word path. Almost every method is an event
 * handler, so Initialize must run before EnterLevel, and Dispose must undo the same subscriptions.
 * The handlers share inputAnswer, progressInfo and currentLevelVo, so no letter, hint or bomb
 * event can be handled before EnterLevel has set them. Hints and bombs are paid with a free bomb
 * or 60 diamonds; otherwise they open the shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SideStoryGameView : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance and every level entry: only the first letter click
    /// or drag in the process reports the first operation, and after that it stays false.
    /// </summary>
    private static bool isFirstOperation = true;

    #region Defines
    [SerializeField]
    protected CanvasGroup bgCanvasGroup;
    [SerializeField]
    protected RectTransform contentTransform;

    [SerializeField]
    protected WordPreviewer wordPreviewer;

    [SerializeField]
    protected OperatingZone operatingZone;

    [SerializeField]
    protected GameHUD hud;

    Sequence seq;

    /// <summary>
    /// Set when the reward ad reports a reward and read when the ad closes. It is cleared on level
    /// entry and before each ad or dialog is shown, so a reward from an earlier ad can't trigger
    /// the claim dialog.
    /// </summary>
    bool isFreeCoinRewarded = false;
    #endregion

    #region Members
    /// <summary>
    /// Looked up by levelOrder + 20000 in EnterLevel. Its Answer and LengthOfAnswer are the target
    /// and the limit for every input handler.
    /// </summary>
    protected LevelVO currentLevelVo;
    int currentLevelOrder;
    /// <summary>
    /// Saved progress for the level: answer, hint letters, past guesses and bomb uses. Handlers
    /// change it in place and persist it through GameData.SaveSideProgress.
    /// </summary>
    protected LevelProgressInfo progressInfo;

    /// <summary>
    /// Letters the player has placed for the current guess. It is cleared after each graded guess
    /// and after each hint reveal.
    /// </summary>
    protected AnswerInfo inputAnswer;

    /// <summary>
    /// Passed inverted to operatingZone.SetInfo on each level entry.
    /// </summary>
    bool isSynopsis;

    /// <summary>
    /// Letters from the last wrong guess that the answer lacks, as found by CheckUserAnswerChar. It
    /// is consumed and emptied once the wrong-answer animation ends.
    /// </summary>
    string currentUselessLetter;
    #endregion

    #region Public operations
    /// <summary>
    /// Must run once before EnterLevel: it creates the answer buffer, prepares the child views and
    /// subscribes the handlers.
    /// </summary>
    public void Initialize(bool synopsis, MessageTracking tracking)
    {
        isSynopsis = synopsis;
        inputAnswer = new AnswerInfo();
        wordPreviewer.Initialize(false);
        operatingZone.Initialize(false);
        hud.Initialize(Story.uniform);
        RegEvents();
    }

    /// <summary>
    /// Listeners are removed first, so dispatched events stop reaching this view before its child
    /// views are disposed.
    /// </summary>
    public void Dispose()
    {
        RemoveEvents();
        wordPreviewer.Dispose();
        operatingZone.Dispose();
        hud.Dispose();
        StopAllCoroutines();
    }


    /// <summary>
    /// Listeners are bound by method-name strings, so each string must match a handler method
    /// below. Keep this list identical to RemoveEvents, or handlers will stay subscribed after
    /// Dispose.
    /// </summary>
    void RegEvents()
    {
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickLetter, "OnLetterClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DragLetter, "OnLetterDragged", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapLetters, "OnSwapLetters", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickHint, "OnHintClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.UseHintFree, "OnUseHintFree", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DialogOpened, "OnDialogOpened", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.DialogCleared, "OnDialogCleared", this, false);

        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
    }

    void RemoveEvents()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickLetter, "OnLetterClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DragLetter, "OnLetterDragged", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapLetters, "OnSwapLetters", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.SwapPreviewCells, "OnSwapPreviewCells", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickShuffle, "OnShuffleClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickHint, "OnHintClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickFreeHint, "OnFreeHintClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.UseHintFree, "OnUseHintFree", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogOpened, "OnDialogOpened", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.DialogCleared, "OnDialogCleared", this, false);
        
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintLoaded, "OnFreeHintLoaded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintRewarded, "OnFreeHintRewarded", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.FreeHintClosed, "OnFreeHintClosed", this, false);
    }
    #endregion

    #region Private operations
    /// <summary>
    /// Public and called per level. It resets the reward flag, resolves the level by id levelOrder
    /// + 20000, reuses the saved progress when it fits, then plays the entrance animation.
    /// </summary>
    public void EnterLevel(int levelOrder)
    {
        isFreeCoinRewarded = false;
        currentLevelOrder = levelOrder;
        currentLevelVo = GameData.GetLevelInfoById(currentLevelOrder + 20000);
        progressInfo = GameData.SideStoryLevelProgressInfo;
        // Saved progress is kept when its Answer is empty or matches the level answer ignoring
        // case; for example, saved "Apple" with level "APPLE" is kept. Only a different word
        // regenerates fresh progress for this level id.
        if (!string.IsNullOrEmpty(progressInfo.Answer) && !StringUtil.IsEqualToIgnoreCase(progressInfo.Answer, currentLevelVo.Answer))
        {
            progressInfo = LevelProgressInfo.GenerateSideStoryInfo(currentLevelOrder + 20000);
        }
        inputAnswer.Clear();
        hud.SetData(progressInfo);
        operatingZone.SetInfo(progressInfo, !isSynopsis);
        operatingZone.gameObject.SetActive(true);
        wordPreviewer.SetInfo(progressInfo);
        wordPreviewer.SetEnableBackSpace(true);
        Reg.EventDispatcher.DispatchEvent(AppEventType.EnterLevel, currentLevelOrder);
        // Start state for the entrance: the background is transparent, the content is offset by
        // the screen height and the nav bar by its own height. The sequence then fades the
        // background in over 0.3s and moves both to 0 over 0.8s.
        bgCanvasGroup.alpha = 0;
        bgCanvasGroup.gameObject.SetActive(true);
        contentTransform.anchoredPosition = new Vector2(contentTransform.anchoredPosition.x, Reg.ScreenSize.y);
        hud.navBarTransform.anchoredPosition = new Vector2(hud.navBarTransform.anchoredPosition.x, hud.navBarTransform.sizeDelta.y);
        Sequence enterSeq = DOTween.Sequence();
        enterSeq.Append(bgCanvasGroup.DOFade(1, 0.3f))
            .Join(contentTransform.DOAnchorPosY(0, 0.8f).SetEase(Ease.InOutCirc))
            .Join(hud.navBarTransform.DOAnchorPosY(0, 0.8f).SetEase(Ease.InOutCirc))
            .OnComplete(()=> {
                hud.StartAnimation(true);
                OnAllReady();
            });
        Reg.PlatformAPI.ReportRealTimeEvent("sidestory_level_enter", currentLevelOrder.ToString(), "");
    }

    void OnAllReady()
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.LevelIsReady, currentLevelOrder);
        LoadAd();
    }

    /// <summary>
    /// A load is requested only if no ad is already loaded. When it finishes, the FreeHintLoaded
    /// event reaches OnFreeHintLoaded, which shows the HUD button.
    /// </summary>
    void LoadAd()
    {
        if (!AppHintRewardAd.FreeHint.IsLoaded())
        {
            AppHintRewardAd.FreeHint.LoadAd();
        }
    }

    void OnFreeHintLoaded(AppEvent evt)
    {
        if(null != hud)
        {
            hud.ShowFreeCoinsButton();
        }
    }

    void OnFreeHintRewarded(AppEvent evt)
    {
        isFreeCoinRewarded = true;
    }

    void OnFreeHintClosed(AppEvent evt)
    {
        // The claim dialog appears only if the rewarded callback fired before the close. The flag
        // is cleared first, so a repeated close event can't show the dialog twice.
        if (isFreeCoinRewarded)
        {
            isFreeCoinRewarded = false;
            int coins = MonoSingleton<FreeCoinRewardUtil>.Instance.GetRewardNum();
            FreeCoinsClamDialogContext claimContext = new FreeCoinsClamDialogContext
            {
                coins = coins,
                type = FreeCoinsType.VideoReward,
            };
            DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, claimContext, DialogShowOption.STACK);
            FirebaseAnalyticsUtil.SendEvent("freehint_1", "");
        }
    }

    /// <summary>
    /// 检查用户输入答案，并给出单词每个字母的状态
    /// </summary>
    /// <param name="userAnswer">用户答案</param>
    /// <param name="correctAnswer">正确答案</param>
    /// <returns>用户输入单词每个字母的状态</returns>
    UserAnswerState CheckUserAnswer(AnswerInfo userAnswer, string correctAnswer)
    {
        return CheckUserAnswer(userAnswer.Value, correctAnswer);
    }

    /// <summary>
    /// Grading order: a word missing from the dictionary is ILLEGAL_WORD; an exact, case-sensitive
    /// match is CORRECT_ANSWER; anything else is WRONG_ANSWER with per-letter colors.
    /// </summary>
    UserAnswerState CheckUserAnswer(string userAnswer, string correctAnswer)
    {
        UserAnswerState result = new UserAnswerState { Word = userAnswer };
        if (GameData.ContainsWord(userAnswer))
        {
            if (userAnswer.Equals(correctAnswer))
            {
                //correct
                result.WordState = WordState.CORRECT_ANSWER;
            }
            else
            {
                result.WordState = WordState.WRONG_ANSWER;
                //wrong answer!
                CheckUserAnswerChar(userAnswer, correctAnswer, result);
            }
        }
        else
        {
            //word not exist
            result.WordState = WordState.ILLEGAL_WORD;
        }
        return result;
    }

    /// <summary>
    /// Colors letters in two passes. The first pass handles letters that repeat in the guess at
    /// least as often as they appear in the answer, and bans them from the second pass. The second
    /// pass colors the remaining positions one by one. correctAnswer is indexed over userAnswer's
    /// range, so the guess must be no longer than the answer.
    /// </summary>
    void CheckUserAnswerChar(string userAnswer, string correctAnswer, UserAnswerState result)
    {
        string dumpLetter = string.Empty;
        List<char> changecolorLetters = userAnswer.GroupBy(x => x).Where(c => c.Count() > 1).Select(y => y.Key).ToList();
        List<char> bans = new List<char>();
        foreach (char letter in changecolorLetters)
        {
            int myCount = userAnswer.Count(c => c == letter);
            int originCount = correctAnswer.Count(c => c == letter);
            // A repeated letter that occurs fewer times than in the answer is left to the simple
            // per-position pass below.
            if (myCount < originCount)
            {
                continue;
            }
            // correctAt holds the letter's positions in the guess, and wrongAt its positions in
            // the answer.
            List<int> correctAt = Enumerable.Range(0, userAnswer.Count()).Where(k => userAnswer[k] == letter).ToList();
            List<int> wrongAt = Enumerable.Range(0, userAnswer.Count()).Where(k => correctAnswer[k] == letter).ToList();
            //蓝色 位置正确
            List<int> trueLocation = wrongAt.Except(wrongAt.Except(correctAt)).ToList();
            foreach (var t in trueLocation)
            {
                result.PutCharState(t, ColorState.BLUE);
            }

            //黄色 位置错了
            int yellowLeft = wrongAt.Count() - trueLocation.Count();
            foreach (var wrong in correctAt.Except(wrongAt))
            {
                if (yellowLeft > 0)
                {
                    result.PutCharState(wrong, ColorState.YELLOW);
                    yellowLeft--;
                }
                else
                {
                    result.PutCharState(wrong, ColorState.GRAY);
                }
            }
            bans.Add(letter);
        }

        //黑色   正确答案不存在单词  并且 每次不要黑色   黑色 意思是垃圾
        for (int t = 0; t < userAnswer.Length; t++)
        {
            if (bans.Contains(userAnswer[t]))
            {
                if (!correctAnswer.Contains(userAnswer[t]))
                {
                    dumpLetter += userAnswer[t];
                }
                continue;
            }

            //蓝色 位置正确
            if (userAnswer[t] == correctAnswer[t])
            {
                result.PutCharState(t, ColorState.BLUE);
                continue;
            }
            if (correctAnswer.Contains(userAnswer[t].ToString()))
            {
                //黄色 位置错了
                result.PutCharState(t, ColorState.YELLOW);
            }
            else
            {
                //黑色   正确答案不存在单词
                result.PutCharState(t, ColorState.GRAY);
                dumpLetter += userAnswer[t];
            }
        }

        // The field is only overwritten when this guess found useless letters, so an empty result
        // doesn't erase an earlier value.
        if (!string.IsNullOrEmpty(dumpLetter))
        {
            currentUselessLetter = dumpLetter;
        }
    }

    void OnSwapLetters(AppEvent<LetterInfo, LetterInfo> evt)
    {
        operatingZone.Swap(evt.First, evt.Second);
    }

    /// <summary>
    /// Swaps the buffer and the preview cells together, so graded order matches what is shown.
    /// </summary>
    void OnSwapPreviewCells(AppEvent<int, int> evt)
    {
        inputAnswer.Swap(evt.First, evt.Second);
        wordPreviewer.SwapCells(evt.First, evt.Second);
    }

    /// <summary>
    /// Inserts at the chosen cell instead of appending. The operating-zone update is delayed by
    /// 0.1s through a tween, and index -1 is passed instead of a preview index.
    /// </summary>
    void OnLetterDragged(AppEvent<LetterInfo, int> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }
        // Input is ignored once the buffer is full, including while grading is pending.
        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer)
        {
            return;
        }
        LetterInfo letterInfo = evt.First;
        int cellIndex = evt.Second;
        inputAnswer.Insert(cellIndex, letterInfo);
        wordPreviewer.Insert(cellIndex, letterInfo);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.AppendCallback(delegate
        {
            operatingZone.OnWordPreviewed(letterInfo, -1);
        });
        // Filling the last cell closes the letter box and schedules grading 0.1s later, the same
        // as the click path.
        if (inputAnswer.NumLetters == currentLevelVo.LengthOfAnswer)
        {
            operatingZone.LetterBoxCloseClicked();
            Timer.Schedule(0.1f, HandleUserAnswer, this);
        }
    }

    void OnLetterClicked(AppEvent<LetterInfo> evt)
    {
        if (isFirstOperation)
        {
            isFirstOperation = false;
            Reg.PlatformAPI.ReportFirstOperationFromNtf();
        }
        if (inputAnswer.NumLetters >= currentLevelVo.LengthOfAnswer)
        {
            return;
        }
        // Read before Append, so the operating zone and the preview get the index from before this
        // letter was added.
        int preIndex = wordPreviewer.CurrentLetterIndex;
        //操作区里某个字母被点击
        LetterInfo letter = evt.Data;
        inputAnswer.Append(letter);
        wordPreviewer.Append(letter, true);
        operatingZone.OnWordPreviewed(letter, preIndex);
        wordPreviewer.PreviewCell(preIndex, letter);
        if (inputAnswer.NumLetters == currentLevelVo.LengthOfAnswer)
        {
            //检查用户输入的单词和正确答案
            operatingZone.LetterBoxCloseClicked();
            Timer.Schedule(0.1f, HandleUserAnswer, this);
        }
    }

    /// <summary>
    /// Runs from the timer 0.1s after the last letter is placed. Only the illegal-word branch plays
    /// its sound here.
    /// </summary>
    void HandleUserAnswer()
    {
        UserAnswerState answerState = CheckUserAnswer(inputAnswer, currentLevelVo.Answer);
        switch (answerState.WordState)
        {
            case WordState.CORRECT_ANSWER:
                HandleCorrectAnswerWord(answerState);
                break;
            case WordState.WRONG_ANSWER:
                HandleWrongAnswerWord(answerState);
                break;
            case WordState.ILLEGAL_WORD:
                HandleIllegalWord();
                SoundHelper.Illegal();
                break;
        }
    }

    /// <summary>
    /// The correct guess is stored and saved before the animation, and OnGameWin runs only when the
    /// correct-answer animation completes.
    /// </summary>
    void HandleCorrectAnswerWord(UserAnswerState answerState)
    {
        progressInfo.AddUserAnswer(answerState);
        GameData.SaveSideProgress();
        SoundHelper.CorrectWord();
        wordPreviewer.PlayCorrectAnswerAnim(()=> { OnGameWin(); });
    }

    /// <summary>
    /// The finish report and GameData.SideStoryWin happen at once. The Win event is dispatched only
    /// after the fade (0.3s), the content slide (0.5s) and the nav bar slide (0.25s) finish.
    /// </summary>
    void OnGameWin()
    {
        SoundHelper.Win();
        OnGameOverAnaly();
        GameData.SideStoryWin(currentLevelOrder);
        hud.StartAnimation(false);
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(()=> { hud.StartAnimation(false); });
        seq.Append(bgCanvasGroup.DOFade(0, 0.3f))
            .Join(contentTransform.DOAnchorPosY(Reg.ScreenSize.y, 0.5f).SetEase(Ease.InCirc))
            .Join(hud.navBarTransform.DOAnchorPosY(hud.navBarTransform.sizeDelta.y, 0.25f).SetEase(Ease.InCirc))
            .OnComplete(() =>
            {
                Reg.EventDispatcher.DispatchEvent(AppEventType.Win, true);
            });
    }

    void OnGameOverAnaly()
    {
        Reg.PlatformAPI.ReportRealTimeEvent("sidestory_level_finish", currentLevelOrder.ToString(), "");
    }

    /// <summary>
    /// A repeated wrong guess isn't stored twice, but progress is saved either way. The buffer is
    /// cleared at once, while the board updates wait for the animation.
    /// </summary>
    void HandleWrongAnswerWord(UserAnswerState answerState)
    {
        if (!progressInfo.Contains(answerState.Word))
        {
            progressInfo.AddUserAnswer(answerState);
        }
        GameData.SaveSideProgress();
        //let the wrong word disappear after wrong answer animation completed
        inputAnswer.Clear();
        wordPreviewer.PlayWrongAnswerAnim(() =>
        {
            // Useless letters found by grading are marked in the operating zone (flag false) and
            // then forgotten, so the next wrong guess starts empty.
            if (!string.IsNullOrEmpty(currentUselessLetter))
            {
                operatingZone.SetUserlessLetters(currentUselessLetter, false);
                currentUselessLetter = string.Empty;
            }
            operatingZone.LetterBoxOpenClicked();
            SoundHelper.DialogAppear();
            //invoke guide here
            operatingZone.OnInputAnswerCleared();
            // The clues-area guide fires only when UserStrategy allows it and the
            // "clues_area_guide" preference is still false.
            if (UserStrategy.ShouldShowCluesAreaGuide(currentLevelOrder, answerState))
            {
                if (!CPlayerPrefs.GetBool("clues_area_guide", false))
                {
                    Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerBlowUp);
                }
            }
        });
        UserBehaviour.Instance.RecordWrongLevel(currentLevelOrder, Story.stickman);
        hud.ResetHintShakeAnim();
    }

    /// <summary>
    /// Illegal words are not stored in progress. The buffer is cleared, the letter box reopens
    /// after the animation, and a clue dialog is stacked.
    /// </summary>
    void HandleIllegalWord()
    {
        inputAnswer.Clear();
        wordPreviewer.PlayIllegalWordAnim(() =>
        {
            operatingZone.LetterBoxOpenClicked();
            operatingZone.OnInputAnswerCleared();
        });
        if (GameOptions.Instance.IsHapticOn)
        {
            Reg.PlatformAPI.PerformHapticFeedback();
        }
        ClueDialogContext context = new ClueDialogContext("Not a legal word!");
        DialogManager.ShowDialog(DialogType.Clue, context, DialogShowOption.STACK);
        UserBehaviour.Instance.RecordIllegalLevel(currentLevelOrder, Story.stickman);
    }

    void OnShuffleClicked(AppEvent evt)
    {
        if (null != operatingZone)
        {
            operatingZone.Shuffle();
        }
    }

    /// <summary>
    /// A free hint costs nothing and is skipped once the hint letters already fill the answer
    /// length.
    /// </summary>
    void OnUseHintFree(AppEvent evt)
    {
        if (progressInfo.HintLetter.Length >= progressInfo.LengthOfAnswer)
        {
            return;
        }
        DisplayHint();
    }

    /// <summary>
    /// With no useless letters left, the bomb falls back to a hint that only a free bomb or
    /// diamonds can pay for.
    /// </summary>
    void OnBombClicked(AppEvent evt)
    {
        string wrongLetter = operatingZone.GetAllUselessletter();
        if (string.IsNullOrEmpty(wrongLetter))
        {
            OnHintClick(true);
            return;
        }
        SoundHelper.Button();
        var count = progressInfo.useBombCount;
        int wrongLetterNum;
        // The first bomb on a level removes all but two useless letters, with at least one:
        // "QXZVW" removes "QXZ", and "QX" removes "Q". Every later bomb removes one letter.
        if(count == 0)
        {
            if (wrongLetter.Length > 2)
            {
                wrongLetterNum = wrongLetter.Length - 2;
            }
            else
            {
                wrongLetterNum = 1;
            }
        }
        else
        {
            wrongLetterNum = 1;
        }
        string wrongLet = wrongLetter.Substring(0, wrongLetterNum);
        // Payment order: a free bomb, then 60 diamonds, then the shop. Only the free-bomb branch
        // updates the HUD and records bomb use.
        if(CurrencyManager.GetFreeBombCount() > 0)
        {
            operatingZone.SetUserlessLetters(wrongLet, true);
            CurrencyManager.SubFreeBomb();
            progressInfo.useBombCount++;
            GameData.SaveSideProgress();
            hud.OnFreeBombUsed();
            UserBehaviour.Instance.RecordUseBomb(currentLevelOrder, Story.stickman);
            Reg.PlatformAPI.ReportEvent("side_story", "bomb", "free");
        }
        else if (CurrencyManager.DiamondCount >= 60)
        {
            operatingZone.SetUserlessLetters(wrongLet, true);
            CurrencyManager.SubDiamond(60);
            progressInfo.useBombCount++;
            GameData.SaveSideProgress();
        }
        else
        {
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }

    void OnHintClicked(AppEvent<Vector3> evt)
    {
        OnHintClick();
    }

    /// <summary>
    /// isBomb only lets a free bomb pay. A plain hint goes straight to diamonds, and the diamond
    /// branch does not save progress here.
    /// </summary>
    void OnHintClick(bool isBomb = false)
    {
        if (progressInfo.HintLetter.Length >= progressInfo.LengthOfAnswer)
        {
            return;
        }
        SoundHelper.Button();
        bool hasItem = false;
        if (isBomb)
        {
            hasItem = CurrencyManager.GetFreeBombCount() > 0;
        }

        if (hasItem)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubFreeBomb();
            progressInfo.useBombCount++;
            GameData.SaveSideProgress();
            hud.OnFreeBombUsed();
        }
        else if (CurrencyManager.DiamondCount >= 60)
        {
            DisplayHint(isBomb);
            CurrencyManager.SubDiamond(60);
        }
        else
        {
            DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("main"), DialogShowOption.STACK);
        }
    }

    /// <summary>
    /// Reveals at most one letter: the first answer position whose occurrence number exceeds that
    /// letter's count in HintLetter. For answer "APPLE" with HintLetter "AP", A (1 ≤ 1) and the
    /// first P (1 ≤ 1) are skipped, and the second P (2 &gt; 1) is revealed.
    /// </summary>
    void DisplayHint(bool isBomb = false)
    {
        for (var i = 0; i < progressInfo.Answer.Length; i++)
        {
            char letter = progressInfo.Answer[i];
            int myCount = progressInfo.Answer.Substring(0, i + 1).Count(c => c == letter);
            int correctCount = progressInfo.HintLetter.Count(c => c == letter);
            if (correctCount >= myCount)
            {
                continue;
            }
            wordPreviewer.AppendHintLetter(letter, (int index) =>
            {
                // The reveal animates from the bomb button or the hint button, depending on what
                // paid for it.
                wordPreviewer.RevealHint(index, isBomb ? hud.GetBombButtonPosition() : hud.GetHintButtonPosition(), AfterHintDisplay);
            });
            UserBehaviour.Instance.RecordUseHint(currentLevelOrder, Story.stickman);
            break;
        }
    }

    /// <summary>
    /// Runs after a reveal: partial input is discarded and the preview and operating zone are reset
    /// to an empty guess.
    /// </summary>
    void AfterHintDisplay()
    {
        inputAnswer.Clear();
        wordPreviewer.Reset();
        wordPreviewer.UpdateCursor();
        operatingZone.OnInputAnswerCleared();
    }

    void OnLetterBackSpace(AppEvent<int> eve)
    {
        int index = eve.Data;
        // BackSpace reports whether a letter was removed. Only then does the operating zone get
        // the remaining letters back and the undo is reported.
        if (inputAnswer.BackSpace(index))
        {
            operatingZone.OnCellBackClicked(inputAnswer.Letters);
            Reg.PlatformAPI.ReportEvent("side_story", "undo", currentLevelOrder.ToString());
            UserBehaviorUtil.TrackUserBehavior("game", "back_space", true);
        }
    }

    void OnFreeHintClicked(AppEvent evt)
    {
        // The "is_clue_free_coin_show" preference, which defaults to true, opens the free-coins
        // dialog. Otherwise the reward video plays directly if an ad is ready. The reward flag is
        // cleared in both cases, so only this video's reward counts.
        if (CPlayerPrefs.GetBool("is_clue_free_coin_show", true))
        {
            DialogContext context = new DialogContext("game");
            DialogManager.ShowDialog(DialogType.FreeCoinsDialog, context, DialogShowOption.STACK);
            isFreeCoinRewarded = false;
        }
        else
        {
            if (AppHintRewardAd.FreeHint.IsLoadedWhenShow())
            {
                MonoSingleton<FreeCoinRewardUtil>.Instance.AdjustCounterOnWatching();
                isFreeCoinRewarded = false;
                VideoController.Instance.TryLookVideo("free_coins");
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
        }
    }

    /// <summary>
    /// Registered in RegEvents but takes no action, so opening or clearing a dialog does not pause
    /// or change the level.
    /// </summary>
    void OnDialogOpened(AppEvent<DialogType> evt)
    {
    }

    void OnDialogCleared(AppEvent evt)
    {
    }

    #endregion
}
