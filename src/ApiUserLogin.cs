/*
 * Builds and posts the login request to user/login. ConvertBody chooses the JSON fields by
 * AuthType: Facebook logins send the profile fields from the third party, and Guest logins send a
 * name. Any other AuthType sends only the numeric authType.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class ApiUserLogin : BaseAPI
{
    public ApiUserLogin(GameObject gameObject) : base(gameObject)
    {
    }

    public void Request(LoginUserInfo loginUserInfo)
    {
        HttpClientBuilder builder = new HttpClientBuilder()
            .Method(HttpMethod.Post)
            .Path("user/login")
            .Body(ConvertBody(loginUserInfo))
            .ContentType("application/json");
        SendRequest(builder);
    }

    public static string ConvertBody(LoginUserInfo loginUserInfo)
    {
        JSONNode jsonNode = new JSONObject();
        // The enum is cast to int, so the server receives its numeric value rather than its name.
        jsonNode.Add("authType", (int) loginUserInfo.AuthType);
        if (loginUserInfo.AuthType == AuthType.Facebook)
        {
            jsonNode.Add("uniqId", loginUserInfo.ThirdPartyUserId);
            jsonNode.Add("firstName", loginUserInfo.FirstName);
            jsonNode.Add("lastName", loginUserInfo.LastName);
            jsonNode.Add("profileUrl", loginUserInfo.Picture);
            jsonNode.Add("email", loginUserInfo.Email);

            jsonNode.Add("isFirstLogin", loginUserInfo.IsFirstLogin);

            // This reads the login already stored by LoginHelper, not the one passed in. When that
            // login has a non-empty Id, it goes out as userId.
            LoginUserInfo currentLoginInfo = LoginHelper.GetLoginUserInfo();
            if (currentLoginInfo != null && !String.IsNullOrEmpty(currentLoginInfo.Id))
            {
                jsonNode.Add("userId", currentLoginInfo.Id);
            }

            jsonNode.Add("isFirstLogin", loginUserInfo.IsFirstLogin);
        }
        else if (loginUserInfo.AuthType == AuthType.Guest)
        {
            jsonNode.Add("name", loginUserInfo.Name);
            // Guest bodies always carry an empty lastName next to name.
            jsonNode.Add("lastName", "");
        }
        Debug.Log("Upload body:" + jsonNode.ToString());
        return jsonNode.ToString();
    }

}
