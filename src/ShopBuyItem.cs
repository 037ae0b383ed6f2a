/*
 * Shows one purchasable shop offer. SetData stores a PayableUnit, writes the given price string,
 * fills every label and icon from the unit, and wires the caller's buy action to both the row
 * button and the buy button. UpdateView reads payableUnit, so it runs only after SetData has set
 * it. Dispose detaches those handlers and stops the particle effects.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ShopBuyItem : MonoBehaviour {
    [SerializeField] Button itemButton;
    [SerializeField] Button buyButton;
    [SerializeField] Image bombImage;
    [SerializeField] Image hintImage;
    [SerializeField] Image bigHintImage;
    [SerializeField] Text creditText;
    [SerializeField] Text bombText;
    [SerializeField] Text hintText;
    [SerializeField] Text bigHintText;
    [SerializeField] Text priceText;
    [SerializeField] Image banner;
    [SerializeField] Text bannerText;
    [SerializeField] Text bounsText;
    [SerializeField] Image coinIcon;
    [SerializeField] Image removeAdIcon;
    [SerializeField] Image coinCountBg;
    [SerializeField] Text removeAdText;
    [SerializeField] Image iconImg;
    [SerializeField] ParticleSystem[] particles;

    PayableUnit payableUnit;
    public Text PriceText => priceText;

    public void SetData (PayableUnit unit, string priceStr, UnityAction buyAction) {

        payableUnit = unit;
        priceText.text = priceStr;
        UpdateView ();
        // Clearing first keeps a reused row from also firing an earlier offer's action, so each
        // tap calls buyAction once.
        itemButton.onClick.RemoveAllListeners ();
        buyButton.onClick.RemoveAllListeners ();
        itemButton.onClick.AddListener (buyAction);
        buyButton.onClick.AddListener (buyAction);
    }

    void UpdateView () {
        creditText.text = payableUnit.Credits.ToString ();
        bombText.text = $"x {payableUnit.Bombs}";
        hintText.text = $"x {payableUnit.Hints}";
        bigHintText.text = $"x {payableUnit.BigHints}";
        // An item icon shows only for a positive count; for example Bombs = 0 hides the bomb image
        // while its text still reads "x 0".
        bombImage.gameObject.SetActive (payableUnit.Bombs > 0);
        hintImage.gameObject.SetActive (payableUnit.Hints > 0);
        bigHintImage.gameObject.SetActive (payableUnit.BigHints > 0);
        // A null or empty Banner hides the banner.
        banner.gameObject.SetActive (!string.IsNullOrEmpty (payableUnit.Banner));
        bannerText.text = payableUnit.Banner;
        bounsText.text = payableUnit.Bouns;
        coinCountBg.gameObject.SetActive (payableUnit.Credits > 0);
        // Remove-ads units swap the coin icon for the remove-ads icon and text.
        if (payableUnit.IsNoAdUnit ()) {
            removeAdIcon.gameObject.SetActive (true);
            coinIcon.gameObject.SetActive (false);
            removeAdText.gameObject.SetActive (true);
            iconImg.SetActive (true);
        } else {
            removeAdIcon.gameObject.SetActive (false);
            coinIcon.gameObject.SetActive (true);
            removeAdText.gameObject.SetActive (false);
            iconImg.SetActive (true);
        }
    }

    /// <summary>
    /// Texts and icons keep their last values; only handlers and particles are reset.
    /// </summary>
    public void Dispose () {
        itemButton.onClick.RemoveAllListeners ();
        buyButton.onClick.RemoveAllListeners ();
        foreach (var item in particles) {
            item.Stop ();
        }
    }
}
