/*
 * Animates a hint marker from one point to another along an upward arc, fading it in and pulsing
 * its scale, then destroys its own GameObject. StartWith builds one DOTween sequence whose steps
 * run in order, with a full spin laid over it from its start.
 */
using DG.Tweening;
using UnityEngine;

public class HintAnim : MonoBehaviour
{
    public RectTransform MyTransform;
    [SerializeField] protected RectTransform containerTransform;
    [SerializeField] protected CanvasGroup canvasGroup;
    protected Sequence tweener;

    public void StartWith(Vector3 fromPosition, Vector3 toPosition, TweenCallback callback = null)
    {
        var middle = (fromPosition + toPosition) * 0.5f;
        // The middle point is raised 1.5 units above the midpoint, so the path bows upward.
        var path = PathGenerator.GetSmoothPoints(new[] {fromPosition, middle + Vector3.up * 1.5f, toPosition}, 20);

        canvasGroup.alpha = 0;
        containerTransform.position = fromPosition;
        tweener = DOTween.Sequence();

        tweener.Append(containerTransform.DOPath(path.ToArray(), 0.75f));
        tweener.Join(canvasGroup.DOFade(0.8f, 0.4f).SetDelay(0.1f));

        if (callback != null)
        {
            tweener.AppendCallback(callback);
        }

        tweener.Append(containerTransform.DOScale(new Vector3(1.25f, 1.25f, 1f), 0.15f));

        var anglerTween = DOTween.Sequence();
        anglerTween.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 135, 0.2f));
        anglerTween.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 135, 0.2f));
        anglerTween.Append(containerTransform.DOBlendableLocalRotateBy(Vector3.forward * 90, 0.15f));
        // 135 + 135 + 90 makes one 360-degree turn over 0.55 s, running alongside the 0.75 s path.
        tweener.Insert(0.0f, anglerTween);
        
        tweener.Append(containerTransform.DOScale(1.0f * Vector3.one, 0.1f));
        tweener.Join(canvasGroup.DOFade(0.6f, 0.1f));

        tweener.OnComplete(() => { Destroy(gameObject); });
    }
}
