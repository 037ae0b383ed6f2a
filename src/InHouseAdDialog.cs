using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InHouseAdDialogContext : DialogContext
{
    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }

    public InHouseAdDialogContext() : base((MessageTracking)null)
    {
    }
}

public class InHouseAdDialog : DialogBase<InHouseAdDialogContext>
{
    public const string L_CATE = "iha";
    public const string L_SHOW = "show";
    public const string L_CLICK = "click";


    public Image largeImg;
    public Button playBtn;

    AdContent adContent;

    public override DialogType DialogType
    {
        get
        {
            return global::DialogType.InHouseAdDialog;
        }
    }

    public static void ShowAd(InHouseAdLargeImg inHouseAdLargeImg) {

        // STACK is the show option passed to the dialog manager.
        DialogManager.ShowDialog(global::DialogType.InHouseAdDialog, new InHouseAdDialogContext { InHouseAdLargeImg = inHouseAdLargeImg}, DialogShowOption.STACK);
    }
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Requires a context whose InHouseAdLargeImg has a non-null adContent; otherwise this
        // throws.
        adContent = this.dialogContext.InHouseAdLargeImg.adContent;
        playBtn.onClick.AddListener(OnPlayBtnClick);

        Reg.PlatformAPI.ReportEvent(L_CATE, L_SHOW, adContent.appId + "_" + adContent.id);
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_all_level_recomm_show_" + adContent.appId);
    }

    void Start()
    {
        string url = dialogContext.InHouseAdLargeImg.GetImageUrl();
        StartCoroutine(LoadImage(url));
    }

    IEnumerator LoadImage(string url)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            // On a load error the sprite is left as it was.
            if (string.IsNullOrEmpty(www.error))
            {
                // The pivot (0,0) anchors the sprite at its bottom-left corner.
                largeImg.sprite = Sprite.Create(www.texture,
                    new Rect(0, 0, www.texture.width, www.texture.height), 
                    new Vector2(0, 0));
            }
        }
    }

    public void OnPlayBtnClick() {

        SoundHelper.Button();

        Reg.PlatformAPI.OpenInMarket(adContent.link);
        Reg.PlatformAPI.ReportEvent(L_CATE, L_CLICK, adContent.appId + "_" + adContent.id);
        Reg.PlatformAPI.TrackTrVideoAdClickLog(string.Format("{0}", adContent.appId), adContent.pkg, L_CATE, string.Format("{0}", adContent.id));

        // The close waits 1 second after opening the store.
        Timer.Schedule(1f, () =>
        {
            Close();
        }, this);
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_all_level_recomm_click_" + adContent.appId);
    }
}
