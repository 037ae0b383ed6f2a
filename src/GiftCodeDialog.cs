/*
 * Dialog where the player types a gift code, sends it to GiftCodeManager for checking, then waits
 * for the GiftCodeCompleted event to learn the result. Initialize wires the buttons and the event
 * listener and hides the canvas until the blind transition finishes. WillClose removes both, so
 * the listener and the button handlers exist only while the dialog is open. While a request is
 * pending, the check button is disabled and requestCode holds the code. The completion handler
 * closes the dialog on success or re-enables the button on failure.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftCodeDialog : DialogBase<DialogContext>
{
    public override DialogType DialogType => DialogType.GiftCodeDialog;
    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private Button checkBtn;

    [SerializeField]
    private InputField codeInputField;

    /// <summary>
    /// 各种初始化可以放到这里来做。
    /// </summary>
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        this.InitialButton();
        // Starts invisible; DoOpenAction sets alpha to 1 only when the blind transition calls
        // back.
        this.canvasGroup.alpha = 0;
        // The listener is identified by a method-name string, which must match OnGiftCodeCompleted
        // below and the string used for removal in WillClose.
        Reg.EventDispatcher.AddEventListener(AppEventType.GiftCodeCompleted, "OnGiftCodeCompleted", this, false);
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitialButton()
    {
        closeBtn.onClick.AddListener(this.OnCloseClick);
        checkBtn.onClick.AddListener(this.OnCheckClick);
    }

    #region Dialog Transition

    /// <summary>
    /// 有一些动画
    /// </summary>
    protected override void DoOpenAction()
    {
        TransitionBase.DoTransition(TransitionType.Blind, () => 
        {
            this.canvasGroup.alpha = 1;
        });
    }

    protected override void DoCloseAction()
    {
        // DidClose runs only after the blind transition completes.
        TransitionBase.DoTransition(TransitionType.Blind, this.DidClose);
    }

    protected override void WillClose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.GiftCodeCompleted, "OnGiftCodeCompleted", this, false);
        this.RemoveAllButtonHandlers();
        base.WillClose();
    }

    #endregion

    /// <summary>
    /// 移除所有按钮事件
    /// </summary>
    private void RemoveAllButtonHandlers()
    {
        closeBtn.onClick.RemoveAllListeners();
        checkBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 当关闭按钮点击
    /// </summary>
    private void OnCloseClick()
    {
        SoundHelper.Button();
        this.Close();
        Reg.PlatformAPI.ReportEvent("GiftCodeDialog", "close", "");
    }

    /// <summary>
    /// Holds the code only while a verification is pending; it is reported with the success event
    /// and cleared on every completion.
    /// </summary>
    private string requestCode = null;
    /// <summary>
    /// 当检查按钮点击
    /// </summary>
    private void OnCheckClick()
    {
        string inputCode = codeInputField.text.Trim();
        if (IsInvalid(inputCode))
        {
            Reg.PlatformAPI.ShowToast("Please enter correct gift code.");
            return;
        }
        // Disabled before the request so a second tap cannot start another verification. It is
        // re-enabled on a false return here or on a non-Ok result in OnGiftCodeCompleted.
        checkBtn.interactable = false;
        bool result = MonoSingleton<GiftCodeManager>.Instance.TryVerifyGiftCode(inputCode);
        if (result) {
            this.requestCode = inputCode;
        } else {
            checkBtn.interactable = true;
            Reg.PlatformAPI.ShowToast("Network error.");
        }
        
    }

    private bool IsInvalid(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// Receives every GiftCodeCompleted event, including results for codes that arrived through an
    /// app link while the dialog is open, and clears requestCode in all cases.
    /// </summary>
    private void OnGiftCodeCompleted(AppEvent<GiftCodeResponse> evt) {
        GiftCodeResponse response = evt.Data;
        if (response.status == GiftCodeResponse.Status.Ok)
        {
            Reg.PlatformAPI.ReportEvent("gift_code", "success_callback", this.requestCode);
            this.Close();
        }
        else
        {
            checkBtn.interactable = true;
        }
        this.requestCode = null;
    }
}
