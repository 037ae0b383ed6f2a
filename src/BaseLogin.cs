/*
 * Base for login providers. A subclass fills loginUserInfo and then calls NotifySuccess or
 * NotifyError. Each of these runs the matching callback if one is set, and then schedules this
 * component's own removal one second later.
 */
using System;
using UnityEngine;

public abstract class BaseLogin : MonoBehaviour
{
    public LoginUserInfo loginUserInfo;

    public abstract void Login();
    public abstract void Logout();

    public Action<LoginUserInfo> OnLoginSuccess { get; set; }
    public Action<string> OnLoginFail { get; set; }

    protected void NotifySuccess()
    {
        if (null != OnLoginSuccess)
        {
            OnLoginSuccess(loginUserInfo);
        }
        OnLoginComplete();
    }

    protected void NotifyError(string error)
    {
        if (null != OnLoginFail)
        {
            OnLoginFail(error);
        }
        OnLoginComplete();
    }


    void OnDestroy()
    {
        StopAllCoroutines();
    }

    void OnLoginComplete()
    {
        // Destroy(this) removes only this component, not its GameObject.
        Timer.Schedule(1f, () => { Destroy(this); }, this);
    }
}
