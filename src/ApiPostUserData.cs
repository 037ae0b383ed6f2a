/*
 * Sends a data string to con/udu by POST, with the stored login's Id as the userid parameter. The
 * body is the data after PlatformAPI.eudd.
 */
using static Reg;
using UnityEngine;

public class ApiPostUserData : BaseAPI
{
	public ApiPostUserData(GameObject gameObject) : base(gameObject)
    {
    }

    public void Request(string data)
    {
        LoginUserInfo loginInfo = LoginHelper.GetLoginUserInfo();
        // Without a stored login, nothing is sent and the caller gets no callback from this
        // request.
        if (loginInfo == null)
        {
            return;
        }
        string data_encode = PlatformAPI.eudd(data);
        HttpClientBuilder builder = new HttpClientBuilder()
            .Path("con/udu")
            .Param("userid", loginInfo.Id)
            .Body(data_encode)
            .ContentType("application/json")
            .Method(HttpMethod.Post);
        Debug.LogWarning(builder.baseUrl);
        SendRequest(builder);
    }
}
