/*
 * Shows one PayableUnit's price, credits and no-ads badge, and its buy button starts payment for
 * that unit and reports the click. SetData must run before any click, because the handler reads
 * PayableUnit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
	public RectTransform MyTransform;

	[SerializeField]
	private Image coinImage;

	[SerializeField]
	private Image noAdFlagIcon;

	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Text coinsText;

	[SerializeField]
	private Text extraText;

	[SerializeField]
	private Button buyButton;

	[SerializeField]
	private Sprite[] stateSprites;

	[SerializeField]
	private Sprite[] coinsSprites;

	public PayableUnit PayableUnit { get; protected set; }

	private void Awake()
	{
		buyButton.onClick.AddListener(OnBuyClicked);
	}

	private void OnDestroy()
	{
		buyButton.onClick.RemoveAllListeners();
	}

	public void SetData(PayableUnit unit, string priceStr, UnityAction unityAction)
	{
		PayableUnit = unit;
		// The platform's store price is preferred. When it is null or empty, the catalogue price
		// is shown with two decimals, so 4.99 becomes "$ 4.99".
		string skuPrice = Reg.PlatformAPI.GetSkuPrice(PayableUnit.Sku);
		if (string.IsNullOrEmpty(skuPrice))
		{
			priceText.text = $"$ {PayableUnit.Price:F2}";
		}
		else
		{
			priceText.text = skuPrice;
		}
		noAdFlagIcon.gameObject.SetActive(PayableUnit.IsNoAdUnit());
		coinsText.text = $"{PayableUnit.Credits}";
	}

	private void OnBuyClicked()
	{
		// Payment is started first; the sound and the two analytics reports follow.
		MonoSingleton<PaymentController>.Instance.GotoPayment(PayableUnit);
		SoundHelper.Button();
		Reg.PlatformAPI.ReportEvent("shop", "click", PayableUnit.Sku);
		UserBehaviorUtil.TrackUserBehavior("shop", "click", PayableUnit.Sku);
	}

	public void Dispose()
	{
	}
}
