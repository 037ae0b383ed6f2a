/*
 * Shows an encouraging message in a speech bubble after a level, then hands off to the level-clear
 * dialog. Messages come from a static shuffled queue of indices shared by every instance, so each
 * of the ten messages appears once before the queue is refilled and reshuffled. Opening fades in
 * and pops the bubble, and the text animation calls Close when it finishes. The close action
 * waits, darkens the mask, then opens LevelClearDialog with the stored level order, last-level
 * flag and tracking source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Debug = UnityEngine.Debug;

public class LyricDialogContext : DialogContext
{
	public int CurrentLevelOrder { get; protected set; }
	public bool IsLastLevel { get; protected set; }
	public LyricDialogContext(int levelOrder, bool isLastLevel, string from = null): base(from)
	{
		CurrentLevelOrder = levelOrder;
		IsLastLevel = isLastLevel;
	}

	public LyricDialogContext(int levelOrder, bool isLastLevel, MessageTracking messageTracking = null): base(messageTracking)
    {
        CurrentLevelOrder = levelOrder;
        IsLastLevel = isLastLevel;
    }
}
public class LyricDialog : DialogBase<LyricDialogContext>
{
    /// <summary>
    /// Indices into Messages still to show; it is static, so it persists across dialog instances
    /// and is consumed from the front.
    /// </summary>
    static List<int> WillShowMessages;

	static string[] Messages = new string[]{
		"Good Weather? Let's solve more levels today!",
		"Great job! you are on the way to beat this game.",
		"Come on! See you in next chapter!",
		"Freedom is so good!",
		"I want to swim. Will you come with me?",
		"What a good game! I love it so much.",
		"Come to eat and drink, to swim, to party!",
		"It is an occasion for you to celebrate!",
		"Pass the next 10 levels, and you will be better than 1000 players.",
		"You're so good at this puzzle, I'll make it more difficult."
	};

    [SerializeField] Image maskImage;
    [SerializeField] Image bubbleImage;
    [SerializeField] TextUpdateAnimation msgText;

    string message;
	int currentLevelOrder;
	bool isLastLevel;
	MessageTracking from;

    public override DialogType DialogType { get { return DialogType.LyricDialog; } }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        
        // Null or empty means first use or every message already shown; refilling with 0..9 and
        // shuffling starts a new cycle.
        if (CollectionHelper.IsNullOrEmpty(WillShowMessages))
        {
            WillShowMessages = Enumerable.Range(0, Messages.Length).ToList();
            CollectionHelper.Shuffle(WillShowMessages);
        }
        
		currentLevelOrder = dialogContext.CurrentLevelOrder;
		isLastLevel = dialogContext.IsLastLevel;
		from = dialogContext.From;
        // Takes the first queued index and removes it, so the next dialog gets a different
        // message.
        message = Messages[WillShowMessages[0]];
        WillShowMessages.RemoveAt(0);
        // The bubble starts at zero scale and the dialog transparent, so DoOpenAction can animate
        // both in.
        bubbleImage.rectTransform.localScale = Vector3.zero;
        canvasGroup.alpha = 0;
    }

    protected override void DoOpenAction()
    {
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1, 0.15f));
        // Join runs the 0.5 s OutBack pop alongside the 0.15 s fade. The message starts typing
        // only once both finish, and its completion calls Close.
        tweener.Join(bubbleImage.rectTransform.DOScale(1f, 0.5f).SetEase(Ease.OutBack));
        tweener.OnComplete(() => {
            msgText.StartEffect(message, Close);
        });
    }

    protected override void DoCloseAction()
    {
        tweener = DOTween.Sequence();
        // Keeps the finished text on screen for 2 s, then darkens the mask to 0.9 over 0.8 s.
        tweener.AppendInterval(2);
        tweener.Append(this.maskImage.DOFade(0.9f, 0.8f));
        tweener.OnComplete(Finish);
    }

    protected override void WillClose()
    {
        this.tweener.Kill(false);
        this.tweener = null;
        base.WillClose();
    }

    /// <summary>
    /// Empty override, so the escape key does nothing here.
    /// </summary>
    public override void OnEscapeClose()
    {

    }

    /// <summary>
    /// Kills the close sequence, completes the close through DidClose, then stacks LevelClearDialog
    /// with the values copied in Initialize.
    /// </summary>
    void Finish()
    {
        this.tweener.Kill(false);
        this.tweener = null;
        this.DidClose();
		LevelClearDialogContext context = new LevelClearDialogContext(currentLevelOrder, isLastLevel, null, null, from: from);
        DialogManager.ShowDialog(DialogType.LevelClearDialog, context, DialogShowOption.STACK);
    }
}
