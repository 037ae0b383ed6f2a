using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

/// <summary>
/// Describes one request to the game server: a path under baseUrl (Reg.Domain), query parameters,
/// the HTTP method, a text body and its content type. Each setter returns the builder, so a request
/// is written as one chain; BaseAPI.SendRequest turns it into a UnityWebRequest through Build.
/// </summary>
public class HttpClientBuilder
{
    public string baseUrl = Reg.Domain;

    private string path = "";
    private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
    private HttpMethod method = HttpMethod.Get;
    private string body;
    private string contentType;

    public HttpClientBuilder Path(string path)
    {
        this.path = path ?? "";
        return this;
    }

    public HttpClientBuilder Param(string key, string value)
    {
        parameters.Add(new KeyValuePair<string, string>(key, value ?? ""));
        return this;
    }

    public HttpClientBuilder Method(HttpMethod method)
    {
        this.method = method;
        return this;
    }

    public HttpClientBuilder Body(string body)
    {
        this.body = body;
        return this;
    }

    public HttpClientBuilder ContentType(string contentType)
    {
        this.contentType = contentType;
        return this;
    }

    /// <summary>
    /// The request to send. With isEncode each parameter value first goes through the platform's
    /// eudd encoding.
    /// </summary>
    public UnityWebRequest Build(bool isEncode)
    {
        StringBuilder url = new StringBuilder(baseUrl.TrimEnd('/')).Append('/').Append(path.TrimStart('/'));
        for (int i = 0; i < parameters.Count; i++)
        {
            string value = parameters[i].Value;
            if (isEncode)
            {
                value = Reg.PlatformAPI.eudd(value) ?? "";
            }
            url.Append(i == 0 ? '?' : '&')
                .Append(Uri.EscapeDataString(parameters[i].Key))
                .Append('=')
                .Append(Uri.EscapeDataString(value));
        }

        UnityWebRequest request = new UnityWebRequest(url.ToString(), GetMethodName());
        request.downloadHandler = new DownloadHandlerBuffer();
        if (body != null)
        {
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            request.uploadHandler.contentType = contentType;
        }
        if (!string.IsNullOrEmpty(contentType))
        {
            request.SetRequestHeader("Content-Type", contentType);
        }
        return request;
    }

    /// <summary>
    /// The body as given, for BaseAPI's cache key.
    /// </summary>
    public string GetBody()
    {
        return body;
    }

    private string GetMethodName()
    {
        switch (method)
        {
            case HttpMethod.Post:
                return UnityWebRequest.kHttpVerbPOST;
            case HttpMethod.Put:
                return UnityWebRequest.kHttpVerbPUT;
            default:
                return UnityWebRequest.kHttpVerbGET;
        }
    }
}
