/*
 * Sweeps a light image across a rect that is sized to span two points. The sweep runs in a DOTween
 * sequence that replaces any earlier one and is killed on enable and on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DIYFlash : MonoBehaviour
{
    [SerializeField] private Image light;
    [SerializeField] private float duration;
    [SerializeField] private float delay;
    [SerializeField] private CanvasGroup star;
    [SerializeField] private Animator ani;

    private Sequence sequence;

    public void Play(Vector2 fromPos, Vector2 toPos, float height, int loop = 0)
    {
        ani.Play("Flash");
        // For example, fromPos (0,0) and toPos (300,0) give a width of 300, a start at (-200,0)
        // and a move to (550,0), so the light enters and leaves beyond both edges.
        light.rectTransform.anchoredPosition = fromPos + Vector2.left*200;       
        GetComponent<RectTransform>().sizeDelta = new Vector2(toPos.x - fromPos.x, height);

        if (sequence != null)
        {
            sequence.Kill();
        }
        sequence = DOTween.Sequence();
        sequence.Append(light.rectTransform.DOLocalMove(toPos + Vector2.right * 250, duration * 0.8f));
        sequence.SetLoops(loop);
    }

    private void OnEnable()
    {
        sequence.Kill();
    }

    private void OnDestroy()
    {
        sequence.Kill();
    }
}
