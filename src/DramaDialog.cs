/*
 * Plays a scripted sequence of animation steps on objects inside the dialog view, then leads the
 * player on to the level-clear dialog, another scripted sequence, or a next-animation dialog.
 * DramaContext carries the level order, the sequence data, ad objects and a flag that skips the
 * progress bar. Initialize sets visibility and listeners, DoOpenAction starts the steps once, and
 * each step either plays an animator and chains on its completion callback or just toggles an
 * object. A step flagged TriggerComplete routes to OnDramaCompleted, which picks the next screen;
 * isSkipping, set by OnSkip and WillClose, stops late completions from opening more dialogs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DramaContext : DialogContext
{
    public int CurrentLevelOrder { get; protected set; }
    public DramaVO CurrentDrama { get; protected set; }
    public bool IgnoreProgress { get; protected set; }
    public FloatVideoAd FloatVideoAd { get; set; }
    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }

    /// <summary>
    /// Takes the origin as a MessageTracking, the form used when one sequence chains to another.
    /// </summary>
    public DramaContext(int currentLevelOrder, DramaVO dramaVo, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg, bool ignoreProgress = false, MessageTracking messageTracking = null)
        : base(messageTracking)
    {
        CurrentLevelOrder = currentLevelOrder;
        CurrentDrama = dramaVo;
        IgnoreProgress = ignoreProgress;
        FloatVideoAd = floatVideoAd;
        InHouseAdLargeImg = inHouseAdLargeImg;
    }

    /// <summary>
    /// Same fields, but the origin is given as a string.
    /// </summary>
    public DramaContext(int currentLevelOrder, DramaVO dramaVo, FloatVideoAd floatVideoAd, InHouseAdLargeImg inHouseAdLargeImg, bool ignoreProgress = false, string from = null) : base(from)
    {
        CurrentLevelOrder = currentLevelOrder;
        CurrentDrama = dramaVo;
        IgnoreProgress = ignoreProgress;
        FloatVideoAd = floatVideoAd;
        InHouseAdLargeImg = inHouseAdLargeImg;
    }
}

public abstract class DramaDialog : DialogBase<DramaContext>
{
    [SerializeField]
    protected GameProgress gameProgress;

    [SerializeField]
    protected Button quickButton;

    [SerializeField]
    private Button[] nextButtons;

    [SerializeField]
    private Tool[] escapeTools;

    [SerializeField]
    private Item[] escapeItems;

    protected int currentLevelOrder;

    protected bool ignoreProgress;

    /// <summary>
    /// Progress bar appear animation; killed on skip or close.
    /// </summary>
    private Sequence progressTweener;

    /// <summary>
    /// Lets DoOpenAction start the sequence only once.
    /// </summary>
    private bool isPlaying;

    /// <summary>
    /// Once set, completions arriving later do nothing.
    /// </summary>
    private bool isSkipping;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        currentLevelOrder = dialogContext.CurrentLevelOrder;
        ignoreProgress = dialogContext.IgnoreProgress;
        // Plays the scene's default steps right away to put objects in their starting state before
        // the real steps run on open.
        if (dialogContext.CurrentDrama.ShouldReset)
        {
            DramaVO defaultDramaVo = DramaManager.GetDefaultDramaVo(dialogContext.CurrentDrama.Scene);
            PlayDramas(defaultDramaVo.Steps);
        }
        // Only the tool whose id matches this level's tool is shown; items are shown when present
        // in the current item list.
        int toolId = global::ObjectManager.GetToolId(currentLevelOrder);
        if (!CollectionHelper.IsNullOrEmpty(escapeTools))
        {
            foreach (Tool tool in escapeTools)
            {
                tool.gameObject.SetActive(toolId == tool.Id);
            }
        }
        if (!CollectionHelper.IsNullOrEmpty(escapeItems))
        {
            foreach (Item item in escapeItems)
            {
                item.gameObject.SetActive(global::ObjectManager.CurrentItems.Exists((ItemVO x) => x.Id == item.Id));
            }
        }
        // The bar stays hidden until the sequence completes; with ignoreProgress it is never
        // filled and the quick button gets no listener.
        gameProgress.gameObject.SetActive(value: false);
        if (!ignoreProgress)
        {
            ToolVO toolVo = global::ObjectManager.GetToolVoById(toolId);
            gameProgress.SetData(toolVo, currentLevelOrder);
            quickButton.onClick.AddListener(OnSkipClicked);
        }
        if (nextButtons != null)
        {
            foreach (Button button in nextButtons)
            {
                button.onClick.AddListener(OnNextDialogClicked);
                // Next buttons stay hidden until ShowLevelClearDialog finds a next animation for
                // this level.
                button.gameObject.SetActive(value: false);
            }
        }
    }

    protected override void WillClose()
    {
        TweenExtensions.Kill(progressTweener);
        progressTweener = null;
        quickButton.onClick.RemoveAllListeners();
        // Set on close so animator callbacks still pending cannot open dialogs afterwards.
        isSkipping = true;
        if (nextButtons != null)
        {
            foreach (Button button in nextButtons)
            {
                button.onClick.RemoveAllListeners();
            }
        }
        base.WillClose();
    }

    protected override void DoOpenAction()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            PlayDramas(dialogContext.CurrentDrama.Steps);
        }
    }

    protected override void DoCloseAction()
    {
        DidClose();
    }

    public void PlayDramas(params DramaStepVO[] values)
    {
        // Steps whose target path is not found under the view are skipped and so never trigger
        // completion.
        for (int i = 0; i < values.Length; i++)
        {
            DramaStepVO vo = values[i];
            Transform target = viewRectTransform.Find(vo.Target);
            if (null != target)
            {
                if (vo.Animated)
                {
                    Animator animator = target.GetComponent<Animator>();
                    // A controller that fails to load leaves the animator's current controller in
                    // place.
                    RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(vo));
                    if (null != controller)
                    {
                        animator.runtimeAnimatorController = controller;
                    }
                    DramaCallback callback = animator.GetComponent<DramaCallback>();
                    if (null != callback)
                    {
                        // Starts at -1 so the follow-up runs on report loops + 1: with loops 0 the
                        // first report fires it, with loops 2 the third.
                        var count = -1;
                        callback.OnDramaStepCompleted = delegate (int loops)
                        {
                            count++;
                            if (count == loops)
                            {
                                // Clearing the callback makes the follow-up run only once per
                                // step.
                                callback.OnDramaStepCompleted = null;
                                callback = null;
                                DramaStepSetVO stepSet = vo as DramaStepSetVO;
                                if (stepSet != null)
                                {
                                    PlayDramas(stepSet.NextDramas);
                                }
                                if (vo.TriggerComplete)
                                {
                                    OnDramaCompleted(vo);
                                }
                            }
                        };
                    }
                    target.gameObject.SetActive(value: true);
                    animator.Play(vo.Value);
                }
                else
                {
                    // Non-animated steps hold "true" or "false" in Value; bool.Parse throws on any
                    // other text.
                    target.gameObject.SetActive(bool.Parse(vo.Value));
                    if (vo.TriggerComplete)
                    {
                        OnDramaCompleted(vo);
                    }
                }
            }
        }
    }

    private void OnDramaCompleted(DramaStepVO dramaStepVo)
    {
        if (isSkipping)
        {
            return;
        }
        // An empty SkipTo ends the sequence; otherwise it chains to the sequence with that tag.
        if (string.IsNullOrEmpty(dramaStepVo.SkipTo))
        {
            if (ignoreProgress)
            {
                ShowLevelClearDialog();
                return;
            }
            gameProgress.gameObject.SetActive(value: true);
            // Records the level whose progress bar was last shown.
            CPlayerPrefs.SetInt("last_show_progress_level", currentLevelOrder);
            progressTweener = gameProgress.PlayAppearAnim(delegate
            {
                quickButton.onClick.RemoveAllListeners();
            });
            // Killing the tween without completing it does not fire OnComplete, so a skip stops
            // this second level-clear call.
            progressTweener.OnComplete(ShowLevelClearDialog);
        }
        else
        {
            // The chained sequence tracks its origin under "game", parented to this dialog's
            // origin.
            MessageTracking context = new MessageTracking
            {
                Name = "game",
                Parent = dialogContext.From,
            };
            DramaVO nextDrama = DramaManager.GetDramaVoByTag(dramaStepVo.SkipTo);
            // This dialog closes through the callback once the chained dialog is shown.
            DramaManager.ShowDramaAnimDialog(new DramaContext(currentLevelOrder, nextDrama, dialogContext?.FloatVideoAd, dialogContext?.InHouseAdLargeImg, ignoreProgress, context), delegate
            {
                    Close();
            });
        }
    }

    private void ShowLevelClearDialog()
    {
        // With a next animation and buttons, it reveals them and waits for a click; otherwise it
        // stops the bar, opens level clear stacked and closes.
        if (global::NextAnimationManager.IsShowAnimation(currentLevelOrder) && nextButtons != null)
        {
            foreach (Button button in nextButtons)
            {
                button.gameObject.SetActive(value: true);
            }
        }
        else
        {
            OnSkip();
            MessageTracking from = dialogContext.From;
            LevelClearDialogContext levelClearContext = new LevelClearDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), dialogContext?.FloatVideoAd, dialogContext?.InHouseAdLargeImg, from);
            DialogManager.ShowDialog(global::DialogType.LevelClearDialog, levelClearContext, DialogShowOption.STACK);
            Close();
        }
    }

    private void OnSkipClicked()
    {
        // The quick button jumps to the same end point the sequence would reach.
        ShowLevelClearDialog();
    }

    private void OnSkip()
    {
        TweenExtensions.Kill(progressTweener);
        progressTweener = null;
        quickButton.onClick.RemoveAllListeners();
        isSkipping = true;
    }

    private void OnNextDialogClicked()
    {
        // Marks skipping before closing so no pending completion opens level clear as well.
        OnSkip();
        Close();
        NextAnimationDialogContext nextAnimationContext = new NextAnimationDialogContext(currentLevelOrder);
        DialogManager.ShowDialog(global::DialogType.NextAnimationDialog, nextAnimationContext, DialogShowOption.STACK);
    }

    /// <summary>
    /// Closing and Escape are both blocked, so the player leaves only through the sequence's own
    /// flow.
    /// </summary>
    public override bool Closable()
    {
        return false;
    }

    public override bool ShouldCloseOnEscape()
    {
        return false;
    }
}
