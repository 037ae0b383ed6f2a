/*
 * Runs a Facebook login from SDK initialization through to a filled LoginUserInfo. Login
 * initializes the SDK if needed, and FBInitCallback or the already-initialized branch then calls
 * OnInited, which fires OnInitialized and starts DoLogin. DoLogin requests read permissions,
 * AuthCallback asks for the profile, and HandleProfile builds loginUserInfo before reporting
 * through the inherited NotifySuccess or NotifyError. While the SDK hides the game, OnHideUnity
 * pauses it through Time.timeScale.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using System;

public class FacebookLogin : BaseLogin
{
    public System.Action OnInitialized { get; set; }

    /// <summary>
    /// Each call adds a new component to the given object; it does not look up an existing one.
    /// </summary>
    public static FacebookLogin Instance(GameObject gameObject)
    {
        return gameObject.AddComponent<FacebookLogin>();
    }

    public override void Login()
    {
        // Check if Facebook SDK has been initialized
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(FBInitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
            OnInited();
        }
    }

    /// <summary>
    /// When the SDK is not yet initialized, logging out is deferred to the init callback so that
    /// FB.LogOut only runs on an initialized SDK.
    /// </summary>
    public override void Logout()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(delegate ()
            {
                FB.ActivateApp();
                FB.LogOut();
            }, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
            FB.LogOut();
        }
    }

    private void FBInitCallback()
    {
        // If initialization failed, only a log line is written and NotifyError is not called, so
        // no OnLoginFail callback runs from this path.
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            OnInited();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // A timeScale of 0 freezes scaled time while SDK UI covers the game, and 1 restores normal
        // speed.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// OnInitialized fires before the login request is sent, so listeners see initialization even
    /// if the login later fails.
    /// </summary>
    public void OnInited()
    {
        if (null != OnInitialized)
        {
            OnInitialized();
        }
        DoLogin();
    }

    public void OnInitFail()
    {
        Debug.Log("FB init fail!");
    }

    #region FB APIs

    void DoLogin()
    {
        if (FB.IsInitialized)
        {
            var permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            permissions.Add("user_friends");

            FB.LogInWithReadPermissions(permissions, AuthCallback);
        }
        else
        {
            var err = "Facebook SDK is not inited yet!";
            Debug.Log(err);
            NotifyError(err);
        }
    }

    void AuthCallback(ILoginResult result)
    {
        // The result object is not inspected. Any outcome where FB.IsLoggedIn is false is reported
        // with the same "User cancelled login" message.
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log(aToken.UserId);

            RequestProfile();
        }
        else
        {
            var err = "User cancelled login";
            Debug.Log(err);
            NotifyError(err);
        }
    }

    void RequestProfile()
    {
        // HandleProfile reads the name, first_name, last_name, email and id fields from this
        // request's reply.
        FB.API("/me?fields=id,first_name,last_name,name,email,picture", Facebook.Unity.HttpMethod.GET, HandleProfile,
            new Dictionary<string, string>());
    }

    void RequestProfilePic()
    {
        FB.API("/me/picture?type=square&height=128&width=128", Facebook.Unity.HttpMethod.GET, HandleProfilePic);
    }

    void RequestFriends()
    {
        FB.API("/me/friends", Facebook.Unity.HttpMethod.GET, HandleFriends, new Dictionary<string, string>());
    }

    void HandleProfile(IResult result)
    {
        if (null != result && string.IsNullOrEmpty(result.Error))
        {
            var aToken = AccessToken.CurrentAccessToken;
            var data = result.ResultDictionary;

            Debug.Log("Facebook return:" + data.ToJson());

            loginUserInfo = new LoginUserInfo
            {
                Name = data["name"].ToString(),
                FirstName = data["first_name"].ToString(),
                LastName = data["last_name"].ToString(),
                Picture = "https://graph.facebook.com/" + aToken.UserId + "/picture?type=large",
                Token = aToken.TokenString,
                AuthType = AuthType.Facebook,
                ThirdPartyUserId = aToken.UserId,
                Email = data.ContainsKey("email") ? data["email"].ToString()
                    : String.Format("{0}@gmail.com", data["id"])
            };

            NotifySuccess();
        }
        else
        {
            // A null result is reported with the fixed text "No IResult!" instead of an SDK error
            // string.
            NotifyError(null != result ? result.Error : "No IResult!");
        }
    }

    void HandleProfilePic(IGraphResult result)
    {
    }

    void HandleFriends(IGraphResult result)
    {
        var data = result.ResultDictionary;

        Debug.Log("Facebook friends:" + data.ToJson());
    }

    /// <summary>
    /// Builds a UserInfo from a fixed JSON sample with placeholder values and makes no SDK call.
    /// </summary>
    public static UserInfo GetTestUser()
    {
        return UserInfo.Parse(
            "{\"id\":\"1\",\"name\":\"Alex Sample\",\"first_name\":\"Alex\",\"last_name\":\"Sample\",\"picture\":\"https://graph.facebook.com/000000000000000/picture?type=large\",\"token\":\"YOUR_ACCESS_TOKEN\",\"auth_type\":1,\"third_party_user_id\":\"000000000000000\",\"email\":\"alex.sample@example.com\"}");
    }

    #endregion
}
