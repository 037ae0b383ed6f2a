/*
 * Preloads one in-house ad: it picks an uninstalled offer, if the user strategy allows, and starts
 * caching its image. It then reports whether that image is ready for InHouseAdDialog, which reads
 * the file through GetImageUrl.
 */
using UnityEngine;
using UnityEngine.UI;


public class InHouseAdLargeImg
{
    public AdContent adContent;

    bool isLocalFileDownloaded;
    bool isDownloadCurrently;

    /// <summary>
    /// Returns true once a download has been started or the image was found cached. It does not
    /// wait for the download to finish, so check IsLoaded before showing.
    /// </summary>
    public bool preload()
    {
        if (UserStrategy.IsShowInHouseAdInFinal())
        {
            string tffAds = AndroidAdBridge.Instance.GetTransferFlowAds();
            if (!string.IsNullOrEmpty(tffAds))
            {
                var tff = JsonUtility.FromJson<TransferFlowAd>(tffAds);
                if (tff != null && tff.offers != null && tff.offers.Length > 0)
                {
                    adContent = AdContentManager.randomAdContent(tff.offers);

                    if (adContent == null)
                        return false;

                    DownloadManager downloadMgr = new DownloadManager();
                    // An empty imgUrl starts nothing and never calls back, so IsLoaded stays
                    // false.
                    downloadMgr.DownloadFile(adContent.imgUrl, OnDownloadCompleted);
                    return true;
                }
            }
        }
        return false;
    }

    void OnDownloadCompleted(bool isDownload)
    {
        // For an already-cached image this runs synchronously inside DownloadFile and sets true at
        // once.
        isLocalFileDownloaded = DownloadManager.IsFileExit(adContent.imgUrl);
        isDownloadCurrently = isDownload;
    }

    public string GetImageUrl() {
        return string.Format("file://{0}", DownloadManager.GetLocalFile(adContent.imgUrl));
    }

    public bool IsLoaded() {
        return isLocalFileDownloaded || isDownloadCurrently;
    }
}
