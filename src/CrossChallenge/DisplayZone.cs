/*
 * Drives the answer-checking side of a crossword-style word level. It listens on the shared
 * dispatcher for swipe and hint events, compares each swiped string with the current layout's
 * answers, and reacts with line colours, preview results, tweened cell animations, toasts and
 * further events. SetLayout must run after Initialize and before any swipe is checked, because it
 * creates the swipe tally, the bonus word list and the level data that the checks read. A swiped
 * word goes to one branch: a new answer, an already revealed answer, an unfound bonus word, or a
 * wrong word. Deinitialize removes the listeners and recycles the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Events;
using Core.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CrossChallenge {
    /// <summary>
    /// 横纵展示区域
    /// </summary>
    public class DisplayZone : MonoBehaviour
    {
        public RectTransform myRectTransform;
        /// <summary>
        /// Static, so it is shared by every instance and outlives a level change; the first checked
        /// swipe clears it, and nothing here sets it back to true.
        /// </summary>
        protected static bool isFirstOperation = true;
        
        /// <summary>
        /// This button and the mask below are pulsed by ShowHandleExtraAnim when a bonus word is
        /// swiped again.
        /// </summary>
        [SerializeField] private Button shufferButton;
        [SerializeField] private Image shufferMask;

        /// <summary>
        /// Rises by one for each newly revealed answer and by the number of answers a hint
        /// completes; wrong or repeated words reset it to 0 outside guide levels.
        /// </summary>
        public int Combo { get; private set; }

        /// <summary>
        /// 关卡进度信息
        /// </summary>
        protected LevelProgressInfo levelProgressInfo;

        //横纵的单词的布局
        public CrossDisplayZoneLayout crossLayout;
        /// <summary>
        /// Static level data looked up by order in SetLayout; HandleWrong reads its answer lengths
        /// and GetMaxWordCountAndIsIdenticalCount scans its answers.
        /// </summary>
        private LevelInfo currentLevelInfo;
        /// <summary>
        /// Bonus words found since the last SetLayout, which replaces the list.
        /// </summary>
        protected List<string> extraWords;
        private int currentLevel;

        //一次滑屏连击错误的次数
        protected int comboMiss;

        //一次答题滑屏出现的所有操作的词。
        public Dictionary<string, int> swipedWords;

        /// <summary>
        /// Becomes false as soon as two neighbouring answers differ in length.
        /// </summary>
        private bool isIdenticalCount = true;
        private int maxWordCount;//单词中最大的长度
        /// <summary>
        /// After each reveal this is set to whether the revealed answer has exactly maxWordCount
        /// letters.
        /// </summary>
        private bool isMaxLettersWord = true;//是不是包含最长的所有字母的单词。

        /// <summary>
        /// Colour looked up for the current level in SetLayout.
        /// </summary>
        private Color greatBgColor;

        private Story currentStory;

        protected virtual void Awake()
        {
            // Falls back to this object's own RectTransform only when the serialized reference was
            // left empty.
            if (null == myRectTransform)
            {
                myRectTransform = GetComponent<RectTransform>();
            }
        }

        //完成初始化操作
        public virtual void Initialize(Story story)
        {
            // The story is kept for the behaviour records written in OnMiss and OnHintAfter; the
            // five handlers subscribed here are the same five that Deinitialize removes.
            currentStory = story;
            CrossReg.EventDispatcher.AddEventListener(CrossAppEventType.WIPE_OPERATION_BEGAN, OnOperationBegan);
            CrossReg.EventDispatcher.AddEventListener(CrossAppEventType.WIPE_OPERATION_ENDED, OnOperationEnded);
            CrossReg.EventDispatcher.AddEventListener(CrossAppEventType.WIPE_OPERATION_CANCELED, OnOperationCanceled);
            CrossReg.EventDispatcher.AddEventListener(CrossAppEventType.CHECK_ANSWER, OnCheckAnswer);
            CrossReg.EventDispatcher.AddEventListener(CrossAppEventType.SHOW_HINT, OnShowHint);
        }

        public virtual void Deinitialize()
        {
            // Unsubscribes exactly what Initialize added, then recycles the layout and nulls it,
            // so a later SetLayout does not recycle it a second time.
            StopAllCoroutines();
            CrossReg.EventDispatcher.RemoveEventListener(CrossAppEventType.WIPE_OPERATION_BEGAN, OnOperationBegan);
            CrossReg.EventDispatcher.RemoveEventListener(CrossAppEventType.WIPE_OPERATION_ENDED, OnOperationEnded);
            CrossReg.EventDispatcher.RemoveEventListener(CrossAppEventType.WIPE_OPERATION_CANCELED, OnOperationCanceled);
            CrossReg.EventDispatcher.RemoveEventListener(CrossAppEventType.CHECK_ANSWER, OnCheckAnswer);
            CrossReg.EventDispatcher.RemoveEventListener(CrossAppEventType.SHOW_HINT, OnShowHint);
            if (crossLayout != null) {
                crossLayout.Recycle();
                crossLayout = null;
            }
            currentLevelInfo = null;
        }

        //设置布局
        public void SetLayout(CrossDisplayZoneLayout aLayout)
        {
            // The word preview is hidden before the old layout is swapped out.
            if (WordPreview.instance != null) WordPreview.instance.SetActive(false);
            extraWords = new List<string>();
            if (crossLayout != null) {
                crossLayout.Recycle();
                crossLayout = null;
            }
            crossLayout = aLayout;

            // Resets the left offset to 0 while keeping the current bottom offset.
            myRectTransform.offsetMin = new Vector2(0, myRectTransform.offsetMin.y);
            crossLayout.SetParent(myRectTransform);
            // Answers are built before the layout is positioned and before GetLevelInfo is read
            // below.
            crossLayout.BuildAnswers();
            crossLayout.SetLayout();

            levelProgressInfo = crossLayout.GetLevelInfo();//这是当前的关联的关卡信息，要保证原关卡数据不被修改
            currentLevel = levelProgressInfo.Order;
            // The order from the progress info is the key into the static level data and the level
            // colour.
            currentLevelInfo = CrossGameData.GetLevelInfoByOrder(currentLevel);
            greatBgColor = CrossGameData.GetColorByLevel(currentLevel);
            comboMiss = 0;
            // The swipe tally restarts for every layout.
            swipedWords = new Dictionary<string, int>();
            
            // Must follow the currentLevelInfo assignment above, since it iterates that level's
            // AnswerInfos.
            GetMaxWordCountAndIsIdenticalCount();

            OnSetup();
        }


        private void OnSetup()
        {
        }

        /// <summary>
        /// 在松手之后检查字母块是否正确
        /// </summary>
        /// <param name="evt">Evt.</param>
        protected virtual void OnCheckAnswer(CrossAppEvent evt) {
            // The payload is the swiped string plus the indexes of the letters used.
            var check = evt.GetValue<MultiValue<string, int[]>>();
            var checkWord = check.Item1;
            // Strings of zero or one letter are not judged: recognition is signalled as false, the
            // line is cleared and the preview fades, and nothing is tallied.
            if (checkWord.Length < 2) {
                CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.RECOGNIZE_STATE_CHANGED, false);
                LineDrawer.instance.Clear();
                WordPreview.instance.FadeOut();
                return;
            }
            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.RECOGNIZE_STATE_CHANGED, true);
            CheckAnswer(checkWord, check.Item2);
        }

        private void CheckAnswer(string checkWord, int[] indexes) {
            if (isFirstOperation) {
                isFirstOperation = false;
            }
            OnCheckOperation();

            // Counts how often each string was swiped; swiping "CAT" twice leaves
            // swipedWords["CAT"] at 2. Remove then Add replaces the stored count.
            if (swipedWords.ContainsKey(checkWord))
            {
                var count = swipedWords[checkWord];
                swipedWords.Remove(checkWord);
                swipedWords.Add(checkWord, count+1);
            }
            else
            {
                swipedWords.Add(checkWord, 1);
            }
            var answer = levelProgressInfo.GetAnswer(checkWord);
            if (answer != null) {
                CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.WIPE_OPERATION_TRUE);
                // An answer counts as new while at least one of its letters is not shown yet; if
                // every letter is already shown it is treated as a repeat.
                if (!answer.TrueForAll((x) => x.IsShown)) {
                    HandleCorrect(answer);
                } else { //这个词已经出现
                    HandleCorrectExists(answer);
                }
            } else {
                // The bonus branch needs the word to be absent from ExtraWordsManager's found
                // words and listed as extra by CrossGameData.
                if (CheckIsExtra(checkWord)) {
                    HandleExtra(checkWord);
                        // CollectWord is dispatched on every bonus word while the
                        // "CollectWordGuide" preference is false or absent.
                        if (!CPlayerPrefs.GetBool("CollectWordGuide", false)) {
                            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.CollectWord);
                        }
                } else {
                    CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.WIPE_OPERATION_WRONG);//完成操作。
                    HandleWrong(checkWord, indexes);
                }
            }
            //开始检查是否需要显示提示来引导玩家
            if (!CrossGameData.IsGuideLevel(currentLevel)) {
                TryShowHintTip();
            }
        }

        private bool CheckIsExtra(string checkWord) {
            // A word that ExtraWordsManager already records fails this check, so CheckAnswer sends
            // it to HandleWrong rather than HandleExtra.
            return !ExtraWordsManager.IsAlreadyFound(checkWord) && CrossGameData.CheckIsExtra(checkWord);
        }

        
        //处理正确的答案逻辑
        private void HandleCorrect(List<AnswerLetterInfo> answer) {
            // Draws the line in cyan and raises Combo at once; the cells are revealed only after
            // the preview has played its Yes result.
            TriggerManager.Check(TriggerStage.MatchAnswer);
            var color = "#3befff".ToColor();
            LineDrawer.instance.End(color);
            Combo++;
            WordPreview.instance.SetResult(WordPreview.PreviewResultType.Yes, () => {
                ShowCorrectAnim(answer);
            });
        }

        Sequence sequence;
        private void ShowCorrectAnim(List<AnswerLetterInfo> answer) {
            // Kept in the field so the repeat animations can kill it before starting their own.
            sequence = DOTween.Sequence();
            var cells = crossLayout.GetCellsByLetters(answer);
            for (var i = 0; i < cells.Count; i += 1) {
                var cell = cells[i];
                // Cell i is revealed at 0.3 + 0.1 * i seconds; a four-letter answer shows its
                // letters at 0.3, 0.4, 0.5 and 0.6 s, and OnComplete follows the last callback.
                var time = i * 0.1f + 0.2f + 0.1f;
                sequence.InsertCallback(time, () => {
                    cell.SetShowAnswer();
                    cell.AnimShowLetter();
                });
            }
            // When the reveal ends: progress is saved, completion is checked (GAME_WILL_FINISH or
            // another save), misses reset, the longest-word flag updates, and LETTER_MOVE_OVER is
            // announced.
            sequence.OnComplete(() => {
                TriggerManager.Check(TriggerStage.MatchAnswerFinished);
                UpdateProgress();
                CheckShowCompliment();
                comboMiss = 0;
                isMaxLettersWord = answer.Count == maxWordCount;
                CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.LETTER_MOVE_OVER);
            });
        }

        /// <summary>
        /// Repeated answer: yellow line, Combo reset outside guide levels, and a toast; the shake
        /// waits until the preview has shown the Repeat result.
        /// </summary>
        private void HandleCorrectExists(List<AnswerLetterInfo> answer) {
            var color = "#ffe904".ToColor();
            LineDrawer.instance.End(color);
            if (!CrossGameData.IsGuideLevel(currentLevel)) {
                Combo = 0;
                NotifyComboChanged();
            }
            WordPreview.instance.SetResult(WordPreview.PreviewResultType.Repeat, () => {
                ShowHandleCorrectAnim(answer);
            });
            ShowTip("You've found this word already!");
        }

        private void ShowHandleCorrectAnim(List<AnswerLetterInfo> answer)
        {
            // Kill(false) stops the previous sequence without completing it, so a still-running
            // reveal does not fire its OnComplete.
            sequence.Kill(false);
            sequence = null;
            var cells = crossLayout.GetCellsByLetters(answer);
            // Orientation comes from the first two cells: if their x positions differ by at least
            // 1 unit the word is horizontal, so at least two cells are needed.
            bool isHorizontal = Mathf.Abs(cells[0].transform.localPosition.x - cells[1].transform.localPosition.x) >= 1;
            foreach (var letterCell in cells)
            {
                // Each cell gets its own sequence; afterwards the field holds only the last cell's
                // sequence, so a later Kill stops only that one.
                sequence = DOTween.Sequence();
                // The mask dips to 0.24 alpha and, from 0.05 s, fades back to 1, overlapping the
                // dip.
                sequence.Append(letterCell.maskImage.DOFade(0.24f, 0.05f));
                sequence.Insert(0.05f,letterCell.maskImage.DOFade(1f, 0.12f));

                var pos = letterCell.transform.localPosition;
                if (isHorizontal)
                {
                    // Shakes along the word's axis by +10, -10, +10 and then back to the start,
                    // 0.06 s per step; the vertical branch starts downward.
                    sequence.Append(letterCell.transform.DOLocalMoveX(pos.x + 10, 0.06f));
                    sequence.Append(letterCell.transform.DOLocalMoveX(pos.x - 10, 0.06f));
                    sequence.Append(letterCell.transform.DOLocalMoveX(pos.x + 10, 0.06f));
                    sequence.Append(letterCell.transform.DOLocalMoveX(pos.x, 0.06f));
                }
                else
                {
                    sequence.Append(letterCell.transform.DOLocalMoveY(pos.y - 10, 0.06f));
                    sequence.Append(letterCell.transform.DOLocalMoveY(pos.y + 10, 0.06f));
                    sequence.Append(letterCell.transform.DOLocalMoveY(pos.y - 10, 0.06f));
                    sequence.Append(letterCell.transform.DOLocalMoveY(pos.y, 0.06f));
                }
                // The mask fades out after the shake.
                sequence.Append(letterCell.maskImage.DOFade(0f, 0.1f));
            }
        }

        /// <summary>
        /// Yellow line; the word is a repeat if it is in this layout's extraWords or in the level's
        /// unleashed extra words, otherwise it is recorded locally and through ExtraWordsManager
        /// and shown as Bonus.
        /// </summary>
        private void HandleExtra(string checkWord) {
            var color = "#ffe904".ToColor();
            LineDrawer.instance.End(color);

            var unleashedWords = ExtraWordsManager.GetUnleashedExtraWords(currentLevel);
            if (extraWords.Exists(x => string.Equals(x, checkWord)) || unleashedWords.Exists(x => string.Equals(x, checkWord))) {
                WordPreview.instance.SetResult(WordPreview.PreviewResultType.Repeat, ShowHandleExtraAnim);
                ShowTip("You've already discovered this bonus word!");
            } else {
                extraWords.Add(checkWord);

                AddExtraWord(checkWord);
                WordPreview.instance.SetResult(WordPreview.PreviewResultType.Bonus);
            }
        }

        /// <summary>
        /// 重复的额外词缩放效果
        /// </summary>
        private void ShowHandleExtraAnim()
        {
            // Two pulses of the button, 1 to 1.4 and back, with the mask fading in on the first
            // return and out on the second, about 0.85 s in all.
            sequence.Kill(false);
            sequence = null;
            sequence = DOTween.Sequence();
            sequence.AppendInterval(0.2f);
            sequence.Append(shufferButton.transform.DOScale(1.4f, 0.15f).SetEase(Ease.InSine));
            sequence.Append(shufferButton.transform.DOScale(1f, 0.15f).SetEase(Ease.OutSine));
            sequence.Join(shufferMask.DOFade(1f, 0.15f));
            sequence.AppendInterval(0.05f);
            sequence.Append(shufferButton.transform.DOScale(1.4f, 0.15f).SetEase(Ease.InSine));
            sequence.Append(shufferButton.transform.DOScale(1f, 0.15f).SetEase(Ease.OutSine));
            sequence.Join(shufferMask.DOFade(0f, 0.15f));
        }

        /// <summary>
        /// The miss is counted first, then Combo resets outside guide levels, a red line is drawn,
        /// and CHECK_ANSWER_FAILED carries the word and indexes.
        /// </summary>
        private void HandleWrong(string checkWord, int[] indexes) {
            OnMiss(checkWord);
            if (!CrossGameData.IsGuideLevel(currentLevel)) {
                Combo = 0;
                NotifyComboChanged();
            }
            var color = "#ed6363".ToColor();
            LineDrawer.instance.End(color);
            // With answers of lengths 3 and 5, a four-letter swipe also gets the length toast.
            if (!currentLevelInfo.AnswerInfos.Exists(x => x.Word.Length == checkWord.Length)) {
                ShowTip("Please find the words which match the required word length!");
            }
            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.CHECK_ANSWER_FAILED, checkWord, indexes);
            WordPreview.instance.SetResult(WordPreview.PreviewResultType.Wrong);
        }

        /// <summary>
        /// maxWordCount only ever grows here; for the length check, answers of 4, 4, 4 keep
        /// isIdenticalCount true, while 4, 4, 5 set it false and stop.
        /// </summary>
        private void GetMaxWordCountAndIsIdenticalCount() {
            foreach (var answerVo in currentLevelInfo.AnswerInfos) {
                if (maxWordCount < answerVo.Word.Length) {
                    maxWordCount = answerVo.Word.Length;
                }
            }
            for (var i = 1; i < currentLevelInfo.AnswerInfos.Count; i ++) {
                var last = currentLevelInfo.AnswerInfos[i - 1].Word.Length;
                if (currentLevelInfo.AnswerInfos[i].Word.Length != last) {
                    isIdenticalCount = false;
                    break;
                }
            }
        }

        protected virtual void OnCheckOperation() {
        }
        
        //当前答案有误
        protected virtual void OnMiss(string checkWord)
        {
            // Counts wrong swipes since the last reveal or hint; both of those reset it.
            comboMiss++;
            UserBehaviour.Instance.RecordWrongLevel(currentLevel, currentStory);
        }

        //检查是否显示赞扬界面
        private void CheckShowCompliment() {
            Combo += GetNewlyShownAnswersCount();
            ShowComplimentByCombo(false);
        }

        private void ShowComplimentByCombo(bool isHint) {
            CheckGameComplete();
        }

        private void UpdateProgress() {
            LevelProgressManager.SaveProgress();
        }

        private void NotifyComboChanged() {
        }

        public void CheckGameComplete()
        {
            // Fires GAME_WILL_FINISH once every answer is shown; otherwise only saves progress.
            if (IsAllShown()) {
                CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.GAME_WILL_FINISH);
            } else {
                LevelProgressManager.SaveProgress();
            }
        }

        /**
     * 
     * 提示按钮点击
     */

        private void OnShowHint(CrossAppEvent evt) {
            // Does nothing when no answer can be hinted. A hint costs 60 diamonds: with enough,
            // the first hintable answer is revealed and paid for; with too few, a lack event is
            // reported and the shop dialog is stacked.
            var hintable = crossLayout.GetHintableAnswers();
            if (hintable.Count < 1) return;

            var hintCost = 60;
            if (CurrencyManager.DiamondCount >= hintCost) {
                var first = hintable[0];
                crossLayout.ShowHint(first);
                OnHintAfter(hintCost);
                // The list was read before the hint, so this counts the answers from it that are
                // now fully shown; each one adds 1 to Combo.
                var shownAnswers = hintable.FindAll(x => crossLayout.IsAnswerAllShown(x));
                if (shownAnswers.Count > 0) {
                    Combo += shownAnswers.Count;
                    UpdateProgress();//保存进度
                    ShowComplimentByCombo(true);
                } else {
                    LevelProgressManager.SaveProgress();
                }
                comboMiss = 0;
            } else {
                Reg.PlatformAPI.ReportEvent("cross", "hint", "lack");
                DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("cross"), DialogShowOption.STACK);
            }
        }

        /// <summary>
        /// Runs after ShowHint has already revealed letters; this is where the diamonds are
        /// subtracted and the use is recorded.
        /// </summary>
        protected virtual void OnHintAfter(int costDiamonds) {
            UserBehaviour.Instance.RecordUseHint(currentLevel, currentStory);
            CurrencyManager.SubDiamond(costDiamonds);
            Reg.PlatformAPI.ReportEvent("cross", "hint", levelProgressInfo.Order.ToString());

            UserBehaviorUtil.TrackUserBehavior("cross", "use_hint", true);
            CPlayerPrefs.RecordUseHintOrBomb();
        }

        private int GetNewlyShownAnswersCount() {
            return 0;
        }

        /// <summary>
        /// 是否全部都显示出来
        /// </summary>
        private bool IsAllShown() {
            return levelProgressInfo.IsAllShown();
        }

        private void ShowTip(string message) {
            Reg.PlatformAPI.ShowToast(message);
        }

        private void OnOperationBegan(CrossAppEvent evt) {
            MonoSingleton<GuideController>.Instance.Done(GuideType.SwipeToFormAWord);
        }

        private void OnOperationEnded(CrossAppEvent evt) {
            // Reads the same payload as OnCheckAnswer but has no under-two-letter guard, so every
            // ended swipe is checked.
            var check = evt.GetValue<MultiValue<string, int[]>>();
            var checkWord = check.Item1;
            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.RECOGNIZE_STATE_CHANGED, true);
            CheckAnswer(checkWord, check.Item2);
            ShowSwipeToFormAWord();
        }

        private void ShowSwipeToFormAWord() {
        }

        /// <summary>
        /// Cancelling re-enables recognition and clears the line and preview without checking any
        /// word.
        /// </summary>
        protected virtual void OnOperationCanceled(CrossAppEvent evt) {
            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.RECOGNIZE_STATE_CHANGED, true);
            LineDrawer.instance.Clear();
            WordPreview.instance.FadeOut();
        }

        private void TryShowHintTip() {
        }

        private void AddExtraWord(string extraWord) {
            ExtraWordsManager.AddExtraWord(extraWord, currentLevel);
        }
        
        /// <summary>
        /// 这个方法传入的是已经确定显示出来的字母。
        /// </summary>
        /// <param name="answer"></param>
        /// <returns></returns>
        public List<LetterCell> GetLetterCellByLetter(string answer) {
            return crossLayout.GetCellsByAnswer(answer);
        }

        public void OnGameWillFinish()
        {
        }

        /// <summary>
        /// Returns the shortest hintable answer, or null when there is none; the strict comparison
        /// keeps the earliest on ties, so ["HOUSE","CAT","DOG"] gives "CAT".
        /// </summary>
        public string GetGuideWord() {
            var hintable = crossLayout.GetHintableAnswers();
            if (CollectionHelper.IsNullOrEmpty(hintable)) {
                return null;
            }
            var word = hintable[0];
            for (var i = 1; i < hintable.Count; i++) {
                if (word.Length > hintable[i].Length) {
                    word = hintable[i];
                }
            }
            return word;
        }
    }
}
