/*
 * Requests the server time from config/tssca by GET. The constructor turns off saving the reply to
 * the cache and sets ForceRequest.
 */
using UnityEngine;

public class ApiSynctime : BaseAPI
{
    public ApiSynctime(UnityEngine.GameObject gameObject) : base(gameObject)
    {
        IsSaveCache = false;
        ForceRequest = true;
    }

    public void Request()
    {
        HttpClientBuilder builder = new HttpClientBuilder()
            .Method(HttpMethod.Get)
            .Path("config/tssca")
            .ContentType("application/json");
        SendRequest(builder);
    }
}
