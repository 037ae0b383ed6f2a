/*
 * Shows a lucky-spin diamond prize and lets the player either close the dialog to take the base
 * amount or watch a rewarded video to take the amount times the multiplier. Initialize reads the
 * context, picks the icon, starts the endless light spin, wires both buttons and subscribes to the
 * rewarded and closed app events, and WillClose stops the spin and undoes that wiring. The
 * isRewarded flag is shared between the two event handlers: the rewarded event sets it and the
 * closed event reads and clears it. As a result, the multiplied prize is paid only if the reward
 * arrives before the video closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.Events;

#pragma warning disable 649

public class AdRewardDialog : DialogBase<AdRewardDialogContext>
{
     [SerializeField]
     private Button closeButton;

     [SerializeField]
     private Button watchAdButton;

     [SerializeField]
     private Image videoImage;

     [SerializeField]
     private Image videoLoadingImage;

     [SerializeField]
     private Text tipText;

     [SerializeField]
     private Image iconImage;

     [SerializeField]
     private Text bonusText;

     [SerializeField]
     private Image light;

     [SerializeField]
     private Sprite[] iconSprites;

     /// <summary>
     /// Base prize from the context. Closing pays it as it is, and a rewarded video pays it times
     /// multiplier.
     /// </summary>
     private int diamonds;
     private int multiplier;
     /// <summary>
     /// Cleared as soon as it is used, so a second closed event cannot pay the prize twice.
     /// </summary>
     private bool isRewarded;
     private bool shouldLaunchLuckySpin;
     private Sequence mySequence;

     public override DialogType DialogType
     {
         get { return DialogType.AdRewardDialog; }
     }

     public override void Initialize(DialogContext context)
     {
         base.Initialize(context);

         diamonds = dialogContext.Diamonds;
         multiplier = dialogContext.Multiplier;
         shouldLaunchLuckySpin = dialogContext.ShouldLaunchLuckySpin;
         // For example, a multiplier of 3 shows "GET X3".
         tipText.text = string.Format("GET X{0}", multiplier);
         bonusText.text = string.Format("{0}", diamonds);
         // Each of the four pack results selects one entry of iconSprites, so that array needs at
         // least four sprites. Any other result leaves the sprite the image already has.
         switch (dialogContext.Result)
         {
             case LuckySpinResult.DiamondPackA:
                 iconImage.sprite = iconSprites[0];
                 break;
             case LuckySpinResult.DiamondPackB:
                 iconImage.sprite = iconSprites[1];
                 break;
             case LuckySpinResult.DiamondPackC:
                 iconImage.sprite = iconSprites[2];
                 break;
             case LuckySpinResult.DiamondPackD:
                 iconImage.sprite = iconSprites[3];
                 break;

         }
         // Resizes the image to the chosen sprite's own pixel size, since the pack icons can
         // differ in size.
         iconImage.SetNativeSize();
         RotateAnim();

         closeButton.onClick.AddListener(OnCloseClicked);
         watchAdButton.onClick.AddListener(OnWatchAdClicked);

         // Ad readiness is checked once, when the dialog opens. The button and the loading image
         // are not updated again in this class.
         bool isReady = AppHintRewardAd.LuckySpin.IsLoadedWhenShow();
         // Handlers are registered by method name as a string, so renaming OnLuckySpinRewarded or
         // OnLuckySpinClosed breaks the link. These calls must match the RemoveEventListener calls
         // in WillClose.
         Reg.EventDispatcher.AddEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this);
         Reg.EventDispatcher.AddEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this);

         watchAdButton.interactable = isReady;
         videoImage.gameObject.SetActive(isReady);
         videoLoadingImage.gameObject.SetActive(!isReady);

         FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_coinspopup_show");
     }

     protected override void WillClose()
     {
         // Pairs with the AddListener calls in Initialize, so handlers do not pile up if the
         // dialog is opened again.
         closeButton.onClick.RemoveAllListeners();
         watchAdButton.onClick.RemoveAllListeners();

         Reg.EventDispatcher.RemoveEventListener(AppEventType.LuckySpinRewarded, "OnLuckySpinRewarded", this);
         Reg.EventDispatcher.RemoveEventListener(AppEventType.LuckySpinClosed, "OnLuckySpinClosed", this);
         mySequence.Kill();

         base.WillClose();
     }

     private void OnCloseClicked()
     {
         // Pays the base amount with no multiplier.
         Close();
         AddDiamondsDialog.AddDiamonds(diamonds);

         FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_coinspopup_close");
     }

     private void OnWatchAdClicked()
     {
         // Both branches do the same thing and differ only in the placement tag passed to
         // TryLookVideo. Disabling the button once a video starts stops a second request while it
         // plays.
         if (shouldLaunchLuckySpin)
         {
            if (VideoController.Instance.TryLookVideo("lucky_spin_notify"))
            {
                watchAdButton.interactable = false;
            }
            else
            {
                Reg.PlatformAPI.ShowToast("Ads Not Ready!");
            }
         }
         else
         {
             if (VideoController.Instance.TryLookVideo("lucky_spin"))
             {
                 watchAdButton.interactable = false;
             }
             else
             {
                 Reg.PlatformAPI.ShowToast("Ads Not Ready!");
             }
         }

         FirebaseAnalyticsUtil.recordUserBehavior("Play_luckspin_coinspopup_btn_click");
     }

     private void OnLuckySpinRewarded(AppEvent evt)
     {
         isRewarded = true;
     }

     /// <summary>
     /// The dialog always closes here. The multiplied prize is paid only if the rewarded event came
     /// first: for example, 50 diamonds with a multiplier of 3 pays 150, while a skipped video pays
     /// nothing.
     /// </summary>
     private void OnLuckySpinClosed(AppEvent evt)
     {
         Close();

         if (isRewarded)
         {
             isRewarded = false;
             AddDiamondsDialog.AddDiamonds(diamonds * multiplier);
         }
     }

     /// <summary>
     /// Follows the same set-then-consume pattern as the lucky-spin handlers above.
     /// </summary>
     private void OnLuckySpinNotifyVideoRewarded(AppEvent evt)
     {
        isRewarded = true;
     }

     private void OnLuckySpinNotifyVideoClosed(AppEvent evt)
     {
         Close();

         if (isRewarded)
         {
             isRewarded = false;
             AddDiamondsDialog.AddDiamonds(diamonds * multiplier);
         }
     }

     /// <summary>
     /// Turns the light in two linear 180-degree halves of 2.2 s each, so one full turn takes 4.4
     /// s. A loop count of -1 repeats it without end. A single rotate to -360 in Fast mode would
     /// take the shortest path, which is no turn at all.
     /// </summary>
     private void RotateAnim()
     {
         mySequence = DOTween.Sequence();
         mySequence.Append(light.transform.DORotate(new Vector3(0, 0, -180), 2.2f, RotateMode.Fast).SetEase(Ease.Linear));
         mySequence.Append(light.transform.DORotate(new Vector3(0, 0, -360), 2.2f,RotateMode.Fast).SetEase(Ease.Linear));
         mySequence.SetLoops(-1);
     }
}
