/*
 * Loops the arrow image up and down with a DOTween sequence that PlayAnim builds only once while
 * none exists, and StopAnim kills the sequence and puts the arrow back at its resting height of
 * 25.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArrowTip : MonoBehaviour
{
    [SerializeField] private Image barImage;
    [SerializeField] private Image arrowImage;
    
    private Sequence tweener;
    
    private void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void PlayAnim()
    {
        if (tweener == null)
        {
            tweener = DOTween.Sequence();
            tweener.Append(arrowImage.rectTransform.DOAnchorPosY(25 + 10, 0.25f));
            tweener.Append(arrowImage.rectTransform.DOAnchorPosY(25, 0.25f));
            // A loop count of -1 repeats the two 0.25 s legs (up to 35, back to 25) until the
            // sequence is killed.
            tweener.SetLoops(-1);
        }
    }

    public void StopAnim()
    {
        tweener.Kill();
        tweener = null;
        arrowImage.rectTransform.anchoredPosition = new Vector2(arrowImage.rectTransform.anchoredPosition.x, 25);
    }
}
