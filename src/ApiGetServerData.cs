/*
 * Asks the server for data stored under the given user id, by a GET on con/udd with isEncode set
 * before sending.
 */
using UnityEngine;

public class ApiGetServerData : BaseAPI
{
	public ApiGetServerData(GameObject gameObject) : base(gameObject)
    {
    }

    public void Request(string uniqId)
    {
        isEncode = true;
        HttpClientBuilder builder = new HttpClientBuilder()
			.Path("con/udd")
            .Param("userid", uniqId)
            .Method(HttpMethod.Get);
        SendRequest(builder);
    }
}
