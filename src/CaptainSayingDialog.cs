/*
 * Plays a guided talk through the Items of the dialog context, one message at a time. The portrait
 * slides in first, then a speech bubble scales up and types the current message. A click moves to
 * the next message, but only once typing has finished. After the last message a quit animation
 * runs, the dialog closes and the context Callback is invoked. currentIndex, finishing and the
 * shared tweener carry the state between the animation callbacks and the click handler.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the talk; when IsWordlude is true the dialog shows the player2 portrait instead of
/// player1.
/// </summary>
public class CaptainSayingItem{
    public readonly string Message;
    public readonly bool IsWordlude;
    public CaptainSayingItem(string msg, bool isWord = false){
        Message = msg;
        IsWordlude = isWord;
    }
}


public class CaptainSayingDialog : DialogBase<CaptainSayingDialogContext>{
    [SerializeField] private Button myButton;
    [SerializeField] private Image playerImage;
    [SerializeField] private RectTransform dialog;
    [SerializeField] private CanvasGroup dialogCanvasGroup;
    [SerializeField] private Text messageText;
    [SerializeField] private ArrowTip arrowTip;

    [SerializeField] private Sprite player1;
    [SerializeField] private Sprite player2;
    
    
    /// <summary>
    /// Index into dialogContext.Items of the message on screen; starts at 0 in Initialize and is
    /// advanced only by OnDialogClick.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Set when the click after the last message starts the quit animation, so that the quit branch
    /// cannot run a second time.
    /// </summary>
    private bool finishing;

    public override DialogType DialogType => DialogType.CaptainSayingDialog;

    /// <summary>
    /// Portrait x recorded before the entrance tween moves it to 0; both closing animations slide
    /// it back here.
    /// </summary>
    private float originPositionX;

    public override void Initialize(DialogContext context){
        base.Initialize(context);
        currentIndex = 0;
        finishing = false;
        // Reads Items[0] without a check, so the context must hold at least one item.
        playerImage.sprite = dialogContext.Items[currentIndex].IsWordlude ? player2 : player1;
        originPositionX = playerImage.rectTransform.anchoredPosition.x;
        // The bubble stays hidden until the portrait entrance in DoOpenAction completes.
        dialog.gameObject.SetActive(false);
    }

    protected override void WillClose(){
        arrowTip.StopAnim();
        myButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    public override bool ShouldCloseOnEscape(){
        return true;
    }

    /// <summary>
    /// The fade (0.1s) and the slide to x = 0 (0.3s) start together, so the entrance lasts 0.3s
    /// before the bubble appears and the first message is shown.
    /// </summary>
    protected override void DoOpenAction(){
        UnityUtil.SetAlpha(playerImage, 0f);
        tweener = DOTween.Sequence()
                         .Append(playerImage.DOFade(1.0f, 0.1f))
                         .Join(playerImage.rectTransform.DOAnchorPosX(0f, 0.3f))
                         .OnComplete(()=>{
                             dialog.gameObject.SetActive(true);
                             ShowMessage();
                         });
    }

    protected override void DoCloseAction(){ 
        tweener = DOTween.Sequence()
                         .Append(dialog.DOScale(Vector3.forward, 0.2f))
                         .Join(dialogCanvasGroup.DOFade(0, 0.2f))
                         .Append(playerImage.DOFade(0, 0.15f)).Join(playerImage.rectTransform.DOAnchorPosX(originPositionX, 0.2f))                         
                         .OnComplete(() =>{
                             // The callback is read before the base close runs and is invoked only
                             // after it.
                             var action = dialogContext.Callback;
                             base.DoCloseAction();
                             if (action != null)
                                 action.Invoke();
                         });
    }

    /// <summary>
    /// Resets text, scale and alpha so each message animates from nothing. The bubble scales with
    /// OutBack over 0.5s while fading in over 0.2s, and only then does typing start. The click
    /// listener is added after typing, so clicks during the animation do nothing; the arrow plays
    /// last.
    /// </summary>
    private void ShowMessage(){
        arrowTip.StopAnim();
        messageText.text = "";
        dialog.localScale = Vector3.zero;
        dialogCanvasGroup.alpha = 0f;                 
        tweener = DOTween.Sequence()
                         .Append(dialog.DOScale(1f, 0.5f).SetEase(Ease.OutBack))
                         .Join(dialogCanvasGroup.DOFade(1f, 0.2f))
                         .Append(messageText.DOText(dialogContext.Items[currentIndex].Message,
                                                    GetLettersPrintTime()))
                         .AppendCallback(() => { myButton.onClick.AddListener(OnDialogClick); })
                         .OnComplete(()=>{
                             arrowTip.PlayAnim();
                         });
    }

    /// <summary>
    /// Counts only characters outside &lt;...&gt; rich-text tags so that markup does not lengthen
    /// typing; for example "&lt;b&gt;Hi&lt;/b&gt;" counts 2 letters and gives 2 × 0.03 = 0.06s.
    /// </summary>
    private float GetLettersPrintTime(float letterPrintTime = 0.03f){
        char[] message = dialogContext.Items[currentIndex].Message.ToCharArray();
        int length = 0;
        bool insideTag = false;
        foreach (var m in message){
            if (m == '<')
                insideTag = true;
            else if (m == '>')
                insideTag = false;

            if (insideTag)
                continue;
            // The closing '>' has already cleared insideTag, so it is skipped here so it is not
            // counted as a letter.
            if (m == '>')
                continue;
            length++;
        }

        return length * letterPrintTime;
    }

    private void OnDialogClick(){
        currentIndex++;
        // Removing listeners at once stops a fast second click from advancing again before the
        // next message finishes typing.
        myButton.onClick.RemoveAllListeners();
        if (currentIndex < dialogContext.Items.Length){
            tweener.Kill();
            tweener = null;
            playerImage.sprite = dialogContext.Items[currentIndex].IsWordlude ? player2 : player1;
            ShowMessage();
        }
        else if (!finishing){
            tweener.Kill();
            tweener = null;
            finishing = true;
            myButton.onClick.RemoveAllListeners();
            PlayQuitAnim();
        }

        // Recorded on every click, including the one that ends the talk.
        FirebaseAnalyticsUtil.recordUserBehavior("Guide_ok");
    }

    /// <summary>
    /// Same motion as DoCloseAction (bubble shrinks and fades, then portrait fades and slides
    /// back), but it ends with CloseImmediate before invoking the callback.
    /// </summary>
    private void PlayQuitAnim(){
        tweener = DOTween.Sequence()
                         .Append(dialog.DOScale(Vector3.forward, 0.2f))
                         .Join(dialogCanvasGroup.DOFade(0, 0.2f))
                         .Append(playerImage.DOFade(0, 0.15f)).Join(playerImage.rectTransform.DOAnchorPosX(originPositionX, 0.2f))                         
                         .OnComplete(() =>{
                             var action = dialogContext.Callback;
                             CloseImmediate();
                             if (action != null)
                                 action.Invoke();
                         });
    }
}
