/*
 * Posts a gift of a given type and count from the logged-in user to a friend on user/sendGift. The
 * JSON body is built by ConvertBody.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class ApiSendGift : BaseAPI
{
    public ApiSendGift(GameObject gameObject) : base(gameObject)
    {
    }

    public void Request(string friendId, int type, int count, String testUserId = "")
    {
        LoginUserInfo loginInfo = LoginHelper.GetLoginUserInfo();
        // This check runs even when testUserId is given, so a test sender still needs a stored
        // login.
        if (loginInfo == null) return;

        HttpClientBuilder builder = new HttpClientBuilder()
            .Path("user/sendGift")
            .Body(ConvertBody(String.IsNullOrEmpty(testUserId) ? loginInfo.Id : testUserId, friendId, type, count))
            .ContentType("application/json")
            .Method(HttpMethod.Post);
        SendRequest(builder);
    }

    public static string ConvertBody(string userId, string friendId, int type, int count)
    {
        JSONObject json = new JSONObject();
        json.Add("fromUserId", userId);
        json.Add("toUserId", friendId);
        json.Add("giftType", type);
        json.Add("giftCount", count);
        return json.ToString();
    }

}
