/*
 * A logout confirmation dialog. Its context carries the LogOutButton that opened it; the close and
 * no buttons only close the dialog, while yes closes it and then calls that button's LogOutAction.
 * Listeners are added after the base Initialize and cleared before the base Dispose.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoutConfirmDialogContext : DialogContext
{
    public LogOutButton button;
    /// <summary>
    /// The null is cast to MessageTracking so the compiler picks that base constructor overload
    /// rather than the one taking a string.
    /// </summary>
    public LogoutConfirmDialogContext(LogOutButton btn) : base((MessageTracking)null)
    {
        button = btn;
    }
}

public class LogoutConfirmDialog : DialogBase<LogoutConfirmDialogContext>
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button noButton;
    [SerializeField]
    private Button yesButton;

    DialogType _dialogType;

    public override DialogType DialogType { get { return DialogType.LogoutConfirmDialog;}}

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        closeButton.onClick.AddListener(OnCloseButtonClicked);
        noButton.onClick.AddListener(OnCloseButtonClicked);
        yesButton.onClick.AddListener(OnYesButtonClicked);
    }

    public override void Dispose()
    {
        closeButton.onClick.RemoveAllListeners();
        noButton.onClick.RemoveAllListeners();
        yesButton.onClick.RemoveAllListeners();
        base.Dispose();
    }

    void OnCloseButtonClicked()
    {
        Close();
    }

    void OnYesButtonClicked()
    {
        Close();
        dialogContext.button.LogOutAction();
    }
}
