/*
 * Success screen after an escape that fades in two messages and then shows a Continue button; the
 * button opens the level-clear dialog stacked, using the level and ad objects from the drama
 * context, then closes this one. Its listener is removed when the dialog starts to close.
 */
using DG.Tweening;
using UnityEngine;

public class EscapeSuccessDialog : DialogBase<DramaContext>
{
    [SerializeField]
    private UnityEngine.UI.Button continueButton;

    [SerializeField]
    private CanvasGroup msg1;

    [SerializeField]
    private CanvasGroup msg2;

    public override DialogType DialogType => DialogType.EscapeSuccessDialog;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        continueButton.onClick.AddListener(OnContinueClicked);
    }

    protected override void WillClose()
    {
        continueButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    private void OnContinueClicked()
    {
        MessageTracking from = dialogContext.From;
        LevelClearDialogContext levelClearContext = new LevelClearDialogContext(dialogContext.CurrentLevelOrder, GameData.IsLastLevel(dialogContext.CurrentLevelOrder), dialogContext.FloatVideoAd, dialogContext.InHouseAdLargeImg, from);
        DialogManager.ShowDialog(global::DialogType.LevelClearDialog, levelClearContext, DialogShowOption.STACK);
        Close();
    }

    protected override void DoOpenAction()
    {
        // Timeline: first message fades 0 to 0.5 s, second 0.8 to 1.3 s, then after a 2 s pause
        // the button scales to full size by 3.8 s.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(msg1.DOFade(1f, 0.5f));
        sequence.AppendInterval(0.3f);
        sequence.Append(msg2.DOFade(1f, 0.5f));
        sequence.AppendInterval(2f);
        sequence.Append(continueButton.transform.DOScale(1f, 0.5f));
    }
}
