/*
 * Holds a logged-in user's profile and token, and converts it to and from a SimpleJSON object
 * under matching keys. Parse returns null for null or empty input and otherwise reads each key.
 * ConvertToJson passes every string through GetNotNullValue and writes auth_type as its integer
 * value, so the two methods agree on keys and types.
 */
using SimpleJSON;

public class LoginUserInfo
{
    public static LoginUserInfo Parse(string jsonStr)
    {
        if (string.IsNullOrEmpty(jsonStr))
        {
            return null;
        }

        JSONNode json = JSONNode.Parse(jsonStr);

        var userInfo = new LoginUserInfo()
        {
            Id = json["id"],
            Name = json["name"],
            FirstName = json["first_name"],
            LastName = json["last_name"],
            Picture = json["picture"],
            Token = json["token"],
            AuthType = (AuthType)json["auth_type"].AsInt,
            ThirdPartyUserId = json["third_party_user_id"],
            Email = json["email"],
            IsFirstLogin = json["isFirstLogin"]
        };
        return userInfo;
    }

    public static JSONNode ConvertToJson(LoginUserInfo userInfo)
    {
        var json = new JSONObject();
        json.Add("id", GetNotNullValue(userInfo.Id));
        json.Add("name", GetNotNullValue(userInfo.Name));
        json.Add("first_name", GetNotNullValue(userInfo.FirstName));
        json.Add("last_name", GetNotNullValue(userInfo.LastName));
        json.Add("picture", GetNotNullValue(userInfo.Picture));
        json.Add("token", GetNotNullValue(userInfo.Token));
        json.Add("auth_type", (int)userInfo.AuthType);
        json.Add("third_party_user_id", GetNotNullValue(userInfo.ThirdPartyUserId));
        json.Add("email", GetNotNullValue(userInfo.Email));
        // Written as a boolean under the same isFirstLogin key that Parse reads.
        json.Add("isFirstLogin", userInfo.IsFirstLogin);
        return json;
    }

    /// <summary>
    /// Turns null or empty into an empty string, so no JSON field is written from a null value. For
    /// example, null becomes "" and "abc" stays "abc".
    /// </summary>
    public static string GetNotNullValue(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            return value;
        }

        return "";
    }

    public string Id { get; set; }
    public string Name { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Picture { get; set; }
    public string Token { get; set; }
    public AuthType AuthType { get; set; }
    public string ThirdPartyUserId { get; set; }
    public string Email { get; set; }
    public bool IsFirstLogin { get; set; }
}
