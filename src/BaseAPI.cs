using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Base of the Api* classes: sends one request built by HttpClientBuilder on a coroutine of the
/// given GameObject and reports the answer text through OnSuccess, or the error text and HTTP
/// status through OnError (status 0 when the server was not reached).
/// With IsSaveCache (the default) each successful answer is kept in a file under
/// Application.persistentDataPath, keyed by method, URL and body. When the server cannot be
/// reached and such an answer is kept, it goes to OnCacheRestore instead of OnError, unless
/// ForceRequest is set (the answer must come from the server) or OnCacheRestore is not.
/// </summary>
public class BaseAPI
{
    private const string CacheFolder = "HttpCache";

    protected GameObject gameObject;

    public bool isEncode;
    public bool IsSaveCache = true;
    public bool ForceRequest;

    public Action<string> OnSuccess;
    public Action<string, int> OnError;
    public Action<string> OnCacheRestore;

    public BaseAPI(GameObject gameObject)
    {
        this.gameObject = gameObject;
    }

    protected void SendRequest(HttpClientBuilder builder)
    {
        UnityWebRequest request = builder.Build(isEncode);
        string cacheFile = GetCacheFile(request.method + " " + request.url + "\n" + builder.GetBody());
        MonoBehaviour runner = gameObject != null ? gameObject.GetComponent<MonoBehaviour>() : null;
        if (runner == null)
        {
            request.Dispose();
            Debug.LogWarning("BaseAPI: no MonoBehaviour to run " + request.url);
            if (OnError != null)
            {
                OnError("No runner for the request", 0);
            }
            return;
        }

        runner.StartCoroutine(DoRequest(request, cacheFile));
    }

    private IEnumerator DoRequest(UnityWebRequest request, string cacheFile)
    {
        using (request)
        {
            request.SendWebRequest();
            while (!request.isDone)
            {
                yield return null;
            }

            if (request.isNetworkError || request.isHttpError)
            {
                string text = request.downloadHandler != null ? request.downloadHandler.text : null;
                if (string.IsNullOrEmpty(text))
                {
                    text = request.error;
                }
                Debug.Log("BaseAPI: " + request.url + " failed: " + request.responseCode + " " + request.error);
                if (request.isNetworkError && IsSaveCache && !ForceRequest && OnCacheRestore != null && File.Exists(cacheFile))
                {
                    OnCacheRestore(File.ReadAllText(cacheFile));
                }
                else if (OnError != null)
                {
                    OnError(text, (int)request.responseCode);
                }
            }
            else
            {
                string text = request.downloadHandler.text;
                if (IsSaveCache)
                {
                    SaveCache(cacheFile, text);
                }
                if (OnSuccess != null)
                {
                    OnSuccess(text);
                }
            }
        }
    }

    private static string GetCacheFile(string key)
    {
        byte[] hash;
        using (SHA1 sha1 = SHA1.Create())
        {
            hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(key));
        }
        StringBuilder name = new StringBuilder();
        foreach (byte b in hash)
        {
            name.Append(b.ToString("x2"));
        }
        return Path.Combine(Application.persistentDataPath, CacheFolder, name.ToString() + ".txt");
    }

    private static void SaveCache(string cacheFile, string text)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
            File.WriteAllText(cacheFile, text ?? "");
        }
        catch (IOException e)
        {
            Debug.LogWarning("BaseAPI: cache not saved: " + e.Message);
        }
    }
}
