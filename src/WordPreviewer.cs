/*
 * Drives the answer row the player types into. allLetterInfos is the baseline for each slot (a
 * hint letter or null), and letterCells show what is currently entered. currentLetterIndex is the
 * next slot to fill and carries the cursor. Initialize captures the container size and subscribes
 * to backspace events, SetInfo builds the cells for a level, and Append, Insert and PreviewCell
 * advance the index and draw typed letters. Backspace clicks go out through the event dispatcher
 * and come back into OnLetterBackSpace, which restores baseline letters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening.Core;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class WordPreviewer : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened previewer.
    /// </summary>
    public static WordPreviewer Instance { get; private set; }

    public RectTransform MyTransform;

    [HideInInspector]
    public List<PreviewLetterCell> letterCells = new List<PreviewLetterCell>();

    /// <summary>
    /// One entry per answer slot, holding the pre-filled hint letter or null. Reset and backspace
    /// copy it back into the cells; typed letters are never stored here.
    /// </summary>
    private List<LetterInfo> allLetterInfos = new List<LetterInfo>();

    [SerializeField]
    protected RectTransform containerTransform;

    [SerializeField]
    protected RectTransform effectContainerTransform;

    [SerializeField]
    protected GameObject letterCellPrefab;

    [SerializeField]
    protected HintAnim hintAnimPrefab;

    [SerializeField]
    protected float gapCoef = 0.1f;

    [SerializeField]    
    protected UnityEngine.UI.Image CorrectFlag;

    [SerializeField]
    private DIYFlash flash;

    private Vector2 containerOriginalSize;

    private LevelProgressInfo progressInfo;
    private Vector2 cellSize;
    private float gap;
    /// <summary>
    /// Index of the next slot to fill. It equals letterCells.Count when the row is full, and then
    /// no cursor shows.
    /// </summary>
    private int currentLetterIndex;

    private Sequence tweener;

    private Cursor cursorObj;
    private bool isChallengeMode = false;

    /// <summary>
    /// The setter assigns directly without moving the cursor, so call UpdateCursor afterwards.
    /// </summary>
    public int CurrentLetterIndex
    {
        get { return currentLetterIndex; }
        set
        {
            currentLetterIndex = value;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Initialize(bool challengeMode)
    {
        isChallengeMode = challengeMode;
        // Captured once here and read by CalculateCellSize, so Initialize must run before SetInfo
        // resizes the container.
        containerOriginalSize = containerTransform.sizeDelta;
        // The subscription is by method name, so renaming OnLetterBackSpace would stop it
        // receiving events. Dispose removes the same registration.
        Reg.EventDispatcher.AddEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);

    }

    public void Dispose()
    {
        if(null != cursorObj)
        {
            cursorObj.Dispose();
            cursorObj = null;
        }
        letterCells.ForEach((x)=>
        {
            if(null != x)
            {
                x.Dispose();
            }
        });
        letterCells.Clear();
        allLetterInfos.Clear();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LetterBackSpace, "OnLetterBackSpace", this, false);
    }

    public void SetInfo(LevelProgressInfo info)
    {
        // ClearInfo disposes the old cells and zeroes the index, so SetInfo can be called again
        // for a new level.
        ClearInfo();
        progressInfo = info;
        // allLetterInfos is filled with nulls first so that SetHintStr can write hint letters by
        // slot index.
        int numOfCells = progressInfo.LengthOfAnswer;
        for (int i = 0; i < numOfCells; i++)
        {
            allLetterInfos.Add(null);
        }
        //预填字母处理
        SetHintStr();


        //计算每个letterCell的尺寸
        CalculateCellSize(numOfCells);
        for (int i = 0; i < numOfCells; i++)
        {
            var letterCellObj = GameObject.Instantiate(letterCellPrefab);
            var letterCell = letterCellObj.GetComponent<PreviewLetterCell>();
            letterCell.MyTransform.SetParent(containerTransform, false);
            letterCell.SetSize(cellSize);
            letterCell.SetClickable(true);
            letterCell.LetterIndex = i;
            letterCell.SetLetter(allLetterInfos[i], true);
            letterCell.RegisterListener(() =>
            {
                OnCellClicked(letterCell);
            });
            // Only the last cell gets true in SetExp.
            if (i == numOfCells - 1)
            {
                letterCell.SetExp(progressInfo.exp, true);
            }
            else
            {
                letterCell.SetExp(progressInfo.exp, false);
            }
            letterCells.Add(letterCell);
        }
        // The width is n cells plus n-1 gaps. Because CalculateCellSize picks the gap to fill the
        // original width, this equals the original width.
        containerTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cellSize.x * numOfCells + gap * (numOfCells - 1));
        containerTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cellSize.y);
        Layout();
        // Puts the cursor on slot 0, since ClearInfo reset the index, even when that slot holds a
        // hint.
        UpdateCursor();
    }

    private void ClearInfo()
    {
        letterCells.ForEach((x) =>
        {
            if (null != x)
            {
                x.Dispose();
            }
        });
        letterCells.Clear();
        allLetterInfos.Clear();
        currentLetterIndex = 0;


        if (CorrectFlag != null)
        {
            CorrectFlag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The width first assumes 10-unit gaps and is capped by the container height. The gap is then
    /// recomputed so the cells and gaps span the full width. For a 600 x 100 container and 5 cells:
    /// (600-40)/5 = 112, capped to 100, height 108, gap (600-500)/4 = 25.
    /// </summary>
    private void CalculateCellSize(int numOfCells)
    {
        //w*n+(n-1)*gwidth=total
        float size = (containerOriginalSize.x - (numOfCells - 1) * 10) / numOfCells;
        size = Mathf.Min(containerOriginalSize.y , size);
        float height = size + 8;
        gap = (containerOriginalSize.x - size * numOfCells) / (numOfCells - 1);
        cellSize = new Vector2(size, height);
    }

    /// <summary>
    /// For each distinct letter in the hint string, marks as many of its answer occurrences as the
    /// hint contains, left to right. With answer "APPLE", hint "P" marks slot 1 and hint "PP" marks
    /// slots 1 and 2. Hint letters absent from the answer are skipped.
    /// </summary>
    private void SetHintStr()
    {
        string hintStr = progressInfo.HintLetter;
        int hintStrLen = hintStr.Length;
        string checkedLetters = string.Empty;
        for (int i = 0; i < hintStrLen; i++)
        {
            char letter = hintStr[i];
            if (!checkedLetters.Contains(letter))
            {
                int numOfLetterInAnswer = progressInfo.Answer.Count(c => c == letter);
                int numOfLetterInHint = progressInfo.HintLetter.Count(c => c == letter);
                if (numOfLetterInAnswer > 0)
                {
                    int index = -1;
                    // index starts at -1 so that the first search begins at position 0.
                    index = progressInfo.Answer.IndexOf(letter, index + 1);
                    while (index >= 0 && numOfLetterInHint > 0)
                    {
                        allLetterInfos[index] = LetterInfo.Create(letter, index, ColorState.HINT);
                        index = progressInfo.Answer.IndexOf(letter, index + 1);
                        numOfLetterInHint--;
                    }
                }
                // Recording the letter stops repeats in the hint from being processed again, since
                // numOfLetterInHint already counted them.
                checkedLetters += letter;
            }
        }
    }

    public void Layout()
    {
        int numOfCells = letterCells.Count;
        //(width-nw-(n-1)gap)*.5
        float totalWidth = cellSize.x - cellSize.x * numOfCells - gap * (numOfCells - 1);
        // totalWidth is -(n-1)(w+gap), so halving it gives the first cell's x for a row centred on
        // zero. With 5 cells of width 100 and gap 25, x = -250 and the cells sit at -250, -125, 0,
        // 125, 250.
        float x = totalWidth * 0.5f;

        for (int i = 0; i < numOfCells; i++)
        {
            letterCells[i].MyTransform.anchoredPosition = new Vector2(x + i * (cellSize.x + gap), 0);
        }
    }

    /// <summary>
    /// Finds the leftmost slot where the answer has this letter and the baseline holds no hint yet.
    /// It marks that slot HINT in allLetterInfos and in the progress info, then reports the slot.
    /// Only the baseline changes; the visible cell updates later through ShowLevelHint. If the
    /// letter is not in the answer or every occurrence is already a hint, nothing happens and
    /// callback is not called. Example: with answer "APPLE" and slot 1 already hinted, 'P' goes to
    /// slot 2.
    /// </summary>
    public void AppendHintLetter(char letter, Action<int> callback = null)
    {
        int slot = -1;
        do
        {
            slot = progressInfo.Answer.IndexOf(letter, slot + 1);
            if (slot >= 0)
            {
                if (null == allLetterInfos[slot] || ColorState.HINT != allLetterInfos[slot].state)
                {
                    allLetterInfos[slot] = LetterInfo.Create(letter, slot, ColorState.HINT);
                    progressInfo.AppendHintLetters(letter);
                    if (null != callback)
                    {
                        callback(slot);
                    }
                    break;
                }
            }
        }
        while (slot >= 0);
    }

    /// <summary>
    /// Copies the baseline entry into the visible cell, so the cell shows whatever AppendHintLetter
    /// stored.
    /// </summary>
    private void ShowLevelHint(int index = 0, Action callback = null)
    {
        letterCells[index].SetLetter(allLetterInfos[index], false);
        if (null != callback)
        {
            callback();
        }
    }

    public void SwapCells(int from, int to)
    {
        PreviewLetterCell fromCell = letterCells[from];
        PreviewLetterCell toCell = letterCells[to];

        LetterInfo tmpInfo = fromCell.LetterInfo;
        fromCell.SetLetter(toCell.LetterInfo, false);
        toCell.SetLetter(tmpInfo, false);

        // After the swap, the index is recounted as the number of leading filled cells: [A, B,
        // empty, D] gives 2.
        currentLetterIndex = 0;
        for (int i = currentLetterIndex; i < letterCells.Count; i++)
        {
            if (null == letterCells[i].LetterInfo)
            {
                break;
            }
            currentLetterIndex++;
        }
        UpdateCursor();
    }

    public void Insert(int slot, LetterInfo info)
    {
        // Typing into the cursor slot advances the index (without UseIt) and then draws the
        // letter. Any other slot is drawn in place and the index stays where it is.
        if (slot == currentLetterIndex)
        {
            Append(info, false);
            PreviewCell(slot, info);
            return;
        }

        ShowLetterAnim(slot, info);
        UpdateCursor();

        if (isChallengeMode)
        {
            CheckLettersNum();
        }
    }

    public void Append(LetterInfo info, bool autoUsing = true)
    {
        int index = currentLetterIndex;

        currentLetterIndex++;
        // Skips forward over cells that already hold non-hint letters and stops at the first empty
        // or hint cell. With the cursor at 0, cell 1 filled and cell 2 a hint, the index moves 0 →
        // 1 → 2 and stops, so the hint slot becomes the next target.
        for (int i = currentLetterIndex; i < letterCells.Count; i++)
        {
            if (null == letterCells[i].LetterInfo || ColorState.HINT == letterCells[i].LetterInfo.state)
            {
                break;
            }
            else
            {
                currentLetterIndex++;
            }
        }

        // Append never writes a letter into a cell; it only calls UseIt on the slot that was
        // current.
        if (autoUsing)
        {
            if (index < letterCells.Count)
            {
                letterCells[index].UseIt(true);
            }
        }
    }

    public void PreviewCell(int letterIndex, LetterInfo info)
    {
        UpdateCursor();
        ShowLetterAnim(letterIndex, info);
        if (isChallengeMode)
        {
            CheckLettersNum();
        }
    }

    private void ShowLetterAnim(int idx, LetterInfo info)
    {
        // Slots out of range are ignored.
        if (idx >= letterCells.Count || idx < 0)
        {
            return;
        }
        PreviewLetterCell cell = letterCells[idx];
        // An empty cell, or one holding a different letter, takes the new letter. Typing the same
        // letter as a hint recolours it BLUE. Typing the same letter over a non-hint cell changes
        // nothing.
        if (null == cell.LetterInfo)
        {
            cell.SetLetter(info, false);
        }
        else if (cell.LetterInfo.Letter != info.Letter)
        {
            cell.SetLetter(info,false);
        }
        else if (cell.LetterInfo.state == ColorState.HINT)
        {
           cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.BLUE),false);
        }

        tweener = DOTween.Sequence();
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// Returns a new LetterInfo with the same letter and index but another state. Null passes
    /// through, so empty cells stay empty during the animations.
    /// </summary>
    private LetterInfo CopyFromLetterInfo(LetterInfo info, ColorState state)
    {
        if (info == null)
        {
            return null;
        }
        return LetterInfo.Create(info.Letter, info.Index, state);
    }

    private void CheckLettersNum()
    {
        // currentLetterIndex serves as the count of entered letters, so the event reports true
        // once the cursor is at or past the minimum.
        Reg.EventDispatcher.DispatchEvent(AppEventType.OnLettersEnough, currentLetterIndex >= ChallengeGameData.GetMinSubmitNum());
    }

    public void RevealHint(int index, Vector3 fromPosition, Action callback)
    {
        // The hint animation runs on the effect layer at cell size. It flies from fromPosition to
        // the cell's world position, or to the world origin if the cell or its transform is
        // missing, and the letter appears only on arrival.
        var hintAnimObj = GameObject.Instantiate(hintAnimPrefab);
        hintAnimObj.MyTransform.SetParent(effectContainerTransform, false);
        hintAnimObj.MyTransform.sizeDelta = cellSize;
        Vector3 toPosition = Vector3.zero;
        if (letterCells[index] != null && letterCells[index].MyTransform != null)
        {
            toPosition = letterCells[index].MyTransform.position;
        }
        hintAnimObj.StartWith(fromPosition, toPosition, () =>
        {
            ShowLevelHint(index, callback);
        });
    }

    /// <summary>
    /// Restores every cell to its baseline and the index to 0, but does not move the cursor; the
    /// animation completions call UpdateCursor right after.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < allLetterInfos.Count; i++)
        {
            letterCells[i].SetLetter(allLetterInfos[i], true);
        }
        currentLetterIndex = 0;

        if (isChallengeMode)
        {
            CheckLettersNum();
        }
    }

    public void UpdateCursor()
    {
        // The previous cursor is stopped first so that only one cursor animates.
        if (null != cursorObj)
        {
            cursorObj.StopAnim();
            cursorObj = null;
        }
        // When the row is full the index equals Count, so no cursor is shown.
        if (currentLetterIndex < letterCells.Count)
        {
            cursorObj = letterCells[currentLetterIndex].Cursor;
            if (cursorObj != null)
            {
                cursorObj.StartAnim();
            }
        }
    }

    public void SetEnableBackSpace(bool enable)
    {
        // Cell clicks are the backspace gesture, so disabling them blocks deleting letters.
        letterCells.ForEach((x) =>
        {
            x.SetClickable(enable);
        });
    }

    private void OnCellClicked(ILetterCell cell)
    {
        if (cell != null)
        {
            // The click is not handled here; it is broadcast and comes back through
            // OnLetterBackSpace, which Initialize subscribed.
            Reg.EventDispatcher.DispatchEvent(AppEventType.LetterBackSpace,cell.LetterIndex);
            if (isChallengeMode)
            {
                UserBehaviorUtil.TrackUserBehavior("challenge", "back_space", true);
            }
            else
            {
                UserBehaviorUtil.TrackUserBehavior("game", "back_space", true);
                FirebaseAnalyticsUtil.recordUserBehavior("Play_delete_word");
            }
        }
    }

    public void OnLetterBackSpace(AppEvent<int> eve){
        int cellIndex = eve.Data;
        int currentIndex = currentLetterIndex;

        // Every cell from the clicked one to the end returns to its baseline, so deleting in the
        // middle also clears the letters after it while hints stay.
        for (int i = cellIndex; i < allLetterInfos.Count; i++)
        {
            letterCells[i].SetLetter(allLetterInfos[i], true);
        }

        // The cursor only ever moves back: with the cursor at 4 and a click on 1, it moves to 1,
        // but clicking at or past it leaves the index alone.
        if (cellIndex < currentLetterIndex)
        {
            currentLetterIndex = cellIndex;
            UpdateCursor();

            // The cell that held the cursor is set again with its now-restored info after
            // UpdateCursor has run.
            if(currentIndex < letterCells.Count)
            {
                PreviewLetterCell curCell = letterCells[currentIndex];
                curCell.SetLetter(curCell.LetterInfo, true);
            }
        }

        if (isChallengeMode)
        {
            CheckLettersNum();
        }

    }
    public void PlayIllegalWordAnim(TweenCallback completeCallback)
    {
        // After a 0.1 s pause, all cells animate together. Each grows to 1.1 over 0.2 s, turns
        // GRAY outside challenge mode, and shrinks over 0.2 s. It then hops 16 up over 0.2 s and
        // drops back over 0.1 s, 0.8 s in all.
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.1f);
        for (int i = 0; i < letterCells.Count; i++)
        {
            PreviewLetterCell cell = letterCells[i];
            Sequence seq = DOTween.Sequence();
            seq.Append(cell.MyTransform.DOScale(1.1f, 0.2f));
            if (!isChallengeMode)
            {
                seq.AppendCallback(()=>
                {
                    cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.GRAY),false);
                });
            }
            seq.Append(cell.MyTransform.DOScale(1, 0.2f));
            var y = cell.MyTransform.anchoredPosition.y;
            seq.Append(cell.MyTransform.DOAnchorPosY(y + 16, 0.2f));
            // Landing at 0 rather than y matches Layout, which places every cell at y 0.
            seq.Append(cell.MyTransform.DOAnchorPosY(0, 0.1f));
            tweener.Join(seq);
        }
        // Completion restores the baseline, so the gray letters are cleared before the callback
        // runs.
        tweener.OnComplete(()=>
        {
            Reset();
            UpdateCursor();
            if(completeCallback != null)
            {
                completeCallback();
                // Nulling the captured callback keeps this closure from calling it twice.
                completeCallback = null;
            }
        });
        // With SetUpdate(true) the sequence ignores Time.timeScale, so it still plays when the
        // time scale is 0.
        tweener.SetUpdate(true);
    }

    public void PlayWrongAnswerAnim(TweenCallback completeCallback)
    {
        // Runs like the illegal-word animation but colours cells YELLOW and holds 0.5 s before the
        // hop, 1.3 s in all.
        int totalCells = letterCells.Count;
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.1f);
        for (int i = 0; i < totalCells; i++)
        {
            PreviewLetterCell cell = letterCells[i];
            Sequence seq = DOTween.Sequence();
            seq.Append(cell.MyTransform.DOScale(1.1f, 0.2f));
            if (!isChallengeMode)
            {
                seq.AppendCallback(()=>
                {
                    cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.YELLOW),false);
                });
            }
            seq.Append(cell.MyTransform.DOScale(1, 0.2f));
            var y = cell.MyTransform.anchoredPosition.y;
            seq.AppendInterval(0.5f);
            seq.Append(cell.MyTransform.DOAnchorPosY(y + 16, 0.2f));
            seq.Append(cell.MyTransform.DOAnchorPosY(0, 0.1f));
            tweener.Join(seq);
        }
        tweener.OnComplete(()=>
        {
            Reset();
            UpdateCursor();
            if(completeCallback != null)
            {
                completeCallback();
                completeCallback = null;
            }
        });
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// Only filled cells pulse: growth starts at 0.1 s and turns the letter BLUE when it ends, and
    /// shrinking starts at 0.3 s. Once these finish at 0.5 s, the flash sweeps across the row,
    /// followed by a 1 s hold. Unlike the other animations, the row is not reset.
    /// </summary>
    public void PlayCorrectAnswerAnim(TweenCallback completeCallback)
    {
        int totalCells = letterCells.Count;
        tweener = DOTween.Sequence();
        for (int i = 0; i < totalCells; i++)
        {
            var cell = letterCells[i];
            if(null != cell.LetterInfo)
            {
                tweener.Insert(0.1f, cell.MyTransform.DOScale(1.1f, 0.2f).OnComplete(()=>
                {
                    cell.SetLetter(CopyFromLetterInfo(cell.LetterInfo, ColorState.BLUE), false);
                }));
                tweener.Insert(0.3f, cell.MyTransform.DOScale(1, 0.2f));
            }
        }
        tweener.AppendCallback(()=>{
                // Vector2 times Vector2 multiplies per component, so Vector2.left * cellSize / 2
                // is half a cell width to the left. The flash therefore spans from the first
                // cell's left edge to the last cell's right edge at the first cell's height, which
                // needs at least one cell.
                flash.Play(letterCells[0].gameObject.GetComponent<RectTransform>().anchoredPosition 
                    + Vector2.left * cellSize/2,letterCells[letterCells.Count - 1].gameObject.GetComponent<RectTransform>().anchoredPosition
                    + Vector2.right * cellSize/2, letterCells[0].GetComponent<RectTransform>().sizeDelta.y, 0);
        });
        tweener.AppendInterval(1f);
        tweener.OnComplete(() =>
            {
                // completeCallback is called without a null check, so callers must pass one.
                completeCallback();
            });
        tweener.SetUpdate(true);
    }
}
