/*
 * Floating video ad component. Awake hides the object at zero scale and picks an uninstalled
 * offer. Start downloads that offer's video into the cache. Update notices when the download
 * callback has found the cached file and prepares the VideoPlayer from it. The ad appears only
 * once two things have happened: the video is prepared and ShowAtRandomPosition has supplied
 * positions. These can arrive in either order, and OnVideoPrepared and ShowAtRandomPosition each
 * cover one. Showing pops the ad in with scale, fade and tilt, starts playback and then loops a
 * shake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;

public class FloatVideoAd : MonoBehaviour
{
    [SerializeField]
    VideoPlayer videoPlayer;
    [SerializeField]
    RawImage videoView;
    [SerializeField]
    Button callToAction;
    [SerializeField]
    Text callToActionTxt;
    [SerializeField]
    Text title;

    bool isShowAd = false;

    public static string CATE = "ig_float_ads";
    public static string ACT_SHOW = "show";
    public static string ACT_CLICK = "click";

    AdContent adContent;
    bool isPrepared;
    GameObject[] floatVideoAdPositions;

    /// <summary>
    /// Set by the download callback; the video is loaded in Update instead of inside the callback.
    /// </summary>
    bool isLocalFileDownloaded;
    bool isLoadedVideoOnPlayer;
    bool isDownloadCurrently;

    float rotation;

    /// <summary>
    /// Returns null when the user strategy disallows float ads or the prefab is missing; the
    /// instance is not parented to the container.
    /// </summary>
    public static GameObject createObject(GameObject container) {
        if (UserStrategy.IsShowFloatAd())
        {
            var prefab = Resources.Load<GameObject>("Prefabs/Ads/FloatVideoAd");
            if (prefab != null)
            {
                return Instantiate(prefab);
            }
        }
        return null;
    }
    void Awake()
    {
        gameObject.SetActive(true);
        // Zero scale hides the ad while leaving it active so Start and Update still run.
        gameObject.transform.localScale = Vector3.zero;

        string tffAds = AndroidAdBridge.Instance.GetTransferFlowAds();
        if (!string.IsNullOrEmpty(tffAds))
        {
            var tff = JsonUtility.FromJson<TransferFlowAd>(tffAds);
            if (tff != null && tff.offers != null && tff.offers.Length > 0)
            {
                adContent = AdContentManager.randomAdContent(tff.offers);
            }
        }
    }

    void Start()
    {
        // Without an eligible offer the object is deactivated and never shown.
        if (adContent == null)
        {
            gameObject.SetActive(false);
            return;
        }

        DownloadManager downloadMgr = new DownloadManager();
        downloadMgr.DownloadFile(adContent.videoUrl, OnDownloadCompleted);

        title.text = adContent.title;
        callToActionTxt.text = adContent.callToAction;
        callToAction.onClick.AddListener(OnAdClick);
    }

    void Update()
    {
        // isLoadedVideoOnPlayer makes this run once. If the download failed, the cached file is
        // absent and the video never loads.
        if (isLocalFileDownloaded && !isLoadedVideoOnPlayer)
        {
            isLoadedVideoOnPlayer = true;
            LoadVideoOnPlayer();

            if (isDownloadCurrently)
            {
                isDownloadCurrently = false;
                return; 
            }
        }
    }

    void LoadVideoOnPlayer()
    {
        if (adContent == null)
            return;

        // A new 360x360 render texture with a 16-bit depth buffer feeds the RawImage.
        videoPlayer.targetTexture = new RenderTexture(360, 360, 16);
        videoView.texture = videoPlayer.targetTexture;

        videoPlayer.url = DownloadManager.GetLocalFile(adContent.videoUrl);
        videoPlayer.prepareCompleted += OnVideoPrepared;
        videoPlayer.loopPointReached += OnEndReached;

        // Looping is enabled, so the player does not stop when it reaches the end.
        videoPlayer.isLooping = true;
        videoPlayer.Prepare();
    }

    void OnDestroy()
    {
        if(videoPlayer != null){
            videoPlayer.prepareCompleted -= OnVideoPrepared;
            videoPlayer.loopPointReached -= OnEndReached;
        }
    }


    void OnDownloadCompleted(bool isDownload){
        // Tests for the file on disk instead of trusting isDownload, because isDownload is also
        // false for an already-cached file.
        isLocalFileDownloaded = DownloadManager.IsFileExit(adContent.videoUrl);
        isDownloadCurrently = isDownload;
    }

    void OnVideoPrepared(VideoPlayer player)
    {
        isPrepared = true;

        //如果准备完成之前便调用ShowAtRandomPosition, Handler为null,则在此准备完,在进行handler
        if(floatVideoAdPositions != null){
            ShowWithAnim();
        }
    }

    /// <summary>
    /// Positions are stored first, so a later OnVideoPrepared can still show the ad at the chosen
    /// spot. An inactive object is moved but not shown.
    /// </summary>
    public void ShowAtRandomPosition(GameObject[] floatVideoAdPositions){
        this.floatVideoAdPositions = floatVideoAdPositions;
        int randomIndex = Random.Range(0, floatVideoAdPositions.Length);
        GameObject floatVideoAdPos = floatVideoAdPositions[randomIndex];
        this.transform.position = floatVideoAdPos.transform.position;

        if (!gameObject.activeSelf)
            return;
        
        // If the video is not prepared yet, OnVideoPrepared shows the ad later. The "show"
        // behavior is logged only on this branch.
        if(isPrepared){
            Timer.Schedule(0.1f, () =>
            {
                ShowWithAnim();
            }, this);
            FirebaseAnalyticsUtil.recordUserBehavior("Finish_Recomm_show_" + adContent.appId);
        }
    }

    void OnEndReached(VideoPlayer player)
    {
    }

    void ResumePlaying()
    {
        videoPlayer.Play();
    }

    void ShowWithAnim()
    {
        // Vector3.one/5/100 starts the scale at 0.002, which then grows to 0.01.
        gameObject.transform.localScale = Vector3.one / 5 / 100;
        CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;

        float time = 0.35f;

        // The tilt direction is chosen at random as +8 or −8 degrees and reused by ShakeAnim.
        rotation = Random.Range(0, 2) == 0 ? 8 : -8;

        Sequence showSequence = DOTween.Sequence();
        showSequence.Append(transform.DOScale(0.01f, time).SetEase(Ease.OutBack));
        showSequence.Join(canvasGroup.DOFade(1, time).SetEase(Ease.OutBack));
        showSequence.Join(transform.DOLocalRotate(new Vector3(0,0, rotation), time).SetEase(Ease.OutBack));
        showSequence.OnComplete(() =>
        {
            ResumePlaying();
            ShakeAnim();
        });
        // SetUpdate(true) runs the tween independent of Time.timeScale, so it animates even while
        // the game is paused.
        showSequence.SetUpdate(true);

        if (adContent != null)
            Reg.PlatformAPI.ReportEvent(CATE, ACT_SHOW, adContent.appId + "_" + adContent.id);

    }

    void ShakeAnim()
    {
        // With a rotation of 8, the angles go −11.2, 8.96, −6.72, 5.6 and then back to 8, after a
        // 1-second pause. SetLoops(-1) repeats this forever.
        float stepAngle = rotation * 1.4f;

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1);
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, -stepAngle), 0.1f));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, stepAngle * 0.8f), 0.12f));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, -stepAngle * 0.6f), 0.16f));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, stepAngle * 0.5f), 0.18f));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, rotation), 0.2f));

        sequence.SetLoops(-1);

        sequence.SetUpdate(true);
    }

    public void OnAdClick()
    {
        if (adContent == null)
            return;
        
        Reg.PlatformAPI.OpenInMarket(adContent.link);
        Reg.PlatformAPI.ReportEvent(CATE, ACT_CLICK, adContent.appId + "_" + adContent.id);
        Reg.PlatformAPI.TrackTrVideoAdClickLog(string.Format("{0}", adContent.appId), adContent.pkg, CATE, string.Format("{0}", adContent.id));
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_Recomm_click_" + adContent.appId);
    }

    /// <summary>
    /// Stops playback and hides the object; the object itself is not destroyed.
    /// </summary>
    public void Destroy()
    {
        if (videoPlayer != null) {
            videoPlayer.Stop();
        }
        gameObject.SetActive(false);
    }
}
