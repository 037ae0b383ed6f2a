/*
 * Plays a brief success animation, closes on its own, and runs the caller's callback as it closes.
 */
using DG.Tweening;
using UnityEngine;


public class UpgradeSucceedDialogContext : DialogContext
{
    public System.Action callback;

    public UpgradeSucceedDialogContext() : base((MessageTracking)null)
    {
    }
}

public class UpgradeSucceedDialog : DialogBase<UpgradeSucceedDialogContext>
{

    public override DialogType DialogType
    {
        get
        {
            return DialogType.UpgradeSucceedDialog;
        }
    }

    protected override void DoOpenAction()
    {
        Sequence greatJobTweener = DOTween.Sequence();
        // Timeline: fade and pop in over 0.5 s, hold for 0.5 s, fade and shrink to a fifth of full
        // size over 0.5 s, then wait 1 s before CloseImmediate, about 2.5 s in all.
        greatJobTweener
            .Append(canvasGroup.DOFade(1f, 0.5f))
            .Join(canvasGroup.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack))
            .AppendInterval(0.5f)
            .Append(canvasGroup.DOFade(0, 0.5f))
            .Join(canvasGroup.transform.DOScale(Vector3.one * 0.2f, 0.5f).SetEase(Ease.InBack))
            .OnComplete(() =>
            {
                greatJobTweener.Kill();
                greatJobTweener = null;
            })
            .AppendInterval(1f)
            .OnComplete(() =>
            {
                CloseImmediate();
            });
    }

    protected override void DoCloseAction()
    {
        // Closing fades out over 0.1 s, then calls DidClose.
        tweener = DOTween.Sequence().Append(canvasGroup.DOFade(0, 0.1f)).OnComplete(DidClose);
    }

    public override bool Closable()
    {
        return false;
    }

    protected override void WillClose()
    {
        base.WillClose();
        // The callback is optional; with no context or no callback, nothing is called.
        if (dialogContext != null && dialogContext.callback != null)
        {
            dialogContext.callback();
        }
    }
}
