/*
 * Drives the shop's watch-ad entry, persisting whether the one-time free claim is used under the
 * key shop_free_coin. The first tap grants 25 diamonds with no ad, then switches the button to
 * WATCH. Later taps play the shop reward ad if it is loaded, or show a toast otherwise.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class ShopWatchAd : MonoBehaviour
{

    public Button watchButton;
    public Image videoImage;
    public Text numText;
    public Text ButtonText;

    public void Start()
    {
        // Shows the same 25 that the free claim grants.
        numText.text = "25";
        // The claim is still free while the saved flag is unset (false by default).
        bool isFree = !CPlayerPrefs.GetBool("shop_free_coin", false);
        ButtonText.text = isFree ? "FREE" : "WATCH";
        videoImage.gameObject.SetActive(!isFree);
    }
    public void ShowButton()
    {
        watchButton.interactable = true;
    }

    public void HideButton()
    {
        watchButton.interactable = false;
    }

    public void OnWatchADButtonClick()
    {

        SoundHelper.Button();

        if (!CPlayerPrefs.GetBool("shop_free_coin", false))
        {

            AddDiamondsDialog.AddDiamonds(25, null);
            CPlayerPrefs.SetBool("shop_free_coin", true);
            // Saved right away so the free claim cannot repeat after a restart.
            CPlayerPrefs.Save();
            ButtonText.text = "WATCH";
            videoImage.gameObject.SetActive(true);
            // After the free claim the button works only if an ad is already loaded.
            watchButton.interactable = AppHintRewardAd.ShopAd.IsLoadedWhenShow();
            return;
        }


        if (AppHintRewardAd.ShopAd.IsLoadedWhenShow())
        {
            VideoController.Instance.TryLookVideo("shopad");
            // Disabled while the ad plays so it cannot be started twice.
            HideButton();
            Reg.PlatformAPI.ReportEvent("shop", "watch_ad", "1");
            UserBehaviorUtil.TrackUserBehavior("shop", "watch_ad");
        }
        else
        {
            DialogManager.ShowToast("Ads Not Ready");
            Reg.PlatformAPI.ReportEvent("shop", "watch_ad", "0");
        }
    }
}
