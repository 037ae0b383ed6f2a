/*
 * Enables or disables the hint button and shows its particles only while it can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeHintButton : MonoBehaviour
{
    public Button MyButton;
    [SerializeField]
    private ParticleSystem particles;

    public void SetInteractable(bool interactable)
    {
        MyButton.interactable = interactable;
        particles.gameObject.SetActive(interactable);
    }
}
