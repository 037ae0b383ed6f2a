/*
 * Keeps string data in files under persistentDataPath/HttpCache, one file per key. A map from each
 * key to its expiry Unix timestamp is saved as JSON in the dic file. SaveCache evicts, stamps the
 * expiry and writes both files, and ReadCache returns a file's contents only while its key is
 * unexpired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
///  simple cache
/// </summary>
public class SimpleCache
{
    // file cache time 30 day
    public const int DEFAULT_CACHE_TIME = 2592000;
    // storage directory
    public const string DIR = "HttpCache";
    // cache file dictionary path
    public const string CACHE_FILE_DIC = "dic";
    // storage cache max count
    public const int MAX_CACHE_FILE = 1000;

    private static SimpleCache instance = null;
    /// <summary>
    /// Created on first access, which is when the dic file is read from disk.
    /// </summary>
    public static SimpleCache Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SimpleCache();
            }

            return instance;
        }
    }

    /// <summary>
    /// Holds the key-to-expiry map. A key missing from this map counts as absent even if its data
    /// file exists.
    /// </summary>
    private Dictionary<string, int> cacheFileDic = new Dictionary<string, int>();

    private bool isSaved;

    private SimpleCache()
    {
        FileInfo fileInfo = new FileInfo(GetDicFile());
        if (fileInfo.Exists)
        {
            // Only the caches object is read, and each value is cast to int as an expiry. If the
            // node is absent, the map starts empty.
            SimpleJSON.JSONNode cachesNode = SimpleJSON.JSONNode.LoadFromFile(fileInfo.FullName)["caches"];
            if (cachesNode != null)
                foreach (KeyValuePair<string, SimpleJSON.JSONNode> item in cachesNode as SimpleJSON.JSONObject)
                {
                    cacheFileDic.Add(item.Key, (int)item.Value);
                }
        }
    }

    private static string GetDicFile()
    {
        return Application.persistentDataPath + "/" + DIR + "/" + CACHE_FILE_DIC;
    }

    public static string GetCacheFile(string key)
    {
        return Application.persistentDataPath + "/" + DIR + "/" + GetCacheFileName(key);
    }

    /// <summary>
    /// For example, the key "a" becomes the file name "YQ==".
    /// </summary>
    public static string GetCacheFileName(string key)
    {
        // '_' (no Base64 character) for '/', which would name a subfolder; other names stay as they were.
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(key)).Replace('/', '_');
    }

    /// <summary>
    /// The data file is written only for non-empty data. The whole dic file is then rewritten from
    /// the map, so the copy on disk matches memory after each save.
    /// </summary>
    private void Save(string key, string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            // save data
            WriteString(GetCacheFile(key), data);
        }

        // saveCaches
        SimpleJSON.JSONNode rootStreamWriter = new SimpleJSON.JSONObject();
        SimpleJSON.JSONNode cachesStreamWriter = new SimpleJSON.JSONObject();
        foreach (var item in cacheFileDic)
        {
            cachesStreamWriter.Add(item.Key, item.Value);
        }
        rootStreamWriter.Add("caches", cachesStreamWriter);
        rootStreamWriter.SaveToFile(GetDicFile());
    }

    public void SaveCache(string key, string data)
    {
        SaveCache(key, data, DEFAULT_CACHE_TIME);
    }

    /// <summary>
    /// LruClear runs before the add, so it counts keys without the new one. An existing key is
    /// removed first because Dictionary.Add throws on duplicates. Example: expired 60 at time 1000
    /// stores 1060.
    /// </summary>
    public void SaveCache(string key, string data, int expired)
    {
        isSaved = false;
        LruClear();

        if (cacheFileDic.ContainsKey(key))
        {
            cacheFileDic.Remove(key);
        }

        cacheFileDic.Add(key, TimeUtil.GetCurrentUnixTimeStamp() + expired);
        Save(key, data);

        isSaved = true;
    }

    public string ReadCache(string key)
    {
        if (isCacheExpiredOrNotExit(key))
        {
            Debug.Log("Cache is expired or not exit!");
            return null;
        }

        // ReadString returns null when no data file exists for the key.
        return ReadString(GetCacheFile(key));
    }

    public bool isCacheExpiredOrNotExit(string key)
    {
        if (!cacheFileDic.ContainsKey(key))
        {
            return true;
        }

        int cacheTime = cacheFileDic[key];
        int currentTime = TimeUtil.GetCurrentUnixTimeStamp();
        // An entry stays live up to and including its expiry: with 1060 stored, time 1060 still
        // reads, while 1061 returns null.
        return currentTime > cacheTime;
    }

    /// <summary>
    /// For an unknown key this returns false without touching disk. Otherwise it drops the map
    /// entry and deletes the data file.
    /// </summary>
    public bool ClearCache(string key)
    {
        if (!cacheFileDic.ContainsKey(key))
        {
            return false;
        }

        cacheFileDic.Remove(key);
        var info = new FileInfo(GetCacheFile(key));
        info.Delete();
        return true;
    }

    /// <summary>
    /// At most one entry goes per call. Once more than MAX_CACHE_FILE keys are tracked, the key
    /// with the earliest expiry is removed along with its file.
    /// </summary>
    private void LruClear()
    {
        if (cacheFileDic.Count > MAX_CACHE_FILE)
        {
            // sort by timestamp
            string firstKey = cacheFileDic.OrderBy(x => x.Value).First().Key;
            cacheFileDic.Remove(firstKey);

            var info = new FileInfo(GetCacheFile(firstKey));
            info.Delete();
        }
    }

    private void WriteString(string path, string data)
    {
        // The folder is created first, since StreamWriter does not create missing directories.
        DirectoryInfo folder = new DirectoryInfo(Application.persistentDataPath + "/" + DIR);
        if (!folder.Exists)
        {
            folder.Create();
        }

        StreamWriter sw = new StreamWriter(path, false);
        sw.Write(data);
        sw.Close();

    }

    private string ReadString(string path)
    {
        FileInfo fileInfo = new FileInfo(path);
        if (!fileInfo.Exists)
        {
            return null;
        }

        StreamReader  sr = new StreamReader(path);
        string data = sr.ReadToEnd();
        sr.Close();
        Debug.Log(data);
        return data;
    }
}
