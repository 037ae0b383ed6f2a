/*
 * Shows a pointing guide image that fades in to 0.8 alpha and then taps in place without end.
 * Initialize must run first to fetch the Image. StopGuide and Dispose both kill the fade and the
 * loop, and StopGuide also hides the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideHand : MonoBehaviour
{
    public RectTransform MyRectTransform;
    private Image img;
    private Sequence tweener;

    public virtual void Initialize()
    {
        img = this.gameObject.GetComponent<Image>();
    }

    public virtual void Dispose()
    {
        img.DOKill();
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    public void ShowGuide()
    {
        UnityUtil.SetAlpha(img, 0);
        gameObject.SetActive(true);
        MyRectTransform.localScale = 0.8f * Vector3.one;
        img.DOFade(0.8f, 0.2f).OnComplete(StartLoop);
    }

    /// <summary>
    /// Loops from wherever the hand sits when the fade ends: it nudges 0.1 world units up and left
    /// while shrinking, then returns. SetUpdate(true) keeps the loop running when Time.timeScale is
    /// 0.
    /// </summary>
    private void StartLoop()
    {
        Vector3 originPos = MyRectTransform.position;

        Vector3 endPos = new Vector3(originPos.x - 0.1f, originPos.y + 0.1f, originPos.z);
        tweener = DOTween.Sequence();
        tweener.Append(MyRectTransform.DOMove(endPos, 0.1f));
        tweener.Append(MyRectTransform.DOScale(0.7f, 0.1f));
        tweener.AppendInterval(0.2f);
        tweener.Append(MyRectTransform.DOScale(0.8f, 0.1f));
        tweener.Append(MyRectTransform.DOMove(originPos, 0.1f));
        tweener.AppendInterval(0.5f);
        tweener.SetLoops(-1);
        tweener.SetUpdate(true);
    }

    public void StopGuide()
    {
        img.DOKill();
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }

        gameObject.SetActive(false);
    }
}
