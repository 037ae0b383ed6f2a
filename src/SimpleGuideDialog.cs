/*
 * Shows a guide toast dialog whose context carries the message, sorting layer, order and an
 * optional guide target; the dialog attaches the target on Initialize and detaches it before
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SimpleGuideDialogContext : DialogContext
{
    public string Message { get; private set; }

    public IGuideObject Target { get; private set; }

    /// <summary>
    /// Default layer applied to the dialog canvas and passed to the target on attach.
    /// </summary>
    public string SortingLayer = "UIGuide";

    public int OrderInLayer;

    public System.Action Callback;

    public SimpleGuideDialogContext(string message, IGuideObject target = null)
        : base((MessageTracking)null)
    {
        Message = message;
        Target = target;
    }
}

public class SimpleGuideDialog : DialogBase<SimpleGuideDialogContext> 
{
    public override DialogType DialogType { get { return DialogType.SimpleGuideDialog; } }

    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private Text toastText;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        toastText.text = dialogContext.Message;
        canvas.sortingLayerName = dialogContext.SortingLayer;
        canvas.sortingOrder = dialogContext.OrderInLayer;
        if (dialogContext.Target != null)
        {
            // The target gets the context's sorting layer but always order 0, not OrderInLayer.
            dialogContext.Target.OnAttach(this, dialogContext.SortingLayer, 0);
        }
    }

    protected override void WillClose()
    {
        if (dialogContext.Target != null)
        {
            dialogContext.Target.OnDetach();
        }

        base.WillClose();
    }

    public override bool ShouldCloseOnEscape()
    {
        // Escape never closes this dialog.
        return false;
    }

    protected override void DoOpenAction()
    {
        tweener = DOTween.Sequence();
        if (null != canvasGroup)
        {
            canvasGroup.alpha = 0;
            // A scale of (0,0,1) collapses the text so it can grow to 1 with OutBack overshoot;
            // with a canvas group, the 0.45 s fade runs first, for 0.9 s in all.
            toastText.transform.localScale = Vector3.forward;
            tweener.Append(
                canvasGroup.DOFade(1, 0.45f)
            ).Append(
                toastText.transform.DOScale(1, 0.45f).SetEase(Ease.OutBack)
            );
        }
        else
        { 
            // animiation
            toastText.transform.localScale = Vector3.forward;
            tweener.Append(
                toastText.transform.DOScale(1, 0.45f).SetEase(Ease.OutBack)
            );
        }

        // Runs on unscaled time, so the animation plays even when Time.timeScale is 0.
        tweener.SetUpdate(true);
    }
}
