/*
 * Defines the context for a per-chapter level list and a dialog that pages through that chapter's
 * levels, twelve per page. Initialize reads the chapter's start and end levels from
 * GameData.GetChapterByIndex, creates one LevelListPageB per page, and counts CurIndex up to the
 * page holding GameData.CurrentLevel. CurIndex counts from 1 and stays within 1..paginalCount.
 * Every move initialises the target page with the story, max passed level and current level, sets
 * the chapter label and slides the content by 1080 units per page. CloseLeftAndRightButton hides
 * both arrows whenever the chapter fits on one page, and closing reopens the chapter list for the
 * same story.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Story and ChapterIndex are fixed at construction, while isFinalLevel is a public field set
/// afterwards. The dialog reads ChapterIndex and isFinalLevel.
/// </summary>
public class LevelListDialogBContext : DialogContext
{
    public Story Story { get; private set; }
    public int ChapterIndex { get; private set; }
   
    public bool isFinalLevel;

    public LevelListDialogBContext(Story story, int chapterIndex, string from = null) : base(from)
    { 
        this.Story = story;
        this.ChapterIndex = chapterIndex;
    }
}

public class LevelListDialogB : DialogBase<LevelListDialogBContext>, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private ScrollRect myScrollRect;

    [SerializeField]
    private LevelListPageB levelListPage;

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
    /// Page within the chapter, counted from 1. Initialize keeps it at 0 while counting pages, then
    /// raises it to at least 1.
    /// </summary>
    private int CurIndex = 0;
    private bool isReachCurrentIndex = false;
    private bool isFinalLevel = false;

    /// <summary>
    /// Computed before the loop from the chapter's level count. paginalCount below is counted up
    /// inside the loop and ends equal to it.
    /// </summary>
    private int chapterPaginalCount;
    private List<LevelListPageB> levelLists;
    private int chapterCount;
    private int paginalCount = 0;
    /// <summary>
    /// A float, so the page-count division rounds up through CeilToInt instead of truncating.
    /// </summary>
    private float levelCount = 12;

    private Story currentStory;
    private int maxPassedLevel;
    private int currentLevelOrder;

    public override DialogType DialogType { get { return DialogType.LevelListDialogB; } }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // The story passed to pages and to the chapter list is set to Story.stickman here.
        currentStory = Story.stickman;
        maxPassedLevel = GameData.MaxPassedLevel;
        currentLevelOrder = GameData.CurrentLevel;
        chapterCount = GameData.GetChapterCount();
        viewRectTransform.DOScale(Vector3.one, 0);
       
        levelLists = new List<LevelListPageB>();

        var chapterInfo = GameData.GetChapterByIndex(dialogContext.ChapterIndex);
        // This local shadows the field, so this.levelCount below is the per-page 12. A chapter of
        // 30 levels gives ceil(2.5) = 3 pages.
        int levelCount = chapterInfo.LevelCount;
        this.chapterPaginalCount = Mathf.CeilToInt(levelCount / this.levelCount); 

        int startLevel = chapterInfo.startLevel;
        int endLevel = chapterInfo.endLevel;

        //生成适应关卡数的关卡列表
        for (int i = 0; i < this.chapterPaginalCount; ++i)
        {
            var item = Object.Instantiate(levelListPage, myScrollRect.content);
            item.SetLevelIndex(i, startLevel, endLevel);
            levelLists.Add(item);

            // curStart is page i's first level, and curCount is 12 unless the page would pass
            // endLevel. For example, with startLevel 1, endLevel 30 and i = 2, curStart is 25 and
            // 37 > 30, so curCount is 5.
            float curStart = i * this.levelCount + startLevel;
            float curCount = curStart + this.levelCount > endLevel ? endLevel - curStart : this.levelCount;

            // Both branches increment, so every page whose first level is at or below the current
            // level adds one. For example, with current level 15 and startLevel 1, pages starting
            // at 1 and 13 count and 25 does not, giving CurIndex 2.
            if (currentLevelOrder >= curStart + curCount)
            {
                CurIndex++;
            }
            else if (currentLevelOrder >= curStart)
            {
                CurIndex++;
            }
          
            paginalCount++;
        }
        //显示索引至当前章节
        CurIndex = CurIndex == 0 ? 1 : CurIndex;
        levelLists[CurIndex - 1].Init(currentStory, maxPassedLevel, currentLevelOrder);

        // On the first or last page the matching arrow is hidden, and a one-page chapter loses
        // both arrows.
        if (CurIndex <= 1)
        {
            leftButton.gameObject.SetActive(false);
            CloseLeftAndRightButton();
        }
        else if (CurIndex >= paginalCount)
        {
            rightButton.gameObject.SetActive(false);
            CloseLeftAndRightButton();
        }

        isFinalLevel = dialogContext.isFinalLevel;

        // Both branches place the content at the current page. A final level also shows the left
        // arrow and hides the right one, unless the chapter has a single page.
        if (isFinalLevel)
        {
            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(false);
            CloseLeftAndRightButton();
            content.DOLocalMoveX((CurIndex - 1) * -1080, 0.0f);
        }
        else
            content.DOLocalMoveX((CurIndex - 1) * -1080, 0.0f);

        chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());

        closeButton.onClick.AddListener(OnCloseButtonClicked);
        leftButton.onClick.AddListener(OnLeftButtonClicked);
        rightButton.onClick.AddListener(OnRightButtonClicked);
        addCoinsButton.onClick.AddListener(OnAddCoinsClicked);
    }

    protected override void WillClose()
    {
        closeButton.onClick.RemoveAllListeners();
        leftButton.onClick.RemoveAllListeners();
        rightButton.onClick.RemoveAllListeners();
        addCoinsButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    private void OnAddCoinsClicked()
    {
        SoundHelper.Button();
        DialogManager.ShowDialog(DialogType.ShopDialog, new DialogContext("game"), DialogShowOption.STACK);
    }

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
        SoundHelper.Button();
        // Stacks the chapter list for the same story, then closes this dialog and plays a blind
        // transition. Escape follows the same path.
        var chapterListDialogContext = new ChapterListDialogContext(currentStory, false);
        DialogManager.ShowDialog(DialogType.ChapterListDialog, chapterListDialogContext, DialogShowOption.STACK);
        Close();
        SceneNavigator.ShowTransation(null, TransitionType.Blind);
    }

    public override void OnEscapeClose()
    {
        var chapterListDialogContext = new ChapterListDialogContext(currentStory, false);
        DialogManager.ShowDialog(DialogType.ChapterListDialog, chapterListDialogContext, DialogShowOption.STACK);
        Close();
        SceneNavigator.ShowTransation(null, TransitionType.Blind);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        var startPoint = Camera.main.WorldToScreenPoint(Input.mousePosition);
        startPointX = startPoint.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        var endPoint = Camera.main.WorldToScreenPoint(Input.mousePosition);
        endPointX = endPoint.x;

        var distance = endPointX - startPointX;
        // Same rule as the arrows: only horizontal travel over 1000 counts as a move, and a
        // shorter drag keeps the page.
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
        // A left drag moves forward and a right drag moves back, each staying within
        // 1..paginalCount.
        if (direction == MoveDirection.Left)
        {
            if (CurIndex < paginalCount)
            {
                CurIndex++;
            }
        }
        else if (direction == MoveDirection.Right)
        {
            if (CurIndex > 1)
            {
                CurIndex--;
            }
        }

        bool isSuc = true;
        // Both arrows are shown first, then hidden again for a one-page chapter, before the edge
        // checks below hide one of them.
        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(true);
        CloseLeftAndRightButton();

        if (CurIndex >= paginalCount)
        {
            rightButton.gameObject.SetActive(false);
        }
        else if (CurIndex <= 1)
            leftButton.gameObject.SetActive(false);
        else
        {
            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(true);
        }

        // isSuc is never cleared here, so the target page is always initialised.
        if (isSuc)
        {
            levelLists[CurIndex - 1].Init(currentStory, maxPassedLevel, currentLevelOrder);
            chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
        }

        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
    }

    public void OnRightButtonClicked()
    {
        SoundHelper.Button();

        // Stops at the last page, where the right arrow is hidden; the page reached is always
        // initialised.
        if (CurIndex < paginalCount)
        {
            CurIndex++;
        }

        leftButton.gameObject.SetActive(true);
        if (CurIndex >= paginalCount)
            rightButton.gameObject.SetActive(false);
       
        levelLists[CurIndex - 1].Init(currentStory, maxPassedLevel, currentLevelOrder);
        chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());

        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
    }
    public void OnLeftButtonClicked()
    {
        SoundHelper.Button();

        // Stops at page 1, where the left arrow is hidden; the right arrow is always shown again.
        if (CurIndex > 1)
        {
            CurIndex--;
        }
       
        rightButton.gameObject.SetActive(true);

        if (CurIndex <= 1)
            leftButton.gameObject.SetActive(false);

        content.DOLocalMoveX((CurIndex - 1) * -1080, 0.5f);
        levelLists[CurIndex - 1].Init(currentStory, maxPassedLevel, currentLevelOrder);
        chapterText.text = string.Format("Chapter {0}", CurIndex.ToString());
    }

    /// <summary>
    /// Hides both arrows only when the chapter fits on one page; otherwise it leaves them as the
    /// caller set them.
    /// </summary>
    private void CloseLeftAndRightButton()
    {
        if (this.chapterPaginalCount == 1)
        {
            leftButton.gameObject.SetActive(false);
            rightButton.gameObject.SetActive(false);
        }
    }
}
