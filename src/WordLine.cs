/*
 * Builds one row of letter cells for an answer line. Initialize sizes the cells from the parent's
 * width, and SetAnswer instantiates them either filled or blank. FillAnswer later writes a word
 * into the existing cells, and Layout centres them. SetParent must come before Initialize, because
 * the cell size is taken from the parent rect. Clicking a filled cell shows its tip and reports
 * the tap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WordLine : MonoBehaviour
{
    public int NumOfCells { get; protected set; }
    public Vector2 CellSize { get; protected set; }
    public float Gap { get; protected set; }
    public RectTransform MyTransform;
    public bool HasFilled { get; protected set; }

    [SerializeField]
    protected float gapCoef = 0.05f;

    public List<LetterImageCell> letterCells = new List<LetterImageCell>();
    protected RectTransform parentTransform;

    protected GameObject letterCellPrefab;

    /// <summary>
    /// Extra per-cell spacing, used only in the cell-size formula.
    /// </summary>
    private float deltaY = 8;
    public void Initialize(GameObject prefab, int cells)
    {        
        letterCellPrefab = prefab;
        NumOfCells = cells;
        Gap = 10;
        // The parent width, minus n-1 spacings of deltaY+Gap and one more deltaY, is shared by the
        // n cells. For a 600-wide parent and 5 cells: (600 - 4*18 - 8)/5 = 104, giving a 104 x 112
        // cell.
        float size = (parentTransform.rect.width - (NumOfCells - 1) * (deltaY + Gap) - deltaY) / NumOfCells;
        CellSize = new Vector2(size, size + 8);
    }

    public void Dispose()
    {
        letterCells.ForEach((x)=>
        {
            x.Dispose();
        });
        letterCells.Clear();
        // Dispose keeps NumOfCells and CellSize but drops the prefab, so SetAnswer needs
        // Initialize again afterwards, because it instantiates letterCellPrefab.
        letterCellPrefab = null;
        HasFilled = false;
    }

    public void SetParent(RectTransform parent)
    {
        parentTransform = parent;
        MyTransform.SetParent(parentTransform, false);
    }

    public void SetAnswer(UserAnswerState answerState)
    {
        for (int i = 0; i < NumOfCells; i++)
        {
            var letterCellObj = GameObject.Instantiate(letterCellPrefab);
            var letterCell = letterCellObj.GetComponent<LetterImageCell>();
            letterCell.MyTransform.SetParent(MyTransform, false);
            letterCell.SetSize(CellSize);
            letterCell.SetClickable(true);
            // With no state the cells stay blank and HasFilled stays false; FillAnswer can fill
            // them later.
            if(null != answerState)
            {
                ColorState state = answerState.GetColorState(i);
                letterCell.SetLetterColor("#FFFFFF");
                // answerState.Word needs at least NumOfCells characters.
                letterCell.SetLetter(LetterInfo.Create(answerState.Word[i], i, state));
            }
            else
            {
                letterCell.SetLetter(null);
            }
            // Each listener captures its own letterCell, since that variable is declared inside
            // the loop.
            letterCell.RegisterListener(()=>
            {
                OnCellClicked(letterCell);
            });
            letterCells.Add(letterCell);
        }
        HasFilled = null != answerState;
    }

    public void FillAnswer(UserAnswerState answerState)
    {
        // Writes into the cells SetAnswer created, so letterCells must already hold NumOfCells
        // entries.
        for (int i = 0; i < NumOfCells; i++)
        {
            var state = answerState.GetColorState(i);
            letterCells[i].SetLetterColor("#FFFFFF");
            letterCells[i].SetLetter(LetterInfo.Create(answerState.Word[i], i, state));
        }
        HasFilled = true;
    }

    public void Layout()
    {
        // This equals -(n-1)(w+gap), so half of it puts the first centre left of zero by the same
        // distance the last sits to the right. With 5 cells, w 104 and gap 10: -456, so x = -228
        // and the centres are at -228, -114, 0, 114, 228.
        float totalWidth = CellSize.x - CellSize.x * NumOfCells - Gap * (NumOfCells - 1);
        float x = totalWidth * 0.5f;

        for (int i = 0; i < NumOfCells; i++)
        {
            // Y is half the cell height, which lifts the row by half a cell.
            letterCells[i].MyTransform.anchoredPosition = new Vector2(x + i * (CellSize.x + Gap), CellSize.y * 0.5f);
        }
    }

    private void OnCellClicked(ILetterCell cell)
    {
        // Blank cells ignore clicks.
        if(null == cell || null == cell.LetterInfo)
        {
            return;
        }
        cell.ShowTip();
        Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuide, 2);

        UserBehaviorUtil.TrackUserBehavior("game", "tap_clue", true);
    }
}
