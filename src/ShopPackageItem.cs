/*
 * Fills one shop package tile from a PayableUnit. SetData stores the unit, shows the given price,
 * refreshes the view and binds both the tile and its buy button to one purchase action. UpdateView
 * writes the item counts, hides rows whose count is zero, and picks the banner text and icon from
 * the bundle name. Dispose removes the listeners and stops the tile's particle effects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopPackageItem : MonoBehaviour
{
    [SerializeField] private Button itemButton;
    [SerializeField] private Button buyButton;
    [SerializeField] private RectTransform hammerRect;
    [SerializeField] private RectTransform hintRect;
    [SerializeField] private RectTransform bigHintRect;

    [SerializeField] private Text creditText;
    [SerializeField] private Text hammerText;
    [SerializeField] private Text hintText;
    [SerializeField] private Text bigHintText;
    [SerializeField] private Text priceText;
    public Text PriceText { get => priceText; }

    [SerializeField] private Image banner;
    [SerializeField] private Text bannerText;
    [SerializeField] private Image packageIcon;
    [SerializeField] private Text bonusText;

    [SerializeField] private Sprite[] packageIconSprites;
    [SerializeField] private ParticleSystem[] particles;

    /// <summary>
    /// The switch in UpdateView uses indexes 0 to 2 of this array.
    /// </summary>
    private string[] bannerStrings = new string[] { "Sale", "Most\nPopular", "Best\nValue" };

    private PayableUnit payableUnit;

    public void SetData(PayableUnit unit, string priceStr, UnityAction buyAction)
    {
        payableUnit = unit;
        priceText.text = priceStr;
        UpdateView();

        // Listeners are cleared before adding so that a reused tile does not stack purchase
        // handlers. A tap on the tile or on the buy button runs the same action.
        itemButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
        itemButton.onClick.AddListener(buyAction);
        buyButton.onClick.AddListener(buyAction);
    }

    private void UpdateView()
    {
        creditText.text = payableUnit.Credits.ToString();
        hammerText.text = $"x {payableUnit.Bombs}";
        hintText.text = $"x {payableUnit.Hints}";
        bigHintText.text = $"x {payableUnit.BigHints}";
        // A row appears only for a count above zero; with Bombs at 0 the hammer row is hidden even
        // though its text is still set to "x 0".
        hammerRect.gameObject.SetActive(payableUnit.Bombs > 0);
        hintRect.gameObject.SetActive(payableUnit.Hints > 0);
        bigHintRect.gameObject.SetActive(payableUnit.BigHints > 0);
        bonusText.text = payableUnit.Bouns;
        // The name has to match exactly. A name not listed leaves the banner and icon as they were
        // before. The switch indexes packageIconSprites up to 5, so it needs at least six sprites.
        switch (payableUnit.Bouns)
        {
            case "Beginner's Bundle":
                banner.gameObject.SetActive(true);
                bannerText.text = bannerStrings[0];
                packageIcon.sprite = packageIconSprites[0];
                break;
            case "Big Bundle":
                banner.gameObject.SetActive(false);
                packageIcon.sprite = packageIconSprites[1];
                break;
            case "Super Bundle":
                banner.gameObject.SetActive(true);
                bannerText.text = bannerStrings[1];
                packageIcon.sprite = packageIconSprites[2];
                break;
            case "Mega Bundle":
                banner.gameObject.SetActive(false);
                packageIcon.sprite = packageIconSprites[3];
                break;
            case "Giant Bundle":
                banner.gameObject.SetActive(false);
                packageIcon.sprite = packageIconSprites[4];
                break;
            case "VIP Bundle":
                banner.gameObject.SetActive(true);
                bannerText.text = bannerStrings[2];
                packageIcon.sprite = packageIconSprites[5];
                break;
            // All four sale names hide the banner and reuse icon index 2, the same icon as Super
            // Bundle.
            case "Special Sale":
            case "Lucky Sale":
            case "Big Sale":
            case "Super Large Sale":
                banner.gameObject.SetActive(false);
                packageIcon.sprite = packageIconSprites[2];
                break;
        }
        // Resizes the icon to the chosen sprite's own pixel size.
        packageIcon.SetNativeSize();
    }

    public void Dispose()
    {
        itemButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
        foreach (var particle in particles)
        {
            particle.Stop();
        }
    }
}
