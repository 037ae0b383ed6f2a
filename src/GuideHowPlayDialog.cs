/*
 * Plays an animated hint that points the player to the full rules, then either closes on a tap or
 * opens the how-to-play dialog. The continue and background buttons are wired only when the
 * opening sequence finishes. Closing marks the guide done through WillClose.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideHowPlayDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private Button continueBtn;
    [SerializeField]
    private Button emptyBtn;
    [SerializeField]
    private Button howplayBtn;
    [SerializeField]
    private RectTransform guideTip;
    [SerializeField]
    private GameObject guideMask;
    [SerializeField]
    private Text howPlayText;

    private string howPlayStr = "Click to view the whole rules.";

    public override DialogType DialogType
    {
        get
        {
            return DialogType.GuideHowPlayDialog;
        }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Starts invisible; DoOpenAction fades it in.
        canvasGroup.alpha = 0;
        this.howplayBtn.onClick.AddListener(this.OnHowPlayButtonClicked);
    }

    protected override void DoOpenAction()
    {
        Vector2 destination = guideTip.anchoredPosition;
        // The tip starts 800 units left of its laid-out spot and slides back with a slight
        // overshoot.
        guideTip.anchoredPosition = destination + new Vector2(-800, 0);
        guideTip.gameObject.SetActive(true);
        guideMask.SetActive(true);
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1, 0.2f));
        tweener.Append(guideTip.DOAnchorPos(destination, 0.3f).SetEase(Ease.OutBack));
        // Then types the hint text character by character over 1.5 s.
        tweener.Append(howPlayText.DOText(howPlayStr, 1.5f));
        tweener.OnComplete(delegate(){
            // Hooking the dismiss buttons here means taps during the intro do nothing.
            this.emptyBtn.onClick.AddListener(this.OnContinueButtonClicked);
            this.continueBtn.onClick.AddListener(this.OnContinueButtonClicked);
        });
    }
    

    protected override void WillClose()
    {
        base.WillClose();
        UserStrategy.DoneCluesAreaGuide();
    }

    protected override void DoCloseAction()
    {
        canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            // DidClose waits until the 0.2 s fade-out ends.
            DidClose();
        });
    }

    private void OnContinueButtonClicked()
    {
        Close();
        UserBehaviorUtil.TrackUserBehavior("guide", "done_whole_rule_tip", true);
    }

    private void OnHowPlayButtonClicked()
    {
        Close();
        DialogManager.ShowDialog(DialogType.HowToPlayDialog, new DialogContext((MessageTracking)null), DialogShowOption.STACK);
        UserBehaviorUtil.TrackUserBehavior("guide", "how_to_play", true);
    }
    
}
