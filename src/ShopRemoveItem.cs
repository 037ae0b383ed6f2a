/*
 * Binds a shop tile and its buy button to one purchase action, first replacing any listeners added
 * earlier; Dispose removes them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopRemoveItem : MonoBehaviour
{
    [SerializeField] private Button itemButton;
    [SerializeField] private Button buyButton;

    /// <summary>
    /// This field is public, so callers can read which unit the tile sells.
    /// </summary>
    public PayableUnit payableUnit;

    public void SetData(PayableUnit unit, UnityAction buyAction)
    {
        payableUnit = unit;
        itemButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
        itemButton.onClick.AddListener(buyAction);
        buyButton.onClick.AddListener(buyAction);
    }

    public void Dispose()
    {
        itemButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
    }
}
