/*
 * Claims a weekly rank reward by posting the user's id to level/rewardReceive.
 */
using SimpleJSON;
using UnityEngine;

public class ApiWeeklyRankRewardReceive : BaseAPI
{
	public ApiWeeklyRankRewardReceive(GameObject gameObject) : base(gameObject)
    {
    }

    public void Request(UserInfo userInfo)
    {
        HttpClientBuilder builder = new HttpClientBuilder()
            .Method(HttpMethod.Post)
            .Path("level/rewardReceive")
            .Body(ConvertBody(userInfo))
            .ContentType("application/json");
        SendRequest(builder);
    }

    /// <summary>
    /// The id comes from the UserInfo passed in, not from LoginHelper, so the caller chooses whose
    /// reward is claimed.
    /// </summary>
    public static string ConvertBody(UserInfo userInfo)
    {
        JSONObject json = new JSONObject();
        json.Add("userId", userInfo.id);
        return json.ToString();
    }

}
