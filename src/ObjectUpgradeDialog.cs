/*
 * Offers an upgrade of dialogContext.unlockObject in exchange for watching a rewarded video.
 * Initialize fills in the object's sprite and descriptions, wires the buttons and subscribes to
 * the ObjectUpgrade video events. The watch button stays disabled behind a loading image until a
 * video is ready. OnVideoReward sets isRewarded, and OnVideoClosed then replaces this dialog with
 * UpgradeSucceedDialog, passing the context callback on to it. WillClose undoes every subscription
 * and calls the callback itself only when no reward was earned.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ObjectUpgradeDialog : DialogBase<UpgradeDialogContext>
{
    [SerializeField] private Button watchAdButton;
    [SerializeField] private Image loadingImg;
    [SerializeField] private Image videoIconImg;
    [SerializeField] private Button nothanksButton;
    [SerializeField] private Image objectImage;

    [SerializeField] private Text normalDesc;
    [SerializeField] private Text upgradeDesc;

    /// <summary>
    /// Set only by OnVideoReward. It decides whether OnVideoClosed opens the success dialog and
    /// whether WillClose runs the callback.
    /// </summary>
    private bool isRewarded;

    public override DialogType DialogType
    {
        get { return DialogType.ObjectUpgradeDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // The ad state is read once here. If the video finishes loading while the dialog is open,
        // OnVideoLoaded later flips the same three widgets.
        var loaded = AppHintRewardAd.ObjectUpgrade.IsLoadedWhenShow();
        watchAdButton.interactable = loaded;
        loadingImg.gameObject.SetActive(!loaded);
        videoIconImg.gameObject.SetActive(loaded);

        objectImage.sprite = ObjectList.Instance.GetDropObjectSprite(dialogContext.unlockObject);
        if (dialogContext.unlockObject.GetAssetName().Equals("item_headset"))
        {
            // For this one asset, a zero-duration tween sets the image scale to 1.5. SetNativeSize
            // below changes the rect size, not this scale.
            objectImage.rectTransform.DOScale(1.5f, 0);
        }
        objectImage.SetNativeSize();
        normalDesc.text = dialogContext.unlockObject.GetDesc();
        upgradeDesc.text = dialogContext.unlockObject.GetUpgradeDesc();

        nothanksButton.onClick.AddListener(OnNoThxsClicked);
        watchAdButton.onClick.AddListener(OnWatchAdClicked);

        // Handlers are registered by method name, so these strings must keep matching the private
        // methods below. WillClose removes the same three pairs.
        Reg.EventDispatcher.AddEventListener(AppEventType.ObjectUpgradeLoaded, "OnVideoLoaded", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ObjectUpgradeRewarded, "OnVideoReward", this);
        Reg.EventDispatcher.AddEventListener(AppEventType.ObjectUpgradeClosed, "OnVideoClosed", this);

        Reg.PlatformAPI.ReportEvent("upgrade", "show", loaded.ToString());
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_show");
    }

    protected override void WillClose()
    {
        base.WillClose();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ObjectUpgradeLoaded, "OnVideoLoaded", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ObjectUpgradeRewarded, "OnVideoReward", this);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ObjectUpgradeClosed, "OnVideoClosed", this);
        nothanksButton.onClick.RemoveAllListeners();
        watchAdButton.onClick.RemoveAllListeners();
        // When rewarded, the callback is handed to UpgradeSucceedDialog instead, so it is not
        // called here as well.
        if (dialogContext != null && dialogContext.callback != null && !isRewarded)
        {
            dialogContext.callback();
        }
    }

    /// <summary>
    /// The callback of "x" button clicked.
    /// </summary>
    public void OnCloseClicked()
    {
        Close();
        Reg.PlatformAPI.ReportEvent("upgrade", "close", "");
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_close");
    }

    /// <summary>
    /// The callback of "NO, thx" button clicked.
    /// </summary>
    public void OnNoThxsClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_no_thxs");
    }

    private void OnWatchAdClicked()
    {
        // Readiness is checked again at click time rather than relying on the button state. The
        // click is reported in both branches.
        if (AppHintRewardAd.ObjectUpgrade.IsLoadedWhenShow())
        {
            VideoController.Instance.TryLookVideo("objectupgrade");
        }
        else
        {
            DialogManager.ShowToast("Ads Not Ready");
        }

        Reg.PlatformAPI.ReportEvent("upgrade", "click_btn", "");
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_objectupgrade_btn_click");
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        watchAdButton.interactable = true;
        loadingImg.gameObject.SetActive(false);
        videoIconImg.gameObject.SetActive(true);
        Reg.PlatformAPI.ReportEvent("upgrade", "wait_loaded", "");
    }

    private void OnVideoReward(AppEvent evt)
    {
        isRewarded = true;
        Reg.PlatformAPI.ReportEvent("upgrade", "reward", "");
    }

    private void OnVideoClosed(AppEvent evt)
    {
        // A close without a reward leaves this dialog open.
        if (isRewarded)
        {
            Close();
            DialogManager.ShowDialog(DialogType.UpgradeSucceedDialog,
                new UpgradeSucceedDialogContext
                {
                    callback = dialogContext.callback
                }, DialogShowOption.STACK);
        }
    }

    public override bool Closable()
    {
        return false;
    }
}
