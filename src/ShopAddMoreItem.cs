/*
 * A button that, when clicked, dispatches SHOW_ALL_BUY_ITEM through the app event dispatcher and
 * reports an analytics event; its listeners are removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopAddMoreItem : MonoBehaviour
{
	[SerializeField]
	private Button button;

	private void Start()
	{
		button.onClick.AddListener(OnButtonClicked);
	}

	private void OnButtonClicked()
	{
		Reg.EventDispatcher.DispatchEvent(AppEventType.SHOW_ALL_BUY_ITEM);
		Reg.PlatformAPI.ReportRealTimeEvent("shop", "add_more_clk", "");
	}

	private void OnDestroy()
	{
		button.onClick.RemoveAllListeners();
	}
}
