/*
 * Starts a Facebook login through a new UserLogin prefab instance and keeps the button disabled
 * until that login reports back. On success it hides itself and broadcasts LOGIN_SUCCESS, then
 * LOGIN_SUCCESS_SETACTIVE with false. On failure it re-enables the button, broadcasts LOGIN_FAIL
 * and shows a tip. Both set-active events drive its visibility through SetActive.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginButton : MonoBehaviour
{
    [SerializeField]
    MButton loginBtn;

    private void Start()
    {
        var loginInfo = LoginHelper.GetLoginUserInfo();
        // The button is hidden only when the stored auth type is Facebook; a guest login or no
        // login leaves it visible.
        if (null != loginInfo && loginInfo.AuthType == AuthType.Facebook)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
        loginBtn.onClick.AddListener(Login);
        Reg.EventDispatcher.AddEventListener(AppEventType.LOGIN_SUCCESS_SETACTIVE, "SetActive", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.LOGOUT_SETACTIVE, "SetActive", this, false);
    }

    /// <summary>
    /// Does the same as Login but skips the click animation and marks the login as coming from
    /// sync.
    /// </summary>
    public void DataSyncLogin()
    {
        Reg.IsLoginFromSync = true;
        loginBtn.interactable = false;

        var userLogin = UserLogin.Instantiate(gameObject.transform);
        userLogin.OnLoginSuccess = (loginUserInfo) => OnLoginSuccess(loginUserInfo);
        userLogin.OnLoginFail = (error) => OnLoginFail(error);
        userLogin.Login(AuthType.Facebook, true);
        Reg.PlatformAPI.ReportEvent("rank", "login", "");
    }

    public void Login()
    {
        Reg.IsLoginFromSync = false;
        // The button is disabled before the animation so repeated taps cannot start a second
        // login. OnLoginSuccess and OnLoginFail both re-enable it.
        loginBtn.interactable = false;

        loginBtn.PlayClickAnimation(() =>
        {
            var userLogin = UserLogin.Instantiate(gameObject.transform);
            userLogin.OnLoginSuccess = (loginUserInfo) => OnLoginSuccess(loginUserInfo);
            userLogin.OnLoginFail = (error) => OnLoginFail(error);
            userLogin.Login(AuthType.Facebook, true);
            Reg.PlatformAPI.ReportEvent("rank", "login", "");
        });
    }

    public void OnLoginSuccess(LoginUserInfo loginUserInfo)
    {
        loginBtn.interactable = true;

        gameObject.SetActive(false);
        Reg.EventDispatcher.DispatchEvent(AppEventType.LOGIN_SUCCESS, loginUserInfo);
        // This button is itself subscribed to this event, so it receives false and stays hidden,
        // while LogOutButton shows itself on the same event.
        Reg.EventDispatcher.DispatchEvent(AppEventType.LOGIN_SUCCESS_SETACTIVE, false);
    }

    void SetActive(AppEvent<bool> evt)
    {
        // The button follows the payload, so LOGOUT_SETACTIVE with true shows it again and
        // LOGIN_SUCCESS_SETACTIVE with false hides it.
        gameObject.SetActive(evt.Data);
    }

    public void OnLoginFail(string error)
    {
        loginBtn.interactable = true;

        Reg.EventDispatcher.DispatchEvent(AppEventType.LOGIN_FAIL, error);
        Reg.IsLoginFromSync = false;
        TipController.instance.ShowTip("Login failed, please try again!");
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LOGIN_SUCCESS_SETACTIVE, "SetActive", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.LOGOUT_SETACTIVE, "SetActive", this, false);
    }
}
