/*
 * Lays the level's letters on a circle as pooled letter boxes and turns touches into words, by
 * swiping across boxes or tapping them one by one. LetterBoxTouch feeds pointer events into the
 * OnLetterBox handlers, which grow or trim selectedBoxes, update WordPreview and LineDrawer, and
 * finally dispatch the word with its box indexes. Input pauses while a new answer is revealed,
 * until LETTER_MOVE_OVER, and after OnGameWillFinish. Initialize adds the listeners and SetInfo
 * builds the boxes; Deinitialize undoes both.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Core;
using Core.Events;
using Core.Extensions;
using DG.Tweening;
using UnityEngine;

namespace CrossChallenge
{
    /// <summary>
    /// 字母操作区：在字母块上滑动（或依次点击字母块）组成单词
    /// </summary>
    public class OperatingZone : MonoBehaviour
    {
        private RectTransform myRectTransform;
        /// <summary>
        /// The distance, in anchored units, from the zone's centre to each box's centre;
        /// GetSlotPosition uses it.
        /// </summary>
        [SerializeField] private float radius = 220f;
        [SerializeField] private Vector2 letterSize = new Vector2(150f, 150f);

        private const float SHOW_DURATION = 0.3f;
        private const float SHUFFLE_DURATION = 0.3f;
        private const float FINISH_DELAY = 1f;
        private const float HIDE_DURATION = 0.3f;

        private Story currentStory;
        /// <summary>
        /// The source of the letters and of the answer lookup in EndOperation. While it is null,
        /// IsInputEnabled returns false.
        /// </summary>
        private LevelProgressInfo progressInfo;
        private List<LetterBox> letterBoxes = new List<LetterBox>();
        //每个字母块所在的位置序号
        private List<int> slotIndexes = new List<int>();
        //本次操作依次选中的字母块
        private List<LetterBox> selectedBoxes = new List<LetterBox>();

        //正在组词
        private bool isOperating;
        //手指按下中
        private bool isPressing;
        //本次按下后滑到了别的字母块上
        private bool isSwiped;
        //新答对的单词正在显示到格子中
        private bool isWaitingAnswerShown;
        /// <summary>
        /// OnGameWillFinish sets this and only SetInfo clears it. While it is set, input and
        /// shuffles are refused.
        /// </summary>
        private bool isFinishing;
        /// <summary>
        /// The running box animation: the show, shuffle or finish sequence. Each path that starts a
        /// new sequence kills the old one first.
        /// </summary>
        private Sequence tweener;

        private void Awake()
        {
            myRectTransform = GetComponent<RectTransform>();
        }

        public void Initialize(Story story)
        {
            currentStory = story;
            // These listeners are removed again in Deinitialize.
            CrossReg.EventDispatcher.AddEventListener(CrossAppEventType.REQUEST_SHUFFLE, OnRequestShuffle);
            CrossReg.EventDispatcher.AddEventListener(CrossAppEventType.LETTER_MOVE_OVER, OnLetterMoveOver);
        }

        public void Deinitialize()
        {
            CrossReg.EventDispatcher.RemoveEventListener(CrossAppEventType.REQUEST_SHUFFLE, OnRequestShuffle);
            CrossReg.EventDispatcher.RemoveEventListener(CrossAppEventType.LETTER_MOVE_OVER, OnLetterMoveOver);
            // Tweens and coroutines are stopped before the boxes go back to the pool, so no
            // running animation or pending GAME_IS_READY acts on recycled boxes.
            KillTweener();
            StopAllCoroutines();
            ClearSelection();
            RecycleBoxes();
            progressInfo = null;
        }

        public void SetInfo(LevelProgressInfo info, bool animated = true)
        {
            progressInfo = info;
            KillTweener();
            StopAllCoroutines();
            ClearSelection();
            // A new level starts with input open, even if the previous level stopped while an
            // answer was being revealed or the finish animation was playing.
            isWaitingAnswerShown = false;
            isFinishing = false;

            RecycleBoxes();
            // RecycleBoxes empties letterBoxes first, so the new boxes fill it from index 0 and
            // their positions match the letter indexes.
            BuildBoxes();
            if (animated)
            {
                ShowBoxes();
            }
            // GAME_IS_READY follows the 0.3 s scale-in, or one frame when not animated.
            StartCoroutine(NotifyReady(animated ? SHOW_DURATION : 0f));
        }

        public void OnGameWillFinish()
        {
            if (isFinishing)
            {
                return;
            }
            isFinishing = true;
            KillTweener();

            //等格子的动画播完，再收起字母块
            tweener = DOTween.Sequence();
            // The interval sets the sequence length to 1.3 s. Each box's shrink is inserted at 1
            // s, so all boxes shrink together during the last 0.3 s, and OnComplete fires at 1.3
            // s.
            tweener.AppendInterval(FINISH_DELAY + HIDE_DURATION);
            foreach (var box in letterBoxes)
            {
                tweener.Insert(FINISH_DELAY, box.myRectTransform.DOScale(0, HIDE_DURATION));
            }
            tweener.OnComplete(() =>
            {
                tweener = null;
                // This only runs if the sequence completes. KillTweener, called from SetInfo or
                // Deinitialize, kills it without completing, so no GAME_DID_FINISH is dispatched
                // then.
                CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.GAME_DID_FINISH);
            });
        }

        public void Reset()
        {
            CancelOperation();
        }

        private void BuildBoxes()
        {
            var letters = progressInfo.Letters;
            // slotIndexes starts as 0, 1, 2…, so box i sits in slot i and the letters go round the
            // circle in their own order.
            slotIndexes.Clear();
            for (var i = 0; i < letters.Length; i++)
            {
                slotIndexes.Add(i);
            }
            for (var i = 0; i < letters.Length; i++)
            {
                // Pooled boxes can carry state from an earlier use, which is why size, position,
                // scale and selection are all reset here.
                var box = MonoUtil.instance.boxPooler.Get();
                box.name = "LetterBox_" + letters[i];
                box.myRectTransform.SetParent(myRectTransform, false);
                box.myRectTransform.sizeDelta = letterSize;
                box.myRectTransform.anchoredPosition = GetSlotPosition(slotIndexes[i]);
                box.myRectTransform.localScale = Vector3.one;
                box.SetIndex(i);
                box.SetLetter(letters[i]);
                box.SetSelectedBgStatus(false);

                var touch = box.GetComponent<LetterBoxTouch>();
                if (null == touch)
                {
                    // The touch component is added once and stays on the pooled box; SetTarget
                    // points it at this zone again.
                    touch = box.gameObject.AddComponent<LetterBoxTouch>();
                }
                touch.SetTarget(this, box);
                letterBoxes.Add(box);
            }
        }

        private void RecycleBoxes()
        {
            foreach (var box in letterBoxes)
            {
                if (null == box)
                {
                    continue;
                }
                // Boxes come back from the finish or show animation at any scale, so scale is
                // reset to 1 before the box returns to the pool. Without a pool the box is
                // destroyed.
                box.Recycle();
                box.myRectTransform.localScale = Vector3.one;
                if (null != MonoUtil.instance && null != MonoUtil.instance.boxPooler)
                {
                    MonoUtil.instance.boxPooler.Put(box);
                }
                else
                {
                    Destroy(box.gameObject);
                }
            }
            letterBoxes.Clear();
        }

        /// <summary>
        /// 字母块围成一圈，第一个位置在正上方，顺时针排列
        /// </summary>
        private Vector2 GetSlotPosition(int slot)
        {
            var count = slotIndexes.Count;
            if (count < 2)
            {
                // With a single letter there is no circle, and the box sits at the centre.
                return Vector2.zero;
            }
            // With 4 slots: slot 0 is at 90° (top), slot 1 at 0° (right), slot 2 at -90° (bottom)
            // and slot 3 at -180° (left), so the order runs clockwise. With radius 220, slot 1
            // lands at (220, 0).
            var angle = (90f - 360f * slot / count) * Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
        }

        private void ShowBoxes()
        {
            tweener = DOTween.Sequence();
            foreach (var box in letterBoxes)
            {
                box.myRectTransform.localScale = Vector3.zero;
                // Join runs every box's grow on the same timeline, so all boxes scale from 0 to 1
                // together.
                tweener.Join(box.myRectTransform.DOScale(1, SHOW_DURATION));
            }
        }

        private IEnumerator NotifyReady(float delay)
        {
            //至少等一帧，让展示区先完成布局
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            else
            {
                yield return null;
            }
            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.GAME_IS_READY);
        }

        private bool IsInputEnabled()
        {
            return progressInfo != null && !isFinishing && !isWaitingAnswerShown;
        }

        /// <summary>
        /// 按下字母块：开始组词；已在组词（点击方式）时，点最后一个字母提交，点已选的字母退回到它，点新字母加上它
        /// </summary>
        public void OnLetterBoxDown(LetterBox box)
        {
            if (!IsInputEnabled() || !letterBoxes.Contains(box))
            {
                return;
            }
            // isSwiped is cleared on every press, so OnLetterBoxUp can tell a tap from a swipe.
            isPressing = true;
            isSwiped = false;
            if (!isOperating)
            {
                BeginOperation(box);
                return;
            }

            var index = selectedBoxes.IndexOf(box);
            // Tap mode with C, A, T selected: tapping T again (index 2 == Count - 1) submits the
            // word, and tapping A (index 1) trims it back to C, A. When only one letter is
            // selected, tapping it again submits that single letter.
            if (index == selectedBoxes.Count - 1)
            {
                EndOperation(CrossAppEventType.CHECK_ANSWER);
            }
            else if (index >= 0)
            {
                RemoveAfter(index);
            }
            else
            {
                AddLetterBox(box);
            }
        }

        /// <summary>
        /// 按住滑到字母块上：加上新字母，滑回上一个字母时去掉最后一个
        /// </summary>
        public void OnLetterBoxEnter(LetterBox box)
        {
            if (!isPressing || !isOperating || !IsInputEnabled() || !letterBoxes.Contains(box))
            {
                return;
            }
            var index = selectedBoxes.IndexOf(box);
            if (index < 0)
            {
                isSwiped = true;
                AddLetterBox(box);
            }
            else if (index == selectedBoxes.Count - 2)
            {
                isSwiped = true;
                RemoveAfter(index);
            }
        }

        /// <summary>
        /// 松手：滑过字母时提交单词；只在一个字母块上按下松开时，单词保留，继续点击组词
        /// </summary>
        public void OnLetterBoxUp(LetterBox box)
        {
            if (!isPressing)
            {
                return;
            }
            isPressing = false;
            // A press and release on one box leaves the word open for more taps. A press that
            // moved onto other boxes submits the word on release.
            if (isOperating && isSwiped)
            {
                EndOperation(CrossAppEventType.CHECK_ANSWER);
            }
        }

        private void BeginOperation(LetterBox box)
        {
            isOperating = true;
            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.WIPE_OPERATION_BEGAN);
            if (null != LineDrawer.instance)
            {
                LineDrawer.instance.Begin();
            }
            if (null != WordPreview.instance)
            {
                WordPreview.instance.FadeIn();
            }
            // The first letter is added after the line and preview are started, so UpdateOperation
            // draws into them.
            AddLetterBox(box);
        }

        private void AddLetterBox(LetterBox box)
        {
            selectedBoxes.Add(box);
            box.SetSelectedBgStatus(true);
            SoundHelper.PressLetter();
            UpdateOperation();

            //所有字母都用上了，直接结束
            if (selectedBoxes.Count == letterBoxes.Count)
            {
                EndOperation(CrossAppEventType.WIPE_OPERATION_ENDED);
            }
        }

        private void RemoveAfter(int index)
        {
            // Boxes are removed from the end back to index + 1; the box at index itself stays
            // selected.
            for (var i = selectedBoxes.Count - 1; i > index; i--)
            {
                selectedBoxes[i].SetSelectedBgStatus(false);
                selectedBoxes.RemoveAt(i);
            }
            UpdateOperation();
        }

        private void UpdateOperation()
        {
            if (null != WordPreview.instance)
            {
                WordPreview.instance.SetText(GetSelectedWord());
            }
            if (null != LineDrawer.instance)
            {
                // The line is drawn through the boxes' world positions, in the order they were
                // selected.
                LineDrawer.instance.Draw(selectedBoxes.ConvertAll(x => x.transform.position).ToArray());
            }
        }

        private string GetSelectedWord()
        {
            var builder = new StringBuilder();
            foreach (var box in selectedBoxes)
            {
                builder.Append(box.Letter);
            }
            return builder.ToString();
        }

        private void EndOperation(CrossAppEventType type)
        {
            var word = GetSelectedWord();
            // These are letter indexes set by SetIndex in BuildBoxes, not slot numbers, so they
            // stay valid after a shuffle moves the boxes.
            var indexes = selectedBoxes.ConvertAll(x => x.Index).ToArray();
            //新答对的单词要等格子显示完（LETTER_MOVE_OVER）才能继续操作
            var answer = progressInfo.GetAnswer(word);
            // Input waits only when GetAnswer finds cells for the word and some of them are still
            // hidden. A wrong word, or one already fully shown, leaves input open.
            isWaitingAnswerShown = answer != null && !answer.TrueForAll(x => x.IsShown);
            // The selection is cleared before dispatching, so listeners see the zone idle.
            ClearSelection();
            CrossReg.EventDispatcher.DispatchEvent(type, word, indexes);
        }

        private void CancelOperation()
        {
            if (!isOperating)
            {
                return;
            }
            ClearSelection();
            // Cancel is dispatched only when a word was actually in progress.
            CrossReg.EventDispatcher.DispatchEvent(CrossAppEventType.WIPE_OPERATION_CANCELED);
        }

        private void ClearSelection()
        {
            foreach (var box in selectedBoxes)
            {
                if (null != box)
                {
                    box.SetSelectedBgStatus(false);
                }
            }
            selectedBoxes.Clear();
            isOperating = false;
            isPressing = false;
            isSwiped = false;
        }

        private void OnLetterMoveOver(CrossAppEvent evt)
        {
            isWaitingAnswerShown = false;
        }

        private void OnRequestShuffle(CrossAppEvent evt)
        {
            // With fewer than 2 boxes no other order exists, and ShuffleSlots would loop forever.
            if (isFinishing || letterBoxes.Count < 2)
            {
                return;
            }
            CancelOperation();
            ShuffleSlots();

            KillTweener();
            tweener = DOTween.Sequence();
            for (var i = 0; i < letterBoxes.Count; i++)
            {
                var rectTrans = letterBoxes[i].myRectTransform;
                // Scale is reset in case a show animation was killed partway through.
                rectTrans.localScale = Vector3.one;
                // Each box slides from where it is now to its new slot, and all boxes move
                // together.
                tweener.Join(DoAnchoredPath(rectTrans, rectTrans.anchoredPosition, GetSlotPosition(slotIndexes[i]), SHUFFLE_DURATION));
            }
        }

        /// <summary>
        /// 打乱字母块的位置，保证与原来的排列不同
        /// </summary>
        private void ShuffleSlots()
        {
            var previous = new List<int>(slotIndexes);
            do
            {
                for (var i = slotIndexes.Count - 1; i > 0; i--)
                {
                    // UnityEngine.Random.Range with int arguments excludes the maximum, so j falls
                    // in 0..i.
                    var j = Random.Range(0, i + 1);
                    var temp = slotIndexes[i];
                    slotIndexes[i] = slotIndexes[j];
                    slotIndexes[j] = temp;
                }
            } while (IsSameOrder(previous, slotIndexes));
        }

        private static bool IsSameOrder(List<int> x, List<int> y)
        {
            for (var i = 0; i < x.Count; i++)
            {
                if (x[i] != y[i])
                {
                    return false;
                }
            }
            return true;
        }

        private Tweener DoAnchoredPath(RectTransform rectTrans, Vector2 start, Vector2 target, float duration)
        {
            var time = 0f;
            // A float is tweened from 0 to 1 and lerped between the two captured points, so the
            // box moves along a straight line from start to target.
            return DOTween.To(() => time, (x) =>
            {
                time = x;
                rectTrans.anchoredPosition = Vector2.Lerp(start, target, time);
            }, 1, duration);
        }

        private void KillTweener()
        {
            if (tweener != null)
            {
                // Kill does not complete the sequence, so its OnComplete callback does not run.
                tweener.Kill();
                tweener = null;
            }
        }
    }
}
