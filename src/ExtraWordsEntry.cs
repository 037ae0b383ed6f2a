/*
 * Exposes the entry button's click event so callers can add and remove their own handlers; a
 * handler must be removed with the same delegate it was added with.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordsEntry : MonoBehaviour
{
    [SerializeField] private Button triggerButton;
    [SerializeField] private Image lightImage;
    [SerializeField] private Image iconImage;
    
    public void RegisterAction(UnityAction action)
    {
        triggerButton.onClick.AddListener(action);
    }

    public void UnregisterAction(UnityAction action)
    {
        triggerButton.onClick.RemoveListener(action);
    }
}
