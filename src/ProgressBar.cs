/*
 * Copies a 0–1 value into an image's fill amount every frame, in edit mode as well, so changes
 * made in the inspector show at once.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;


[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
    [Range(0,1)]
    [SerializeField]
    public float value;

    [SerializeField]
    private Image valueImage;

    private void Update()
    {
        // Clamps values set from code, so 1.4 becomes 1 and -0.2 becomes 0.
        value = value < 0 ? 0 : value > 1 ? 1 : value;
        valueImage.fillAmount = value;
    }
}
