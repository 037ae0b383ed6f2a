/*
 * Caches remote files under the app's persistent data path. Each file name is derived from its
 * URL. DownloadFile reports back through a bool callback: true when a fresh download finished,
 * false when the file was already cached or the download failed. A download is written to a ".tmp"
 * file first and renamed only on success. A partial file therefore never takes the final name that
 * IsFileExit checks. Before each new download, the oldest cached files beyond MAX_CACHE_NUM are
 * removed.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;

public class DownloadManager
{
    public static string PREFIX = "vdad_";
    public static string TMP = ".tmp";

    /// <summary>
    /// Upper bound on files matching PREFIX that are kept before DeleteOldFiles trims by age.
    /// </summary>
    public static int MAX_CACHE_NUM = 20;

    string localFile;
    Action<bool> onCompletedAction;

    string url;
    /// <summary>
    /// A null or empty url returns without invoking the callback, so callers waiting on it never
    /// hear back. A cached hit invokes the callback synchronously, before this method returns.
    /// </summary>
    public void DownloadFile(string url, Action<bool> onCompletedAction) {

        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        this.url = url;

        localFile = GetLocalFile(url);
        this.onCompletedAction = onCompletedAction;
        if (File.Exists(localFile))
        {
            //已下载该文件
            NotifyCompleted(false);
            return;
        }

        DeleteOldFiles();
        DoDownload();

    }

    void DoDownload() {
        WebClient wc = new WebClient();
        wc.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadCompleted);
        wc.DownloadFileCompleted += delegate { wc.Dispose(); };
        // The callback runs when WebClient raises DownloadFileCompleted, not during this call.
        wc.DownloadFileAsync(new System.Uri(url), localFile + TMP);
    }

    public void OnDownloadCompleted(System.Object sender, AsyncCompletedEventArgs e)
    {
        // A null event is treated as success; an error or cancellation deletes the partial ".tmp"
        // file.
        if (e == null || (e.Error == null && !e.Cancelled))
        {
            File.Move(localFile + TMP, localFile);
            NotifyCompleted(true);
        }
        else
        {
            File.Delete(localFile + TMP);
            NotifyCompleted(false);
        }
    }

    public static string GetLocalFile(string url)
    { 
        string extension = Path.GetExtension (url);
        string name = SimpleCache.GetCacheFileName (url);
        // Builds persistentDataPath/vdad_<cache name><extension>; the extension is taken from the
        // URL so the player or loader can recognise the media type.
        return Application.persistentDataPath + "/" + PREFIX + name + extension;
    }

    public static bool IsFileExit(string url) {
        return File.Exists(GetLocalFile(url));
    }

    public void NotifyCompleted(bool isDownload)

    {
        if (onCompletedAction != null)
            onCompletedAction(isDownload);
    }

    public void DeleteOldFiles()
    {
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);

        if (dir.Exists)
        {
            // The pattern also matches in-progress ".tmp" files, so they count toward the limit.
            FileInfo[] files = dir.GetFiles(PREFIX + "*");

            if (files.Length > MAX_CACHE_NUM)
            {
                var orderedFiles = files.OrderBy(f => f.LastWriteTime);

                var item = orderedFiles.GetEnumerator();

                // Deletes the oldest (count − 20) files by last write time; with 23 matches, the 3
                // oldest go.
                for (var i = 0; i < orderedFiles.Count() - MAX_CACHE_NUM; i++)
                {
                    if (item.MoveNext())
                    {
                        item.Current.Delete();
                    }
                }
            }
        }
    }
}
