/*
 * Uploads a level's star result and the player's star total to level/dataUpload. The JSON body
 * goes through PlatformAPI.eudd before sending.
 */
using static Reg;
using SimpleJSON;
using UnityEngine;

public class ApiUploadScore : BaseAPI
{
    public ApiUploadScore(GameObject gameObject) : base(gameObject)
    {
    }

    public void Request(int stars, int level, int allStars)
    {
        LoginUserInfo loginInfo = LoginHelper.GetLoginUserInfo();
        // With no stored login, the method returns before the body is built, so ConvertBody never
        // gets a null login.
        if (loginInfo == null)
        {
            return;
        }
        string body = ConvertBody(loginInfo, stars, level, allStars);
        HttpClientBuilder builder = new HttpClientBuilder()
            .Path("level/dataUpload")
            .Body(PlatformAPI.eudd(body))
            .ContentType("application/json")
            .Method(HttpMethod.Post);

        SendRequest(builder);
    }

    /// <summary>
    /// Field names differ from the parameters: allStars is sent as totalStars, and userId comes
    /// from the login's Id.
    /// </summary>
    public static string ConvertBody(LoginUserInfo loginUserInfo, int stars, int level, int allStars)
    {
        JSONObject json = new JSONObject();
        json.Add("userId", loginUserInfo.Id);
        json.Add("stars", stars);
        json.Add("level", level);
        json.Add("totalStars", allStars);
        return json.ToString();
    }

}
