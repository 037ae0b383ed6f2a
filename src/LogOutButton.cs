/*
 * Shows this logout button only while a Facebook login is recorded. On click it asks for
 * confirmation through a stacked dialog. LogOutAction uploads local data, clears the stored login,
 * hides the button and broadcasts LOGOUT_SETACTIVE.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogOutButton : MonoBehaviour
{
    [SerializeField]
    MButton logoutBtn;

    private void Start()
    {
        if (LoginHelper.IsLoggedIn(AuthType.Facebook))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        logoutBtn.onClick.AddListener(LogOut);
        // The listener is registered by method name, and SetActive shows the button whatever the
        // event's payload. OnDestroy removes it with the same arguments.
        Reg.EventDispatcher.AddEventListener(AppEventType.LOGIN_SUCCESS_SETACTIVE, "SetActive", this, false);
    }

    public void LogOut()
    {
        logoutBtn.PlayClickAnimation(() =>
        {
            DialogManager.ShowDialog(DialogType.LogoutConfirmDialog, new LogoutConfirmDialogContext(this), DialogShowOption.STACK);
        });
    }

    public void LogOutAction()
    {
        if (LoginHelper.IsLoggedIn(AuthType.Facebook))
        {
            // The upload has to come before Logout, because the Facebook check fails once the
            // stored login info is cleared.
            MonoSingleton<SynchronizeScr>.Instance.PostLocalData();
        }
        // Logout returns false when no login is stored, and then nothing is hidden or broadcast.
        if (LoginHelper.Logout(gameObject))
        {
            gameObject.SetActive(false);

            Reg.EventDispatcher.DispatchEvent(AppEventType.LOGOUT_SETACTIVE, true);
            Reg.PlatformAPI.ReportEvent("Settings", "logout", "");
        }
    }

    void SetActive(AppEvent<bool> evt)
    {
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LOGIN_SUCCESS_SETACTIVE, "SetActive", this, false);
    }
}
