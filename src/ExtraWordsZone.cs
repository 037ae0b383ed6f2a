/*
 * Shows the player's submitted answers as a vertical stack of WordLine rows inside a scrolling
 * container. SetInfo tears down any old rows and sizes the zone from the answer length. Build then
 * creates one row per recorded answer, Layout positions them and TryUpdatePosition scrolls to the
 * last one. AppendAnswer later adds or fills one row at a time and scrolls with a short tween.
 * currentIndex marks the newest answer row and maxLines counts the rows built.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordsZone : MonoBehaviour
{
    public RectTransform MyTransform;
    [SerializeField]
    protected RectTransform containerTransform;
    [SerializeField]
    protected WordLine wordLinePrefab;
    [SerializeField]
    protected Text descriptionText;
    [SerializeField]
    protected GameObject letterCellPrefab;

    protected int currentIndex;
    protected int maxLines = 0;

    public List<WordLine> lines = new List<WordLine>();

    protected LevelProgressInfo progressInfo;

    protected Sequence tweener;

    public void Initialize()
    {
        
    }

    public void Dispose()
    {
        
    }

    public void SetInfo(LevelProgressInfo info)
    {
        foreach (var item in lines)
        {
            item.Dispose();
            GameObject.Destroy(item.gameObject);
        }
        lines.Clear();

        // Stop any scroll tween before resetting the container, or it would keep driving it toward
        // the old position.
        tweener.Kill();
        tweener = null;
        containerTransform.anchoredPosition = new Vector2(containerTransform.anchoredPosition.x, 0);

        progressInfo = info;
        
        int gap = 8;
        int itemGap = 10;
        // Cell width fills the zone after the gaps between letters. With width 500 and a 4-letter
        // answer it is (500 - 3 × 18 - 8) / 4 = 109.5, and the height becomes 117.5 + 2 × 127.5 =
        // 372.5, room for three rows.
        float cellSize = ( MyTransform.rect.width - (progressInfo.LengthOfAnswer-1)* ( gap + itemGap) - gap) / progressInfo.LengthOfAnswer;
        var cellSizeVector = new Vector2(cellSize, cellSize + gap);
        MyTransform.sizeDelta = new Vector2(MyTransform.sizeDelta.x,
            cellSizeVector.y + (progressInfo.LengthOfAnswer - 2) * (cellSizeVector.y + itemGap));

        Build();
        Layout();
        TryUpdatePosition(false);
    }

    void Build()
    {
        // With no answers currentIndex is -1 and the description hint is shown instead.
        currentIndex = progressInfo.NumberOfUserAnswers - 1;
        maxLines = progressInfo.NumberOfUserAnswers;

        if (null != descriptionText)
        {
            descriptionText.gameObject.SetActive(progressInfo.NumberOfUserAnswers <= 0);
        }

        for (var i = 0; i < maxLines; i++)
        {
            var answerState = progressInfo.GetUserAnswer(i);
            var line = Instantiate(wordLinePrefab);
            line.SetParent(containerTransform);
            line.Initialize(letterCellPrefab, progressInfo.LengthOfAnswer);
            line.SetAnswer(answerState);
            lines.Add(line);
        }
    }

    void Layout()
    {
        for (var i = 0; i < lines.Count; i++)
        {
            PlaceLine(i);
        }
    }

    void PlaceLine(int index)
    {
        var line = lines[index];
        if (null == line)
        {
            return;
        }
        // Rows go downward from the top, each one pitch (cell height plus gap) below the one
        // before.
        float pY = index * (line.CellSize.y + line.Gap);
        line.MyTransform.anchoredPosition = new Vector2(0, -pY);
        line.Layout();
    }

    void TryUpdatePosition(bool animated)
    {
        tweener.Kill();
        tweener = null;

        if (lines.Count <= 0)
        {
            return;
        }

        // Raising the container by currentIndex pitches brings the newest row to the top edge.
        float py = currentIndex * (lines[0].CellSize.y + lines[0].Gap);
        if (animated == true)
        {
            tweener = DOTween.Sequence();
            tweener.Append(containerTransform.DOAnchorPosY(py, 0.2f));
        }
        else
        {
            containerTransform.anchoredPosition = new Vector2(containerTransform.anchoredPosition.x, py);
        }
    }


    public void AppendAnswer(UserAnswerState answerState)
    {
        int nextIndex = currentIndex + 1;
        currentIndex++;
        // Past the last built row a new one is created and placed on its own; otherwise an
        // existing row is refilled.
        if (nextIndex >= maxLines)
        {
            maxLines++;
            var line = Instantiate(wordLinePrefab);
            line.SetParent(containerTransform);
            line.Initialize(letterCellPrefab, progressInfo.LengthOfAnswer);
            line.SetAnswer(answerState);
            lines.Add(line);
            PlaceLine(currentIndex);
        }
        else
        {
            lines[currentIndex].FillAnswer(answerState);
        }

        TryUpdatePosition(true);

        if (null != descriptionText)
        {
            descriptionText.gameObject.SetActive(false);
        }
    }
}
