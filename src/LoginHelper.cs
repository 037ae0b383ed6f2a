/*
 * Keeps the current login info in a static cache backed by JSON in PlayerPrefs under PREF_KEY.
 * SaveUserInfo writes both the cache and the stored JSON. GetLoginUserInfo fills the cache lazily
 * from PlayerPrefs, and the login checks all go through it. Logout clears both copies and first
 * signs out of the Facebook SDK when the stored login is a Facebook one.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class LoginHelper
{
    public const string PREF_KEY = "UserAuth";

    /// <summary>
    /// A null value means either not loaded yet or logged out, so GetLoginUserInfo reads
    /// PlayerPrefs again on every call until it gets a non-null result.
    /// </summary>
    static LoginUserInfo userInfoStatic;


    #region User Info
    public static bool isUploadUser = false;
    public static List<JSONNode> UploadUserIDs = new List<JSONNode>();

    public static string UserLife = "142351";
    public static string UserMan = "166346";
    public static string UserWomen = "165638";
    public static string UserCartoon = "158171";
    public static string UserSpoof = "167723";
    public static string UserSport = "141850";
    public static string UserGame = "173007";
    public static string SpecifyUserId = UserGame;
    #endregion

    public static void SaveUserInfo(LoginUserInfo loginUserInfo)
    {
        userInfoStatic = loginUserInfo;
        PlayerPrefs.SetString(PREF_KEY, LoginUserInfo.ConvertToJson(loginUserInfo).ToString());
    }

    public static LoginUserInfo GetLoginUserInfo()
    {
        if (userInfoStatic == null)
        {
            userInfoStatic = LoginUserInfo.Parse(PlayerPrefs.GetString(PREF_KEY));
        }
        return userInfoStatic;
    }

    public static bool IsLoggedIn()
    {
        return (GetLoginUserInfo() != null);
    }

    /// <summary>
    /// Unlike IsLoggedIn, this counts a guest login as not logged in.
    /// </summary>
    public static bool IsFormalLoggedIn()
    {
        var info = GetLoginUserInfo();
        if (null != info && info.AuthType != AuthType.Guest)
        {
            return true;
        }
        return false;
    }

    public static bool IsLoggedIn(AuthType authType)
    {
        var info = GetLoginUserInfo();
        if (null != info && info.AuthType == authType)
        {
            return true;
        }
        // When isUploadUser is set, the check passes for any requested auth type, even with no
        // stored login.
        if (isUploadUser)
        {
            return true;
        }
        return false;
    }

    public static bool Logout(GameObject gameObject)
    {
        // Returns false and changes nothing when no login info is stored.
        var userInfo = GetLoginUserInfo();
        if (null != userInfo)
        {
            if (userInfo.AuthType == AuthType.Facebook)
            {
                // A new FacebookLogin component is added to the given object just to end the SDK
                // session.
                FacebookLogin.Instance(gameObject).Logout();
            }
            PlayerPrefs.DeleteKey(PREF_KEY);
            userInfoStatic = null;

            return true;
        }
        return false;
    }
}
