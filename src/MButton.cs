/*
 * Button subclass with tweened feedback. A scale punch runs before the click callback, a pop-in
 * plays on enable, and disabling plays the punch before setting the enabled flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MButton : Button
{
    Tweener tweener;
    float aniDuration = 0.3f;

    public void PlayClickAnimation(System.Action onCompleted)
    {
        Debug.LogWarning("M");

        // Taps that arrive while the previous punch is still playing are ignored, and their
        // callback never runs.
        if (null == tweener || !tweener.IsPlaying())
        {
            if (null != tweener) tweener.Kill();
            tweener = transform.DOPunchScale(Vector2.one * 0.1f, aniDuration, 20, 0f)
                .SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    transform.localScale = Vector3.one;
                    onCompleted.Invoke();
                })
                .SetAutoKill(false);
        }
    }

    public void PlayEnableAnimation(System.Action onCompleted = null)
    {
        Debug.LogWarning("M");

        // The object starts at scale zero so that DOScale grows it to full size over half the
        // duration, 0.15 s.
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        DOTween.Sequence().Append(transform.DOScale(1f, aniDuration / 2).SetEase(Ease.OutBack)).OnComplete(() =>
        {
            onCompleted?.Invoke();
        });
    }

    public void PlayDisableAnimation(System.Action onCompleted = null, bool confirmDis = true)
    {
        Debug.LogWarning("M");

        PlayClickAnimation(() =>
        {
            onCompleted?.Invoke();
            // With confirmDis true the button stays disabled after the callback; with false it is
            // re-enabled.
            enabled = !confirmDis;
        });
    }
}
