/*
 * Shows one fading text tip at a time: each ShowTip kills any running tween and destroys the
 * current tip before spawning a new one from the prefab. The tip's sequence destroys it after it
 * fades in, waits and fades out. The most recent Awake sets the static instance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipController : MonoBehaviour {
    public static TipController instance;
    public RectTransform tipContainer;
    public GameObject tipPrefab;
    private Sequence tweener;
    private GameObject tip;
    void Awake() {
        instance = this;
    }
    public void ShowTip(string message) {
        KillTween();
        
        tip = Instantiate(tipPrefab);
        tip.transform.SetParent(tipContainer, false);
        tip.GetComponentInChildren<Text>().text = message;
        // Gives the tip its own canvas sort position on the UI layer at order -1.
        tip.GetComponent<Canvas>().overrideSorting = true;
        tip.GetComponent<Canvas>().sortingLayerName = "UI";
        tip.GetComponent<Canvas>().sortingOrder = -1;
        
        tweener = DOTween.Sequence();
        var canvGroup = tip.GetComponent<CanvasGroup>();
        canvGroup.alpha = 0;
        tweener.Append(canvGroup.DOFade(1, 0.2f));
        // A 0.2 s fade-in, a 1 s delay and a 0.5 s fade-out give the tip about 1.7 s on screen.
        tweener.Append(canvGroup.DOFade(0, 0.5f).SetDelay(1f));
        tweener.OnComplete(() => {
            Destroy(tip);
            tip = null;
        });
    }

    private void KillTween() {
        if (tweener != null) {
            tweener.Kill();
            tweener = null;
        }

        if (null != tip) {
            Destroy(tip);
            tip = null;
        }
    }
}
