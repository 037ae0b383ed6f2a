/*
 * Adds OnBtnClicked as a click listener on the assigned CoinBtn in Start, and removes all of the
 * button's click listeners when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCanvasBtn : MonoBehaviour
{
	private void Start()
	{
		this.CoinBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnBtnClicked));
	}

	private void OnDestroy()
	{
		this.CoinBtn.onClick.RemoveAllListeners();
	}

	private void OnBtnClicked()
	{
	}

	[SerializeField]
	public Button CoinBtn;
}
