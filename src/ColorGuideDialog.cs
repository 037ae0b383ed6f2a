/*
 * Runs a three-step color tutorial: the clue tip, then the yellow tip, then the green tip. Each
 * tip slides in from the left and slides out to the right before the next appears. The context's
 * positionY sets the view's vertical position. isFreeze blocks the continue buttons while a tip
 * animates, and step selects which tip the next click dismisses. The final click closes the
 * dialog, dispatches MoveNextGuide and records the finished step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ColorGuideDialogContext : DialogContext {
    /// <summary>
    /// Vertical anchored position applied to the view in Initialize.
    /// </summary>
    public float positionY;

    public ColorGuideDialogContext(MessageTracking from = null) : base(from) {
    }
}

/// <summary>
/// Color guide dialog
/// </summary>
public class ColorGuideDialog : DialogBase<ColorGuideDialogContext> {

    public override DialogType DialogType { get { return DialogType.ColorGuideDialog; } }
    [SerializeField] private RectTransform yellowGuideTip;
    [SerializeField] private GameObject yellowGuideLetters;
    [SerializeField] private RectTransform greenGuideTip;
    [SerializeField] private GameObject greenGuideLetter;
    [SerializeField] private RectTransform clueGuideTip;
    [SerializeField] private GameObject clueGuideLetter;
    [SerializeField] private Button continueBtnClue;
    [SerializeField] private Button continueBtnGreen;
    [SerializeField] private Button continueBtnYellow;
    [SerializeField] private Button continueBtnOther;
    [SerializeField] private Text clueText;
    [SerializeField] private Text greenText;
    [SerializeField] private Text yellowText;

    /// <summary>
    /// 0 while the clue tip shows, 1 while the yellow tip shows, and anything higher while the
    /// green tip shows.
    /// </summary>
    private int step = 0;
    /// <summary>
    /// Starts true so clicks made before the first tip finishes sliding in are ignored.
    /// </summary>
    private bool isFreeze = true;
    /// <summary>
    /// Held so WillClose can kill a running animation.
    /// </summary>
    private Sequence sequence;
    
    private string clueStr;
    private string greenStr;
    private string yellowStr;

    public override void Initialize(DialogContext context) {
        base.Initialize(context);
        canvasGroup.alpha = 0f;
        clueStr = "Extra words with color clues display in clue list";
        greenStr = "Correct letter\nin Correct place";
        yellowStr = "Correct letter\nin Wrong place";
        var position = viewRectTransform.anchoredPosition;
        position.y = ((ColorGuideDialogContext) context).positionY;
        viewRectTransform.anchoredPosition = position;
        
        clueText.text = clueStr;
        yellowText.text = yellowStr;
        greenText.text = greenStr;

        // All four buttons share one handler; step, not the button pressed, decides what happens.
        continueBtnClue.onClick.AddListener(OnContinueButtonClicked);
        continueBtnYellow.onClick.AddListener(OnContinueButtonClicked);
        continueBtnGreen.onClick.AddListener(OnContinueButtonClicked);
        continueBtnOther.onClick.AddListener(OnContinueButtonClicked);
    }

    protected override void DoOpenAction() {
        ShowNextTip(clueGuideTip, clueGuideLetter,0);
    }
    protected override void WillClose() {
        if (sequence != null) {
            sequence.Kill();
            sequence = null;
        }
        continueBtnClue.onClick.RemoveAllListeners();
        continueBtnYellow.onClick.RemoveAllListeners();
        continueBtnGreen.onClick.RemoveAllListeners();
        continueBtnOther.onClick.RemoveAllListeners();
        base.WillClose();
    }

    protected override void DoCloseAction() {
        // Fades out over 0.2 s and then destroys mainPanel.
        canvasGroup.DOFade(0, 0.2f).OnComplete(() => {
	        mainPanel.SetActive(false);
	        Destroy(mainPanel);
        });
    }

    public void OnContinueButtonClicked() {
        if (isFreeze) return;

        if (step == 0) {
            HideClue(clueGuideTip, clueGuideLetter,1);
            step += 1;

            UserBehaviorUtil.TrackUserBehavior("guide", "done_clue_tip", true);
        }else if (step == 1) {
	        HideClue(yellowGuideTip,yellowGuideLetters,2);
	        step += 1;

	        UserBehaviorUtil.TrackUserBehavior("guide", "done_yellow_tip", true);
        } else {
	        OnClose();
	        Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuide, 1);
	        UserBehaviorUtil.TrackUserBehavior("guide", "done_green_tip", true);
        }
    }

    /// <summary>
    /// Freezes input, fades the group and moves the tip 1200 units right, hides its letters, then
    /// shows the tip chosen by type: 1 is yellow, 2 is green, and any other value shows nothing.
    /// </summary>
    private void HideClue(RectTransform tip, GameObject letter, int type) {
        isFreeze = true;
        sequence = DOTween.Sequence();
        sequence.Append(canvasGroup.DOFade(0, 0.1f));
        sequence.Join(tip.DOAnchorPosX((tip.anchoredPosition.x + 1200), 0.2f));
        sequence.AppendCallback(() => {
            letter.SetActive(false);
        });
        sequence.OnComplete( () => {
            if (type == 1) {
                ShowNextTip(yellowGuideTip,yellowGuideLetters, type);
            }else if(type == 2) {
                ShowNextTip(greenGuideTip,greenGuideLetter, type);
            }
            
        });
    }

    private void ShowNextTip(RectTransform tip,GameObject letter,int type){
        // Freezes clicks until the slide-in completes.
        isFreeze = true;
        var pos = tip.anchoredPosition;
        // Starts 800 units left of the tip's resting spot and slides back with an overshoot: a tip
        // at x 0 starts at -800 and ends at 0.
        tip.anchoredPosition = pos + new Vector2(-800, 0);
        tip.gameObject.SetActive(true);
        letter.SetActive(true);
        sequence =DOTween.Sequence();
        sequence.Append(canvasGroup.DOFade(1, 0.1f));
        sequence.AppendCallback(() => {
            });
        sequence.Append(tip.DOAnchorPos(pos, 0.3f).SetEase(Ease.OutBack));
        sequence.OnComplete( () => {
            isFreeze = false;
        });
    }
}
