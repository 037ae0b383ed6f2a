/*
 * A guide hand that taps on a point of the screen. PlayHandClickAnim shows the hand at the point
 * and repeats a press (shrink, hold, grow back, pause) until the hand is hidden. SetActive shows
 * or hides the hand; hiding stops the tapping.
 */
using DG.Tweening;
using UnityEngine;

public class HandAnim : MonoBehaviour
{
    private Sequence tweener;

    public void SetActive(bool active)
    {
        if (!active)
        {
            StopAnim();
        }
        gameObject.SetActive(active);
    }

    public void PlayHandClickAnim(Vector3 position)
    {
        StopAnim();
        gameObject.SetActive(true);
        transform.position = position;
        transform.localScale = Vector3.one;

        tweener = DOTween.Sequence();
        tweener.Append(transform.DOScale(0.8f, 0.15f));
        tweener.AppendInterval(0.2f);
        tweener.Append(transform.DOScale(1f, 0.15f));
        tweener.AppendInterval(0.5f);
        tweener.SetLoops(-1);
    }

    private void StopAnim()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    private void OnDestroy()
    {
        StopAnim();
    }
}
