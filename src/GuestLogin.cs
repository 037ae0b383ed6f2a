/*
 * Guest login that succeeds at once, with a LoginUserInfo carrying only the Guest auth type; its
 * logout does nothing.
 */
using UnityEngine;

public class GuestLogin : BaseLogin
{
    public static GuestLogin Instance(GameObject gameObject)
    {
        return gameObject.AddComponent<GuestLogin>();
    }

    public override void Login()
    {
        loginUserInfo = new LoginUserInfo
        {
            AuthType = AuthType.Guest,
        };


        NotifySuccess();
    }

    public override void Logout()
    {

    }
}
