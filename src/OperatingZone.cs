/*
 * Lays out a level's letters as a grid of LetterBox tiles around centerPoint and drives their
 * colours, visibility and animations during play. Initialize must run first because it creates the
 * lists. SetInfo then rebuilds everything from a LevelProgressInfo in three steps. Clear disposes
 * the old boxes and picks a letter-to-slot permutation, SetLetterAnchoredPosition computes one
 * slot centre per letter, and SetLetterBoxes spawns box i for letter i at slot lettersIndex[i].
 * The remaining public methods walk letterBoxes to recolour, hide, redisplay, swap, shuffle or
 * bomb boxes, and the static Instance exposes the most recently awakened zone.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class OperatingZone : MonoBehaviour
{
    [SerializeField] private LetterBox letterBoxPrefab;
    [SerializeField] private RectTransform centerPoint;

    /// <summary>
    /// Boxes in letter order: box i is built from progressInfo.Letters[i], and Swap keeps each
    /// box's LetterInfo.Index equal to its position in this list.
    /// </summary>
    [HideInInspector] public List<LetterBox> letterBoxes; 
    
    /// <summary>
    /// Slot centres in reading order, top row first and left to right, derived from centerPoint's
    /// position.
    /// </summary>
    [HideInInspector] private List<Vector3> letterAnchoredPositions;
    /// <summary>
    /// Box positions read back after TransInit, in letter order.
    /// </summary>
    [HideInInspector] private List<Vector3> letterPositions; 
    /// <summary>
    /// Letter-to-slot permutation: letter i sits in slot lettersIndex[i]. It is the identity when
    /// the level keeps letter order and shuffled otherwise.
    /// </summary>
    [HideInInspector] private List<int> lettersIndex;
    
    private LevelProgressInfo progressInfo;
    /// <summary>
    /// Box size in UI units; with the 20-unit gap, one column step is 194 and one row step is 202.
    /// </summary>
    private Vector2Int letterSize = new Vector2Int(174, 182);
    private int letterSpace = 20;
    private int numLetters;
    /// <summary>
    /// Latest pop-in or shuffle sequence.
    /// </summary>
    private Sequence tweener;
    /// <summary>
    /// Endless wiggle started by CorrectAnswerLeaveUnusedAnim, kept so it can be killed.
    /// </summary>
    private Sequence leaveUnused;
    /// <summary>
    /// Result of the latest GetBombDestinationLetterBoxs call; the result before it is moved into
    /// lastEndLetterBox.
    /// </summary>
    private List<LetterBox> endLetterBox = new List<LetterBox>();

    private bool isChallengeMode;
    private List<LetterBox> lastEndLetterBox = new List<LetterBox>();
    
    public static OperatingZone Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public virtual void Initialize(bool challengeMode)
    {
        // Must run before SetInfo, because Clear and the layout step write into these lists
        // without creating them.
        isChallengeMode = challengeMode;
        letterBoxes = new List<LetterBox>();
        letterAnchoredPositions = new List<Vector3>();
        letterPositions = new List<Vector3>();
    }

    public virtual void Dispose()
    {
        // The wiggle sequence loops forever, so it has to be killed here or it keeps running.
        if (leaveUnused != null)
        {
            leaveUnused.Kill();
            leaveUnused = null;
        }
        if (letterBoxes != null)
        {
            letterBoxes.ForEach(x =>
            {
                x.Dispose();
                Destroy(x);
            });
        }
        
        if (letterPositions != null)
        {
            letterPositions.Clear();
        }
        StopAllCoroutines();
    }
    
    public void SetInfo(LevelProgressInfo info, bool animated = true)
    {
        progressInfo = info;
        // Emptying the permutation makes Clear draw a new slot order for the new level unless it
        // has zero letters.
        if (lettersIndex != null)
        {
            lettersIndex.Clear();
        }
        UpdateLetters();
        
        if (animated)
        {
            ShowBoxes();
        }
    }

    protected virtual void UpdateLetters()
    {
        Clear();
        SetLetterAnchoredPosition();
        SetLetterBoxes();
    }

    private void Clear()
    {
        numLetters = progressInfo.NumLetters;
        letterAnchoredPositions.Clear();
        letterPositions.Clear();
        // A permutation of the right length is reused, so rebuilding through UpdateLetters alone
        // keeps letters in their slots.
        if (lettersIndex == null || lettersIndex.Count != numLetters)
        {
            lettersIndex = Enumerable.Range(0, numLetters).ToList();
            if (!progressInfo.KeepLetterOrder)
            {
                lettersIndex.Shuffle();
            }
        }
        // Old boxes are disposed and destroyed before the list is emptied, so no orphaned tiles
        // stay in the scene.
        letterBoxes.ForEach(x =>
        {
            if (null != x)
            {
                x.Dispose();
                Destroy(x.gameObject);
            }
        });
        letterBoxes.Clear();
    }

    /// <summary>
    /// Each row is centred on centerPoint. Take 7 letters: 2 rows of 4 then 3. Row 1 starts at
    /// centre x minus 291, row 2 at centre x minus 194, and row 2 is 202 lower.
    /// </summary>
    private void SetLetterAnchoredPosition()
    {
        var rowCount = CalcRowCount(numLetters);
        var letterCountPerRow = CalLetterNumInFristRow(numLetters);
        var letterCountInLastRow = CalLetterNumInLastRow(numLetters);
        var letterStartX = CalcStartX(letterCountPerRow);
        var letterStartY = CalcStartY(rowCount);
        var anchoredPosition = new Vector3(letterStartX, letterStartY);
        letterAnchoredPositions.Add(anchoredPosition);

        for (var i = 1; i < numLetters; i++)
        {
            // A new row begins every letterCountPerRow letters. The last row may be shorter, so it
            // gets its own centred start x.
            if (IsLetterAtRowStart(letterCountPerRow, i))
            {
                letterStartX = CalcStartX(IsLetterInLastRow(rowCount, letterCountPerRow, i) ? letterCountInLastRow : letterCountPerRow); 
                letterStartY -= (letterSize.y + letterSpace);
            }
            else
            {
                letterStartX += (letterSize.x + letterSpace);
            }
            var anchoredPos = new Vector3(letterStartX, letterStartY);
            letterAnchoredPositions.Add(anchoredPos);
        }
    }

    private void SetLetterBoxes()
    {
        for (var i = 0; i < numLetters; i++)
        {
            // Stops early if the level info reports fewer letters than numLetters.
            if (i >= progressInfo.NumLetters)
            {
                break;
            }
            var index = lettersIndex[i];
            // The letter and its index follow letter order, while the position comes from the
            // permuted slot.
            var letterInfo = LetterInfo.Create(progressInfo.Letters[i], i);
            var anchoredPosition = letterAnchoredPositions[index];
            var letterBox = Instantiate(letterBoxPrefab);
            letterBox.Initialize(isChallengeMode);
            letterBox.SetSize(letterSize);
            letterBox.SetLetter(letterInfo);
            letterBox.TransInit(anchoredPosition, centerPoint);
            // The position is read only after TransInit has placed the box.
            letterPositions.Add(letterBox.transform.position);
            letterBoxes.Add(letterBox);
        }
        
        // Only in testing mode D of the GamePlay test, boxes holding reward letters get a diamond
        // mark.
        if (TestStrategy.TryEnter(MultiTesting.GamePlay) && TestingMode.D == TestStrategy.GetTestingMode(MultiTesting.GamePlay))
        {
            if (string.IsNullOrEmpty(progressInfo.RewardLetters) || string.IsNullOrEmpty(progressInfo.Letters))
            {
                return;
            }
            for (var i = 0; i < progressInfo.RewardLetters.Length; i++)
            {
                // Box i holds Letters[i], so the IndexOf result selects the box; a repeated letter
                // marks only its first box.
                var index = progressInfo.Letters.IndexOf(progressInfo.RewardLetters[i]);
                if (index >= 0)
                {
                    letterBoxes[index].SendMessageToChild("Activation", LetterBoxMark.EMark.Diamond);
                }
            }
        }
    }

    private void ShowBoxes()
    {
        tweener = DOTween.Sequence();
        foreach (var box in letterBoxes)
        {
            box.CanvasGroup.alpha = 0; 
            // Vector3.forward is (0,0,1), so x and y start at zero and the box grows from nothing
            // while z stays 1.
            box.myRectTransform.localScale = Vector3.forward;
            var tween = DOTween.Sequence();
            tween.Append(box.myRectTransform.DOScale(1, 0.5f));
            tween.Join(box.CanvasGroup.DOFade(1, 0.4f));
            // Join runs every box's tween in parallel, so the scale (0.5s) and fade (0.4s) play on
            // all boxes at once.
            tweener.Join(tween);
        }
    }

    /// <summary>
    /// Exchanges the two infos' Index values and hands each info to the other box, so every box
    /// still holds an info whose Index equals its list position.
    /// </summary>
    public void Swap(LetterInfo from, LetterInfo to)
    {
        var fromBox = letterBoxes[from.Index];
        var toBox = letterBoxes[to.Index];
        var temp = from.Index;
        from.Index = to.Index;
        to.Index = temp;
        fromBox.SetLetter(to);
        toBox.SetLetter(from);
    }

    public void Shuffle()
    {
        // Whether the slot order changes is decided by UserStrategy for this level order. Without
        // a change, boxes only spin and move back to their current slots.
        if (UserStrategy.ShouldShuffle(progressInfo.LevelOrder))
        {
            lettersIndex.Shuffle();
        }
        
        tweener = DOTween.Sequence();
        for (var i = 0; i < numLetters; i++)
        {
            var index = lettersIndex[i];
            var box = letterBoxes[i];
            var tween = DOTween.Sequence();
            // Box i travels to slot lettersIndex[i] over 0.6s while spinning two full turns in
            // 0.2s.
            tween.Append(DoAnchoredPath(box.myRectTransform, letterBoxes[i].transform.position, letterAnchoredPositions[index], 0.6f));
            tween.Join(box.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, 720), 0.2f, RotateMode.LocalAxisAdd));
            tweener.Join(tween);
        }

        // SetUpdate(true) makes the shuffle ignore Time.timeScale, so it still plays while the
        // game is paused.
        tweener.SetUpdate(true);
    }
    
    /// <summary>
    /// Tweens a 0-to-1 parameter and linearly interpolates anchoredPosition between start and
    /// target with it.
    /// </summary>
    private Tweener DoAnchoredPath(RectTransform rectTrans, Vector2 start, Vector2 target, float duration)
    {
        var time = 0f;
        return DOTween.To(() => time, (x) =>
        {
            time = x;
            rectTrans.anchoredPosition = Vector3.Lerp(start, target, time);
        }, 1, duration);
    }
    
    private void SetBoxOnShuffleStart(LetterBox box, RectTransform boxRectTrans, Vector3 target)
    {
        boxRectTrans.anchoredPosition = target;
        if (box.gameObject.activeSelf)
        {
            box.SetLetterAlpha(0);
            box.SetClickable(false); 
            box.CanvasGroup.alpha = 0;
        }
    }

    private TweenCallback SetBoxOnShuffleEnd(LetterBox box)
    {
        return () =>
        {
            box.SetClickable(true);
        };
    }
    
    private int CalcRowCount(int letterCount)
    {
        // 1 to 5 letters use one row, 6 to 10 two, and 11 or more three.
        if (letterCount <= 5) return 1;
        if (letterCount > 10) return 3;
        return 2;
    }

    /// <summary>
    /// Width of every row except possibly the last, for example 6 gives 4+2, 10 gives 5+5, 12 gives
    /// 4+4+4 and 14 gives 5+5+4.
    /// </summary>
    private int CalLetterNumInFristRow(int letterCount)
    {
        if (letterCount <= 5)
        {
            return letterCount;
        }

        if (letterCount <= 8)
        {
            return 4;
        }

        if (letterCount <= 10)
        {
            return 5;
        }

        // three rows, letterCount == 11 or letterCount == 12
        if (letterCount <= 12)
        {
            return 4;
        }

        return 5;
    }

    private int CalLetterNumInLastRow(int letterCount)
    {
        if (letterCount <= 5)
        {
            return letterCount;
        }
        
        switch (letterCount)
        {
            case 6: return 2; 
            case 7: return 3; 
            case 8: return 4; 
            case 9: return 4; 
            case 10: return 5; 
            case 11: return 3; 
            case 12: return 4; 
            case 13: return 3; 
            case 14: return 4; 
            case 15: return 5;
            default: return 5;
        }
    }

    private bool IsLetterInLastRow(int rowCount, int letterCountPerRow, int letterIndex)
    {
        // Every index from (rows - 1) * width onward is in the last row, for example index 8 or
        // higher with 3 rows of 4.
        return (rowCount - 1) * letterCountPerRow <= letterIndex;
    }

    private bool IsLetterAtRowStart(int letterCountPerRow, int letterIndex)
    {
        return letterIndex % letterCountPerRow == 0;
    }
    
    private float CalcStartX(int letterCountPerRow)
    {
        if (null == centerPoint)
        {
            return 0f;
        }
        // Integer arithmetic: for 4 boxes the row is 756 wide, so the first centre is 378 left of
        // the middle plus half a box (87).
        var rowSize = letterCountPerRow * letterSize.x + (letterCountPerRow - 1) * letterSpace;
        return centerPoint.position.x - (rowSize / 2) + letterSize.x / 2;
    }

    private float CalcStartY(int rowCount)
    {
        if (null == centerPoint)
        {
            return 0;
        }
        var rowSize = rowCount * letterSize.y + (rowCount - 1) * letterSpace;
        // Mirrors CalcStartX vertically and returns the top row's centre, since later rows step
        // downward.
        return centerPoint.position.y + (rowSize / 2) - letterSize.y / 2;
    }

    /// <summary>
    /// Greys out every box whose letter occurs in uselessLetters and refreshes its UI.
    /// </summary>
    public void SetUserlessLetters(string uselessLetters,bool isClickBomb = true)
    {
        foreach (var letterBox in letterBoxes)
        {
            if (uselessLetters.Contains(letterBox.LetterInfo.Letter))
            {
                letterBox.LetterInfo.state = ColorState.GRAY;
                letterBox.UpdateUI(isClickBomb);

                if (!string.IsNullOrEmpty(progressInfo.Letters))
                {
                    // Removes every copy of that letter from the shared progressInfo.Letters, so
                    // later reads of the level's letters no longer see it.
                    progressInfo.Letters = progressInfo.Letters.Replace(letterBox.LetterInfo.Letter.ToString(), string.Empty);
                }
            }
        }
    }

    public void OnWordPreviewed(LetterInfo info,int letterIndex = -1)
    {
        // Matches on Index rather than on the letter, so the right box is hidden when a letter
        // repeats.
        var boxToHide = letterBoxes.Find(x => x != null && x.LetterInfo.Index.Equals(info.Index));
        if (boxToHide != null)
        {
            boxToHide.Hide();
        }
    }

    public void OnCellBackClicked(List<LetterInfo> inputanswers)
    {
        foreach (var box in letterBoxes)
        {
            // Boxes whose index is not among the entered answers are shown again.
            var info = inputanswers.Find(x => x != null && x.Index.Equals(box.LetterInfo.Index));
            if (info == null && box != null)
            {
                box.Display();
            }
        }
    }

    public void OnInputAnswerCleared()
    {
        foreach (var box in letterBoxes)
        {
            box.Display();
        }
    }


    //获取所有无用字符
    public string GetAllUselessletter()
    {
        // Keeps order and duplicates: Letters "CATXZ" with Answer "CAT" gives "XZ". With no
        // progressInfo it gives an empty string.
        StringBuilder stringBuilder = new StringBuilder();
        int count = progressInfo == null ? 0 : progressInfo.NumLetters;
        for (int i = 0; i < count; i++)
        {
            char letter = progressInfo.Letters[i];

            if (!progressInfo.Answer.Contains (letter))
            {
                stringBuilder.Append(letter);
            }
        }
        return stringBuilder.ToString();
    }

    //关闭无用字符显示
    public void LetterBoxCloseClicked()
    {
        foreach (LetterBox letter in letterBoxes)
        {
            letter.CloseButtonClicked();
        }
    }

    //打开无用字符显示
    public void LetterBoxOpenClicked()
    {
        foreach (LetterBox letter in letterBoxes)
        {
            letter.OpenButtonClicked();
        }
    }

    //播放爆炸消失动画
    public void BombLetters(Action callback)
    {
        // Bombs are staggered at 0.01s, then every 0.30s after that; only boxes whose letter is
        // not in the answer and that agree to bomb are included.
        float timer = 0.010f;
        foreach (LetterBox box in letterBoxes)
        {
            if (!progressInfo.Answer.Contains (box.LetterInfo.Letter) && box.ShouldBombWhenClear())
            {
                Timer.Schedule(timer, () =>
                {
                    box.BombLettersWithBombFlag();
                }, this);
                timer = timer + 0.30f;
            }
        }

        // Any bomb pushes timer to at least 0.31. For two bombs, timer ends at 0.61 and the
        // callback fires at 1.81s. With no bombs it fires at 0.31s.
        if (timer > 0.10f)
        {
            Timer.Schedule(timer + 1.20f, () =>
            {
                callback.Invoke();
            }, this);
        }
        else
        {
            Timer.Schedule(timer + 0.30f, () =>
            {
                callback.Invoke();
            }, this);
        }
    }

    //将所有正确字符的颜色改为绿色或黄色
    public void SetCorrectLetters(string correctLetters, bool isGreen = false)
    {
        foreach (LetterBox letter in letterBoxes)
        {
            if (correctLetters.Contains(letter.LetterInfo.Letter))
            {
                // isGreen selects ColorState.BLUE, otherwise ColorState.YELLOW.
                letter.LetterInfo.state = isGreen ? ColorState.BLUE : ColorState.YELLOW;
                letter.UpdateUI(false);
            }
        }
    }

    //获取颜色为蓝色或黄色且未输入的字符个数
    public int GetCorrectLettersCount(string inputLetters = "")
    {
        // Every BLUE or YELLOW box counts unless its letter appears in inputLetters. Boxes A, A
        // and B with input "A" give 1.
        int count = 0;
        foreach (LetterBox letter in letterBoxes)
        {
            if (letter.LetterInfo.state == ColorState.BLUE || letter.LetterInfo.state == ColorState.YELLOW)
            {
                if (!inputLetters.Contains(letter.LetterInfo.Letter))
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// 取爆炸目标点(如果不符合，返回null)
    /// </summary>
    public List<LetterBox> GetBombDestinationLetterBoxs()
    {
        // The list from two calls back is emptied here, so a caller still holding it will see it
        // cleared.
        lastEndLetterBox.Clear();
        lastEndLetterBox = endLetterBox;
        endLetterBox = new List<LetterBox>();

        //无用字符
        string uselessLetter = GetAllUselessletter();

        int CharLength ; // 爆炸字符个数
        // The first use targets all but two useless letters (5 gives 3), or one if there are at
        // most two. The second and third uses target one. Any later use targets none and returns
        // null.
        switch (progressInfo.useBombCount)
        {
            case 0:
                {
                    if (uselessLetter.Length > 2)
                    {
                        CharLength = uselessLetter.Length - 2;//无用字符
                    }
                    else
                    {
                        CharLength = 1; //无用字符
                    }
                    break;
                }
            case 1:
            case 2:
                {
                    CharLength = 1;  //无用字符
                    break;
                }
            default:
                {
                    CharLength = 0;  //无用字符
                    break;
                }

        }
        if (CharLength == 0 || uselessLetter.Length == 0)
        {
            return null;
        }
        // Takes the earliest useless letters in letter order.
        string endChar = uselessLetter.Substring(0, CharLength);
        if (string.IsNullOrEmpty(endChar))
        {
            return null;
        }
        foreach (LetterBox letterBox in letterBoxes)
        {
            // Every box showing one of those letters is included, duplicates too.
            if (endChar.Contains(letterBox.LetterInfo.Letter))
            {
                endLetterBox.Add(letterBox);
            }
        }
        return lastEndLetterBox == endLetterBox ? null : endLetterBox;
    }
    
    /// <summary>
    /// 正确答案播放爆破动画
    /// </summary>
    public void CorrectAnswerLeaveUnusedAnim(List<LetterBox> letterBoxs)
    {
        // Each box in turn comes to the front, grows to 1.1, wiggles ±20° twice and shrinks back,
        // about 0.6s per box.
        leaveUnused = DOTween.Sequence();
        foreach (var box in letterBoxs)
        {
            leaveUnused.AppendCallback(() =>
            {
                box.transform.SetAsLastSibling();
            });
            leaveUnused.Append(box.transform.DOScale(Vector3.one * 1.1f, 0.1f));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f).SetEase(Ease.Linear));
            leaveUnused.Append(box.transform.DOScale(Vector3.one, 0.1f));
        }
        // After a 3-second pause the whole sequence restarts and loops until stopped.
        leaveUnused.AppendInterval(3);
        leaveUnused.SetLoops(-1);
    }
    
    public void StopCorrectAnswerLeaveUnusedAnim()
    {
        if (leaveUnused != null)
        {
            leaveUnused.Kill();
            leaveUnused = null;
        }
        foreach (var box in letterBoxes)
        {
            // Greyed boxes keep their own transforms; every other box is reset to scale 1 and no
            // rotation.
            if (box.LetterInfo.state != ColorState.GRAY)
            {
                box.transform.localScale = Vector3.one;
                box.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }
    }
}
