/*
 * Offers a fixed coin reward for watching a video: the watch button starts the shop video if it is
 * loaded, the ShopAdRewarded event grants the reward and closes the dialog, and closing runs the
 * caller's callback. Initialize wires the buttons and subscribes, WillClose unsubscribes and
 * invokes CloseAction, and Dispose clears the button listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopFreeCoinsDialogContext : DialogContext
{
    public System.Action CloseAction = null;

    public ShopFreeCoinsDialogContext(System.Action action = null)
    {
        CloseAction = action;
    }
}

/// <summary>
/// Unity adds a SpringAction automatically when this component is attached.
/// </summary>
[RequireComponent(typeof(SpringAction))]
public class ShopFreeCoinsDialog : DialogBase<ShopFreeCoinsDialogContext>
{
    [SerializeField] private Button watchButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Text msg;
    /// <summary>
    /// Used both in the message text, which reads "15 FREE COINS!", and as the amount granted, so
    /// one change updates both.
    /// </summary>
    private int rewardCoins = 15;

    private Sequence showLoadingSeq;

    public override DialogType DialogType => DialogType.ShopFreeCoinsDialog;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        watchButton.onClick.AddListener(OnWatchClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
        Reg.EventDispatcher.AddEventListener(AppEventType.ShopAdRewarded, "OnVideoReward", this);

        msg.text = string.Format("Watch a quick video to\nreceive <color=#fff001>{0} FREE COINS!</color>", rewardCoins);
    }

    public override void Dispose()
    {
        base.Dispose();
        watchButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    protected override void WillClose()
    {
        base.WillClose();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ShopAdRewarded, "OnVideoReward", this);
        // Runs on every close path, whether by reward or by the close button; a null context or a
        // null callback is skipped.
        if (dialogContext != null && dialogContext.CloseAction != null)
            dialogContext.CloseAction();
    }

    private void OnWatchClicked()
    {
        if (AppHintRewardAd.ShopAd.IsLoadedWhenShow())
            VideoController.Instance.TryLookVideo(VideoController.shopad);
        else
            DialogManager.ShowToast("Ads Not Ready");
    }

    private void OnVideoReward(AppEvent evt)
    {
        AddDiamondsDialog.AddDiamonds(rewardCoins);
        Close();
    }

    private void OnCloseClicked()
    {
        Close();
    }
}
