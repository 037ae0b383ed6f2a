/*
 * Shows a progress summary between levels. Initialize works out today's speed, the tunnel dug so
 * far and the days left, picks display units and the digging animation, and DoOpenAction then
 * slides the panel in and types the three lines. When the open sequence finishes, or the quick
 * button has run a shortened version, OnOpenActionCompleted closes this dialog and stacks
 * LevelClearDialog with the same context. Both sequences are killed without completing on close,
 * so the handoff does not run from a closed dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RunAwayDialog : DialogBase<LevelClearDialogContext>
{
    [SerializeField] private Image background;
    [SerializeField] private Image todayProgress;
    [SerializeField] private Image overallProgress;
    [SerializeField] private Text todayProgressText;
    [SerializeField] private Text overallProgressText;
    [SerializeField] private Text estimatedTimeText;
    [SerializeField] private Button quickButton;
    [SerializeField] private Animator peopleAnimator;
    [SerializeField] private Sprite itemSprite;
    [SerializeField] private Item[] escapeItems;
    [SerializeField] private Image holeImage;

    private float transitTime;
    private float peopleImageSizeX;
    private float tunnelMovePointY;

    /// <summary>
    /// Built in Initialize and typed by both sequences, so Initialize must run before either.
    /// </summary>
    private string todayProgressStr;
    private string overallProgressStr;
    private string estimatedTimeStr;
    private Sequence nextTweener;
    private Sequence quickTweener;

    private ICollectable currentUnlockObject;
    private ManAnimCallback animCallback;

    private int currentLevelOrder;

    public override DialogType DialogType { get { return DialogType.RunAwayDialog; } }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        currentLevelOrder = dialogContext.LevelOrder;
        currentUnlockObject = dialogContext.PreCollectableObject;

        //초기 값 설정.
        var holeSprite = MonoSingleton<ObjectList>.Instance.GetHoleSprite();
        // With a sprite, the hole is shown using it; otherwise the image is hidden.
        if(holeSprite != null)
        {
            holeImage.sprite = holeSprite;
            holeImage.gameObject.SetActive(true);
        }
        else
        {
            holeImage.gameObject.SetActive(false);
        }

        var toolId = ObjectManager.GetToolId(GameData.MaxPassedLevel);

        var tool = ObjectManager.GetToolVoById(toolId);
        // Remaining tunnel is total minus dug length; dividing by the tool speed and rounding up
        // with Ceil gives whole days, e.g. 90 left at speed 30 gives 3.
        var distance = ObjectManager.TotalTunnelLength - ObjectManager.CurrentTunnelLength;

        transitTime = Mathf.Ceil(distance / tool.Speed);

        string unitQuan = string.Empty;

        float speedInCurrentUnitQuan = 0f;
        float dugLengthInCurrentUnitQuan = 0f;

        // Units grow with progress: up to level 41 values stay as they are and read as inches, up
        // to 71 they are divided by 12 for feet, and beyond that by 36 for yards; e.g. 240 at
        // level 50 shows as 20 feet.
        if(GameData.MaxPassedLevel <= 41)
        {
            unitQuan = "inch";
            speedInCurrentUnitQuan = tool.Speed;
            dugLengthInCurrentUnitQuan = ObjectManager.CurrentTunnelLength;
        }
        else if(GameData.MaxPassedLevel <= 71)
        {
            unitQuan = "feet";
            speedInCurrentUnitQuan = tool.Speed / 12;
            dugLengthInCurrentUnitQuan = ObjectManager.CurrentTunnelLength / 12;
        }
        else
        {
            unitQuan = "yard";
            speedInCurrentUnitQuan = tool.Speed / 36;
            dugLengthInCurrentUnitQuan = ObjectManager.CurrentTunnelLength / 36;
        }

        // Each escape item is shown only when CurrentItems holds an entry with its Id, and all of
        // them get itemSprite, hidden or not.
        if(!CollectionHelper.IsNullOrEmpty(escapeItems))
        {
            foreach(var item in escapeItems)
            {
                item.gameObject.SetActive(ObjectManager.CurrentItems.Exists(x => x.Id == item.Id));
                item.ChangeSprite(itemSprite);
            }
        }

        // Only the dug length is rounded; the speed is shown as computed.
        dugLengthInCurrentUnitQuan = (float)System.Math.Round(dugLengthInCurrentUnitQuan);

        todayProgressStr = string.Format("Today's progress: <color=#3befff>{0}</color> {1}.", speedInCurrentUnitQuan, unitQuan);
        overallProgressStr = string.Format("Overall progress: <color=#fdd906>{0}</color> {1}.", dugLengthInCurrentUnitQuan, unitQuan);
        estimatedTimeStr = string.Format("Estimated: <color=#b082e9>{0}</color> days complete.", transitTime);

        PlayAnim();

        quickButton.onClick.AddListener(NextButtonClicked);
    }

    protected override void WillClose()
    {
        // Kill(false) stops without completing, so closing does not trigger OnComplete and the
        // handoff to LevelClearDialog.
        nextTweener.Kill(false);
        nextTweener = null;

        quickTweener.Kill(false);
        quickTweener = null;

        quickButton.onClick.RemoveAllListeners();

        base.WillClose();

        Reg.EventDispatcher.DispatchEvent(AppEventType.GameControllerPointMakeZero, true);
    }

    protected override void DoOpenAction()
    {
        // Both bars start invisible and the background starts one screen height below, so the
        // first step slides it up into place.
        todayProgress.GetComponent<CanvasGroup>().alpha = 0;
        overallProgress.GetComponent<CanvasGroup>().alpha = 0;

        background.rectTransform.localPosition = new Vector3(0, -Reg.ScreenSize.y, 0);

        Reg.EventDispatcher.DispatchEvent(AppEventType.GameControllerMove, true);

        // Timeline: slide in for 0.8s, reveal the bars, move and type each line in turn, then
        // remove the quick button listener before the final bar moves so a late click cannot start
        // a second handoff.
        this.nextTweener = DOTween.Sequence();
        this.nextTweener
            .Append(background.transform.DOMoveY(0, 0.8f))
            .AppendCallback(() =>
            {
                todayProgress.GetComponent<CanvasGroup>().alpha = 1;
                overallProgress.GetComponent<CanvasGroup>().alpha = 1;
            })
            .Append(todayProgress.transform.DOLocalMoveX(8, 0.2f).SetEase(Ease.InQuad))
            .Append(todayProgressText.DOText(todayProgressStr, 0.8f, true))
            .Append(overallProgress.transform.DOLocalMoveX(8, 0.2f).SetEase(Ease.InQuad))
            .Append(overallProgressText.DOText(overallProgressStr, 0.8f, true))
            .Append(estimatedTimeText.DOText(estimatedTimeStr, 0.8f, true))
            .AppendCallback(() =>
            {
                quickButton.onClick.RemoveAllListeners();
            })
            .AppendInterval(0.2f)
            .Join(todayProgress.transform.DOLocalMoveY(tunnelMovePointY - 457, 0.3f))
            .Join(overallProgress.transform.DOLocalMoveY(tunnelMovePointY - 597, 0.3f))
            .OnComplete(OnOpenActionCompleted);
    }

    protected override void DoCloseAction()
    {
        DidClose();
    }

    private void OnOpenActionCompleted()
    {
        // The context is kept in a local before Close so the same instance is passed to the next
        // dialog.
        LevelClearDialogContext context = dialogContext;
        Reg.EventDispatcher.DispatchEvent(AppEventType.GameControllerPointMakeZero, true);
        Close();
        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
    }

    private void NextButtonClicked()
    {
        // Listeners are removed first so repeated clicks cannot build more sequences.
        quickButton.onClick.RemoveAllListeners();

        // Killing the slow sequence without completing keeps its OnComplete from firing in
        // addition to the quick one's.
        this.nextTweener.Kill(false);
        this.nextTweener = null;

        todayProgress.GetComponent<CanvasGroup>().alpha = 1;
        overallProgress.GetComponent<CanvasGroup>().alpha = 1;

        this.quickTweener = DOTween.Sequence();
        // Zero-duration steps snap the background and text to their end state; only the bar moves
        // take 0.1s each.
        this.quickTweener
            .Append(background.transform.DOMoveY(0, 0f))
            .Append(todayProgress.transform.DOLocalMoveX(8, 0.1f).SetEase(Ease.InQuad))
            .Join(todayProgressText.DOText(todayProgressStr, 0f, true))
            .Append(overallProgress.transform.DOLocalMoveX(8, 0.1f).SetEase(Ease.InQuad))
            .Join(overallProgressText.DOText(overallProgressStr, 0f, true))
            .Join(estimatedTimeText.DOText(estimatedTimeStr, 0f, true))
            .Join(todayProgress.transform.DOLocalMoveY(tunnelMovePointY - 457, 0.1f))
            .Join(overallProgress.transform.DOLocalMoveY(tunnelMovePointY - 597, 0.1f))
            .OnComplete(OnOpenActionCompleted);
    }

    private void PlayAnim()
    {
        ToolVO toolSmall, toolLarge;
        ObjectManager.GetRangeToolVos(currentLevelOrder, out toolSmall, out toolLarge);

        // With no toolSmall the digging figure is hidden.
        if(toolSmall == null)
        {
            peopleAnimator.gameObject.SetActive(false);
            return;
        }
        else
        {
            peopleAnimator.gameObject.SetActive(true);

            // The animator state is picked by tool name; any other name leaves the animator active
            // but plays nothing new.
            if(toolSmall.GetName() == "STICK")
            {
                peopleAnimator.Play("Stick_People");
            }
            else if(toolSmall.GetName() == "SPOON")
            {
                peopleAnimator.Play("Spoon_People");
            }
            else if(toolSmall.GetName() == "HAMMER")
            {
                peopleAnimator.Play("Hammer_People");
            }
            else if(toolSmall.GetName() == "PICKAXE")
            {
                peopleAnimator.Play("PickAxe_People");
            }
            else if(toolSmall.GetName() == "DRILL")
            {
                peopleAnimator.Play("Drill_People");
            }
        }
    }
}
