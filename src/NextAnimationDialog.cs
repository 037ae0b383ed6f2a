/*
 * Plays a per-level animation over a background before the level-clear dialog. Initialize looks up
 * animation data for the current level. When there is none, it immediately stacks LevelClearDialog
 * and closes; otherwise it loads the background texture and animator controller by the name Level_
 * plus that data's level. The next button stops the animator and takes the same route to the
 * level-clear dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NextAnimationDialogContext : DialogContext
{
	public int CurrentLevel { get; private set; }
	public NextAnimationDialogContext(int levelOrder, MessageTracking from = null):base(from)
	{
		CurrentLevel = levelOrder;
	}
}

public class NextAnimationDialog : DialogBase<NextAnimationDialogContext>
{
	public override DialogType DialogType { get { return DialogType.NextAnimationDialog;}}

    [SerializeField] RawImage bg;
    [SerializeField] Animator myAnimator;
    [SerializeField] ShowLevelClear showLevelClear;

	[SerializeField] Button nextButton;

	int currentLevel;
	NextAnimationVO nextVo;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);
		currentLevel = dialogContext.CurrentLevel;
		nextVo = NextAnimationManager.GetNextAnimationVo(currentLevel);
		
		if(nextVo == null)
		{
			ShowLevelClearDialog();
		}
		else
		{
			// Both assets are found by nextVo.Level; for example, level 12 loads the texture
			// Level_12 and the controller at NextAnim/Level_12.
			bg.texture = NextAnimationManager.GetTextureWithName("Level_" + nextVo.Level.ToString());
			myAnimator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("NextAnim/Level_" + nextVo.Level.ToString());
		}
		showLevelClear.Init(currentLevel, this);
		nextButton.onClick.AddListener(OnNextClicked);
	}

	protected override void WillClose()
	{
		nextButton.onClick.RemoveAllListeners();
		base.WillClose();
	}

	void ShowLevelClearDialog()
	{
		MessageTracking from = dialogContext.From;
        // The last-level flag is computed from GameData here rather than taken from the context.
        LevelClearDialogContext context = new LevelClearDialogContext(currentLevel, GameData.IsLastLevel(currentLevel), null, null, from: from);
        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
		Close();
	}

	void OnNextClicked()
	{
		myAnimator.enabled = false;
		ShowLevelClearDialog();
	}

    protected override void DoOpenAction()
    {
        // Starts transparent and fades in over 0.15 s on unscaled time because of SetUpdate(true).
        canvasGroup.alpha = 0;
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1, 0.15f));
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// Empty override, so an escape press triggers no action in this dialog.
    /// </summary>
    public override void OnEscapeClose()
    {

    }

    public override bool Closable()
    {
        return false;
    }

    public override bool ShouldCloseOnEscape()
    {
        return true;
    }
}
