/*
 * A dialog whose OK button asks the platform to request notification permission and then closes,
 * while its close button just closes.
 */
using UnityEngine;

public class NotificationGuideGiftDialog : DialogBase<DialogContext>
{
    public override DialogType DialogType { get { return DialogType.NotificationGuideDialog; } }

    public void OnOKButtonClicked()
    {
        Reg.PlatformAPI.RequestNotification();
        Close();
    }

    public void OnCloseClicked()
    {
        Close();
    }
}
