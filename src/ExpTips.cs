/*
 * Shows a tip text: it fades in over 0.1 s, holds for 3 s, then fades out over 0.1 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ExpTips : MonoSingleton<ExpTips>
{
    [SerializeField]
    private CanvasGroup alpha;

    [SerializeField]
    private Text tips;

    private Sequence showSequence;

    public void ShowMessage(string message)
    {
        tips.text = message;
        if (showSequence != null)
        {
            // A new message restarts the cycle from the current alpha, so rapid calls keep the tip
            // visible.
            showSequence.Kill();
        }
        showSequence = DOTween.Sequence();
        showSequence.Append(alpha.DOFade(1, 0.1f));
        showSequence.AppendInterval(3);
        showSequence.Append(alpha.DOFade(0, 0.1f));
    }
}
