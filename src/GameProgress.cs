/*
 * The escape-tunnel progress panel shown after a level's drama. SetData works out, for the tool
 * in use, how far the tunnel grew with this level and how long it is now, in inches up to level
 * 41, feet up to level 71 and yards after that (as RunAwayDialog counts them), and where the
 * progress bar moves from and to. PlayAppearAnim fades the panel in, types both lines, fills the
 * bar, calls the callback and holds the panel for a moment; the caller owns the returned
 * sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameProgress : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text toolNameText;

    [SerializeField]
    private Text todayProgressText;

    [SerializeField]
    private Text overallProgressText;

    [SerializeField]
    private ProgressBar progressBar;

    private string todayProgressStr;
    private string overallProgressStr;
    private float startProgress;
    private float endProgress;

    public void SetData(ToolVO toolVo, int levelOrder)
    {
        float speed = toolVo != null ? toolVo.Speed : 0f;
        float dugLength = ObjectManager.CurrentTunnelLength;
        float totalLength = ObjectManager.TotalTunnelLength;

        string unit;
        float unitLength;
        if (levelOrder <= 41)
        {
            unit = "inch";
            unitLength = 1f;
        }
        else if (levelOrder <= 71)
        {
            unit = "feet";
            unitLength = 12f;
        }
        else
        {
            unit = "yard";
            unitLength = 36f;
        }

        toolNameText.text = toolVo != null ? toolVo.GetName() : string.Empty;
        todayProgressStr = string.Format("Today's progress: {0} {1}.", (float)System.Math.Round(speed / unitLength, 2), unit);
        overallProgressStr = string.Format("Overall progress: {0} {1}.", (float)System.Math.Round(dugLength / unitLength), unit);

        endProgress = totalLength > 0f ? Mathf.Clamp01(dugLength / totalLength) : 0f;
        startProgress = totalLength > 0f ? Mathf.Clamp01((dugLength - speed) / totalLength) : 0f;
        progressBar.value = startProgress;
        todayProgressText.text = string.Empty;
        overallProgressText.text = string.Empty;
    }

    public Sequence PlayAppearAnim(TweenCallback callback)
    {
        canvasGroup.alpha = 0f;
        progressBar.value = startProgress;
        todayProgressText.text = string.Empty;
        overallProgressText.text = string.Empty;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(canvasGroup.DOFade(1f, 0.3f));
        sequence.Append(todayProgressText.DOText(todayProgressStr, 0.6f));
        sequence.Append(overallProgressText.DOText(overallProgressStr, 0.6f));
        sequence.Append(DOTween.To(() => progressBar.value, x => progressBar.value = x, endProgress, 0.8f));
        if (callback != null)
        {
            sequence.AppendCallback(callback);
        }
        sequence.AppendInterval(1f);
        return sequence;
    }
}
