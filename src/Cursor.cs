/*
 * Blinks an underline image like a text cursor, using one looping DOTween sequence held in
 * tweener. StartAnim builds the loop only when none is running. SetAlpha, StopAnim and Dispose
 * kill the loop and clear the field, so a later StartAnim can build a fresh one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Cursor : MonoBehaviour
{
    [SerializeField] private Image underlineImage;

    private Sequence tweener;
    public void Dispose()
    {
        tweener.Kill();
        tweener = null;
    }

    public void SetAlpha(float alpha)
    {
        tweener.Kill();
        tweener = null;
        gameObject.SetActive(true);
        UnityUtil.SetAlpha(underlineImage, alpha);
    }

    public void StartAnim()
    {
        if (tweener == null && null != underlineImage)
        {
            gameObject.SetActive(true);
            // One cycle lasts 1 second: the underline is hidden for 0.4 s, then shown for 0.6 s.
            tweener = DOTween.Sequence();
            tweener.AppendCallback(() =>
                {
                    UnityUtil.SetAlpha(underlineImage, 0);
                });
            tweener.AppendInterval(0.4f);
            tweener.AppendCallback(() =>
                {
                    UnityUtil.SetAlpha(underlineImage, 1);
                });
            tweener.AppendInterval(0.6f);
            // -1 repeats the cycle forever, and SetUpdate(true) keeps it blinking even while
            // Time.timeScale is 0.
            tweener.SetLoops(-1, LoopType.Restart);
            tweener.SetUpdate(true);
        }
    }

    public void StopAnim()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
        gameObject.SetActive(false);
    }
}
