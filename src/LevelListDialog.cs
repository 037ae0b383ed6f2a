/*
 * Shows a horizontally paged list of level pages, twelve levels per page, and moves between them
 * with the arrow buttons or a wide drag. Initialize builds one page instance per twelve levels of
 * GameData.GetLevelsCount(), adds one coming-soon object after them, and jumps the content to the
 * page holding the current level. CurIndex counts from 1 and can reach paginalCount + 1, the
 * coming-soon slot. Each move updates the arrows, initialises the target page only when it is a
 * real page, sets the chapter label and slides the content by 1080 units per page. The freeze flag
 * blocks most input while the dialog is building or closing.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelListDialog : DialogBase<LevelListDialogContext>, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private ScrollRect myScrollRect;

    [SerializeField]
    private LevelListPage levelListPage;

    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button leftButton;

    [SerializeField]
    private Button rightButton;

    [SerializeField]
    private GameObject comingSoon;

    [SerializeField]
    private Text chapterText;

    [SerializeField]
    private Button addCoinsButton;

    public enum MoveDirection : int
    {
        None,
        Left,
        Right
    }

    private MoveDirection direction;
    private float startPointX;
    private float endPointX;

    /// <summary>
    /// Page number counted from 1. Values 1..paginalCount pick levelLists[CurIndex - 1], and
    /// paginalCount + 1 is the coming-soon slot after the last page.
    /// </summary>
    private int CurIndex = 1;
    private List<LevelListPage> levelLists;
    /// <summary>
    /// Kept as a float so the divisions below are not integer division and CeilToInt rounds up. For
    /// example, 25 levels / 12f = 2.08 gives 3 pages.
    /// </summary>
    private float levelCount = 12;
    private int paginalCount;
    /// <summary>
    /// While true, the pointer, close and add-coins handlers return at once. It is set during
    /// Initialize and again from WillClose onwards.
    /// </summary>
    private bool freeze;

    public override DialogType DialogType { get { return DialogType.LevelListDialog; } }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        
        freeze = true;
        levelListPage.Freeze = freeze;

        // Page holding the current level, never below 1. Level 13 gives ceil(13/12) = 2, and level
        // 0 gives ceil(0) = 0, which is raised to 1.
        CurIndex = Mathf.Max(1, Mathf.CeilToInt(GameData.CurrentLevel / levelCount));

        var isFinalLevel = dialogContext.IsFinalLevel;
        paginalCount = Mathf.CeilToInt(GameData.GetLevelsCount() / levelCount);

        viewRectTransform.DOScale(Vector3.one, 0);

        levelLists = new List<LevelListPage>();
        for(int i = 0; i < paginalCount; ++i)
        {
            // Copies of the serialized page are created under the scroll content in page order, so
            // levelLists[i] is page i + 1 and the serialized page itself is only the template.
            var item = Object.Instantiate(levelListPage, myScrollRect.content);
            item.SetLevelIndex(i);
            levelLists.Add(item);
        }
        // Added after all pages, so it fills the slot CurIndex reaches at paginalCount + 1.
        Object.Instantiate(comingSoon, myScrollRect.content);
        // Only the starting page is initialised here; the other pages are initialised when the
        // player moves to them.
        levelLists[CurIndex - 1].Init();

        if (CurIndex <= 1)
            leftButton.gameObject.SetActive(false);
        else if (CurIndex > paginalCount)
            rightButton.gameObject.SetActive(false);

        freeze = false;
        levelListPage.Freeze = freeze;
        // Unfreezing reaches the template and every created page, so pages stay inert until setup
        // is finished.
        levelLists.ForEach(x => x.Freeze = freeze);

        if(isFinalLevel)
        {
            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(false);
            // For a final level the view is placed one page further on, at CurIndex * -1080, with
            // only the left arrow shown.
            content.DOLocalMoveX(CurIndex * -1080, 0.0f);
        }
        else
            content.DOLocalMoveX((CurIndex - 1) * -1080, 0.0f);

        this.chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());

        closeButton.onClick.AddListener(OnCloseButtonClicked);
        leftButton.onClick.AddListener(OnLeftButtonClicked);
        rightButton.onClick.AddListener(OnRightButtonClicked);
        addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
    }

    /// <summary>
    /// Freezes the template and every page and drops all button listeners before the base close
    /// runs, so late clicks do nothing.
    /// </summary>
    protected override void WillClose()
    {
        freeze = true;
        levelListPage.Freeze = freeze;
        levelLists.ForEach(x => x.Freeze = freeze);

        closeButton.onClick.RemoveAllListeners();
        leftButton.onClick.RemoveAllListeners();
        rightButton.onClick.RemoveAllListeners();
        addCoinsButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    private void OnAddCoinsClicked()
    {
        if (freeze)
            return;

        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("game"), DialogShowOption.STACK);
    }

    /// <summary>
    /// Instead of the base open action, the dialog stays invisible for 0.5 s and then appears all
    /// at once.
    /// </summary>
    protected override void DoOpenAction()
    {
        this.canvasGroup.alpha = 0;
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        tweener.AppendCallback(() =>
        {
            this.canvasGroup.alpha = 1;
        });
    }

    /// <summary>
    /// Delays the base close action by 0.5 s through a tween sequence.
    /// </summary>
    protected override void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        tweener.AppendCallback(() =>
        {
            base.DoCloseAction();
        });
    }

    private void OnCloseButtonClicked()
    {
        if (freeze)
            return;

        SoundHelper.Button();
        Close();
        SceneNavigator.ShowTransation(null, TransitionType.Blind);
    }

    /// <summary>
    /// Escape goes home with a blind transition, while the close button only closes the dialog and
    /// shows a transition.
    /// </summary>
    public override void OnEscapeClose()
    {
        Close();
        SceneNavigator.GoHome(false, TransitionType.Blind);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (freeze)
            return;
        
        var startPoint = Camera.main.WorldToScreenPoint(Input.mousePosition);
        startPointX = startPoint.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (freeze)
            return;
        
        var endPoint = Camera.main.WorldToScreenPoint(Input.mousePosition);
        endPointX = endPoint.x;
        
        var distance = endPointX - startPointX;
        // A drag counts only when horizontal travel exceeds 1000. For example, 100 to 1200 is
        // +1100, which gives Right; a shorter drag gives None, and MoveToNext then re-slides to
        // the current page.
        if (Mathf.Abs(distance) > 1000)
        {
            if (distance > 0)
                direction = MoveDirection.Right;
            else if (distance < 0)
                direction = MoveDirection.Left;
        }
        else
           direction = MoveDirection.None;

        MoveToNext();
    }

    private void MoveToNext()
    {
        // A left drag moves forward, up to paginalCount + 1; a right drag moves back, down to 1.
        if(direction == MoveDirection.Left)
        {
            if (CurIndex < paginalCount + 1)
            {
                CurIndex ++;
            }
        }
        else if(direction == MoveDirection.Right)
        {
            if (CurIndex > 1)
            {
                CurIndex--;
            }
            else
            {
                CurIndex = 1;
            }
        }

        bool isSuc = true;
        // On the coming-soon slot isSuc is false, so no page is initialised and the label keeps
        // the previous chapter, but the content still slides there.
        if (CurIndex > paginalCount)
        {
            rightButton.gameObject.SetActive(false);
            isSuc = false;
        }
        else if (CurIndex <= 1)
            leftButton.gameObject.SetActive(false);
        else
        {
            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(true);
        }

        if(isSuc)
        {
            levelLists[CurIndex - 1].Init();
            chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
        }
        
        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
    }
    
    public void OnRightButtonClicked()
    {
        SoundHelper.Button();

        // Forward moves stop at the coming-soon slot, paginalCount + 1. On that slot only the
        // right arrow is hidden and no page is initialised.
        if (CurIndex < paginalCount + 1)
        {
            CurIndex ++;
        }

        leftButton.gameObject.SetActive(true);
        if (CurIndex > paginalCount)
            rightButton.gameObject.SetActive(false);
        else
        {
            levelLists[CurIndex - 1].Init();
            chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
        }

        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
    }
    public void OnLeftButtonClicked()
    {
        SoundHelper.Button();

        // Back moves stop at page 1, and the page reached is always initialised because it is a
        // real page.
        if (CurIndex > 1)
        {
            CurIndex--;
        }
        else
        {
            CurIndex = 1;
        }

        rightButton.gameObject.SetActive(true);

         if (CurIndex <= 1)
            leftButton.gameObject.SetActive(false);

        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
        levelLists[CurIndex - 1].Init();
        chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
    }
}
