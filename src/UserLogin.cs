/*
 * Runs a full login from a prefab instance. Login adds a Facebook or guest provider to this object
 * and sends the provider's result to LoginInternal, which posts it to the game server through
 * ApiUserLogin. OnSuccess merges the server reply into loginUserInfo, saves it through
 * LoginHelper, hides the loading panel if one was shown and fires OnLoginSuccess. OnFail hides the
 * panel, fires OnLoginFail and clears the sync flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserLogin : MonoBehaviour
{
    protected LoginUserInfo loginUserInfo;

    bool isShowLoading;

    public Action<LoginUserInfo> OnLoginSuccess { get; set; }
    public Action<string> OnLoginFail { get; set; }

    public static UserLogin Instantiate(Transform parent)
    {
        // Each call loads the prefab from Resources and creates a new instance under the parent.
        return GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UserLogin"), parent).GetComponent<UserLogin>();
    }

    /// <summary>
    /// When no Facebook login is stored, this starts one without a loading panel and returns false
    /// at once; the outcome arrives later through the callbacks.
    /// </summary>
    public virtual bool CheckIsLogin()
    {
        if (!LoginHelper.IsLoggedIn(AuthType.Facebook))
        {
            Login(AuthType.Facebook, false);
            return false;
        }
        return true;
    }

    public void Login(AuthType authType = AuthType.Guest, bool isShowLoading = false)
    {
        Reg.PlatformAPI.ReportEvent("user", "login", "type_" + (int)authType);
        // The flag is stored so that OnSuccess and OnFail know whether they must hide the loading
        // panel.
        this.isShowLoading = isShowLoading;
        if (authType == AuthType.Facebook)
        {
            Reg.PlatformAPI.ReportEvent("user", "fb_login", "start");
            if (isShowLoading)
            {
                MonoSingleton<SceneNavigator>.Instance.ShowLoadingPanel();
            }
            var fb = FacebookLogin.Instance(gameObject);
            fb.OnLoginSuccess = (loginUserInfo) =>
            {
                Reg.PlatformAPI.ReportEvent("user", "fb_login", "success");
                LoginInternal(loginUserInfo);
            };
            fb.OnLoginFail = (msg) =>
            {
                // Provider failures pass a code of 0, because the provider supplies only a
                // message.
                OnFail(msg, 0);
                Reg.PlatformAPI.ReportEvent("user", "fb_login", "fail_" + msg);
            };
            fb.Login();
        }
        else if (authType == AuthType.Guest)
        {
            var guest = GuestLogin.Instance(gameObject);
            // No fail handler is set here, since GuestLogin only ever calls NotifySuccess.
            guest.OnLoginSuccess = (loginUserInfo) => { LoginInternal(loginUserInfo); };
            guest.Login();
        }

    }

    void LoginInternal(LoginUserInfo loginUserInfo)
    {
        // A destroyed Unity object compares equal to null, so a callback that arrives after this
        // object is gone stops here.
        if (null == gameObject)
        {
            return;
        }
        this.loginUserInfo = loginUserInfo;
        Debug.Log("start Submit login info to our server");
        var api = new ApiUserLogin(gameObject);
        api.OnSuccess = OnSuccess;
        api.OnError = OnFail;
        api.Request(loginUserInfo);
        Reg.PlatformAPI.PrintLog("ApiUserLogin start");
    }

    public void OnSuccess(string data)
    {
        var res = SimpleJSON.JSONNode.Parse(data);
        var node = res["data"];
        // Values from the server's data node overwrite the provider's fields, and the integer
        // authType is cast back to the AuthType enum.
        loginUserInfo.AuthType = (AuthType)node["authType"].AsInt;
        loginUserInfo.Id = node["userId"];
        loginUserInfo.Picture = node["profileUrl"];
        loginUserInfo.Name = node["name"];
        loginUserInfo.IsFirstLogin = node["isFirstLogin"];
        Reg.PlatformAPI.PrintLog("ApiUserLogin OnSuccess");
        // The login is saved before OnLoginSuccess runs, so listeners already see it through
        // LoginHelper.
        LoginHelper.SaveUserInfo(loginUserInfo);
        if (isShowLoading)
        {
            MonoSingleton<SceneNavigator>.Instance.HideLoadingPanel();
        }
        if (null != OnLoginSuccess)
        {
            OnLoginSuccess(loginUserInfo);
        }
    }

    public void OnFail(string error, int code)
    {
        if (isShowLoading)
        {
            MonoSingleton<SceneNavigator>.Instance.HideLoadingPanel();
        }
        if (null != OnLoginFail)
        {
            OnLoginFail(error);
        }
        Reg.PlatformAPI.PrintLog("ApiUserLogin OnFail");
        // The sync flag is reset here as well as in LoginButton.OnLoginFail.
        Reg.IsLoginFromSync = false;
    }
}
