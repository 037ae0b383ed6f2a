/*
 * Shows how many more coins the player needs; SetCoins(50) produces "You need 50 more coins".
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopNeedCoinsItem : MonoBehaviour
{
	[SerializeField]
	private Text text;

	public void SetCoins(int coin)
	{
		text.text = string.Format("You need {0} more coins", coin);
	}
}
